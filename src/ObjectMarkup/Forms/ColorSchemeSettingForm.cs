/*
 * Edits a working copy of the polygon colour scheme. The constructor copies the colours into a
 * private dictionary and lists the class names by their stored priority. The buttons reorder the
 * list or recolour the copy, and the owner-drawn list paints each row from that copy. Only
 * okButton_Click writes order and colours back to Settings and then calls mainForm, so mainForm
 * must be set before OK is pressed. Cancel leaves Settings untouched.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ObjectMarkup.Forms
{
    /// <summary>
    /// Class priority list of the polygon colour scheme: the classes in priority order with their
    /// colours. A class moves up or down and takes a new colour; OK writes the order back as
    /// priorities 0..n-1, re-sorts the polygons of every frame and redraws the markup.
    /// </summary>
    public class ColorSchemeSettingForm : Form
    {
        public MarkedMarkup.MainForm mainForm;

        private ListBox classListBox;
        private Button upButton;
        private Button downButton;
        private Button colorButton;
        private Button okButton;
        private Button cancelButton;
        /// <summary>
        /// Working copy of the colours; changes stay here until OK copies them into Settings.
        /// </summary>
        private readonly Dictionary<string, Color> colors;

        public ColorSchemeSettingForm()
        {
            InitializeComponent();
            colors = new Dictionary<string, Color>(Settings.PolygonColorScheme.ColorScheme);
            var priority = Settings.PolygonColorScheme.Priority;
            // Names without a priority sort as int.MaxValue, after every ranked name. Example:
            // priorities {person: 0, car: 1} with colours for car, person and tree give person,
            // car, tree.
            classListBox.Items.AddRange(colors.Keys.OrderBy(c => priority.ContainsKey(c) ? priority[c] : int.MaxValue).ToArray<object>());
        }

        private void moveSelected(int step)
        {
            int index = classListBox.SelectedIndex;
            // A missing selection (-1) or a move past either end does nothing. For example, the
            // top item (index 0) with step -1 would reach -1.
            if (index < 0 || index + step < 0 || index + step >= classListBox.Items.Count)
            {
                return;
            }
            object item = classListBox.Items[index];
            classListBox.Items.RemoveAt(index);
            classListBox.Items.Insert(index + step, item);
            // Reselecting the moved item lets repeated clicks keep moving the same class.
            classListBox.SelectedIndex = index + step;
        }

        private void upButton_Click(object sender, EventArgs e) { moveSelected(-1); }

        private void downButton_Click(object sender, EventArgs e) { moveSelected(1); }

        private void colorButton_Click(object sender, EventArgs e)
        {
            if (classListBox.SelectedItem == null)
            {
                return;
            }
            string name = (string)classListBox.SelectedItem;
            using (ColorDialog dialog = new ColorDialog { Color = colors[name] })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    colors[name] = dialog.Color;
                    // DrawItem reads colors, so repainting is enough to show the new swatch.
                    classListBox.Invalidate();
                }
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // Clearing first leaves exactly the listed names ranked, numbered 0..n-1 in list order
            // (top = 0), which is the number each row displays.
            Settings.PolygonColorScheme.Priority.Clear();
            for (int i = 0; i < classListBox.Items.Count; i++)
            {
                string name = (string)classListBox.Items[i];
                Settings.PolygonColorScheme.Priority[name] = i;
                Settings.PolygonColorScheme.ColorScheme[name] = colors[name];
            }
            // The loop has finished writing every priority before the polygons are re-sorted and
            // the markup is repainted.
            mainForm.reSortPolygonsByPriority();
            mainForm.markedObjectsMainControl.Invalidate();
        }

        private void classListBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            // An index of -1 arrives when the list has nothing to draw, so only the background is
            // painted.
            if (e.Index < 0)
            {
                return;
            }
            string name = (string)classListBox.Items[e.Index];
            using (SolidBrush swatch = new SolidBrush(colors[name]))
            using (SolidBrush text = new SolidBrush(e.ForeColor))
            {
                // The swatch is 24 px wide, inset 2 px, so with ItemHeight 20 it is 24×16; the
                // label starts at x+32, clear of the swatch.
                e.Graphics.FillRectangle(swatch, e.Bounds.X + 2, e.Bounds.Y + 2, 24, e.Bounds.Height - 4);
                e.Graphics.DrawRectangle(Pens.Gray, e.Bounds.X + 2, e.Bounds.Y + 2, 24, e.Bounds.Height - 4);
                e.Graphics.DrawString(e.Index + ": " + name, e.Font, text, e.Bounds.X + 32, e.Bounds.Y + 2);
            }
            e.DrawFocusRectangle();
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.classListBox = new System.Windows.Forms.ListBox();
            this.upButton = new System.Windows.Forms.Button();
            this.downButton = new System.Windows.Forms.Button();
            this.colorButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // classListBox
            // 
            this.classListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.classListBox.ItemHeight = 20;
            this.classListBox.Location = new System.Drawing.Point(12, 12);
            this.classListBox.Name = "classListBox";
            this.classListBox.Size = new System.Drawing.Size(220, 244);
            this.classListBox.TabIndex = 0;
            this.classListBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.classListBox_DrawItem);
            // 
            // upButton
            // 
            this.upButton.Location = new System.Drawing.Point(241, 12);
            this.upButton.Name = "upButton";
            this.upButton.Size = new System.Drawing.Size(75, 23);
            this.upButton.TabIndex = 1;
            this.upButton.Text = "Up";
            this.upButton.Click += new System.EventHandler(this.upButton_Click);
            // 
            // downButton
            // 
            this.downButton.Location = new System.Drawing.Point(241, 41);
            this.downButton.Name = "downButton";
            this.downButton.Size = new System.Drawing.Size(75, 23);
            this.downButton.TabIndex = 2;
            this.downButton.Text = "Down";
            this.downButton.Click += new System.EventHandler(this.downButton_Click);
            // 
            // colorButton
            // 
            this.colorButton.Location = new System.Drawing.Point(241, 80);
            this.colorButton.Name = "colorButton";
            this.colorButton.Size = new System.Drawing.Size(75, 23);
            this.colorButton.TabIndex = 3;
            this.colorButton.Text = "Color...";
            this.colorButton.Click += new System.EventHandler(this.colorButton_Click);
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(241, 233);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 4;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(241, 204);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 5;
            this.cancelButton.Text = "Cancel";
            // 
            // ColorSchemeSettingForm
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(328, 268);
            this.Controls.Add(this.classListBox);
            this.Controls.Add(this.upButton);
            this.Controls.Add(this.downButton);
            this.Controls.Add(this.colorButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ColorSchemeSettingForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Class Priority List";
            this.ResumeLayout(false);
        }

        #endregion
    }
}

/*
 * Fills an editable combo box with the offered labels and returns whatever text it holds through
 * LabelText, so a label not in the list can be entered. The caller can preset LabelText before
 * showing the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObjectMarkup;

namespace MarkedMarkup
{
    /// <summary>
    /// Label dialog opened when a markup object is made, renamed or group-deleted. It offers the
    /// labels passed in (for polygons also the classes of the colour scheme) and takes a new one
    /// typed in; Enter is OK and Escape is Cancel.
    /// </summary>
    public class SetMarkupObjectForm : Form
    {
        private Label labelCaption;
        private ComboBox labelComboBox;
        private Button okButton;
        private Button cancelButton;

        public SetMarkupObjectForm(List<string> labels, MarkedObjectsMainControl.MarkupType type)
        {
            InitializeComponent();
            IEnumerable<string> offered = labels;
            if (type == MarkedObjectsMainControl.MarkupType.Polygon)
            {
                offered = offered.Concat(Settings.PolygonColorScheme.ColorScheme.Keys);
            }
            // Drops null and empty entries, removes duplicates and sorts, so labels ["car", "",
            // "bus", "car"] are listed as bus, car.
            labelComboBox.Items.AddRange(offered.Where(l => !string.IsNullOrEmpty(l)).Distinct().OrderBy(l => l).ToArray());
        }

        public string LabelText
        {
            get { return labelComboBox.Text; }
            set { labelComboBox.Text = value; }
        }

        /// <summary>
        /// Selecting all of the preset text on show lets typing replace it at once.
        /// </summary>
        private void SetMarkupObjectForm_Shown(object sender, EventArgs e)
        {
            labelComboBox.Focus();
            labelComboBox.SelectAll();
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.labelCaption = new System.Windows.Forms.Label();
            this.labelComboBox = new System.Windows.Forms.ComboBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelCaption
            // 
            this.labelCaption.AutoSize = true;
            this.labelCaption.Location = new System.Drawing.Point(12, 15);
            this.labelCaption.Name = "labelCaption";
            this.labelCaption.Text = "Label";
            // 
            // labelComboBox
            // 
            this.labelComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.labelComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.labelComboBox.Location = new System.Drawing.Point(55, 12);
            this.labelComboBox.Name = "labelComboBox";
            this.labelComboBox.Size = new System.Drawing.Size(217, 21);
            this.labelComboBox.TabIndex = 0;
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(197, 45);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(12, 45);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // SetMarkupObjectForm
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 80);
            this.Controls.Add(this.labelCaption);
            this.Controls.Add(this.labelComboBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetMarkupObjectForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Set Label";
            this.Shown += new System.EventHandler(this.SetMarkupObjectForm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}

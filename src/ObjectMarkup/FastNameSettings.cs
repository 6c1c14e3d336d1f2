/*
 * Lets the user edit 22 fast names in Settings.FastNames.fastNameList, shown as twelve slots
 * labelled F1 to F12 and ten labelled 0 to 9. On load, each text box is filled from a fixed list
 * index. On Save, the list is rebuilt from the boxes in that same order and Settings.SaveSetting
 * is called. The order in SaveButton_Click must match the indexes in FastNameSettings_Load, or
 * names move to other slots.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ObjectMarkup
{
    public class FastNameSettings : Form
    {
        private Label label1;
        /// <summary>
        /// textF1 to textF12 hold list indexes 0 to 11, text1 to text9 hold indexes 12 to 20, and
        /// text0 holds index 21, so 0 comes after 9 in the list.
        /// </summary>
        private TextBox textF1;
        private Button SaveButton;
        private Button CancelButton;
        private TextBox textF2;
        private Label label2;
        private TextBox textF3;
        private Label label3;
        private TextBox textF4;
        private Label label4;
        private TextBox textF6;
        private Label label6;
        private TextBox textF7;
        private Label label7;
        private TextBox textF8;
        private Label label8;
        private TextBox textF9;
        private Label label9;
        private TextBox textF10;
        private Label label10;
        private TextBox textF11;
        private Label label11;
        private TextBox textF12;
        private Label label12;
        private TextBox textF5;
        private Label label5;
        private TextBox text0;
        private Label label15;
        private TextBox text9;
        private Label label16;
        private TextBox text8;
        private Label label17;
        private TextBox text7;
        private Label label18;
        private TextBox text6;
        private Label label19;
        private TextBox text4;
        private Label label21;
        private TextBox text3;
        private Label label22;
        private TextBox text2;
        private Label label23;
        private TextBox text1;
        private Label label24;
        private TextBox text5;
        private Label label20;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// InitializeComponent creates the controls and wires the Load and Save click handlers, so
        /// every control field is null until it runs.
        /// </summary>
        public FastNameSettings()
        {
            InitializeComponent();

        }
        /// <summary>
        /// Pressing Enter also runs this handler, because SaveButton is the AcceptButton. The
        /// button's DialogResult of OK closes the form after the handler when it is shown with
        /// ShowDialog.
        /// </summary>
        private void SaveButton_Click(object sender, EventArgs e)
        {
            // Always builds a new list of exactly 22 strings, with empty boxes stored as empty
            // strings. It replaces the previous list, so any entries past 22 are dropped.
            Settings.FastNames.fastNameList = new List<string> { textF1.Text, textF2.Text, textF3.Text, textF4.Text, textF5.Text, textF6.Text, textF7.Text, textF8.Text, textF9.Text, textF10.Text, textF11.Text,
            textF12.Text,
            text1.Text,text2.Text,text3.Text,text4.Text,text5.Text,text6.Text,text7.Text,text8.Text,text9.Text, text0.Text};
            Settings.SaveSetting();

        }

        private void FastNameSettings_Load(object sender, EventArgs e)
        {

            var fastNames = Settings.FastNames.fastNameList;
            // Each index is read in its own try, so a short list fills only what it has. With 5
            // entries, textF1 to textF5 get them and every other box becomes empty; a null list
            // leaves all boxes empty.
            try { textF1.Text = fastNames[0]; } catch { textF1.Text = ""; };
            try { textF2.Text = fastNames[1]; } catch { textF2.Text = ""; };
            try { textF3.Text = fastNames[2]; } catch { textF3.Text = ""; };
            try { textF4.Text = fastNames[3]; } catch { textF4.Text = ""; };
            try { textF5.Text = fastNames[4]; } catch { textF5.Text = ""; };
            try { textF6.Text = fastNames[5]; } catch { textF6.Text = ""; };
            try { textF7.Text = fastNames[6]; } catch { textF7.Text = ""; };
            try { textF8.Text = fastNames[7]; } catch { textF8.Text = ""; };
            try { textF9.Text = fastNames[8]; } catch { textF9.Text = ""; };
            try { textF10.Text = fastNames[9]; } catch { textF10.Text = ""; };
            try { textF11.Text = fastNames[10]; } catch { textF11.Text = ""; };
            try { textF12.Text = fastNames[11]; } catch { textF12.Text = ""; };
            try { text1.Text = fastNames[12]; } catch { text1.Text = ""; };
            try { text2.Text = fastNames[13]; } catch { text2.Text = ""; };
            try { text3.Text = fastNames[14]; } catch { text3.Text = ""; };
            try { text4.Text = fastNames[15]; } catch { text4.Text = ""; };
            try { text5.Text = fastNames[16]; } catch { text5.Text = ""; };
            try { text6.Text = fastNames[17]; } catch { text6.Text = ""; };
            try { text7.Text = fastNames[18]; } catch { text7.Text = ""; };
            try { text8.Text = fastNames[19]; } catch { text8.Text = ""; };
            try { text9.Text = fastNames[20]; } catch { text9.Text = ""; };
            try { text0.Text = fastNames[21]; } catch { text0.Text = ""; };
            // Puts the form's top-left corner at the mouse cursor and keeps its size.
            // StartPosition is Manual, so this position is not overridden.
            SetDesktopBounds(Cursor.Position.X, Cursor.Position.Y, Bounds.Width, Bounds.Height);

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Child components are released only on an explicit Dispose call, not from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.textF1 = new System.Windows.Forms.TextBox();
            this.SaveButton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.textF2 = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textF3 = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textF4 = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textF6 = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.textF7 = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.textF8 = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.textF9 = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.textF10 = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.textF11 = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.textF12 = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.textF5 = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.text0 = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.text9 = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.text8 = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.text7 = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.text6 = new System.Windows.Forms.TextBox();
            this.label19 = new System.Windows.Forms.Label();
            this.text4 = new System.Windows.Forms.TextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.text3 = new System.Windows.Forms.TextBox();
            this.label22 = new System.Windows.Forms.Label();
            this.text2 = new System.Windows.Forms.TextBox();
            this.label23 = new System.Windows.Forms.Label();
            this.text1 = new System.Windows.Forms.TextBox();
            this.label24 = new System.Windows.Forms.Label();
            this.text5 = new System.Windows.Forms.TextBox();
            this.label20 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(19, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "F1";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textF1
            // 
            this.textF1.Location = new System.Drawing.Point(47, 12);
            this.textF1.Name = "textF1";
            this.textF1.Size = new System.Drawing.Size(131, 20);
            this.textF1.TabIndex = 1;
            // 
            // SaveButton
            // 
            this.SaveButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.SaveButton.Location = new System.Drawing.Point(300, 334);
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.Size = new System.Drawing.Size(75, 23);
            this.SaveButton.TabIndex = 23;
            this.SaveButton.Text = "Save";
            this.SaveButton.UseVisualStyleBackColor = true;
            this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
            // 
            // CancelButton
            // 
            this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelButton.Location = new System.Drawing.Point(12, 333);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(75, 23);
            this.CancelButton.TabIndex = 24;
            this.CancelButton.Text = "Cancel";
            this.CancelButton.UseVisualStyleBackColor = true;
            // 
            // textF2
            // 
            this.textF2.Location = new System.Drawing.Point(47, 38);
            this.textF2.Name = "textF2";
            this.textF2.Size = new System.Drawing.Size(131, 20);
            this.textF2.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(16, 41);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(19, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "F2";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textF3
            // 
            this.textF3.Location = new System.Drawing.Point(47, 64);
            this.textF3.Name = "textF3";
            this.textF3.Size = new System.Drawing.Size(131, 20);
            this.textF3.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(16, 67);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(19, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "F3";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textF4
            // 
            this.textF4.Location = new System.Drawing.Point(47, 90);
            this.textF4.Name = "textF4";
            this.textF4.Size = new System.Drawing.Size(131, 20);
            this.textF4.TabIndex = 4;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(16, 93);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(19, 13);
            this.label4.TabIndex = 8;
            this.label4.Text = "F4";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textF6
            // 
            this.textF6.Location = new System.Drawing.Point(47, 142);
            this.textF6.Name = "textF6";
            this.textF6.Size = new System.Drawing.Size(131, 20);
            this.textF6.TabIndex = 6;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(16, 145);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(19, 13);
            this.label6.TabIndex = 10;
            this.label6.Text = "F6";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textF7
            // 
            this.textF7.Location = new System.Drawing.Point(47, 168);
            this.textF7.Name = "textF7";
            this.textF7.Size = new System.Drawing.Size(131, 20);
            this.textF7.TabIndex = 7;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(16, 171);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(19, 13);
            this.label7.TabIndex = 12;
            this.label7.Text = "F7";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textF8
            // 
            this.textF8.Location = new System.Drawing.Point(47, 194);
            this.textF8.Name = "textF8";
            this.textF8.Size = new System.Drawing.Size(131, 20);
            this.textF8.TabIndex = 8;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(16, 197);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(19, 13);
            this.label8.TabIndex = 14;
            this.label8.Text = "F8";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textF9
            // 
            this.textF9.Location = new System.Drawing.Point(47, 220);
            this.textF9.Name = "textF9";
            this.textF9.Size = new System.Drawing.Size(131, 20);
            this.textF9.TabIndex = 9;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(16, 223);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(19, 13);
            this.label9.TabIndex = 16;
            this.label9.Text = "F9";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textF10
            // 
            this.textF10.Location = new System.Drawing.Point(47, 246);
            this.textF10.Name = "textF10";
            this.textF10.Size = new System.Drawing.Size(131, 20);
            this.textF10.TabIndex = 10;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(16, 249);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(25, 13);
            this.label10.TabIndex = 18;
            this.label10.Text = "F10";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textF11
            // 
            this.textF11.Location = new System.Drawing.Point(47, 272);
            this.textF11.Name = "textF11";
            this.textF11.Size = new System.Drawing.Size(131, 20);
            this.textF11.TabIndex = 11;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(16, 275);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(25, 13);
            this.label11.TabIndex = 20;
            this.label11.Text = "F11";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textF12
            // 
            this.textF12.Location = new System.Drawing.Point(47, 298);
            this.textF12.Name = "textF12";
            this.textF12.Size = new System.Drawing.Size(131, 20);
            this.textF12.TabIndex = 12;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(16, 301);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(25, 13);
            this.label12.TabIndex = 22;
            this.label12.Text = "F12";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textF5
            // 
            this.textF5.Location = new System.Drawing.Point(47, 116);
            this.textF5.Name = "textF5";
            this.textF5.Size = new System.Drawing.Size(131, 20);
            this.textF5.TabIndex = 5;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(16, 119);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(19, 13);
            this.label5.TabIndex = 24;
            this.label5.Text = "F5";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // text0
            // 
            this.text0.Location = new System.Drawing.Point(244, 12);
            this.text0.Name = "text0";
            this.text0.Size = new System.Drawing.Size(131, 20);
            this.text0.TabIndex = 13;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(219, 15);
            this.label15.Name = "label15";
            this.label15.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label15.Size = new System.Drawing.Size(13, 13);
            this.label15.TabIndex = 45;
            this.label15.Text = "0";
            this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // text9
            // 
            this.text9.Location = new System.Drawing.Point(244, 246);
            this.text9.Name = "text9";
            this.text9.Size = new System.Drawing.Size(131, 20);
            this.text9.TabIndex = 22;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(219, 249);
            this.label16.Name = "label16";
            this.label16.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label16.Size = new System.Drawing.Size(13, 13);
            this.label16.TabIndex = 44;
            this.label16.Text = "9";
            this.label16.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // text8
            // 
            this.text8.Location = new System.Drawing.Point(244, 220);
            this.text8.Name = "text8";
            this.text8.Size = new System.Drawing.Size(131, 20);
            this.text8.TabIndex = 21;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(219, 223);
            this.label17.Name = "label17";
            this.label17.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label17.Size = new System.Drawing.Size(13, 13);
            this.label17.TabIndex = 43;
            this.label17.Text = "8";
            this.label17.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // text7
            // 
            this.text7.Location = new System.Drawing.Point(244, 194);
            this.text7.Name = "text7";
            this.text7.Size = new System.Drawing.Size(131, 20);
            this.text7.TabIndex = 20;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(219, 197);
            this.label18.Name = "label18";
            this.label18.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label18.Size = new System.Drawing.Size(13, 13);
            this.label18.TabIndex = 41;
            this.label18.Text = "7";
            this.label18.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // text6
            // 
            this.text6.Location = new System.Drawing.Point(244, 168);
            this.text6.Name = "text6";
            this.text6.Size = new System.Drawing.Size(131, 20);
            this.text6.TabIndex = 19;
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(219, 171);
            this.label19.Name = "label19";
            this.label19.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label19.Size = new System.Drawing.Size(13, 13);
            this.label19.TabIndex = 39;
            this.label19.Text = "6";
            this.label19.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // text4
            // 
            this.text4.Location = new System.Drawing.Point(244, 116);
            this.text4.Name = "text4";
            this.text4.Size = new System.Drawing.Size(131, 20);
            this.text4.TabIndex = 17;
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(219, 119);
            this.label21.Name = "label21";
            this.label21.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label21.Size = new System.Drawing.Size(13, 13);
            this.label21.TabIndex = 36;
            this.label21.Text = "4";
            this.label21.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // text3
            // 
            this.text3.Location = new System.Drawing.Point(244, 90);
            this.text3.Name = "text3";
            this.text3.Size = new System.Drawing.Size(131, 20);
            this.text3.TabIndex = 16;
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(219, 93);
            this.label22.Name = "label22";
            this.label22.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label22.Size = new System.Drawing.Size(13, 13);
            this.label22.TabIndex = 33;
            this.label22.Text = "3";
            this.label22.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // text2
            // 
            this.text2.Location = new System.Drawing.Point(244, 64);
            this.text2.Name = "text2";
            this.text2.Size = new System.Drawing.Size(131, 20);
            this.text2.TabIndex = 15;
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(219, 67);
            this.label23.Name = "label23";
            this.label23.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label23.Size = new System.Drawing.Size(13, 13);
            this.label23.TabIndex = 29;
            this.label23.Text = "2";
            this.label23.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // text1
            // 
            this.text1.Location = new System.Drawing.Point(244, 38);
            this.text1.Name = "text1";
            this.text1.Size = new System.Drawing.Size(131, 20);
            this.text1.TabIndex = 14;
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(219, 41);
            this.label24.Name = "label24";
            this.label24.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label24.Size = new System.Drawing.Size(13, 13);
            this.label24.TabIndex = 25;
            this.label24.Text = "1";
            this.label24.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // text5
            // 
            this.text5.Location = new System.Drawing.Point(244, 142);
            this.text5.Name = "text5";
            this.text5.Size = new System.Drawing.Size(131, 20);
            this.text5.TabIndex = 18;
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(219, 148);
            this.label20.Name = "label20";
            this.label20.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label20.Size = new System.Drawing.Size(13, 13);
            this.label20.TabIndex = 50;
            this.label20.Text = "5";
            this.label20.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // FastNameSettings
            // 
            this.AcceptButton = this.SaveButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(388, 369);
            this.Controls.Add(this.label20);
            this.Controls.Add(this.text5);
            this.Controls.Add(this.text0);
            this.Controls.Add(this.label15);
            this.Controls.Add(this.text9);
            this.Controls.Add(this.label16);
            this.Controls.Add(this.text8);
            this.Controls.Add(this.label17);
            this.Controls.Add(this.text7);
            this.Controls.Add(this.label18);
            this.Controls.Add(this.text6);
            this.Controls.Add(this.label19);
            this.Controls.Add(this.text4);
            this.Controls.Add(this.label21);
            this.Controls.Add(this.text3);
            this.Controls.Add(this.label22);
            this.Controls.Add(this.text2);
            this.Controls.Add(this.label23);
            this.Controls.Add(this.text1);
            this.Controls.Add(this.label24);
            this.Controls.Add(this.textF5);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.textF12);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.textF11);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.textF10);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.textF9);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.textF8);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.textF7);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.textF6);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.textF4);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.textF3);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textF2);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.SaveButton);
            this.Controls.Add(this.textF1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FastNameSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Fast Name Settings";
            this.Load += new System.EventHandler(this.FastNameSettings_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}

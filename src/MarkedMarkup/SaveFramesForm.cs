/*
 * Collects the inputs for saving video frames: a video path, an output folder, an aspect-ratio
 * text, and a first and last frame number. The caller reads them through the public properties
 * after the dialog closes. The OK button has no DialogResult of its own, so its handler runs
 * CheckInput and sets DialogResult.OK only when no problem is reported, which closes the modal
 * form. Otherwise a warning box shows the problem and the dialog stays open. Enter goes through
 * the same check because okButton is the AcceptButton.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace MarkedMarkup
{
    /// <summary>
    /// Chooses the video, the folder for its frames, the aspect ratio to crop them to (such as
    /// "4 / 3") and the first and last frame to save. OK closes only when all of them are usable.
    /// </summary>
    public class SaveFramesForm : Form
    {
        private Label aviLabel;
        private TextBox aviTextBox;
        private Button aviBrowseButton;
        private Label folderLabel;
        private TextBox folderTextBox;
        private Button folderBrowseButton;
        private Label ratioLabel;
        private TextBox ratioTextBox;
        private Label rangeLabel;
        private NumericUpDown firstFrameUpDown;
        private NumericUpDown lastFrameUpDown;
        private Button okButton;
        private Button cancelButton;

        public SaveFramesForm(string aspectRatio)
        {
            InitializeComponent();
            ratioTextBox.Text = aspectRatio;
        }

        public string AVIFile => aviTextBox.Text;
        public string OutFolder => folderTextBox.Text;
        public string AspectRatioString => ratioTextBox.Text;
        /// <summary>
        /// Parsed afresh on each read, so it follows the text box at that moment and is NaN for
        /// unusable text.
        /// </summary>
        public float AspectRatio => ParseRatio(ratioTextBox.Text);
        /// <summary>
        /// Each read re-reads both spinners; equal first and last values pass CheckInput.
        /// </summary>
        public Tuple<int, int> FramesRange => new Tuple<int, int>(FrameNumber(firstFrameUpDown), FrameNumber(lastFrameUpDown));

        /// <summary>The number as typed; Mono's spinner may not have taken the typed text yet.</summary>
        private static int FrameNumber(NumericUpDown box) => int.TryParse(box.Text, out int typed) ? typed : (int)box.Value;

        /// <summary>
        /// "4 / 3" gives 1.3333 and a plain "1.5" gives 1.5; anything else, or a ratio that is not
        /// positive, gives NaN.
        /// </summary>
        private static float ParseRatio(string text)
        {
            // Splitting on '/' leaves spaces, which Trim removes: "4 / 3" gives "4 " and " 3",
            // while "1/2/3" gives three parts and fails.
            string[] parts = text.Split('/');
            // With no slash the denominator stays 1, so "1.5" yields 1.5 / 1.
            float numerator, denominator = 1;
            // The invariant culture makes '.' the decimal point, so "1,5" fails to parse.
            if (parts.Length > 2 || !float.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out numerator) ||
                (parts.Length == 2 && !float.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out denominator)))
            {
                return float.NaN;
            }
            float value = numerator / denominator;
            // Catches what division lets through: "4/0" gives infinity, "0/0" gives NaN (which
            // fails > 0), and "-4/3" is negative.
            return value > 0 && !float.IsInfinity(value) ? value : float.NaN;
        }

        /// <summary>
        /// Says what is wrong with the choices, or gives null when they can be used.
        /// </summary>
        internal string CheckInput()
        {
            if (!File.Exists(AVIFile))
                return "Choose an existing video file.";
            // Only blankness is checked here, not whether the folder exists.
            if (OutFolder.Trim() == "")
                return "Choose a folder for the frames.";
            if (float.IsNaN(AspectRatio))
                return "The aspect ratio must read like 4 / 3 or 1.5.";
            // FramesRange is built twice here, each time reading the spinner text.
            if (FramesRange.Item1 > FramesRange.Item2)
                return "The first frame comes after the last one.";
            return null;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            string problem = CheckInput();
            if (problem != null)
            {
                MessageBox.Show(problem, "Load From AVI", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            DialogResult = DialogResult.OK;
        }

        private void aviBrowseButton_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "AVI files (*.avi)|*.avi|All files (*.*)|*.*", Title = "Select Video" })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    aviTextBox.Text = dialog.FileName;
                }
            }
        }

        private void folderBrowseButton_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog { Description = "Select folder for the frames" })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    folderTextBox.Text = dialog.SelectedPath;
                }
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Both frame spinners run from 0 to 10000000; the last frame starts at 100 and the first
        /// at 0.
        /// </summary>
        private void InitializeComponent()
        {
            this.aviLabel = new System.Windows.Forms.Label();
            this.aviTextBox = new System.Windows.Forms.TextBox();
            this.aviBrowseButton = new System.Windows.Forms.Button();
            this.folderLabel = new System.Windows.Forms.Label();
            this.folderTextBox = new System.Windows.Forms.TextBox();
            this.folderBrowseButton = new System.Windows.Forms.Button();
            this.ratioLabel = new System.Windows.Forms.Label();
            this.ratioTextBox = new System.Windows.Forms.TextBox();
            this.rangeLabel = new System.Windows.Forms.Label();
            this.firstFrameUpDown = new System.Windows.Forms.NumericUpDown();
            this.lastFrameUpDown = new System.Windows.Forms.NumericUpDown();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.firstFrameUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lastFrameUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // aviLabel
            // 
            this.aviLabel.AutoSize = true;
            this.aviLabel.Location = new System.Drawing.Point(12, 15);
            this.aviLabel.Name = "aviLabel";
            this.aviLabel.Text = "Video file";
            // 
            // aviTextBox
            // 
            this.aviTextBox.Location = new System.Drawing.Point(100, 12);
            this.aviTextBox.Name = "aviTextBox";
            this.aviTextBox.Size = new System.Drawing.Size(260, 20);
            this.aviTextBox.TabIndex = 0;
            // 
            // aviBrowseButton
            // 
            this.aviBrowseButton.Location = new System.Drawing.Point(366, 10);
            this.aviBrowseButton.Name = "aviBrowseButton";
            this.aviBrowseButton.Size = new System.Drawing.Size(30, 23);
            this.aviBrowseButton.TabIndex = 1;
            this.aviBrowseButton.Text = "...";
            this.aviBrowseButton.Click += new System.EventHandler(this.aviBrowseButton_Click);
            // 
            // folderLabel
            // 
            this.folderLabel.AutoSize = true;
            this.folderLabel.Location = new System.Drawing.Point(12, 44);
            this.folderLabel.Name = "folderLabel";
            this.folderLabel.Text = "Frames folder";
            // 
            // folderTextBox
            // 
            this.folderTextBox.Location = new System.Drawing.Point(100, 41);
            this.folderTextBox.Name = "folderTextBox";
            this.folderTextBox.Size = new System.Drawing.Size(260, 20);
            this.folderTextBox.TabIndex = 2;
            // 
            // folderBrowseButton
            // 
            this.folderBrowseButton.Location = new System.Drawing.Point(366, 39);
            this.folderBrowseButton.Name = "folderBrowseButton";
            this.folderBrowseButton.Size = new System.Drawing.Size(30, 23);
            this.folderBrowseButton.TabIndex = 3;
            this.folderBrowseButton.Text = "...";
            this.folderBrowseButton.Click += new System.EventHandler(this.folderBrowseButton_Click);
            // 
            // ratioLabel
            // 
            this.ratioLabel.AutoSize = true;
            this.ratioLabel.Location = new System.Drawing.Point(12, 73);
            this.ratioLabel.Name = "ratioLabel";
            this.ratioLabel.Text = "Aspect ratio";
            // 
            // ratioTextBox
            // 
            this.ratioTextBox.Location = new System.Drawing.Point(100, 70);
            this.ratioTextBox.Name = "ratioTextBox";
            this.ratioTextBox.Size = new System.Drawing.Size(80, 20);
            this.ratioTextBox.TabIndex = 4;
            // 
            // rangeLabel
            // 
            this.rangeLabel.AutoSize = true;
            this.rangeLabel.Location = new System.Drawing.Point(12, 102);
            this.rangeLabel.Name = "rangeLabel";
            this.rangeLabel.Text = "Frames from / to";
            // 
            // firstFrameUpDown
            // 
            this.firstFrameUpDown.Location = new System.Drawing.Point(100, 99);
            this.firstFrameUpDown.Maximum = new decimal(new int[] { 10000000, 0, 0, 0 });
            this.firstFrameUpDown.Name = "firstFrameUpDown";
            this.firstFrameUpDown.Size = new System.Drawing.Size(80, 20);
            this.firstFrameUpDown.TabIndex = 5;
            // 
            // lastFrameUpDown
            // 
            this.lastFrameUpDown.Location = new System.Drawing.Point(190, 99);
            this.lastFrameUpDown.Maximum = new decimal(new int[] { 10000000, 0, 0, 0 });
            this.lastFrameUpDown.Name = "lastFrameUpDown";
            this.lastFrameUpDown.Size = new System.Drawing.Size(80, 20);
            this.lastFrameUpDown.TabIndex = 6;
            this.lastFrameUpDown.Value = new decimal(new int[] { 100, 0, 0, 0 });
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(321, 135);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 7;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(12, 135);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 8;
            this.cancelButton.Text = "Cancel";
            // 
            // SaveFramesForm
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(408, 170);
            this.Controls.Add(this.aviLabel);
            this.Controls.Add(this.aviTextBox);
            this.Controls.Add(this.aviBrowseButton);
            this.Controls.Add(this.folderLabel);
            this.Controls.Add(this.folderTextBox);
            this.Controls.Add(this.folderBrowseButton);
            this.Controls.Add(this.ratioLabel);
            this.Controls.Add(this.ratioTextBox);
            this.Controls.Add(this.rangeLabel);
            this.Controls.Add(this.firstFrameUpDown);
            this.Controls.Add(this.lastFrameUpDown);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SaveFramesForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Load From AVI";
            ((System.ComponentModel.ISupportInitialize)(this.firstFrameUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lastFrameUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}

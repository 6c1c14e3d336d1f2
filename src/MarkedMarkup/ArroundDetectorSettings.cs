/*
 * Copies six detector tuning values from Settings.ArroundDetector into spinners when the form is
 * built. On OK it writes the spinner values back as floats and calls Settings.SaveSetting; Cancel
 * closes without touching Settings. The values are read only once, so OK overwrites all six with
 * whatever the spinners hold, even if Settings changed while the dialog was open.
 */
using System;
using System.Windows.Forms;
using ObjectMarkup;

namespace MarkedMarkup
{
    /// <summary>
    /// Shows and edits the six values of Settings.ArroundDetector; OK stores them and saves the
    /// settings file.
    /// </summary>
    public class ArroundDetectorSettings : Form
    {
        private Label searchWidthLabel;
        private NumericUpDown searchWidthUpDown;
        private Label searchHeightLabel;
        private NumericUpDown searchHeightUpDown;
        private Label stepXLabel;
        private NumericUpDown stepXUpDown;
        private Label stepYLabel;
        private NumericUpDown stepYUpDown;
        private Label iouLabel;
        private NumericUpDown iouUpDown;
        private Label similarityLabel;
        private NumericUpDown similarityUpDown;
        private Button okButton;
        private Button cancelButton;

        public ArroundDetectorSettings()
        {
            // Must run first, because the spinners are created here. Their Minimum and Maximum
            // must also be set before Value, since Value throws ArgumentOutOfRangeException for a
            // stored value outside them: 1 to 100 for width and height, 0 to 1 for the other four.
            InitializeComponent();
            searchWidthUpDown.Value = (decimal)Settings.ArroundDetector.pos_loc_finder_search_region_w_coeff;
            searchHeightUpDown.Value = (decimal)Settings.ArroundDetector.pos_loc_finder_search_region_h_coeff;
            stepXUpDown.Value = (decimal)Settings.ArroundDetector.pos_loc_finder_sw_step_x_fraction;
            stepYUpDown.Value = (decimal)Settings.ArroundDetector.pos_loc_finder_sw_step_y_fraction;
            iouUpDown.Value = (decimal)Settings.ArroundDetector.pos_loc_finder_iou_thresh;
            similarityUpDown.Value = (decimal)Settings.ArroundDetector.det_similarity_thresh;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // The handler runs on click, before the form closes with okButton's DialogResult.OK.
            // All six values are stored before the single save, so the file gets them together.
            Settings.ArroundDetector.pos_loc_finder_search_region_w_coeff = (float)searchWidthUpDown.Value;
            Settings.ArroundDetector.pos_loc_finder_search_region_h_coeff = (float)searchHeightUpDown.Value;
            Settings.ArroundDetector.pos_loc_finder_sw_step_x_fraction = (float)stepXUpDown.Value;
            Settings.ArroundDetector.pos_loc_finder_sw_step_y_fraction = (float)stepYUpDown.Value;
            Settings.ArroundDetector.pos_loc_finder_iou_thresh = (float)iouUpDown.Value;
            Settings.ArroundDetector.det_similarity_thresh = (float)similarityUpDown.Value;
            Settings.SaveSetting();
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.searchWidthLabel = new System.Windows.Forms.Label();
            this.searchWidthUpDown = new System.Windows.Forms.NumericUpDown();
            this.searchHeightLabel = new System.Windows.Forms.Label();
            this.searchHeightUpDown = new System.Windows.Forms.NumericUpDown();
            this.stepXLabel = new System.Windows.Forms.Label();
            this.stepXUpDown = new System.Windows.Forms.NumericUpDown();
            this.stepYLabel = new System.Windows.Forms.Label();
            this.stepYUpDown = new System.Windows.Forms.NumericUpDown();
            this.iouLabel = new System.Windows.Forms.Label();
            this.iouUpDown = new System.Windows.Forms.NumericUpDown();
            this.similarityLabel = new System.Windows.Forms.Label();
            this.similarityUpDown = new System.Windows.Forms.NumericUpDown();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.searchWidthUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.searchHeightUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.stepXUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.stepYUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.iouUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.similarityUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // searchWidthLabel
            // 
            this.searchWidthLabel.AutoSize = true;
            this.searchWidthLabel.Location = new System.Drawing.Point(12, 15);
            this.searchWidthLabel.Name = "searchWidthLabel";
            this.searchWidthLabel.Text = "Search region width coefficient";
            // 
            // searchWidthUpDown
            // 
            this.searchWidthUpDown.DecimalPlaces = 3;
            this.searchWidthUpDown.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
            this.searchWidthUpDown.Location = new System.Drawing.Point(200, 12);
            this.searchWidthUpDown.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            this.searchWidthUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.searchWidthUpDown.Name = "searchWidthUpDown";
            this.searchWidthUpDown.Size = new System.Drawing.Size(80, 20);
            this.searchWidthUpDown.TabIndex = 0;
            // 
            // searchHeightLabel
            // 
            this.searchHeightLabel.AutoSize = true;
            this.searchHeightLabel.Location = new System.Drawing.Point(12, 44);
            this.searchHeightLabel.Name = "searchHeightLabel";
            this.searchHeightLabel.Text = "Search region height coefficient";
            // 
            // searchHeightUpDown
            // 
            this.searchHeightUpDown.DecimalPlaces = 3;
            this.searchHeightUpDown.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
            this.searchHeightUpDown.Location = new System.Drawing.Point(200, 41);
            this.searchHeightUpDown.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            this.searchHeightUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.searchHeightUpDown.Name = "searchHeightUpDown";
            this.searchHeightUpDown.Size = new System.Drawing.Size(80, 20);
            this.searchHeightUpDown.TabIndex = 1;
            // 
            // stepXLabel
            // 
            this.stepXLabel.AutoSize = true;
            this.stepXLabel.Location = new System.Drawing.Point(12, 73);
            this.stepXLabel.Name = "stepXLabel";
            this.stepXLabel.Text = "Step x fraction";
            // 
            // stepXUpDown
            // 
            this.stepXUpDown.DecimalPlaces = 3;
            this.stepXUpDown.Increment = new decimal(new int[] { 125, 0, 0, 196608 });
            this.stepXUpDown.Location = new System.Drawing.Point(200, 70);
            this.stepXUpDown.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            this.stepXUpDown.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
            this.stepXUpDown.Name = "stepXUpDown";
            this.stepXUpDown.Size = new System.Drawing.Size(80, 20);
            this.stepXUpDown.TabIndex = 2;
            // 
            // stepYLabel
            // 
            this.stepYLabel.AutoSize = true;
            this.stepYLabel.Location = new System.Drawing.Point(12, 102);
            this.stepYLabel.Name = "stepYLabel";
            this.stepYLabel.Text = "Step y fraction";
            // 
            // stepYUpDown
            // 
            this.stepYUpDown.DecimalPlaces = 3;
            this.stepYUpDown.Increment = new decimal(new int[] { 125, 0, 0, 196608 });
            this.stepYUpDown.Location = new System.Drawing.Point(200, 99);
            this.stepYUpDown.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            this.stepYUpDown.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
            this.stepYUpDown.Name = "stepYUpDown";
            this.stepYUpDown.Size = new System.Drawing.Size(80, 20);
            this.stepYUpDown.TabIndex = 3;
            // 
            // iouLabel
            // 
            this.iouLabel.AutoSize = true;
            this.iouLabel.Location = new System.Drawing.Point(12, 131);
            this.iouLabel.Name = "iouLabel";
            this.iouLabel.Text = "IoU threshold";
            // 
            // iouUpDown
            // 
            this.iouUpDown.DecimalPlaces = 3;
            this.iouUpDown.Increment = new decimal(new int[] { 125, 0, 0, 196608 });
            this.iouUpDown.Location = new System.Drawing.Point(200, 128);
            this.iouUpDown.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            this.iouUpDown.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
            this.iouUpDown.Name = "iouUpDown";
            this.iouUpDown.Size = new System.Drawing.Size(80, 20);
            this.iouUpDown.TabIndex = 4;
            // 
            // similarityLabel
            // 
            this.similarityLabel.AutoSize = true;
            this.similarityLabel.Location = new System.Drawing.Point(12, 160);
            this.similarityLabel.Name = "similarityLabel";
            this.similarityLabel.Text = "Similarity threshold";
            // 
            // similarityUpDown
            // 
            this.similarityUpDown.DecimalPlaces = 3;
            this.similarityUpDown.Increment = new decimal(new int[] { 125, 0, 0, 196608 });
            this.similarityUpDown.Location = new System.Drawing.Point(200, 157);
            this.similarityUpDown.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            this.similarityUpDown.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
            this.similarityUpDown.Name = "similarityUpDown";
            this.similarityUpDown.Size = new System.Drawing.Size(80, 20);
            this.similarityUpDown.TabIndex = 5;
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(205, 190);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 6;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(12, 190);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 7;
            this.cancelButton.Text = "Cancel";
            // 
            // ArroundDetectorSettings
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 225);
            this.Controls.Add(this.searchWidthLabel);
            this.Controls.Add(this.searchWidthUpDown);
            this.Controls.Add(this.searchHeightLabel);
            this.Controls.Add(this.searchHeightUpDown);
            this.Controls.Add(this.stepXLabel);
            this.Controls.Add(this.stepXUpDown);
            this.Controls.Add(this.stepYLabel);
            this.Controls.Add(this.stepYUpDown);
            this.Controls.Add(this.iouLabel);
            this.Controls.Add(this.iouUpDown);
            this.Controls.Add(this.similarityLabel);
            this.Controls.Add(this.similarityUpDown);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ArroundDetectorSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Arround Detector Settings";
            ((System.ComponentModel.ISupportInitialize)(this.searchWidthUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.searchHeightUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.stepXUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.stepYUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.iouUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.similarityUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}

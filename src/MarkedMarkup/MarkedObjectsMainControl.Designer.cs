using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace MarkedMarkup
{
    partial class MarkedObjectsMainControl
    {
        public enum MarkupType
        {
            None,
            Face,
            Rectangle,
            Oval,
            Polygon
        }

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // MarkedObjectsMainControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ForeColor = System.Drawing.SystemColors.ControlLight;
            this.Name = "MarkedObjectsMainControl";
            this.ResumeLayout(false);

        }

        #endregion
    }
}

/*
 * Handles MainForm events for a pair-collection preview, batch export and a selected image list.
 * Four numeric controls copy their values into the shared PairCollection_offsetXY and
 * PairCollection_offsetWH and repaint markedObjectsMainControl so the preview follows them. One
 * menu item reads a queue file of jobs and runs exportToMaskRcnnFormat on each with timing.
 * Another writes offset crops of every paired image to a sibling folder, and another loads a
 * file-name list that switches frame navigation into list mode.
 */
using Emgu.CV;  // Emgu는 .NET 환경에서 OpenCV를 널리 쓰기 편하게 구현한 라이브러리
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MarkedMarkup
{
    public partial class MainForm : Form
    {
        private void PairCollection_OffsetXnumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            // decimal.ToInt32 drops any fractional part, so 3.7 is stored as 3.
            PairCollection_offsetXY.X = decimal.ToInt32(PairCollection_OffsetXnumericUpDown.Value);
            // Preview Update
            markedObjectsMainControl.Focus();
            // Refresh repaints at once, so the preview is drawn with the offset just stored rather
            // than on a later paint.
            markedObjectsMainControl.Refresh();
        }
        
        private void PairCollection_OffsetYnumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            PairCollection_offsetXY.Y = decimal.ToInt32(PairCollection_OffsetYnumericUpDown.Value);
            // Preview Update
            markedObjectsMainControl.Focus();
            markedObjectsMainControl.Refresh();
        }

        private void PairCollection_OffsetWnumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            // The width offset is kept in the X member of PairCollection_offsetWH, the height in
            // its Y member.
            PairCollection_offsetWH.X = decimal.ToInt32(PairCollection_OffsetWnumericUpDown.Value);
            // Preview Update
            markedObjectsMainControl.Focus();
            markedObjectsMainControl.Refresh();
        }

        private void PairCollection_OffsetHnumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            PairCollection_offsetWH.Y = decimal.ToInt32(PairCollection_OffsetHnumericUpDown.Value);
            // Preview Update
            markedObjectsMainControl.Focus();
            markedObjectsMainControl.Refresh();
        }

        private void toMaskrcnnFormatBatchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = "TXT files (*.txt)|*.txt", Title = "Select Marcup With Polygons File"};
            if (dialog.ShowDialog() != DialogResult.OK) return;

            // Each element holds the four paths for one export job.
            List<generateMaskQueueData> generateQueue = ReadGenerateMaskQueueDataFromFile(dialog.FileName);

            // An empty queue is only logged; the loop below then runs zero times and the end line
            // is still printed.
            if (generateQueue.Count == 0)
            {
                Console.WriteLine("Not Found Active Generate Sequence.");
            }
            
            
            foreach (var genMask in generateQueue)
            {
                Console.WriteLine("=====Start Export to Mask-rcnn=====");
                Console.WriteLine(
                    $"Folder : {Path.GetFileName(genMask.imageFodlerPath)}\n" +
                    $"Markup : {Path.GetFileName(genMask.markupFilePath)}\n" +
                    $"Color Scheme : {Path.GetFileName(genMask.colorSchemePath)}\n" +
                    $"Save Path : {genMask.saveFolderPath}"
                    );

                // A fresh stopwatch per job, so each printed time covers that one export alone.
                var sw = Stopwatch.StartNew();

                exportToMaskRcnnFormat(
                        genMask.imageFodlerPath,
                        genMask.markupFilePath,
                        genMask.colorSchemePath,
                        genMask.saveFolderPath);

                sw.Stop();

                Console.WriteLine($"=====End Generate Mask Time [{sw.Elapsed}]=====");

            }
            Console.WriteLine("Generate Queue End");
        }

        private void ggToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The output folder sits beside ImageHeadfodler; CreateDirectory does nothing if it
            // already exists.
            string saveDirectory = Path.Combine(ImageHeadfodler, "..", "colorImage_offset");
            Directory.CreateDirectory(saveDirectory);
            
            int i = 0;
            // Only the first element of each pair, the image path, is used here.
            foreach ((string imgPath, string _) in PairCollection)
            {
                string fileName = Path.GetFileName(imgPath);
                string dst = Path.Combine(saveDirectory, fileName);
                Console.WriteLine($"( {i+1} / {PairCollection.Count} )  {fileName}");
                Bitmap image = new Bitmap(imgPath);
                Size size = image.Size;
                Bitmap result = new Bitmap(size.Width, size.Height);
                Graphics g = Graphics.FromImage(result);
                // Copies a mask-sized region that starts at the XY offset and stretches it over
                // the whole output. Example: a 1000x800 image, offset (10,20) and a 500x400 mask
                // take x 10 to 510 and y 20 to 420, scaled up to 1000x800. PairCollection_offsetWH
                // is not applied here.
                g.DrawImage(
                    image,
                    new Rectangle(0, 0, size.Width, size.Height),
                    PairCollection_offsetXY.X,
                    PairCollection_offsetXY.Y,
                    PairCollection_MaskImage.Width,
                    PairCollection_MaskImage.Height,
                    GraphicsUnit.Pixel);
                g.Save();

                // The file keeps the source file name, so an earlier output with that name is
                // overwritten.
                result.Save(dst);
                result.Dispose();
                g.Dispose();
                image.Dispose();

                i++;
            }

        }

        private void exportToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void loadSelectedImageListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var dlg = new OpenFileDialog
            {
                Title = "Save Markup In Single File",
                Filter = "TXT files (*.txt)|*.txt"
            };

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                string path = dlg.FileName;

                // Each line is read as a path, but only its file-name part is kept, so folders
                // written in the list play no role.
                StreamReader reader = new StreamReader(path);
                selectedImageList.Clear();
                while (!reader.EndOfStream)
                {
                    string fileName = reader.ReadLine();
                    string justFileName = Path.GetFileName(fileName);
                    selectedImageList.Add(justFileName);
                }
                reader.Close();

                // List mode restarts from the first entry, and the Aqua buttons show that
                // navigation now follows the list.
                useSelectedImageList = true;
                selectedImageList_iter = 0;
                nextFrameBtn.BackColor = Color.Aqua;
                prevFrameBtn.BackColor = Color.Aqua;
            }
            else
            {
                // 취소
                useSelectedImageList = false;
                // Cancelling turns list mode off but keeps whatever selectedImageList already
                // holds.
                selectedImageList_iter = 0;
                nextFrameBtn.BackColor = Color.Transparent;
                prevFrameBtn.BackColor = Color.Transparent;
            }

        }

        /// <summary>
        /// 사용 중인 모든 리소스를 정리합니다.
        /// </summary>
        /// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit Dispose call, not from
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// One block of a generate-mask queue file, as ReadGenerateMaskQueueDataFromFile reads it.
    /// </summary>
    public class generateMaskQueueData
    {
        /// <summary>
        /// The four paths are passed in this order to exportToMaskRcnnFormat; the log prints just
        /// the file names of the first three and the save path in full.
        /// </summary>
        public string imageFodlerPath;
        public string markupFilePath;
        public string colorSchemePath;
        public string saveFolderPath;
    }
}

/*
 * Drives the main window's collection commands through Ui, which makes forms, temporary folders
 * and images, queues answers to file pickers and message boxes, and calls private handlers by
 * name. Each test puts files on disk and then triggers a load, a drop or a frame step. It then
 * reads the static MainForm.ImagePaths, the frame path label and framesMarkedObjects to see what
 * the window holds. File and folder choices are always queued before the handler that asks for
 * them runs. ImagePaths order is not relied on, so paths are sorted or looked up before they are
 * compared.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MarkedMarkup;
using Xunit;

namespace ObjectMarkup.Tests
{
    /// <summary>Loading image collections and moving through them.</summary>
    public class CollectionTests
    {
        /// <summary>
        /// One rectangle markup line with object id 7, coordinates that read back as x 1, y 2,
        /// width 30 and height 20, and label car. The tests find the object in a frame's object
        /// table by that id.
        /// </summary>
        private const string Rect = "Rect_id: 7 Rect_coordinates: [1; 2; 30; 20] Rect_label: car";

        [Fact]
        public void FolderLoadReadsEachImagesMarkupFile()
        {
            var form = Ui.NewForm();
            string dir = Ui.NewHomeDir();
            string[] images = Ui.MakeImages(dir, 2);
            // Only frame_1.txt is written, so of the two images only the second has markup. The
            // folder itself comes from the home-folder choice queued next.
            File.WriteAllText(Path.Combine(dir, "frame_1.txt"), Rect + "\n");
            Ui.ChooseHomeFolder(dir);

            Ui.Call(form, "LoadAllImagesToolStripMenuItem_Click", null, null);

            // The frame index of the marked image is looked up, not taken as 1, because ImagePaths
            // order is not assumed.
            int frame = Array.IndexOf(MainForm.ImagePaths, images[1]);
            var rect = (RectangleInfo)form.framesMarkedObjects.allFramesObjects[frame][7];
            Assert.Equal(new RectangleF(1, 2, 30, 20), rect.rectCoords);
            // Loading the markup also registers its label, so car is the only label the window
            // knows.
            Assert.Equal(new[] { "car" }, form.AllLabels);
            Assert.Equal(2, MainForm.ImagePaths.Length);
        }

        [Fact]
        public void LoadsThatFindNothingSaySoAndKeepTheCollection()
        {
            var form = Ui.NewForm();
            string dir = Ui.NewHomeDir();
            string[] images = Ui.MakeImages(dir, 2);
            foreach (string image in images)
            {
                // Both images get a .txt file beside them, so loads of unmarked images find
                // nothing.
                File.WriteAllText(Path.ChangeExtension(image, ".txt"), Rect + "\n");
            }
            // The folder is loaded once first, so each failed load below has a collection to keep.
            Ui.Call(form, "LoadAllImagesFromFolder", dir);
            // Each failing load shows a MessageBoxForm, and the OK answer is queued before the
            // call that raises it.
            void AnswerMessage() => Ui.Answer("MessageBoxForm", box => Ui.Click(box, "OK"));
            // After a failed load the same two paths must remain, and a step forward must still
            // show a png frame.
            void StillLoaded()
            {
                Assert.Equal(images, MainForm.ImagePaths.OrderBy(p => p));
                Ui.Call(form, "nextFrameBtn_Click", null, null);
                Assert.EndsWith(".png", form.FramePathLabel.Text);
            }

            AnswerMessage();
            // A fresh folder holds no images.
            Ui.Call(form, "LoadAllImagesFromFolder", Ui.NewDir());
            StillLoaded();

            // Every chosen image has markup.
            Ui.ChooseFiles(images);
            AnswerMessage();
            Ui.Call(form, "LoadUnmarkedImagesToolStripMenuItem_Click", null, null);
            StillLoaded();

            // No colorMap / depthMap pairs.
            Ui.ChooseHomeFolder(dir);
            AnswerMessage();
            // The home folder holds only frame_ images, so the pair load finds nothing to pair.
            Ui.Call(form, "loadFromPairListbetaToolStripMenuItem_Click", null, null);
            StillLoaded();
        }

        [Fact]
        public void TypedFrameNameIsFound()
        {
            var (form, dir) = MarkupFileTests.Collection(3);
            // A left click on the frame path label places a single ComboBox in panel1 for typing a
            // frame name.
            Ui.Call(form, "FramePathLabel_MouseClick", null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            var box = form.panel1.Controls.OfType<ComboBox>().Single();

            // Typed: the caret stands after the text and nothing is selected.
            box.Text = "frame_2";
            box.Select(box.Text.Length, 0);
            // Pending messages are pumped so the text and caret settle before the paint counter is
            // attached.
            Application.DoEvents();
            int painted = 0;
            form.markedObjectsMainControl.Paint += (s, e) => painted++;
            // Enter looks up the typed name. The text frame_2 has no extension and is expected to
            // find frame_2.png.
            Ui.Call(form, "findImageComboBox_keyDown", box, new KeyEventArgs(Keys.Enter));
            // Messages are pumped again so the repaint happens and the counter can see it.
            Application.DoEvents();

            Assert.Equal("frame_2.png", Path.GetFileName(form.FramePathLabel.Text));
            // The found frame is shown at once.
            Assert.NotEqual(0, painted);
        }

        [Fact]
        public void DroppedFolderAndMarkupFileAreLoaded()
        {
            var form = Ui.NewForm();
            string dir = Ui.NewDir();
            Ui.MakeImages(dir, 1);
            string markup = Path.Combine(Ui.NewDir(), "markup.txt");
            // The markup text has a first line, then a Frame_name / Frame_number header that ties
            // the following rectangle to frame_0.png at index 0.
            File.WriteAllText(markup, "info\nFrame_name: frame_0.png Frame_number: 0\n" + Rect + "\n");
            // Wraps one path in the FileName data format, the way a file drop carries it, with
            // Copy as both the allowed and the chosen effect.
            DragEventArgs Drop(string path) => new DragEventArgs(new DataObject("FileName", new[] { path }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);

            // The folder drop comes first, so the markup file is read against a one-image
            // collection.
            Ui.Call(form, "MainForm_DragDrop", null, Drop(dir));
            Assert.Single(MainForm.ImagePaths);
            Ui.Call(form, "MainForm_DragDrop", null, Drop(markup));

            Assert.Equal("car", form.framesMarkedObjects.allFramesObjects[0][7].label);
            // Loading rectangle markup also switches the control to rectangle markup.
            Assert.Equal(MarkedObjectsMainControl.MarkupType.Rectangle, form.markedObjectsMainControl.GetMarkupType());
        }

        [Fact]
        public void SelectedImagesAreLoadedAndTheirMarkupSaved()
        {
            var form = Ui.NewForm();
            string[] images = Ui.MakeImages(Ui.NewDir(), 2);
            Ui.ChooseFiles(images);
            Ui.Call(form, "LoadSelectedImagesToolStripMenuItem_Click", null, null);
            Assert.Equal(images, MainForm.ImagePaths.OrderBy(p => p));

            // Polygon markup (the mode the window opens in) also saves its colour scheme.
            string saved = Path.Combine(Ui.NewDir(), "saved.txt");
            // The save dialog gets saved.txt, and the nested call queues saved.pcs for the colour
            // scheme file that is asked for next.
            Ui.ChooseFilesThen(() => Ui.ChooseFiles(Path.ChangeExtension(saved, ".pcs")), saved);
            form.SaveInSingleFileToolStripMenuItem_Click(null, null);

            Assert.True(File.Exists(saved));
        }

        [Fact]
        public void UnmarkedImagesLoadLeavesOutImagesWithMarkup()
        {
            var form = Ui.NewForm();
            string dir = Ui.NewDir();
            string[] images = Ui.MakeImages(dir, 3);
            // Only the middle image, frame_1, has a markup file.
            File.WriteAllText(Path.Combine(dir, "frame_1.txt"), Rect + "\n");
            Ui.ChooseFiles(images);

            Ui.Call(form, "LoadUnmarkedImagesToolStripMenuItem_Click", null, null);

            // Worked case: of frames 0, 1 and 2, only frame 1 has markup, so frames 0 and 2 are
            // loaded.
            Assert.Equal(new[] { images[0], images[2] }, MainForm.ImagePaths.OrderBy(p => p));
        }

        [Fact]
        public void PairFolderPairsColourAndDepthMapsAndSavesOffsetCopies()
        {
            var form = Ui.NewForm();
            string dir = Ui.NewHomeDir();
            // Each image is 40x30 grey with a 4x4 red square at (10, 10). colorMap_1 and
            // depthMap_1 form the only pair. colorMap_2 has only depthMap_2_w, whose name differs,
            // and depthMap_3 has no colour map.
            foreach (string name in new[] { "colorMap_1", "depthMap_1", "colorMap_2", "depthMap_2_w", "depthMap_3" })
            {
                using (var image = new Bitmap(40, 30))
                using (var g = Graphics.FromImage(image))
                {
                    g.Clear(Color.Gray);
                    g.FillRectangle(Brushes.Red, 10, 10, 4, 4);
                    image.Save(Path.Combine(dir, name + ".png"), ImageFormat.Png);
                }
            }
            Ui.ChooseHomeFolder(dir);

            Ui.Call(form, "loadFromPairListbetaToolStripMenuItem_Click", null, null);

            // The collection steps through depth maps, and the matching colour map is kept in
            // PairCollection.
            Assert.Equal(new[] { Path.Combine(dir, "depthMap_1.png") }, MainForm.ImagePaths);
            Assert.True(form.PairCollection_isUse);
            Assert.Equal((Path.Combine(dir, "colorMap_1.png"), Path.Combine(dir, "depthMap_1.png")), form.PairCollection.Single());

            form.PairCollection_OffsetXnumericUpDown.Value = 10;
            form.PairCollection_OffsetYnumericUpDown.Value = 2;
            // With offset X 10 and Y 2, the handler writes shifted colour maps to
            // colorImage_offset, a folder beside the home folder.
            Ui.Call(form, "ggToolStripMenuItem_Click", null, null);

            string copies = Path.Combine(dir, "..", "colorImage_offset");
            using (var copy = new Bitmap(Path.Combine(copies, "colorMap_1.png")))
            {
                Assert.Equal(new Size(40, 30), copy.Size);
                // The red square moved left and up by the offset.
                Assert.Equal(Color.Red.ToArgb(), copy.GetPixel(1, 9).ToArgb());
                // Worked pixels: the square moves from x 10..13, y 10..13 to x 0..3, y 8..11. So
                // (1, 9) is red and (11, 9) lies to the right of it and is grey.
                Assert.Equal(Color.Gray.ToArgb(), copy.GetPixel(11, 9).ToArgb());
            }
            // The copies folder lies outside the test's home folder, so it is removed here.
            Directory.Delete(copies, true);
            // Going to a frame releases the mask shown before.
            var mask = form.PairCollection_MaskImage;
            form.goToFrame(0);
            // GDI+ throws ArgumentException when Width is read on a disposed Bitmap, which is how
            // the release is checked.
            Assert.Throws<System.ArgumentException>(() => mask.Width);

            // A plain collection loaded next is no pair collection.
            Ui.Call(form, "LoadAllImagesFromFolder", Path.GetDirectoryName(Ui.MakeImages(Ui.NewDir(), 2)[0]));
            Ui.Call(form, "nextFrameBtn_Click", null, null);
            Assert.False(form.PairCollection_isUse);
        }

        [Fact]
        public void FrameButtonsStepByOneFiveAndTwentyWithinTheCollection()
        {
            var (form, dir) = MarkupFileTests.Collection(30);
            // Reads the private CurrentFrameNumber field by reflection.
            int Current() => (int)typeof(MainForm).GetField("CurrentFrameNumber", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
            var firstImage = form.markedObjectsMainControl.currImage;

            // Worked clamping over frames 0..29: +1 gives 1, +5 gives 6, +20 gives 26, +5 stops at
            // 29, -20 gives 9, -5 then -1 give 3, and -20 stops at 0.
            Ui.Call(form, "nextFrameBtn_Click", null, null);
            Assert.Equal(1, Current());
            // The frame left behind is released.
            Assert.Throws<System.ArgumentException>(() => firstImage.Width);
            Ui.Call(form, "next5FrameBtn_Click", null, null);
            Assert.Equal(6, Current());
            Ui.Call(form, "next20FrameBtn_Click", null, null);
            Assert.Equal(26, Current());
            Ui.Call(form, "next5FrameBtn_Click", null, null);
            Assert.Equal(29, Current());
            Ui.Call(form, "prev20FrameBtn_Click", null, null);
            Assert.Equal(9, Current());
            Ui.Call(form, "prev5FrameBtn_Click", null, null);
            Ui.Call(form, "prevFrameBtn_Click", null, null);
            Assert.Equal(3, Current());
            Ui.Call(form, "prev20FrameBtn_Click", null, null);
            Assert.Equal(0, Current());
            // The label shows the text Frame path: followed by the full image path.
            Assert.Equal("Frame path: " + MainForm.ImagePaths[0], form.FramePathLabel.Text);
        }

        [Fact]
        public void SelectedImageListLimitsSteppingToItsImages()
        {
            var (form, dir) = MarkupFileTests.Collection(6);
            string list = Path.Combine(Ui.NewDir(), "list.txt");
            // The list names frame_4.png on its own and frame_1.png under another folder. Stepping
            // is then limited to these two entries, in list order.
            File.WriteAllLines(list, new[] { "frame_4.png", Path.Combine("/elsewhere", "frame_1.png") });
            Ui.ChooseFiles(list);
            Ui.Call(form, "loadSelectedImageListToolStripMenuItem_Click", null, null);
            string Shown() => Path.GetFileName(form.FramePathLabel.Text);

            Ui.Call(form, "nextFrameBtn_Click", null, null);
            Assert.Equal("frame_1.png", Shown());
            Ui.Call(form, "next5FrameBtn_Click", null, null);
            // From the last entry, a step of five stays where it is.
            Assert.Equal("frame_1.png", Shown());
            Ui.Call(form, "prevFrameBtn_Click", null, null);
            Assert.Equal("frame_4.png", Shown());
        }

        [Fact]
        public void ZoomInGrowsTheImageAndResetZoomFitsItBack()
        {
            var form = Ui.NewForm();
            string dir = Ui.NewDir();
            // One 80x60 image, with a width-to-height ratio of 4:3.
            Ui.MakeImages(dir, 1, 80, 60);
            Ui.Call(form, "LoadAllImagesFromFolder", dir);
            var control = form.markedObjectsMainControl;
            Size fitted = control.Size;

            Ui.Call(form, "ZoomInToolStripMenuItem_Click", null, null);
            // Zoom in adds 50 to the width, and the height follows the image ratio. For example, a
            // fitted width of 400 becomes 450, and the height becomes 450 / 1.333 = 337.
            Assert.Equal(fitted.Width + 50, control.Width);
            Assert.Equal((int)((fitted.Width + 50) / (80f / 60f)), control.Height);
            // One wheel notch (delta 120) adds a further 150, for 200 over the fitted width.
            Ui.Call(form, "WheelZoom", null, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 120));
            Assert.Equal(fitted.Width + 200, control.Width);

            Ui.Call(form, "ResetZoomToolStripMenuItem_Click", null, null);
            // Reset returns to exactly the fitted size.
            Assert.Equal(fitted, control.Size);
        }
    }
}

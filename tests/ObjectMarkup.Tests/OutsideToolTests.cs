/*
 * Drives the form's jobs that hand work to an outside executable through CallExe, using OpenCV
 * sample images and a clip. The jobs are face detection with and without eye rectification,
 * rectangle tracking over drawn frames, carrying detected faces through shifted copies, and
 * cutting frames from an AVI file. A direct CallExe failure is also covered. Each test builds an
 * image folder, loads it into a new form, calls a private menu handler by name, and reads the
 * results from framesMarkedObjects. It finds frame indexes through MainForm.ImagePaths because
 * their order need not follow the file names.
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
    /// <summary>The jobs that run the outside face / tracking / frame tool through CallExe.</summary>
    public class OutsideToolTests
    {
        /// <summary>
        /// The tests rely on the OpenCV sample images and clip being present under this folder.
        /// </summary>
        private const string OpenCvData = "/usr/share/doc/opencv-doc/examples/data/";

        private static MainForm LoadCollection(string dir)
        {
            var form = Ui.NewForm(inProgramFolder: true);
            Ui.Call(form, "LoadAllImagesFromFolder", dir);
            return form;
        }

        /// <summary>Copies of a photo, each cut a few pixels further right and down.</summary>
        private static string ShiftedCopies(string photo, int count)
        {
            string dir = Ui.NewDir();
            using (var source = new Bitmap(photo))
            {
                for (int i = 0; i < count; i++)
                {
                    // Cloning to 24-bit RGB gives each copy a plain pixel format before it is
                    // saved as PNG.
                    using (var part = source.Clone(new Rectangle(4 * i, 2 * i, source.Width - 20, source.Height - 10), PixelFormat.Format24bppRgb))
                    {
                        part.Save(Path.Combine(dir, $"frame_{i}.png"), ImageFormat.Png);
                    }
                }
            }
            return dir;
        }

        [Fact]
        public void FaceDetectorMarksTheFaceFrameOnly()
        {
            string dir = Ui.NewDir();
            File.Copy(OpenCvData + "messi5.jpg", Path.Combine(dir, "a_messi.jpg"));
            Ui.MakeImages(dir, 1);
            var form = LoadCollection(dir);
            int faceFrame = Array.FindIndex(MainForm.ImagePaths, p => p.EndsWith("a_messi.jpg"));

            Ui.Call(form, "RunFaceDetectorToolStripMenuItem_Click", null, null);

            var faces = form.framesMarkedObjects.allFramesObjects[faceFrame].Values.OfType<FaceInfo>().ToList();
            Assert.NotEmpty(faces);
            // The folder holds exactly two images, so 1 - faceFrame is the generated image, which
            // must get no face.
            Assert.Empty(form.framesMarkedObjects.allFramesObjects[1 - faceFrame]);
            // The player's face lies around x 226..264, y 94..132 of the photo.
            var face = Assert.Single(faces);
            // Only an overlap with the expected area is required, not an exact box.
            Assert.True(face.GetBoundingRectangle().IntersectsWith(new RectangleF(226, 94, 38, 38)));
        }

        [Fact]
        public void FaceDetectorWithRectificationMovesEyePointsOntoFoundEyes()
        {
            // Four times larger, the player's eyes are big enough for the eye cascade.
            string dir = Ui.NewDir();
            using (var photo = new Bitmap(OpenCvData + "messi5.jpg"))
            using (var large = new Bitmap(photo, photo.Width * 4, photo.Height * 4))
            {
                large.Save(Path.Combine(dir, "large.png"), ImageFormat.Png);
            }
            var form = LoadCollection(dir);
            // Other faces may be found too, so the player's face is picked as the one containing
            // (980, 450). That is (245, 112.5) in the original photo, inside the face area named
            // in the first test.
            FaceInfo PlayerFace() => form.framesMarkedObjects.allFramesObjects[0].Values.OfType<FaceInfo>()
                .Single(f => f.GetBoundingRectangle().Contains(980, 450));

            Ui.Call(form, "RunFaceDetectorToolStripMenuItem_Click", null, null);
            // ToArray keeps the first result as its own array, so the comparison holds even if the
            // second run writes into the same array.
            PointF[] plain = PlayerFace().faceCoords.ToArray();
            Ui.Call(form, "RunFaceDetectorWithRectificationToolStripMenuItem_Click", null, null);
            PointF[] adjusted = PlayerFace().faceCoords;

            // An eye point moves onto the eye found; nose and mouth stay where the face box puts them.
            Assert.False(plain.Take(6).SequenceEqual(adjusted.Take(6)));
            Assert.Equal(plain.Skip(6), adjusted.Skip(6));
            // Checks the order still makes sense: point 1 lies left of point 4, and point 4 lies
            // above point 8.
            Assert.True(adjusted[1].X < adjusted[4].X && adjusted[4].Y < adjusted[8].Y);
        }

        [Fact]
        public void TrackObjectsFollowsARectangleThroughLaterFrames()
        {
            string dir = Ui.NewDir();
            // A fixed seed gives the same grey noise each run, so the tracker sees identical input
            // every time.
            var random = new Random(1);
            var background = new Bitmap(120, 90);
            for (int x = 0; x < 120; x++)
                for (int y = 0; y < 90; y++)
                {
                    int v = random.Next(80, 120);
                    background.SetPixel(x, y, Color.FromArgb(v, v, v));
                }
            for (int i = 0; i < 3; i++)
            {
                using (var frame = new Bitmap(background))
                using (var g = Graphics.FromImage(frame))
                {
                    // A 20 x 20 white square with two black quarters moves 10 pixels right per
                    // frame. Frame 2 puts it at x 40, the box expected below.
                    g.FillRectangle(Brushes.White, 20 + 10 * i, 30, 20, 20);
                    g.FillRectangle(Brushes.Black, 20 + 10 * i, 30, 10, 10);
                    g.FillRectangle(Brushes.Black, 30 + 10 * i, 40, 10, 10);
                    frame.Save(Path.Combine(dir, $"frame_{i}.png"), ImageFormat.Png);
                }
            }
            var form = LoadCollection(dir);
            int first = Array.FindIndex(MainForm.ImagePaths, p => p.EndsWith("frame_0.png"));
            form.framesMarkedObjects.goToFrame(first);
            int id = form.framesMarkedObjects.addObject(new RectangleInfo { rectCoords = new RectangleF(20, 30, 20, 20), label = "box" });

            Ui.Call(form, "TrackObjectsToolStripMenuItem_Click", null, null);

            for (int i = 0; i < 3; i++)
            {
                int frame = Array.FindIndex(MainForm.ImagePaths, p => p.EndsWith($"frame_{i}.png"));
                // The tracked box keeps the id and label of the one drawn on frame_0.
                var rect = (RectangleInfo)form.framesMarkedObjects.allFramesObjects[frame][id];
                Assert.Equal("box", rect.label);
                Assert.Equal(new RectangleF(20 + 10 * i, 30, 20, 20), rect.rectCoords);
            }
        }

        [Fact]
        public void FindFaceAppearancesCarriesDetectedFacesToTheNextFrames()
        {
            var form = LoadCollection(ShiftedCopies(OpenCvData + "messi5.jpg", 3));

            Ui.Call(form, "FindFaceAppearancesToolStripMenuItem_Click", null, null);

            var perFrame = Enumerable.Range(0, 3).Select(i => Array.FindIndex(MainForm.ImagePaths, p => p.EndsWith($"frame_{i}.png")))
                .Select(f => form.framesMarkedObjects.allFramesObjects[f].Where(o => o.Value is FaceInfo).Select(o => o.Key).ToList()).ToList();
            // One face shows, so each frame holds one face model, and it keeps its id throughout.
            Assert.All(perFrame, ids => Assert.Single(ids));
            Assert.Single(perFrame.SelectMany(ids => ids).Distinct());
        }

        [Fact]
        public void LoadFromAviMakesTheCroppedFramesTheCollection()
        {
            var form = Ui.NewForm(inProgramFolder: true);
            string outFolder = Path.Combine(Ui.NewDir(), "frames");
            // Sets up the frame-cutting dialog's answer before the handler shows it. The first and
            // last frame numbers are both included, so 10..14 gives five frames.
            void LoadFrames(int first, int last) => Ui.Answer("SaveFramesForm", dialog =>
            {
                dialog.Controls["aviTextBox"].Text = OpenCvData + "Megamind.avi";
                dialog.Controls["folderTextBox"].Text = outFolder;
                dialog.Controls["ratioTextBox"].Text = "1 / 1";
                ((NumericUpDown)dialog.Controls["firstFrameUpDown"]).Value = first;
                ((NumericUpDown)dialog.Controls["lastFrameUpDown"]).Value = last;
                Ui.Click(dialog, "OK");
            });
            LoadFrames(10, 14);

            Ui.Call(form, "loadFromAVIToolStripMenuItem_Click", null, null);

            Assert.Equal(5, MainForm.ImagePaths.Length);
            Assert.All(MainForm.ImagePaths, p => Assert.StartsWith(outFolder, p));
            // Cropped to 1 / 1.
            Assert.Equal(form.markedObjectsMainControl.currImage.Width, form.markedObjectsMainControl.currImage.Height);
            Assert.True(form.Enabled);

            // Frames past the clip's end: the tool fails, the user is told, the window stays usable.
            LoadFrames(5000, 5002);
            var shown = new System.Collections.Generic.List<string>();
            // The second answer is set up inside the first, so the box that follows the first one
            // is answered too.
            Ui.Answer("MessageBoxForm", box => { shown.Add(box.Text); Ui.Answer("MessageBoxForm", next => { shown.Add(next.Text); Ui.Click(next, "OK"); }); Ui.Click(box, "OK"); });
            Ui.Call(form, "loadFromAVIToolStripMenuItem_Click", null, null);
            Assert.Equal(new[] { "Error", "Error" }, shown);
            Assert.True(form.Enabled);
            // After the failure the collection still holds the five frames from the earlier run.
            Assert.Equal(5, MainForm.ImagePaths.Length);
        }

        [Fact]
        public void CallExeReportsFalseWhenTheToolMakesNoOutput()
        {
            Ui.NewForm(inProgramFolder: true);
            string outFile = Path.Combine(Ui.NewDir(), "out.txt");
            string shown = null;
            Ui.Answer("MessageBoxForm", box => { shown = box.Text; Ui.Click(box, "OK"); });

            // The paths do not exist, so the tool writes no out_file. run reports that as false
            // and shows an error box.
            bool ran = CallExe.run("BrarovelFacelogoCppExe.exe", "-track_objects -rects \"/nowhere/rects.txt\" -im_dir \"/nowhere\" -out_file \"" + outFile + "\"", true, outFile);

            Assert.False(ran);
            Assert.Equal("Error", shown);
            Assert.False(File.Exists(outFile));
        }
    }
}

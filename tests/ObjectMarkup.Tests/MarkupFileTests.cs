/*
 * Exercises the markup program's file round trips through a loaded main window. It covers single
 * and per-frame markup files, cropped and full-image export, format conversions, loading and
 * merging markup, and the crash-backup and exit-prompt saves. Most tests start from Collection,
 * pick a frame with goToFrame, add objects through framesMarkedObjects, then drive either public
 * members of markedObjectsMainControl or private menu handlers called by name. Dialog answers and
 * file choices are set up before the call that shows them, so the order of those setup lines
 * matters. The exit-prompt test runs in its own application domain through ExitPromptWindow.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using MarkedMarkup;
using Xunit;

namespace ObjectMarkup.Tests
{
    public class MarkupFileTests
    {
        /// <summary>
        /// Each read of a single file replaces every frame's objects rather than merging. After the
        /// rectangle file is read, frame 1 is empty; after the polygon file is read, frame 0 is
        /// empty.
        /// </summary>
        [Fact]
        public void SingleFileMarkupComesBackForRectangleAndPolygonFrames()
        {
            var (form, dir) = Collection(3);
            string[] paths = MainForm.ImagePaths;
            var frames = form.framesMarkedObjects;
            frames.goToFrame(0);
            // addObject returns the id that keys the object in allFramesObjects for that frame,
            // which the asserts later use to find it.
            int rectId = frames.addObject(new RectangleInfo { rectCoords = new RectangleF(5, 6, 20, 10), label = "car" });
            frames.goToFrame(1);
            var outline = new List<PointF> { new PointF(1, 2), new PointF(30, 2), new PointF(30, 40) };
            // A brace in a label is kept as it is.
            int polyId = frames.addObject(new PolygonInfo(outline, "road{1}", 0));

            var control = form.markedObjectsMainControl;
            string rectFile = Path.Combine(dir, "rects.txt"), polyFile = Path.Combine(dir, "polys.txt");
            // The current markup type decides which objects writeToSingleFile writes, so each file
            // holds only one kind of object.
            control.changeMarkupType(MarkedObjectsMainControl.MarkupType.Rectangle);
            control.writeToSingleFile(paths, rectFile);
            control.changeMarkupType(MarkedObjectsMainControl.MarkupType.Polygon);
            control.writeToSingleFile(paths, polyFile);

            control.readFromSingleFiles(paths, rectFile);
            var rect = (RectangleInfo)frames.allFramesObjects[0][rectId];
            Assert.Equal(new RectangleF(5, 6, 20, 10), rect.rectCoords);
            Assert.Equal("car", rect.label);
            Assert.Empty(frames.allFramesObjects[1]);

            control.readFromSingleFiles(paths, polyFile);
            var polygon = (PolygonInfo)frames.allFramesObjects[1][polyId];
            Assert.Equal(outline, polygon.Polygon);
            Assert.Equal("road{1}", polygon.label);
            Assert.Empty(frames.allFramesObjects[0]);
        }
    
        /// <summary>
        /// The first line of every single markup file built here; the reader expects a Frame_name
        /// line right after it.
        /// </summary>
        private const string Info = "Frame_width: 64 Frame_height: 48";

        /// <summary>
        /// Ten points in a fixed order. The ArTrainer test shows anchor 1 taken from the third
        /// point (14 20) and anchor 9 from the last (22 30), so the output order is not the list
        /// order.
        /// </summary>
        private static string Face(int id, string label = "Face") =>
            $"Face_id: {id} Face_coordinates: [10 20; 12 20; 14 20; 20 20; 22 20; 24 20; 17 25; 12 30; 17 30; 22 30] Face_label: {label}";

        /// <summary>A window with a loaded collection of frame_0.png ... in a fresh folder.</summary>
        internal static (MainForm, string) Collection(int count)
        {
            var form = Ui.NewForm();
            string dir = Ui.NewDir();
            Ui.MakeImages(dir, count);
            // The loader is private and is called by name. It fills the static
            // MainForm.ImagePaths, so each Collection call replaces the paths every test reads.
            Ui.Call(form, "LoadAllImagesFromFolder", dir);
            return (form, dir);
        }

        /// <summary>
        /// Frame indexes follow the order of ImagePaths, not the file names, so tests look them up
        /// by name; an absent name gives -1.
        /// </summary>
        private static int Frame(string name) => System.Array.FindIndex(MainForm.ImagePaths, p => Path.GetFileName(p) == name);

        private static string MarkupFile(params string[] lines)
        {
            // A new folder per call keeps output written next to the markup file, such as
            // markup_artrainer.txt, from clashing between calls.
            string path = Path.Combine(Ui.NewDir(), "markup.txt");
            File.WriteAllLines(path, lines);
            return path;
        }

        /// <summary>
        /// The plain multiple-file save writes only frames that hold objects. The final save writes
        /// every frame, giving an empty frame an empty file.
        /// </summary>
        [Fact]
        public void MultipleFilesSaveWritesEachFramesFileAndFinalSaveEveryFrame()
        {
            var (form, dir) = Collection(3);
            form.markedObjectsMainControl.changeMarkupType(MarkedObjectsMainControl.MarkupType.Rectangle);
            form.framesMarkedObjects.goToFrame(Frame("frame_0.png"));
            int id = form.framesMarkedObjects.addObject(new RectangleInfo { rectCoords = new RectangleF(3, 4, 10, 12), label = "car" });

            Ui.Call(form, "SaveInMultipleFilesToolStripMenuItem_Click", null, null);
            Assert.True(File.Exists(Path.Combine(dir, "frame_0.txt")));
            Assert.False(File.Exists(Path.Combine(dir, "frame_2.txt")));
            form.markedObjectsMainControl.readFromMultipleFiles(MainForm.ImagePaths);
            Assert.Equal(new RectangleF(3, 4, 10, 12), ((RectangleInfo)form.framesMarkedObjects.allFramesObjects[Frame("frame_0.png")][id]).rectCoords);

            // An edit after the save keeps the final save from ending the test run (Application.Exit).
            form.needHelpToExit = true;
            Ui.Call(form, "FinalSaveToolStripMenuItem_Click", null, null);
            Assert.All(Enumerable.Range(0, 3), i => Assert.True(File.Exists(Path.Combine(dir, $"frame_{i}.txt"))));
            // Frame 2 never held an object, so its file exists but is empty.
            Assert.Equal("", File.ReadAllText(Path.Combine(dir, "frame_2.txt")));
        }

        [Fact]
        public void CroppedAndFullImagesAreSavedPerObject()
        {
            var (form, dir) = Collection(1);
            form.markedObjectsMainControl.changeMarkupType(MarkedObjectsMainControl.MarkupType.Rectangle);
            form.framesMarkedObjects.goToFrame(0);
            form.framesMarkedObjects.addObject(new RectangleInfo { rectCoords = new RectangleF(3, 4, 10, 12), label = "car" });
            form.framesMarkedObjects.addObject(new RectangleInfo { rectCoords = new RectangleF(50, 40, 30, 30), label = "car" });
            string crops = Ui.NewDir(), full = Ui.NewDir();

            // Crops come from the current markup type's objects, one image per object.
            form.markedObjectsMainControl.saveCroppedImages(MainForm.ImagePaths, crops);
            form.markedObjectsMainControl.saveFullImagesWithMarkup(MainForm.ImagePaths, full);

            // The second box is cut at the image's edge.
            var sizes = Directory.GetFiles(crops).Select(f => { using (var b = new Bitmap(f)) return b.Size; }).OrderBy(z => z.Width).ToList();
            // Sorting by width makes the check independent of the crop files' names. The 14 x 8
            // size means the frame ends 14 pixels right of x 50 and 8 pixels below y 40.
            Assert.Equal(new[] { new Size(10, 12), new Size(14, 8) }, sizes);
            // Full images go into a folder named after the label, with one png and one txt per
            // object; the txt holds that object's markup line.
            var texts = Directory.GetFiles(Path.Combine(full, "car"), "*.txt").Select(File.ReadAllText).ToList();
            Assert.Equal(2, Directory.GetFiles(Path.Combine(full, "car"), "*.png").Length);
            Assert.Contains(texts, t => t.StartsWith("Rect_id: ") && t.Contains("[3; 4; 10; 12] Rect_label: car"));

            // An oval's crop is the box that bounds it.
            form.markedObjectsMainControl.changeMarkupType(MarkedObjectsMainControl.MarkupType.Oval);
            // The chord runs from x 10 to x 50 at y 20 and the oval is 16 wide, so the bounding
            // box is 40 x 16.
            form.framesMarkedObjects.addObject(new OvalInfo { label = "eye", ovalChord = new Oval { First = new PointF(10, 20), Second = new PointF(50, 20), Width = 16 } });
            string ovalCrops = Ui.NewDir();
            form.markedObjectsMainControl.saveCroppedImages(MainForm.ImagePaths, ovalCrops);
            using (var crop = new Bitmap(Directory.GetFiles(ovalCrops).Single()))
            {
                Assert.Equal(new Size(40, 16), crop.Size);
            }
        }

        [Fact]
        public void MultipleFilesBecomeOneMarkupFile()
        {
            // What Convert File -> Multiple Files Into Single does with the chosen images.
            var (form, dir) = Collection(2);
            File.WriteAllText(Path.Combine(dir, "frame_1.txt"), "Rect_id: 4 Rect_coordinates: [1; 2; 30; 20] Rect_label: car\n");
            string[] chosen = { Path.Combine(dir, "frame_0.png"), Path.Combine(dir, "frame_1.png") };
            string single = Path.Combine(Ui.NewDir(), "single.txt");

            // A separate FramesMarkedObjects sized to the chosen images, so the conversion does
            // not touch the form's loaded markup.
            var converted = new FramesMarkedObjects(chosen.Length);
            converted.readFromMultipleFiles(chosen);
            converted.writeToSingleFile(chosen, single, "info", MarkedObjectsMainControl.MarkupType.Rectangle, true);

            // frame_0 has no markup file and is left out. The given info string becomes the first
            // line, then frame_1's name line and its rectangle.
            Assert.Equal(new[]
            {
                "info",
                "Frame_name: frame_1.png Frame_number: 1",
                "Rect_id: 4 Rect_coordinates: [1; 2; 30; 20] Rect_label: car"
            }, File.ReadAllLines(single));
        }

        [Fact]
        public void ArTrainerConversionWritesTenLinesAFaceAndNothingForAnInfoOnlyFile()
        {
            var form = Ui.NewForm();
            string markup = MarkupFile(Info, "Frame_name: a.ppm Frame_number: 0", Face(1),
                "Rect_id: 2 Rect_coordinates: [1; 2; 3; 4] Rect_label: car");
            Ui.ChooseFiles(markup);
            Ui.Answer("MessageBoxForm", box => Ui.Click(box, "OK"));

            Ui.Call(form, "InArtrainerFormatToolStripMenuItem_Click", null, null);

            // Empty lines are dropped before counting. Only the face's ten points are written; the
            // rectangle line adds nothing.
            string[] lines = File.ReadAllLines(Path.Combine(Path.GetDirectoryName(markup), "markup_artrainer.txt")).Where(l => l != "").ToArray();
            Assert.Equal(10, lines.Length);
            Assert.Equal("ppm: a.ppm x: 10 y: 20  anchorTypeInt: 0  anchorType: Right_outer_eye", lines[0]);
            Assert.Equal("ppm: a.ppm x: 14 y: 20  anchorTypeInt: 1  anchorType: Right_inner_eye", lines[1]);
            Assert.Equal("ppm: a.ppm x: 22 y: 30  anchorTypeInt: 9  anchorType: Mouth_left", lines[9]);

            string infoOnly = MarkupFile(Info);
            Ui.ChooseFiles(infoOnly);
            Ui.Call(form, "InArtrainerFormatToolStripMenuItem_Click", null, null);
            // A file with only the info line still produces an output file, and it is empty.
            Assert.Equal("", File.ReadAllText(Path.Combine(Path.GetDirectoryName(infoOnly), "markup_artrainer.txt")));
        }

        [Fact]
        public void LoadedMarkupSwitchesToTheTypeOfItsFirstObject()
        {
            var (form, dir) = Collection(2);
            var oval = new OvalInfo { label = "eye", ovalChord = new Oval { First = new PointF(1.5f, 2), Second = new PointF(30, 2), Width = 10 } };
            string first = "Frame_name: " + Path.GetFileName(MainForm.ImagePaths[0]) + " Frame_number: 0";
            // ToString(3) writes the oval under id 3, which is the key read back below.
            string ovals = MarkupFile(Info, first, oval.ToString(3));
            // A comma-decimal culture reads the file's invariant numbers too.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as the decimal mark, so 1.5 in the file must still be read as
            // 1.5.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Ui.Call(form, "loadMarkupFile", ovals, true);
            }
            finally
            {
                // Restored in finally so the culture change cannot leak into other tests on this
                // thread.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
            Assert.Equal(MarkedObjectsMainControl.MarkupType.Oval, form.markedObjectsMainControl.GetMarkupType());
            var loaded = (OvalInfo)form.framesMarkedObjects.allFramesObjects[0][3];
            Assert.Equal(("eye", new PointF(1.5f, 2), new PointF(30, 2), 10f), (loaded.label, loaded.ovalChord.First, loaded.ovalChord.Second, loaded.ovalChord.Width));

            string scheme = Path.Combine(Ui.NewDir(), "scheme.pcs");
            // A colour scheme line holds label, (r,g,b) and a number. Loading polygon markup asks
            // for this file, so it is chosen before the load.
            File.WriteAllText(scheme, "road:(10,20,30):0\n");
            string polygons = MarkupFile(Info, first, "Poly_id: 5 Poly_coordinates: 3 [1; 1],[9; 1],[9; 9] Poly_label: road Poly_DrawIndex: 0");
            Ui.ChooseFiles(scheme);
            Ui.Call(form, "loadMarkupFile", polygons, true);

            Assert.Equal(MarkedObjectsMainControl.MarkupType.Polygon, form.markedObjectsMainControl.GetMarkupType());
            Assert.Equal(Color.FromArgb(10, 20, 30), Settings.PolygonColorScheme.ColorScheme["road"]);
            // The window shows the loaded file's path after the "Markup: " prefix.
            Assert.Equal("Markup: " + polygons, form.MakrupPathLabel.Text);
        }

        /// <summary>
        /// The added file reuses draw index 0 for sky, which road already holds. After the merge
        /// and a save and reload, three distinct draw indexes remain, so the added object got a new
        /// one.
        /// </summary>
        [Fact]
        public void AddedPolygonMarkupMergesWithNewIdsAndDrawIndexesThatSurviveASaveAndLoad()
        {
            var (form, dir) = Collection(1);
            // The first file's ids are the ones a new program would hand out next.
            int next = Id.getId() + 1;
            string line = "Poly_id: {0} Poly_coordinates: 3 [1; 1],[9; 1],[9; 9] Poly_label: {1} Poly_DrawIndex: {2}";
            string first = MarkupFile(Info, "Frame_name: frame_0.png Frame_number: 0", string.Format(line, next, "road", 0), string.Format(line, next + 1, "road", 1));
            string scheme = Path.Combine(Ui.NewDir(), "scheme.pcs");
            File.WriteAllText(scheme, "road:(10,20,30):0\nsky:(0,0,200):1\n");
            Ui.ChooseFiles(scheme);
            Ui.Call(form, "loadMarkupFile", first, true);
            // Supplies the markup file to add and then the scheme file for the dialogs the add
            // handler opens.
            Ui.ChooseFilesThen(() => Ui.ChooseFiles(scheme), MarkupFile(Info, "Frame_name: frame_0.png Frame_number: 0", string.Format(line, 7, "sky", 0)));

            Ui.Call(form, "addMarkupToolStripMenuItem_Click", null, null);

            var frame = form.framesMarkedObjects.allFramesObjects[0];
            Assert.Equal(new[] { "road", "road", "sky" }, frame.Values.Select(o => o.label).OrderBy(l => l));
            string saved = Path.Combine(Ui.NewDir(), "saved.txt");
            Ui.ChooseFiles(saved);
            form.SaveInSingleFileToolStripMenuItem_Click(null, null);
            Ui.ChooseFiles(scheme);
            Ui.Call(form, "loadMarkupFile", saved, true);
            // getPolygons reads the current frame, so the form is moved to frame 0 after the
            // reload.
            form.goToFrame(0);
            Assert.Equal(3, form.framesMarkedObjects.getPolygons().Values.Select(p => p.DrawIndex).Distinct().Count());
        }

        /// <summary>
        /// A rectangle line where the Frame_name line belongs raises a box titled "Error" and loads
        /// nothing.
        /// </summary>
        [Fact]
        public void MarkupFileWhoseSecondLineIsNoFrameNameIsRefused()
        {
            var (form, dir) = Collection(1);
            string shown = null;
            Ui.Answer("MessageBoxForm", box => { shown = box.Text; Ui.Click(box, "OK"); });

            form.markedObjectsMainControl.readFromSingleFiles(MainForm.ImagePaths, MarkupFile(Info, "Rect_id: 1 Rect_coordinates: [1; 2; 3; 4] Rect_label: car"));

            Assert.Equal("Error", shown);
            Assert.Empty(form.framesMarkedObjects.allFramesObjects[0]);
        }

        /// <summary>
        /// Both source lines share Rect_id 5 across two frames. After the split they come back
        /// under ids 0 and 1.
        /// </summary>
        [Fact]
        public void SplitAppearanceGivesEveryRectangleLineItsOwnId()
        {
            var (form, dir) = Collection(2);
            string source = MarkupFile(Info, "Frame_name: frame_0.png Frame_number: 0", "Rect_id: 5 Rect_coordinates: [1; 2; 30; 20] Rect_label: car",
                "Frame_name: frame_1.png Frame_number: 1", "Rect_id: 5 Rect_coordinates: [3; 2; 30; 20] Rect_label: car");
            string split = Path.Combine(Ui.NewDir(), "split.txt");
            Ui.ChooseFilesThen(() => Ui.ChooseFiles(split), source);
            Ui.Answer("MessageBoxForm", box => Ui.Click(box, "OK"));

            Ui.Call(form, "splitAppearanceToolStripMenuItem_Click", null, null);
            form.markedObjectsMainControl.readFromSingleFiles(MainForm.ImagePaths, split);

            Assert.Equal(new RectangleF(1, 2, 30, 20), ((RectangleInfo)form.framesMarkedObjects.allFramesObjects[Frame("frame_0.png")][0]).rectCoords);
            Assert.Equal(new RectangleF(3, 2, 30, 20), ((RectangleInfo)form.framesMarkedObjects.allFramesObjects[Frame("frame_1.png")][1]).rectCoords);
        }

        [Fact]
        public void CrashBackupAndExitPromptSaveWriteTheMarkup()
        {
            var (form, dir) = Collection(1);
            form.markedObjectsMainControl.changeMarkupType(MarkedObjectsMainControl.MarkupType.Rectangle);
            form.framesMarkedObjects.goToFrame(0);
            form.framesMarkedObjects.addObject(new RectangleInfo { rectCoords = new RectangleF(3, 4, 10, 12), label = "car" });
            Ui.Answer("MessageBoxForm", box => Ui.Click(box, "OK"));

            // The crash save asks nothing of the user and writes Last_markup_backup.txt into the
            // folder above the images' folder.
            form.FatalSaveInSingleFile();

            string backup = Path.Combine(Path.GetDirectoryName(dir), "Last_markup_backup.txt");
            Assert.Contains("[3; 4; 10; 12] Rect_label: car", File.ReadAllText(backup));

            string saved = Path.Combine(Ui.NewDir(), "saved.txt");
            Ui.ChooseFiles(saved);
            form.SaveInSingleFileToolStripMenuItem_Click(null, null);
            Assert.Contains("[3; 4; 10; 12] Rect_label: car", File.ReadAllText(saved));
            // A successful single-file save clears needHelpToExit.
            Assert.False(form.needHelpToExit);
        }

        [Fact]
        public void ClosingWithUnsavedMarkupAsksAndSavesBeforeClosing()
        {
            // Saving from the prompt ends the program (Application.Exit), so the window lives in
            // its own application domain and the other tests keep theirs.
            var domain = System.AppDomain.CreateDomain("exit prompt", null, System.AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // ExitPromptWindow derives from MarshalByRefObject, so this is a proxy and its
                // calls run inside the new domain.
                var window = (ExitPromptWindow)domain.CreateInstanceAndUnwrap(typeof(ExitPromptWindow).Assembly.FullName, typeof(ExitPromptWindow).FullName);
                // Cancel leaves the window open, so it is not disposed.
                Assert.False(window.CloseAnswering("Cancel", null));
                string saved = Path.Combine(Ui.NewDir(), "saved.txt");
                Assert.True(window.CloseAnswering("Yes", saved));
                Assert.Contains("[3; 4; 10; 12] Rect_label: car", File.ReadAllText(saved));
            }
            finally
            {
                // Unloading in finally removes the window's domain even when an assert fails.
                System.AppDomain.Unload(domain);
            }
        }
    }

    /// <summary>A main window with unsaved markup, closed by its user.</summary>
    public class ExitPromptWindow : System.MarshalByRefObject
    {
        /// <summary>
        /// Lives only inside the separate domain.
        /// </summary>
        private readonly MainForm form;

        public ExitPromptWindow()
        {
            (form, _) = MarkupFileTests.Collection(1);
            form.markedObjectsMainControl.changeMarkupType(MarkedObjectsMainControl.MarkupType.Rectangle);
            // No goToFrame is called here, so the rectangle goes to whatever frame the loaded
            // collection starts on.
            form.framesMarkedObjects.addObject(new RectangleInfo { rectCoords = new RectangleF(3, 4, 10, 12), label = "car" });
        }

        /// <summary>Closes the window, answers the save prompt, and tells whether it closed.</summary>
        public bool CloseAnswering(string answer, string savePath)
        {
            // The answer is set up before Close because closing with unsaved markup shows the
            // prompt. With a path given, the save dialog choice is set up inside the answer.
            Ui.Answer("MessageBoxForm", box => { if (savePath != null) Ui.ChooseFiles(savePath); Ui.Click(box, answer); });
            form.Close();
            // Returns IsDisposed as the sign that the window really closed.
            return form.IsDisposed;
        }
    }
}

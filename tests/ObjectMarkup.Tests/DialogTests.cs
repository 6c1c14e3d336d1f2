/*
 * Opens the program's dialogs, directly or through the main window, and checks what they return
 * and where they write. The cases are the label dialog on a new rectangle, the labels offered per
 * markup type, SaveFramesForm's input checks, the around-detector values written to the settings
 * file, and the class priority list. Settings is static and shared across tests. So tests that
 * change its colour scheme, priorities or detector values first set what they read, and some
 * restore values afterward.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MarkedMarkup;
using ObjectMarkup.Forms;
using Xunit;

namespace ObjectMarkup.Tests
{
    /// <summary>
    /// Each test here sets up the static Settings values it reads instead of relying on earlier
    /// tests.
    /// </summary>
    public class DialogTests
    {
        [Fact]
        public void NewRectangleGetsTheLabelTypedInTheLabelDialog()
        {
            var (form, dir) = MarkupFileTests.Collection(2);
            Ui.Call(form, "RectangleToolStripMenuItem_Click", null, null);
            var rectangles = form.markedObjectsMainControl.markedRectangleControl;

            // Both answers are queued before the mouse events: the label dialog gets car, and the
            // warning for a label not yet known gets Yes.
            Ui.Answer("SetMarkupObjectForm", dialog =>
            {
                ((SetMarkupObjectForm)dialog).LabelText = "car";
                Ui.Click(dialog, "OK");
            });
            Ui.Answer("MessageBoxForm", box => Ui.Click(box, "Yes"));
            // A left drag from (10, 10) to (60, 50) in control coordinates draws one rectangle.
            rectangles.MarkedRectanglesArray_MouseDown(null, new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
            rectangles.MarkedRectanglesArray_MouseMove(null, new MouseEventArgs(MouseButtons.Left, 0, 60, 50, 0));
            rectangles.MarkedRectanglesArray_MouseUp(null, new MouseEventArgs(MouseButtons.Left, 1, 60, 50, 0));

            var made = form.framesMarkedObjects.getRectangles().Values.Single();
            Assert.Equal("car", made.label);
            Assert.Contains("car", form.AllLabels);
        }

        [Fact]
        public void LabelDialogOffersColorSchemeClassesOnlyForPolygons()
        {
            // sky exists only in the polygon colour scheme, not in the passed label list.
            Settings.PolygonColorScheme.ColorScheme["sky"] = Color.Blue;
            var labels = new List<string> { "car" };
            var polygonItems = new SetMarkupObjectForm(labels, MarkedObjectsMainControl.MarkupType.Polygon).Controls.OfType<ComboBox>().Single().Items.Cast<string>();
            var rectangleItems = new SetMarkupObjectForm(labels, MarkedObjectsMainControl.MarkupType.None).Controls.OfType<ComboBox>().Single().Items.Cast<string>();
            // The scheme is cleared before the asserts, so a failed assert does not leave sky
            // behind for other tests.
            Settings.PolygonColorScheme.ColorScheme.Clear();

            Assert.Equal(new[] { "car", "sky" }, polygonItems);
            // Markup type None is offered only the passed labels, so colour scheme classes reach
            // polygon markup alone.
            Assert.Equal(new[] { "car" }, rectangleItems);
        }

        [Fact]
        public void SaveFramesFormChecksFileFolderRatioAndRange()
        {
            string avi = Path.Combine(Ui.NewDir(), "clip.avi");
            // An empty file is enough, since CheckInput only needs the video file to exist.
            File.WriteAllText(avi, "");
            var dialog = new SaveFramesForm("4 / 3");
            TextBox Box(string name) => (TextBox)dialog.Controls[name];
            NumericUpDown Frame(string name) => (NumericUpDown)dialog.Controls[name];

            // CheckInput returns the first problem as a message, or null when all input passes.
            // The video file is checked before the folder.
            Assert.Equal("Choose an existing video file.", dialog.CheckInput());
            Box("aviTextBox").Text = avi;
            Assert.Equal("Choose a folder for the frames.", dialog.CheckInput());
            Box("folderTextBox").Text = Ui.NewDir();
            Assert.Null(dialog.CheckInput());
            // The text 4 / 3 parses to about 1.3333 and is compared to four decimals.
            Assert.Equal(4f / 3f, dialog.AspectRatio, 4);

            Frame("firstFrameUpDown").Value = 10;
            Frame("lastFrameUpDown").Value = 5;
            Assert.Equal("The first frame comes after the last one.", dialog.CheckInput());
            // Equal first and last frames are a valid one-frame range.
            Frame("lastFrameUpDown").Value = 10;
            Assert.Null(dialog.CheckInput());
            Assert.Equal(10, dialog.FramesRange.Item1);

            // The rejected forms are a missing denominator, a non-number, a zero denominator and
            // three parts.
            foreach (string bad in new[] { "4 /", "a / 3", "4 / 0", "1 / 2 / 3" })
            {
                Box("ratioTextBox").Text = bad;
                Assert.Equal("The aspect ratio must read like 4 / 3 or 1.5.", dialog.CheckInput());
            }
            Box("ratioTextBox").Text = "1.5";
            // A plain decimal is taken as the ratio directly.
            Assert.Equal(1.5f, dialog.AspectRatio);
        }

        [Fact]
        public void AroundDetectorSettingsOkStoresValuesInSettingsFile()
        {
            Ui.NewForm();
            var dialog = new ArroundDetectorSettings();
            dialog.Show();
            ((NumericUpDown)dialog.Controls["similarityUpDown"]).Value = 0.75m;
            ((NumericUpDown)dialog.Controls["searchWidthUpDown"]).Value = 4m;
            Ui.Click(dialog, "OK");

            // Zeroing the threshold before LoadSetting shows that the 0.75 read back comes from
            // the file, not from memory.
            Settings.ArroundDetector.det_similarity_thresh = 0;
            Settings.LoadSetting();
            Assert.Equal(0.75f, Settings.ArroundDetector.det_similarity_thresh);
            Assert.Equal(4f, Settings.ArroundDetector.pos_loc_finder_search_region_w_coeff);
            // A value this test never sets is also expected to read back as 0.125.
            Assert.Equal(0.125f, Settings.ArroundDetector.pos_loc_finder_sw_step_x_fraction);
            // Puts the two changed values back to 0.5 and 3 for later tests.
            Settings.ArroundDetector.det_similarity_thresh = 0.5f;
            Settings.ArroundDetector.pos_loc_finder_search_region_w_coeff = 3f;
        }

        [Fact]
        public void ClassPriorityListWritesOrderBackAndReordersPolygons()
        {
            var (form, dir) = MarkupFileTests.Collection(2);
            Settings.PolygonColorScheme.ColorScheme["road"] = Color.Gray;
            Settings.PolygonColorScheme.ColorScheme["car"] = Color.Red;
            Settings.PolygonColorScheme.Priority["road"] = 0;
            Settings.PolygonColorScheme.Priority["car"] = 1;
            var square = new List<PointF> { new PointF(1, 1), new PointF(9, 1), new PointF(9, 9) };
            // Both polygons share one triangle and land in frame 0's table, road first.
            int firstId = form.framesMarkedObjects.addObject(new PolygonInfo(square, "road", 0));
            int secondId = form.framesMarkedObjects.addObject(new PolygonInfo(square, "car", 1));

            var dialog = new ColorSchemeSettingForm { mainForm = form };
            dialog.Show();
            var list = dialog.Controls.OfType<ListBox>().Single();
            // The list opens in priority order: road (0) before car (1).
            Assert.Equal(new[] { "road", "car" }, list.Items.Cast<string>());
            list.SelectedIndex = 0;
            // Down moves the selected road below car.
            Ui.Click(dialog, "Down");
            Ui.Click(dialog, "OK");

            Assert.Equal(0, Settings.PolygonColorScheme.Priority["car"]);
            Assert.Equal(1, Settings.PolygonColorScheme.Priority["road"]);
            var frame = form.framesMarkedObjects.allFramesObjects[0];
            Assert.Equal(new[] { "car", "road" }, frame.Values.Select(o => o.label));
            // The keys keep their order while the objects are reordered, so firstId now holds the
            // car polygon and secondId the road.
            Assert.Equal(new[] { firstId, secondId }, frame.Keys);
            // What is drawn next on the frame is in its markup.
            int thirdId = form.framesMarkedObjects.addObject(new PolygonInfo(square, "car", 2));
            Assert.True(form.framesMarkedObjects.allFramesObjects[0].ContainsKey(thirdId));
        }
    }
}

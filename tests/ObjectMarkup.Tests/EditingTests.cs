/*
 * Exercises markup editing by calling the mouse and key handlers of the rectangle, oval, polygon
 * and face controls directly. Positions are given in image pixels and scaled to control pixels by
 * the control's scale k. Window loads three 200x150 frames, picks a markup tool and pumps messages
 * so the first paint sets that scale. AnswerLabel answers label dialogs and new-label warnings in
 * advance. Results are read from framesMarkedObjects and the window's label list, and goToFrame
 * checks that objects carry across frames or stay on one.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MarkedMarkup;
using Xunit;

namespace ObjectMarkup.Tests
{
    /// <summary>Markup editing through the handlers that the markup control's events call.</summary>
    public class EditingTests
    {
        /// <summary>
        /// Turns an image point into event coordinates by multiplying by k and rounding. For
        /// example, k 0.5 maps (40, 60) to (20, 30). The click count is 1 and the wheel delta is 0.
        /// </summary>
        private static MouseEventArgs At(float x, float y, float k, MouseButtons button = MouseButtons.Left) =>
            new MouseEventArgs(button, 1, (int)System.Math.Round(x * k), (int)System.Math.Round(y * k), 0);

        /// <summary>
        /// A window on three 200x150 frames in the markup type this menu item picks, and the scale
        /// of its markup control, which is set when the control first paints.
        /// </summary>
        private static (MainForm, float) Window(string markupTypeMenuItem)
        {
            var form = Ui.NewForm();
            string dir = Ui.NewDir();
            Ui.MakeImages(dir, 3, 200, 150);
            Ui.Call(form, "LoadAllImagesFromFolder", dir);
            Ui.Call(form, markupTypeMenuItem, null, null);
            // Pumps messages so the control paints once, because the scale read next is set by
            // that paint.
            System.Windows.Forms.Application.DoEvents();
            // The polygon control's resizeCoef serves as k for every tool in these tests.
            return (form, form.markedObjectsMainControl.markedPolygonControl.resizeCoef);
        }

        /// <summary>Answers the label dialog with this label, and a new label's warning with Yes.</summary>
        private static void AnswerLabel(string label, bool isNew)
        {
            Ui.Answer("SetMarkupObjectForm", dialog => { ((SetMarkupObjectForm)dialog).LabelText = label; Ui.Click(dialog, "OK"); });
            // Only a label not yet known raises the warning, so Yes is queued only then.
            if (isNew)
            {
                Ui.Answer("MessageBoxForm", box => Ui.Click(box, "Yes"));
            }
        }

        /// <summary>Drags a 40x30 box from (x, y) with the rectangle tool and answers its label.</summary>
        private static void DrawRectangle(MainForm form, float k, int x, int y, string label, bool isNew)
        {
            var rectangles = form.markedObjectsMainControl.markedRectangleControl;
            AnswerLabel(label, isNew);
            // A press at (x, y), then a move and release at (x + 40, y + 30), give a box with
            // those two corners.
            rectangles.MarkedRectanglesArray_MouseDown(null, At(x, y, k));
            rectangles.MarkedRectanglesArray_MouseMove(null, At(x + 40, y + 30, k));
            rectangles.MarkedRectanglesArray_MouseUp(null, At(x + 40, y + 30, k));
        }

        /// <summary>
        /// A chord dragged from (40, 60) to (120, 60), then a move that sets the width to 20, then a
        /// click that asks for the label.
        /// </summary>
        private static void DrawOval(MainForm form, float k, string label)
        {
            var ovals = form.markedObjectsMainControl.markedOvalControl;
            ovals.MarkedOvalClass_MouseDown(null, At(40, 60, k));
            ovals.MarkedOvalClass_MouseMove(null, At(120, 60, k));
            ovals.MarkedOvalClass_MouseUp(null, At(120, 60, k));
            // A move with no button after the chord sets the width. The point (80, 80) is 20 px
            // below the chord at y 60.
            ovals.MarkedOvalClass_MouseMove(null, At(80, 80, k, MouseButtons.None));
            // The answer is queued before the click that opens the label dialog.
            AnswerLabel(label, isNew: true);
            ovals.MarkedOvalClass_MouseClick(null, At(80, 80, k));
        }

        [Fact]
        public void RectangleIsMadeMovedCarriedRenamedAndDeleted()
        {
            var (form, k) = Window("RectangleToolStripMenuItem_Click");
            var rectangles = form.markedObjectsMainControl.markedRectangleControl;

            AnswerLabel("car", isNew: true);
            // A drag from (20, 20) to (80, 60) gives a 60x40 box.
            rectangles.MarkedRectanglesArray_MouseDown(null, At(20, 20, k));
            rectangles.MarkedRectanglesArray_MouseMove(null, At(80, 60, k));
            rectangles.MarkedRectanglesArray_MouseUp(null, At(80, 60, k));
            var made = form.framesMarkedObjects.getRectangles().Single();
            Assert.Equal(new[] { "car" }, form.AllLabels);

            // Hovering inside selects the box; a drag from there moves it without resizing.
            rectangles.MarkedRectanglesArray_MouseMove(null, At(50, 40, k, MouseButtons.None));
            var before = made.Value.rectCoords;
            // Worked move: a drag from (50, 40) to (60, 50) should shift the box by (10, 10) image
            // pixels. The shift is rounded before the check because of k.
            rectangles.MarkedRectanglesArray_MouseDown(null, At(50, 40, k));
            rectangles.MarkedRectanglesArray_MouseMove(null, At(60, 50, k));
            rectangles.MarkedRectanglesArray_MouseUp(null, At(60, 50, k));
            var moved = form.framesMarkedObjects.getRectangle(made.Key).rectCoords;
            Assert.Equal(new Point(10, 10), Point.Round(new PointF(moved.X - before.X, moved.Y - before.Y)));
            Assert.Equal(before.Size, moved.Size);

            // Make Start Label here and Make End Label on frame 2 carry the box over frames 0..2.
            Ui.Call(rectangles, "onMakeStartLabelItem_Click", null, null);
            form.goToFrame(2);
            Ui.Call(rectangles, "onMakeEndLabelItem_Click", null, null);
            // framesObjectsArray holds frames 0, 1 and 2, and each is expected to hold the moved
            // box under the same id.
            Assert.All(form.framesMarkedObjects.framesObjectsArray, frame => Assert.Equal(moved, ((RectangleInfo)frame[made.Key]).rectCoords));

            // Renaming and deleting on frame 2 take the whole appearance.
            rectangles.MarkedRectanglesArray_MouseMove(null, At(60, 50, k, MouseButtons.None));
            AnswerLabel("truck", isNew: true);
            // The label bar row is captured before the rename so it can be checked after the bar
            // is redrawn.
            var row = form.panel2_top.Controls.OfType<CheckBox>().Single();
            rectangles.MarkedRectanglesArray_KeyDown(null, new KeyEventArgs(Keys.Control | Keys.R));
            Assert.Equal("truck", form.framesMarkedObjects.getRectangle(made.Key).label);
            // car leaves the label list because no object carries it after the rename.
            Assert.Equal(new[] { "truck" }, form.AllLabels);
            // The label bar's old rows are released when it is drawn again.
            Assert.True(row.IsDisposed);

            rectangles.MarkedRectanglesArray_KeyDown(null, new KeyEventArgs(Keys.Delete));
            Assert.Empty(form.framesMarkedObjects.getRectangles());
            // Deleting the only object empties the label list.
            Assert.Empty(form.AllLabels);
        }

        [Fact]
        public void RectangleModesAndKeysTakeTheShownBoxesBesideAPolygon()
        {
            var (form, k) = Window("RectangleToolStripMenuItem_Click");
            var rectangles = form.markedObjectsMainControl.markedRectangleControl;
            // A roof triangle at (150..190, 100..140) lies in the same frame, apart from the
            // boxes.
            form.framesMarkedObjects.addObject(new PolygonInfo(new System.Collections.Generic.List<PointF> { new PointF(150, 100), new PointF(190, 100), new PointF(170, 140) }, "roof", 0));
            void Hover(int x, int y) => rectangles.MarkedRectanglesArray_MouseMove(null, At(x, y, k, MouseButtons.None));

            // Boxes made in freeze mode; one deleted from its menu is no longer hovered, and
            // leaving the mode reviews the boxes alone.
            Ui.Call(form, "HideMarkupToolStripMenuItem_Click", null, null);
            DrawRectangle(form, k, 20, 20, "car", isNew: true);
            // The second box spans (100, 20)..(140, 50). Its label car is already known, so no
            // warning is queued.
            DrawRectangle(form, k, 100, 20, "car", isNew: false);
            // Hovering (40, 35) picks the first box for the menu delete. Afterwards, hovering
            // (120, 35) must reach the second box.
            Hover(40, 35);
            Ui.Call(rectangles, "onDeleteMenuItem_Click", null, null);
            Hover(120, 35);
            Ui.Call(form, "HideMarkupToolStripMenuItem_Click", null, null);
            // Only the second box remains after leaving freeze mode.
            var kept = form.framesMarkedObjects.getRectangles().Single();
            // showOnlyActiveLabel is on for just one hover and then turned off.
            form.showOnlyActiveLabelToolStripMenuItem.Checked = true;
            Hover(121, 36);
            form.showOnlyActiveLabelToolStripMenuItem.Checked = false;

            // A box hovered on frame 0 is not moved by a key pressed on frame 1.
            Hover(120, 35);
            Ui.Call(rectangles, "onMakeStartLabelItem_Click", null, null);
            form.goToFrame(1);
            Ui.Call(rectangles, "onMakeEndLabelItem_Click", null, null);
            form.goToFrame(0);
            // Hovering the empty point (10, 140) comes between the frame change and hovering the
            // box again.
            Hover(10, 140);
            Hover(120, 35);
            var onFirst = form.framesMarkedObjects.getRectangle(kept.Key).rectCoords;
            form.goToFrame(1);
            // D pressed on frame 1 may move only frame 1's copy, so frame 0's coordinates must
            // equal those read before.
            rectangles.MarkedRectanglesArray_KeyDown(null, new KeyEventArgs(Keys.D));
            Assert.Equal(onFirst, ((RectangleInfo)form.framesMarkedObjects.allFramesObjects[0][kept.Key]).rectCoords);

            // A pasted box is the one that the keys move.
            Hover(120, 35);
            rectangles.MarkedRectanglesArray_KeyDown(null, new KeyEventArgs(Keys.Control | Keys.C));
            rectangles.MarkedRectanglesArray_KeyDown(null, new KeyEventArgs(Keys.Control | Keys.V));
            var pasted = form.framesMarkedObjects.getRectangles().Single(r => r.Key != kept.Key);
            var before = pasted.Value.rectCoords;
            rectangles.MarkedRectanglesArray_KeyDown(null, new KeyEventArgs(Keys.D));
            // D moves 10 control pixels, which is 10 / k image pixels. With k 2, the box moves 5.
            Assert.Equal(before.X + 10 / k, form.framesMarkedObjects.getRectangle(pasted.Key).rectCoords.X, 3);
        }

        [Fact]
        public void EditsAfterASaveAndASecondLoadAreWhatTheFrameShows()
        {
            var (form, k) = Window("RectangleToolStripMenuItem_Click");
            var rectangles = form.markedObjectsMainControl.markedRectangleControl;
            // Each save goes to a new folder, and the queued file choice answers the save dialog.
            string Save()
            {
                string path = System.IO.Path.Combine(Ui.NewDir(), "saved.txt");
                Ui.ChooseFiles(path);
                form.SaveInSingleFileToolStripMenuItem_Click(null, null);
                return path;
            }

            DrawRectangle(form, k, 20, 20, "car", isNew: true);
            int firstId = form.framesMarkedObjects.getRectangles().Keys.Single();
            string first = Save();
            // The second box at (120, 20) reuses car, so no warning is queued.
            DrawRectangle(form, k, 120, 20, "car", isNew: false);
            // Hovering (40, 35) over the first box and pressing Delete leaves only the second box.
            rectangles.MarkedRectanglesArray_MouseMove(null, At(40, 35, k, MouseButtons.None));
            rectangles.MarkedRectanglesArray_KeyDown(null, new KeyEventArgs(Keys.Delete));
            var shown = form.framesMarkedObjects.getRectangles().Single();
            string second = Save();
            // The second file's Rect_id lines must equal exactly the shown box's own line, so the
            // deleted box is not written.
            Assert.Equal(new[] { shown.Value.ToString(shown.Key) }, System.IO.File.ReadAllLines(second).Where(l => l.StartsWith("Rect_id: ")));

            // A second load on the same frame shows only its own file's objects.
            Ui.Call(form, "loadMarkupFile", second, true);
            Ui.Call(form, "loadMarkupFile", first, true);
            Assert.Equal(firstId, form.framesMarkedObjects.getRectangles().Keys.Single());
        }

        [Fact]
        public void NextWithTheLabelFilterStopsAtTheNextFrameWithTheLabel()
        {
            var (form, k) = Window("RectangleToolStripMenuItem_Click");
            // Frame 1 is drawn first, so ball is new there and already known on frame 0.
            foreach (int frame in new[] { 1, 0 })
            {
                form.goToFrame(frame);
                DrawRectangle(form, k, 20, 20, "ball", isNew: frame == 1);
            }
            // The label bar checkbox whose Tag is ball sets the filter label.
            form.panel2_top.Controls.OfType<CheckBox>().Single(c => (string)c.Tag == "ball").Checked = true;
            // Turns on skipping frames that lack the filtered label.
            Ui.Call(form, "ToolStripSkiUnmarkedFrames_click", null, null);

            // The step starts on frame 0, where the last box was drawn, and the next frame with a
            // ball is frame 1.
            Ui.Call(form, "nextFrameBtn_Click", null, null);

            Assert.Equal("Frame path: " + MainForm.ImagePaths[1], form.FramePathLabel.Text);
        }

        [Fact]
        public void OvalIsMadeMovedCarriedRenamedAndDeleted()
        {
            var (form, k) = Window("OvalToolStripMenuItem_Click");
            var ovals = form.markedObjectsMainControl.markedOvalControl;

            DrawOval(form, k, "eye");
            var made = form.framesMarkedObjects.getOvals().Single();
            Assert.Equal(new[] { "eye" }, form.AllLabels);
            // The width is the mouse's distance from the chord in image pixels, at this zoom too.
            Assert.NotEqual(1f, k);
            // The chord runs from (40, 60) to (120, 60), and the width move was at (80, 80).
            Assert.Equal(20, System.Math.Round(made.Value.ovalChord.Width));

            // The centre handle of the hovered oval drags the whole oval.
            ovals.MarkedOvalClass_MouseMove(null, At(80, 60, k, MouseButtons.None));
            System.Windows.Forms.Application.DoEvents();
            var before = made.Value.ovalChord;
            ovals.MarkedOvalClass_MouseDown(null, At(80, 60, k));
            // Worked drag: the chord's centre is (80, 60). Dragging it to (90, 70) should move
            // both chord ends by (10, 10).
            ovals.MarkedOvalClass_MouseMove(null, At(90, 70, k));
            ovals.MarkedOvalClass_MouseUp(null, At(90, 70, k));
            var moved = form.framesMarkedObjects.getOvals(made.Key).ovalChord;
            Assert.Equal(new Point(10, 10), Point.Round(new PointF(moved.First.X - before.First.X, moved.First.Y - before.First.Y)));
            Assert.Equal(new Point(10, 10), Point.Round(new PointF(moved.Second.X - before.Second.X, moved.Second.Y - before.Second.Y)));

            // E on the hovered oval makes it the start label, E on frame 2 ends it there.
            ovals.MarkedOvalClass_MouseMove(null, At(90, 72, k, MouseButtons.None));
            ovals.MarkedOval_KeyDown(null, new KeyEventArgs(Keys.E));
            form.goToFrame(2);
            // Hovering (10, 10), away from the oval, comes before E on frame 2.
            ovals.MarkedOvalClass_MouseMove(null, At(10, 10, k, MouseButtons.None));
            ovals.MarkedOval_KeyDown(null, new KeyEventArgs(Keys.E));
            // Each of the three frames should hold the oval's first chord end as it stands after
            // the move.
            Assert.All(form.framesMarkedObjects.framesObjectsArray, frame => Assert.Equal(made.Value.ovalChord.First, ((OvalInfo)frame[made.Key]).ovalChord.First));

            ovals.MarkedOvalClass_MouseMove(null, At(90, 72, k, MouseButtons.None));
            // No warning answer is queued for mouth.
            AnswerLabel("mouth", isNew: false);
            ovals.MarkedOval_KeyDown(null, new KeyEventArgs(Keys.Control | Keys.R));
            Assert.Equal("mouth", form.framesMarkedObjects.getOvals(made.Key).label);
            Assert.Equal(new[] { "mouth" }, form.AllLabels);

            ovals.MarkedOval_KeyDown(null, new KeyEventArgs(Keys.Delete));
            Assert.Empty(form.framesMarkedObjects.getOvals());
            // The label list empties once the only oval is gone.
            Assert.Empty(form.AllLabels);
        }

        [Fact]
        public void OvalFastNamesRenameTheHoveredOvalBesideAPolygon()
        {
            var (form, k) = Window("OvalToolStripMenuItem_Click");
            var ovals = form.markedObjectsMainControl.markedOvalControl;
            DrawOval(form, k, "eye");
            int id = form.framesMarkedObjects.getOvals().Single().Key;
            // A roof triangle lies in the frame beside the oval.
            form.framesMarkedObjects.addObject(new PolygonInfo(new System.Collections.Generic.List<PointF> { new PointF(150, 100), new PointF(190, 100), new PointF(170, 140) }, "roof", 0));
            // One hover at (81, 61) is made with showOnlyActiveLabel on, and then it is turned
            // off.
            form.showOnlyActiveLabelToolStripMenuItem.Checked = true;
            ovals.MarkedOvalClass_MouseMove(null, At(81, 61, k, MouseButtons.None));
            form.showOnlyActiveLabelToolStripMenuItem.Checked = false;

            var names = Settings.FastNames.fastNameList;
            // Worked mapping: F2 gives fastNameList entry 1, key 1 gives entry 12, and key 0 gives
            // entry 21.
            foreach (var (key, name) in new[] { (Keys.F2, names[1]), (Keys.D1, names[12]), (Keys.D0, names[21]) })
            {
                ovals.MarkedOvalClass_MouseMove(null, At(80, 60, k, MouseButtons.None));
                // Each fast-name key shows a message box, so Yes is queued before the key.
                Ui.Answer("MessageBoxForm", box => Ui.Click(box, "Yes"));
                ovals.MarkedOval_KeyDown(null, new KeyEventArgs(key));
                Assert.Equal(name, form.framesMarkedObjects.getOvals(id).label);
            }
        }

        [Fact]
        public void PolygonIsMadeEditedCarriedRenamedAndDeleted()
        {
            var (form, k) = Window("PolyginToolStripMenuItem_Click");
            var polygons = form.markedObjectsMainControl.markedPolygonControl;

            // W starts a new outline, each press adds a point, E asks for the label.
            polygons.MarkedPolygon_KeyDown(null, new KeyEventArgs(Keys.W));
            foreach (var (x, y) in new[] { (40, 40), (140, 40), (90, 120) })
            {
                // Each point is a press and release at the same spot.
                polygons.MarkedPolygon_MouseDown(null, At(x, y, k));
                polygons.MarkedPolygon_MouseUp(null, At(x, y, k));
            }
            AnswerLabel("roof", isNew: true);
            polygons.MarkedPolygon_KeyDown(null, new KeyEventArgs(Keys.E));
            var made = form.framesMarkedObjects.getPolygons().Single();
            // The outline (40, 40), (140, 40), (90, 120) has three points.
            Assert.Equal(3, made.Value.Polygon.Count);
            Assert.Equal(new[] { "roof" }, form.AllLabels);

            // A click opens the polygon for editing, a point is dragged, and E keeps the change.
            polygons.MarkedPolygon_MouseClick(null, At(90, 60, k));
            polygons.MarkedPolygon_MouseDown(null, At(140, 40, k));
            polygons.MarkedPolygon_MouseMove(null, At(150, 30, k));
            polygons.MarkedPolygon_MouseUp(null, At(150, 30, k));
            polygons.MarkedPolygon_KeyDown(null, new KeyEventArgs(Keys.E));
            // The vertex at (140, 40), dragged to (150, 30), is expected exactly at (150, 30) in
            // image coordinates.
            Assert.Contains(new PointF(150, 30), form.framesMarkedObjects.getPolygon(made.Key).Polygon);

            // Ctrl+C on the hovered polygon and Ctrl+V on frame 2 carry a copy there.
            polygons.MarkedPolygon_MouseMove(null, At(90, 60, k, MouseButtons.None));
            polygons.MarkedPolygon_KeyDown(null, new KeyEventArgs(Keys.Control | Keys.C));
            form.goToFrame(2);
            polygons.MarkedPolygon_KeyDown(null, new KeyEventArgs(Keys.Control | Keys.V));
            var pasted = form.framesMarkedObjects.getPolygons().Single();
            // The pasted copy on frame 2 keeps the same points.
            Assert.Equal(made.Value.Polygon, pasted.Value.Polygon);

            polygons.MarkedPolygon_MouseMove(null, At(90, 60, k, MouseButtons.None));
            AnswerLabel("wall", isNew: true);
            polygons.MarkedPolygon_KeyDown(null, new KeyEventArgs(Keys.Control | Keys.R));
            Assert.Equal("wall", form.framesMarkedObjects.getPolygon(pasted.Key).label);
            // roof stays listed because frame 0 still carries it.
            Assert.Equal(new[] { "roof", "wall" }, form.AllLabels.OrderBy(l => l));

            polygons.MarkedPolygon_KeyDown(null, new KeyEventArgs(Keys.Delete));
            Assert.Empty(form.framesMarkedObjects.getPolygons());
            // Delete on frame 2 removes the pasted copy, while roof on frame 0 stays.
            Assert.Equal(new[] { "roof" }, form.AllLabels);
        }

        [Fact]
        public void PolygonPartPickedInPartModeIsDeletedFromThePolygon()
        {
            var (form, k) = Window("PolyginToolStripMenuItem_Click");
            var polygons = form.markedObjectsMainControl.markedPolygonControl;
            // A pentagon with a peak at (90, 30) between the two top corners.
            var points = new[] { (40, 40), (90, 30), (140, 40), (140, 120), (40, 120) };
            int id = form.framesMarkedObjects.addObject(new PolygonInfo(points.Select(p => new PointF(p.Item1, p.Item2)).ToList(), "roof", 0));
            void Press(int x, int y)
            {
                polygons.MarkedPolygon_MouseDown(null, At(x, y, k));
                polygons.MarkedPolygon_MouseUp(null, At(x, y, k));
            }

            // X in edit mode picks a part: its two end points, then the side the mouse is on.
            polygons.MarkedPolygon_MouseClick(null, At(90, 80, k));
            polygons.MarkedPolygon_KeyDown(null, new KeyEventArgs(Keys.X));
            polygons.MarkedPolygon_MouseMove(null, At(90, 80, k, MouseButtons.None));
            Press(40, 40);
            Press(140, 40);
            // The point (65, 36) is just below the side from (40, 40) to (90, 30), which crosses x
            // 65 at y 35. So the part picked runs through the peak.
            polygons.MarkedPolygon_MouseMove(null, At(65, 36, k, MouseButtons.None));
            Press(65, 36);
            // S splits only a polygon whose points hold the part's ends; here it leaves it alone.
            polygons.MarkedPolygon_KeyDown(null, new KeyEventArgs(Keys.S));
            Assert.Equal(5, form.framesMarkedObjects.getPolygon(id).Polygon.Count);
            polygons.MarkedPolygon_KeyDown(null, new KeyEventArgs(Keys.Delete));

            // Deleting that part removes the peak (90, 30) and leaves four points in order.
            Assert.Equal(new[] { new PointF(40, 40), new PointF(140, 40), new PointF(140, 120), new PointF(40, 120) }, form.framesMarkedObjects.getPolygon(id).Polygon);
        }

        [Fact]
        public void HoleClickedInHoleModeIsTheSelectedPolygonsHole()
        {
            var (form, k) = Window("PolyginToolStripMenuItem_Click");
            var polygons = form.markedObjectsMainControl.markedPolygonControl;
            System.Collections.Generic.List<PointF> Square(int x, int y, int size) =>
                new System.Collections.Generic.List<PointF> { new PointF(x, y), new PointF(x + size, y), new PointF(x + size, y + size), new PointF(x, y + size) };
            // A car with a window lies on a road with two holes, the second under the window.
            Settings.PolygonColorScheme.Priority["road"] = 0;
            Settings.PolygonColorScheme.Priority["car"] = 1;
            // road covers 10..140 with holes at 20..40 and at x 100..120, y 60..80. car covers x
            // 90..135, y 50..95, with a hole at the same x 100..120, y 60..80.
            var road = new PolygonInfo(Square(10, 10, 130), "road", 0);
            road.InsidePolygons.Add(Square(20, 20, 20));
            road.InsidePolygons.Add(Square(100, 60, 20));
            form.framesMarkedObjects.addObject(road);
            var car = new PolygonInfo(Square(90, 50, 45), "car", 1);
            car.InsidePolygons.Add(Square(100, 60, 20));
            form.framesMarkedObjects.addObject(car);

            // The point (130, 90) lies in both car and road. car, with priority 1 over road's 0,
            // is the one expected to be selected.
            polygons.MarkedPolygon_MouseClick(null, At(130, 90, k));
            // Ctrl+W turns on hole mode.
            polygons.MarkedPolygon_KeyDown(null, new KeyEventArgs(Keys.Control | Keys.W));
            polygons.MarkedPolygon_MouseClick(null, At(110, 70, k));

            // Both holes have equal points, so Assert.Same checks that the picked hole is the
            // car's own list.
            Assert.Same(car.InsidePolygons[0], polygons.workPolygon);
        }

        [Fact]
        public void FaceIsCarriedAcrossFramesMovedRenamedAndDeleted()
        {
            var (form, k) = Window("FaceToolStripMenuItem_Click");
            var faces = form.markedObjectsMainControl.markedFaceControl;

            // Ten clicks place the start label; on frame 2 it is dragged 20 px right by its edge,
            // and Make End Label fills frames 0..2 in between.
            foreach (var (x, y) in new[] { (60, 40), (70, 40), (80, 40), (120, 40), (130, 40), (140, 40), (100, 70), (80, 100), (100, 100), (120, 100) })
            {
                faces.MarkedFace_MouseClick(null, At(x, y, k));
            }
            form.goToFrame(2);
            // The point (60, 70) lies on the face, not on one of its ten points, so the drag moves
            // the whole face.
            faces.MarkedFace_MouseMove(null, At(60, 70, k, MouseButtons.None));
            faces.MarkedFace_MouseDown(null, At(60, 70, k));
            faces.MarkedFace_MouseMove(null, At(80, 70, k));
            faces.MarkedFace_MouseUp(null, At(80, 70, k));
            Ui.Call(faces, "onMakeEndLabelItem_Click", null, null);
            // The control scales the image, so points come back within a pixel.
            double FirstX(int frame) => System.Math.Round(((FaceInfo)form.framesMarkedObjects.framesObjectsArray[frame].Values.Single()).faceCoords[0].X);
            Assert.Equal(new[] { 60.0, 70, 80 }, new[] { FirstX(0), FirstX(1), FirstX(2) });
            // Face is the label that new faces get.
            Assert.Equal(new[] { "Face" }, form.AllLabels);

            // A stored face is dragged by one of its points.
            faces.MarkedFace_MouseMove(null, At(80, 40, k, MouseButtons.None));
            faces.MarkedFace_MouseDown(null, At(80, 40, k));
            faces.MarkedFace_MouseMove(null, At(80, 30, k));
            faces.MarkedFace_MouseUp(null, At(80, 30, k));
            var face = form.framesMarkedObjects.getFaces().Single();
            // Only the grabbed point moves: point 0 goes from (80, 40) to (80, 30), while point 1
            // stays at (90, 40).
            Assert.Equal(new Point(80, 30), Point.Round(face.Value.faceCoords[0]));
            Assert.Equal(new Point(90, 40), Point.Round(face.Value.faceCoords[1]));

            AnswerLabel("person", isNew: false);
            Ui.Call(faces, "onRenameMenuItem_Click", null, null);
            Assert.Equal("person", form.framesMarkedObjects.getFace(face.Key).label);
            // Face stays listed after this rename and after the delete below.
            Assert.Equal(new[] { "Face", "person" }, form.AllLabels.OrderBy(l => l));

            Ui.Call(faces, "onDeleteMenuItem_Click", null, null);
            Assert.Empty(form.framesMarkedObjects.getFaces());
            Assert.Equal(new[] { "Face" }, form.AllLabels);
        }
    }
}

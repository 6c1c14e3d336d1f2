/*
 * Edits oval markup on the current frame through mouse and keyboard. A left drag draws an oval's
 * chord, mouse moves with no button pressed then set its width, and a click opens a label dialog
 * before the oval is stored through ParentForm.framesMarkedObjects. Ovals are kept in image units
 * while mouse positions arrive in control pixels, so nearly every handler divides by resizeCoef,
 * which paint records on each repaint. The handlers share state through flags such as
 * isOvalCreating and isControlPointActive, through the startLabel struct for an oval not yet
 * stored, through selectedOval with its four handle boxes, and through the SelectOvalTool group
 * selection. paint reads all of that state, and most handlers end by calling Invalidate so it runs
 * again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Color = System.Drawing.Color;
using System.Linq;

namespace MarkedMarkup
{
    /// <summary>
    /// Callers must assign ParentForm and MarkedObjectsControl before any handler or paint runs,
    /// since nearly every method dereferences them without a null check.
    /// </summary>
    public class MarkedOvalClass
    {
        /// <summary>
        /// isControlPointSelected casts controlPoints indexes straight to these values, so the
        /// order must stay First, Second, Full, Width to match box 0 (first chord end), 1 (second
        /// chord end), 2 (chord midpoint) and 3 (width handle).
        /// </summary>
        private enum OvalControlPointsTransformType
        {
            First,
            Second,
            Full,
            Width,
        };

        /// <summary>
        /// Handle found by the last successful isControlPointSelected hit;
        /// updateOvalWithControlPoint switches on it during a drag.
        /// </summary>
        private OvalControlPointsTransformType OvalTransformType;

        /// <summary>
        /// Direction of the last W, A, S or D command; each key branch sets it right before passing
        /// it on, so an earlier value is never read there.
        /// </summary>
        private RectTransformType rectTransformType;

        /// <summary>
        /// Supplies the stored ovals (framesMarkedObjects), the label lists and the menu check
        /// states that steer drawing, hit testing and selection.
        /// </summary>
        public MainForm ParentForm { get; set; }
        public MarkedObjectsMainControl MarkedObjectsControl { get; set; }

        /// <summary>
        /// Id of the oval under the cursor, set by hover in MouseMove and by a right click through
        /// FindOvalByPoint; -1 means none, and many actions then do nothing.
        /// </summary>
        public int SelectedOvalId;

        /// <summary>
        /// Oval whose handle boxes paint recomputes every time; it is fetched from
        /// framesMarkedObjects on hover or press, or wrapped around the pending start label's
        /// chord.
        /// </summary>
        private OvalInfo selectedOval = new OvalInfo();
        /// <summary>
        /// Chord of selectedOval captured at mouse down; handle drags add the mouse offset to this
        /// snapshot instead of to the live chord, so successive moves do not accumulate.
        /// </summary>
        private Oval unchangedSelectedOval = default(Oval);
        /// <summary>
        /// Four hit-test boxes in image units, indexed like OvalControlPointsTransformType; they
        /// are scaled by resizeCoef only when drawn.
        /// </summary>
        private RectangleF[] controlPoints = new RectangleF[4];
        /// <summary>
        /// Source for a single-oval paste; null means nothing is copied, and copying a group sets
        /// it back to null so Ctrl+V picks the group.
        /// </summary>
        private OvalInfo copyOvalInfo = null;

        private bool isOvalMoving;
        /// <summary>
        /// True from a left press on empty space until the creation click is handled; while true,
        /// hover does not change SelectedOvalId and the E key and right-click menu skip the
        /// single-oval branch.
        /// </summary>
        private bool isOvalCreating;
        /// <summary>
        /// Set when a press lands on a handle, or when hover over the start label changes; while
        /// the left button is held MouseMove reshapes the oval, and MouseUp clears it.
        /// </summary>
        private bool isControlPointActive;
        /// <summary>
        /// Set when hover finds an oval or the start label's hover state flips; cleared by
        /// goToFrame, the delete actions and activateHideMode.
        /// </summary>
        private bool needDrawControlPoints;

        /// <summary>
        /// Ratio of control pixels to image units, stored by paint; mouse positions are divided by
        /// it and drawn shapes multiplied by it. With 2, a click at (100, 60) maps to image point
        /// (50, 30).
        /// </summary>
        private float resizeCoef = 0;

        /// <summary>
        /// Mouse position at the start of a handle drag, already divided by resizeCoef.
        /// </summary>
        private PointF startMovingPoint;

        /// <summary>
        /// Ids of ovals stored while the hide-markup item is checked; in that mode only these are
        /// hit-tested, picked by the rubber band and drawn red or yellow, and activateHideMode
        /// empties the list.
        /// </summary>
        private List<int> lastCreateOlavId = new List<int>();
        /// <summary>
        /// Label accepted in the last creation dialog, used to pre-fill the next one; null until
        /// the first accept.
        /// </summary>
        private string LastLabelOval = null;

        /// <summary>
        /// Frame passed to the last goToFrame call; new start labels and pasted ovals are tied to
        /// it.
        /// </summary>
        private int currentFrameNumber;

        /// <summary>
        /// Oval being placed but not yet stored, either freshly drawn or an existing oval turned
        /// into a start label. ovalId -1 means none, isDisplayed controls drawing and hit tests,
        /// and isOvalSelected tracks hover or the width phase of creation.
        /// </summary>
        private LabelOval startLabel = default(LabelOval);
        /// <summary>
        /// Chord of the oval first pressed on this frame, restored by Undo Movement when its ovalId
        /// matches SelectedOvalId; -1 means no snapshot.
        /// </summary>
        private LabelOval undoOval = default(LabelOval);

        /// <summary>
        /// Translucent black fill (alpha 25 of 255) shared by every drawn oval and the selection
        /// rectangle.
        /// </summary>
        private Brush shadowBrush = new SolidBrush(Color.FromArgb(25, 0, 0, 0));



        /// <summary>
        /// Puts every id into the -1 "none" state; startLabel and undoOval start as default values,
        /// so their other fields stay zero, false or null until set.
        /// </summary>
        public MarkedOvalClass()
        {
            isOvalMoving = false;
            isOvalCreating = false;
            SelectedOvalId = -1;
            startLabel.ovalId = -1;
            startLabel.isDisplayed = false;
            undoOval.ovalId = -1;
        }

        public void init()
        {

        }

        /// <summary>
        /// Rotates a point about a center by the given degrees with the standard rotation matrix
        /// and truncates the result to whole pixels. Rotating (15, 10) about (10, 10) by 90 gives X
        /// = 0*5 - 1*0 + 10 = 10 and Y = 1*5 + 0*0 + 10 = 15, that is (10, 15); with the y axis
        /// pointing down, positive angles turn clockwise on screen.
        /// </summary>
        private static Point RotatePoint(PointF pointToRotate, PointF centerPoint, double angleInDegrees)
        {
            // Converts degrees to radians, as Math.Cos and Math.Sin expect.
            double radius = angleInDegrees * (Math.PI / 180.0);
            double cosTheta = Math.Cos(radius);
            double sinTheta = Math.Sin(radius);

            // The int casts truncate toward zero, so the width handle built from this point can
            // sit up to one unit off the exact position.
            return new Point
            {
                X =
                    (int)
                    (cosTheta * (pointToRotate.X - centerPoint.X) -
                    sinTheta * (pointToRotate.Y - centerPoint.Y) + centerPoint.X),
                Y =
                    (int)
                    (sinTheta * (pointToRotate.X - centerPoint.X) +
                    cosTheta * (pointToRotate.Y - centerPoint.Y) + centerPoint.Y)
            };
        }

        /// <summary>
        /// Outlines, for every stored oval, the axis-aligned box from Oval.generateOvalCounter, the
        /// same box used for hit testing, scaled into control pixels.
        /// </summary>
        private void debugDrawSelectZoneRect(Graphics g)
        {
            foreach (var oval in ParentForm.framesMarkedObjects.getOvals())
            {
                RectangleF selectZoneRect = Oval.generateOvalCounter(oval.Value.ovalChord.First, oval.Value.ovalChord.Second, oval.Value.ovalChord.Width);
                // Scaling position and size alike keeps the box matched to the scaled view.
                selectZoneRect.X *= resizeCoef;
                selectZoneRect.Y *= resizeCoef;
                selectZoneRect.Width *= resizeCoef;
                selectZoneRect.Height *= resizeCoef;
                g.DrawRectangle(Pens.Beige, Rectangle.Round(selectZoneRect));
            }

        }

        /// <summary>
        /// Draws the four handle boxes as yellow circles with a dark goldenrod rim, scaled from
        /// image units to control pixels.
        /// </summary>
        private void DrawControlPoints(Graphics g)
        {
            for (int i = 0; i <= controlPoints.Length - 1; i++)
            {
                // RectangleF is a struct, so scaling this local copy leaves the stored image-unit
                // boxes unchanged for hit testing.
                RectangleF r = controlPoints[i];
                r.X *= resizeCoef;
                r.Y *= resizeCoef;
                r.Height *= resizeCoef;
                r.Width *= resizeCoef;
                g.DrawEllipse(new Pen(Brushes.DarkGoldenrod, 2), r);
                g.FillEllipse(Brushes.Yellow, r);
            }
        }

        /// <summary>
        /// Draws one oval with the yellow pen and the shared shadow; a resizeCoef of 1 means no
        /// scaling.
        /// </summary>
        private void paintSelected(Graphics g, Oval oval, float resizeCoef = 1)
        {
            OvalInfo.DrawOval(g, Pens.Yellow, shadowBrush, oval, resizeCoef);
        }

        /// <summary>
        /// SelectRect is kept in control pixels, so it is outlined and shaded without scaling.
        /// </summary>
        public void drawSelectToolRect(Graphics g)
        {
            g.DrawRectangle(Pens.Green, Rectangle.Round(SelectOvalTool.SelectRect));
            g.FillRectangle(shadowBrush, Rectangle.Round(SelectOvalTool.SelectRect));
        }




        /// <summary>
        /// Redraws one frame. It first stores resizeCoef for the mouse and key handlers and
        /// rebuilds the handle boxes from selectedOval, then draws the rubber band, then the stored
        /// ovals according to the menu mode, then handles and the pending start label on top.
        /// </summary>
        public void paint(Graphics g, float resizeCoef = 1)
        {
            this.resizeCoef = resizeCoef;

            // Handles follow selectedOval on every repaint, so changes to its chord move them
            // without further calls.
            updateLocationControlPoints();

            if (SelectOvalTool.IsSelectToolsOn)
            {
                drawSelectToolRect(g);
            }


            // Three modes: markup shown with the active-label filter, markup shown unfiltered, and
            // hide mode, which draws all ovals but emphasises only those in lastCreateOlavId.
            if (!ParentForm.hideMarkupToolStripMenuItem.Checked)
            {
                // Ovals whose label is not in ActiveLabels are skipped entirely, neither drawn nor
                // labelled.
                if (ParentForm.showOnlyActiveLabelToolStripMenuItem.Checked)
                {
                    foreach (var oval in ParentForm.framesMarkedObjects.getOvals())
                    {
                        if (ParentForm.ActiveLabels.Contains(oval.Value.label))
                        {
                            // Red marks the hovered oval and every member of the group selection;
                            // the rest are yellow.
                            if (SelectedOvalId == oval.Key || SelectOvalTool.SelectedOvals.Keys.Contains(oval.Key))
                            {
                                oval.Value.Draw(g, Pens.Red, shadowBrush, resizeCoef);
                                oval.Value.DrawLabel(oval.Value.label, g, resizeCoef);
                            }
                            else
                            {
                                oval.Value.Draw(g, Pens.Yellow, shadowBrush, resizeCoef);
                                oval.Value.DrawLabel(oval.Value.label, g, resizeCoef);
                            }
                        }
                    }
                }
                else
                {
                    foreach (var oval in ParentForm.framesMarkedObjects.getOvals())
                    {
                        if (SelectedOvalId == oval.Key || SelectOvalTool.SelectedOvals.Keys.Contains(oval.Key))
                        {
                            oval.Value.Draw(g, Pens.Red, shadowBrush, resizeCoef);
                            oval.Value.DrawLabel(oval.Value.label, g, resizeCoef);
                        }
                        else
                        {
                            oval.Value.Draw(g, Pens.Yellow, shadowBrush, resizeCoef);
                            oval.Value.DrawLabel(oval.Value.label, g, resizeCoef);
                        }
                    }
                }
            }
            else if (ParentForm.hideMarkupToolStripMenuItem.Checked)
            {
                // In hide mode the ovals from lastCreateOlavId keep the red or yellow scheme, and
                // every other oval gets a two-pixel white pen.
                foreach (var oval in ParentForm.framesMarkedObjects.getOvals())
                {
                    if (lastCreateOlavId.Contains(oval.Key))
                    {
                        if (SelectedOvalId == oval.Key || SelectOvalTool.SelectedOvals.Keys.Contains(oval.Key))
                        {
                            oval.Value.Draw(g, Pens.Red, shadowBrush, resizeCoef);
                            oval.Value.DrawLabel(oval.Value.label, g, resizeCoef);
                        }
                        else
                        {
                            oval.Value.Draw(g, Pens.Yellow, shadowBrush, resizeCoef);
                            oval.Value.DrawLabel(oval.Value.label, g, resizeCoef);
                        }
                    }
                    else
                    {
                        oval.Value.Draw(g, new Pen(Brushes.White, 2), shadowBrush, resizeCoef);
                        oval.Value.DrawLabel(oval.Value.label, g, resizeCoef);
                    }

                }
            }


            // Handles for a hovered oval, or for the start label after its hover state flipped.
            if (needDrawControlPoints)
            {
                DrawControlPoints(g);
            }

            // The pending oval draws its handles even when needDrawControlPoints is false, plus a
            // dashed red outline that thickens from 2 to 3 pixels while it is hovered or in its
            // width phase.
            if (startLabel.isDisplayed)
            {
                DrawControlPoints(g);
                Pen p;
                if (startLabel.isOvalSelected)
                {
                    p = new Pen(Color.Red, 3);
                }
                else
                {
                    p = new Pen(Color.Red, 2);
                }
                p.DashStyle = DashStyle.Dash;
                // currFrameOvalCoords is in image units, so multiplicationOval scales it before
                // drawing, whereas stored ovals receive resizeCoef as an argument.
                OvalInfo.DrawOval(g, p, shadowBrush, Oval.multiplicationOval(startLabel.currFrameOvalCoords, resizeCoef));
            }
        }

        /// <summary>
        /// Empties all four boxes; a zero-size RectangleF contains no point, so
        /// isControlPointSelected finds no handle until updateLocationControlPoints runs again.
        /// </summary>
        public void clearControlPoint()
        {
            for (int i = 0; i < controlPoints.Length; i++)
            {
                controlPoints[i] = default(RectangleF);
            }
        }

        /// <summary>
        /// Switches the tool to another frame. The start label is shown only on or after its start
        /// frame and snaps back to its start coordinates, and per-frame state such as visible
        /// handles, the undo snapshot and the size label is reset.
        /// </summary>
        public void goToFrame(int currFrameNumber)
        {
            currentFrameNumber = currFrameNumber;
            // Example: a label started at frame 12 shows at frame 12 or 20 but hides at frame 8,
            // where its handle boxes are also cleared.
            if (startLabel.ovalId != -1 && currentFrameNumber >= startLabel.startFrameNumber)
            {
                startLabel.isDisplayed = true;
            }
            else
            {
                startLabel.isDisplayed = false;
                clearControlPoint();
            }
            // Any move made on the previous frame is dropped; both the drag base and the current
            // chord return to startFrameOvalCoords.
            startLabel.currFrameStartMovingOvalCoords = startLabel.startFrameOvalCoords;
            startLabel.currFrameOvalCoords = startLabel.startFrameOvalCoords;
            needDrawControlPoints = false;
            // Undo Movement applies only within one frame, so the snapshot is discarded.
            undoOval.ovalId = -1;
            ParentForm.UpdateFaceRectangleSizeLabel(false, default(RectangleF));


        }

        /// <summary>
        /// Tests a control-pixel mouse point against the four handle boxes after scaling it into
        /// image units. On a hit it stores the box index in OvalTransformType as a side effect;
        /// boxes are tried from 0 upward, so where boxes overlap, as when a short chord puts the
        /// midpoint box over an end box, the lower index wins.
        /// </summary>
        private bool isControlPointSelected(PointF mousePosition)
        {

            PointF p = new PointF(mousePosition.X / resizeCoef, mousePosition.Y / resizeCoef);
            for (int i = 0; i <= controlPoints.Length - 1; i++)
            {
                if (controlPoints[i].Contains(p))
                {
                    OvalTransformType = (OvalControlPointsTransformType)i;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reshapes a chord from the snapshot taken at mouse down by the mouse offset since
        /// StartMovingPoint, for the handle held in OvalTransformType. The result goes through ref
        /// into the caller's chord, which is either startLabel's or selectedOval's.
        /// </summary>
        private void updateOvalWithControlPoint(ref Oval oval, Oval unchangedOval, PointF StartMovingPoint, PointF mousePosition)
        {
            PointF p = new PointF(mousePosition.X/resizeCoef, mousePosition.Y/resizeCoef);
            switch (OvalTransformType)
            {
                case OvalControlPointsTransformType.First:
                    // An end handle moves one chord end by the full offset; the other end keeps
                    // its snapshot position.
                    oval.First.X = unchangedOval.First.X + p.X - StartMovingPoint.X;
                    oval.First.Y = unchangedOval.First.Y + p.Y - StartMovingPoint.Y;
                    break;
                case OvalControlPointsTransformType.Second:
                    oval.Second.X = unchangedOval.Second.X + p.X - StartMovingPoint.X;
                    oval.Second.Y = unchangedOval.Second.Y + p.Y - StartMovingPoint.Y;
                    break;
                // The midpoint handle shifts both ends by the same offset, translating the oval
                // without changing its width or direction.
                case OvalControlPointsTransformType.Full:
                    oval.First.X = unchangedOval.First.X + p.X - StartMovingPoint.X;
                    oval.First.Y = unchangedOval.First.Y + p.Y - StartMovingPoint.Y;
                    oval.Second.X = unchangedOval.Second.X + p.X - StartMovingPoint.X;
                    oval.Second.Y = unchangedOval.Second.Y + p.Y - StartMovingPoint.Y;
                    break;
                case OvalControlPointsTransformType.Width:
                    // Dragging up widens: snapshot width 20, drag start at y 50 and mouse now at y
                    // 40 give 20 + 50 - 40 = 30. Only vertical motion counts, whatever the oval's
                    // angle.
                    oval.Width = unchangedOval.Width + StartMovingPoint.Y - p.Y;
                    break;
            }
        }

        /// <summary>
        /// Places the four handle boxes around selectedOval's chord in image units; each box is 2 *
        /// pointSize wide and centered on its point.
        /// </summary>
        private void updateLocationControlPoints(int pointSize = 5)
        {
            // With the default 5, boxes are 10 by 10 and start 5 units up and left of their point.
            float pointSizeFl = pointSize * 2;
            controlPoints[0] = new RectangleF(selectedOval.ovalChord.First.X - pointSize, selectedOval.ovalChord.First.Y - pointSize, pointSizeFl, pointSizeFl);
            controlPoints[1] = new RectangleF(selectedOval.ovalChord.Second.X - pointSize, selectedOval.ovalChord.Second.Y - pointSize, pointSizeFl, pointSizeFl);
            // Chord midpoint, used for the translate handle and as the pivot of the width handle.
            PointF center = new PointF((selectedOval.ovalChord.First.X + selectedOval.ovalChord.Second.X) / 2, (selectedOval.ovalChord.First.Y + selectedOval.ovalChord.Second.Y) / 2);
            controlPoints[2] = new RectangleF(center.X - pointSize, center.Y - pointSize, 10, pointSizeFl);
            // The width handle starts half the width to the right of the midpoint and is rotated
            // by the Oval.calculateAngle result, passed straight into RotatePoint's degree
            // parameter. For a chord from (0, 0) to (40, 0) with width 20 and an angle of 0 it
            // sits at (30, 0).
            Point leftMiddleWidth = RotatePoint(new PointF(center.X + selectedOval.ovalChord.Width / 2, center.Y), center, Oval.calculateAngle(selectedOval.ovalChord.First, selectedOval.ovalChord.Second));
            controlPoints[3] = new RectangleF(leftMiddleWidth.X - pointSize, leftMiddleWidth.Y - pointSize, pointSizeFl, pointSizeFl);

        }

        /// <summary>
        /// Handles a button press. Middle starts a rubber-band selection; left runs down a priority
        /// chain: group drag or clear, press on the hovered oval, drag of the hovered start label,
        /// selecting the start label, press on a handle, and finally starting a new oval.
        /// </summary>
        public void MarkedOvalClass_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Middle)
            {
                // A rubber band starts only when nothing is being drawn and no oval is under the
                // cursor; it drops any group selection and anchors at the press point in control
                // pixels.
                if (!isOvalCreating && SelectedOvalId == -1)
                {
                    SelectOvalTool.IsSelectToolsOn = true;
                    SelectOvalTool.SelectedOvals.Clear();
                    SelectOvalTool.MouseStart = new Point(e.Location.X, e.Location.Y);
                }
            }
            else if (e.Button == MouseButtons.Left)
            {
                    // With a group selected, a press inside its bounds starts a group drag; a
                    // press elsewhere drops the group and starts nothing else on this press.
                    if (SelectOvalTool.SelectedOvals.Count != 0)
                {
                    // Bounds are regenerated first so the containment test uses the members'
                    // current positions.
                    SelectOvalTool.GenerateCounterRect(resizeCoef);
                    // CounterCopyOval is compared with the raw e.Location, so it is in control
                    // pixels.
                    if (SelectOvalTool.CounterCopyOval.Contains(e.Location))
                    {
                        SelectOvalTool.isMoving = true;
                        // SavePositions receives the press point in image units; MoveSelectedOvals
                        // later subtracts DeltasOvalToMouse from the mouse in the same units.
                        SelectOvalTool.SavePositions(new PointF(e.Location.X / resizeCoef, e.Location.Y / resizeCoef));
                        return;
                    }
                    SelectOvalTool.SelectedOvals.Clear();
                    SelectOvalTool.SelectRect = default(Rectangle);
                    SelectOvalTool.DeltasOvalToMouse.Clear();
                }
                else if (SelectedOvalId != -1)
                {

                        // The undo snapshot is taken only on the first press on this oval since
                        // the last frame change or undo, so it keeps the position from before all
                        // later drags, not just the latest.
                        if (undoOval.ovalId != SelectedOvalId)
                    {
                        undoOval.ovalId = SelectedOvalId;
                        undoOval.currFrameOvalCoords = ParentForm.framesMarkedObjects.getOvals(SelectedOvalId).ovalChord;
                    }
                    startMovingPoint = new PointF(e.Location.X/resizeCoef, e.Location.Y / resizeCoef);
                    // Fetched again so the handle drag edits the chord of the OvalInfo that
                    // getOvals returns.
                    selectedOval = ParentForm.framesMarkedObjects.getOvals(SelectedOvalId);
                    // A press on the oval but off its handles leaves isControlPointActive false,
                    // so MouseMove will not reshape it.
                    if (isControlPointSelected(e.Location))
                    {
                        isControlPointActive = true;
                    }
                    // Snapshot of the chord as it is at the press, the base for every move of this
                    // drag.
                    unchangedSelectedOval = selectedOval.ovalChord;
                }
                else if (startLabel.isOvalSelected)
                {
                    // The start label is hovered, so record where its drag began and which chord
                    // it began from.
                    startLabel.startMovingPoint = new PointF(e.Location.X / resizeCoef, e.Location.Y / resizeCoef);
                    startLabel.isOvalMoving = true;
                    startLabel.currFrameStartMovingOvalCoords = startLabel.currFrameOvalCoords;
                }
                else if (IsOvalSelected(new PointF(e.Location.X / resizeCoef, e.Location.Y / resizeCoef), startLabel.currFrameOvalCoords, 10) && startLabel.isDisplayed)
                {
                    // Start label pressed within 10 units of its box: mark it selected and give
                    // selectedOval its chord so the handles sit on it.
                    startLabel.isOvalSelected = true;
                    selectedOval.ovalChord = startLabel.currFrameOvalCoords;
                }
                else if (isControlPointSelected(e.Location))
                {
                    // A press on a handle of the current selectedOval with nothing hovered; the
                    // drag base is captured as for a hovered oval.
                    isControlPointActive = true;
                    unchangedSelectedOval = selectedOval.ovalChord;
                    startMovingPoint = new PointF(e.Location.X / resizeCoef, e.Location.Y / resizeCoef);
                }
                else
                {
                    // Empty space: begin a new oval with a fresh id whose chord starts as a single
                    // point at the press; MouseMove stretches the second end and MouseUp completes
                    // the chord.
                    isOvalCreating=true;
                    startLabel.ovalId = Id.getId();
                    startLabel.isDisplayed = true;
                    startLabel.Label = "";
                    startLabel.startMovingPoint = new PointF(e.Location.X, e.Location.Y);
                    startLabel.startFrameNumber = currentFrameNumber;
                    // Both ends at the same image point give a zero-length chord until the mouse
                    // moves.
                    startLabel.currFrameOvalCoords = new Oval(new PointF(e.Location.X/resizeCoef, e.Location.Y/resizeCoef), new PointF(e.Location.X / resizeCoef, e.Location.Y / resizeCoef));
                    startLabel.currFrameStartMovingOvalCoords = startLabel.currFrameOvalCoords;
                }
                MarkedObjectsControl.Invalidate();
            }
        }

        /// <summary>
        /// Handles mouse motion. The rubber band follows the cursor; with the left button held it
        /// stretches a new chord, drags the group or drags a handle; with no button it sets the
        /// width of a just-drawn oval or updates hover state and cursor.
        /// </summary>
        public void MarkedOvalClass_MouseMove(object sender, MouseEventArgs e)
        {
            if (SelectOvalTool.IsSelectToolsOn)
            {
                // The cursor is read again through PointToClient instead of e.Location; dragging
                // up or left yields a negative Width or Height.
                SelectOvalTool.SelectRect = new Rectangle(SelectOvalTool.MouseStart.X, SelectOvalTool.MouseStart.Y, MarkedObjectsControl.PointToClient(Cursor.Position).X - SelectOvalTool.MouseStart.X, MarkedObjectsControl.PointToClient(Cursor.Position).Y - SelectOvalTool.MouseStart.Y) ;

            }
                if (e.Button == MouseButtons.Left)
            {
                if (!startLabel.isOvalSelected && isOvalCreating)
                {
                    // Only the second end follows the mouse; the first stays at the press point.
                    startLabel.currFrameOvalCoords.Second = new PointF(e.Location.X/resizeCoef, e.Location.Y/resizeCoef);
                }
                else if (SelectOvalTool.isMoving && SelectOvalTool.SelectedOvals.Count != 0)//при перемещении выделенных овалов
                {
                    // Every group member is repositioned from its saved offset to the mouse.
                    MoveSelectedOvals(e.Location);
                }
                else if (isControlPointActive)
                {
                    Cursor.Current = System.Windows.Forms.Cursors.SizeAll;
                    // While the start label is displayed and selected, handle drags reshape it
                    // from currFrameStartMovingOvalCoords; otherwise they reshape selectedOval
                    // from its snapshot.
                    if (startLabel.isDisplayed && startLabel.isOvalSelected)
                    {
                        updateOvalWithControlPoint(ref startLabel.currFrameOvalCoords, startLabel.currFrameStartMovingOvalCoords, startMovingPoint, e.Location);
                    }
                    else
                    {
                        updateOvalWithControlPoint(ref selectedOval.ovalChord, unchangedSelectedOval, startMovingPoint, e.Location);
                    }
                }
            }
            else if (e.Button == MouseButtons.None)
            {
                // After MouseUp completes the chord of a new oval, a move with no button sets the
                // width to the perpendicular distance from the mouse to the chord's line: the
                // mouse offset from the midpoint is projected on the unit chord direction and the
                // remainder is measured.
                if (startLabel.isOvalSelected && isOvalCreating)
                {
                    PointF mouse = new PointF(e.Location.X / resizeCoef, e.Location.Y / resizeCoef);
                    PointF mediana = new PointF((startLabel.currFrameOvalCoords.Second.X + startLabel.currFrameOvalCoords.First.X) / 2, (startLabel.currFrameOvalCoords.Second.Y + startLabel.currFrameOvalCoords.First.Y) / 2);
                    PointF mainAxis = new PointF(startLabel.currFrameOvalCoords.Second.X - mediana.X, startLabel.currFrameOvalCoords.Second.Y - mediana.Y);
                    float mainAxisLenght = (float)Math.Sqrt(mainAxis.X * mainAxis.X + mainAxis.Y * mainAxis.Y);
                    mainAxis.X /= mainAxisLenght;
                    mainAxis.Y /= mainAxisLenght;

                    PointF newVec = new PointF(mouse.X - mediana.X, mouse.Y - mediana.Y);
                    // t is the signed length of the mouse offset along the chord direction.
                    float t = newVec.X * mainAxis.X + newVec.Y * mainAxis.Y;

                    PointF finalVec = new PointF(mainAxis.X * t, mainAxis.Y * t);

                    PointF finalWidthVec = new PointF(finalVec.X - newVec.X, finalVec.Y - newVec.Y);

                    // Example: chord (0, 0) to (40, 0), mouse at (25, 12): midpoint (20, 0), unit
                    // axis (1, 0), offset (5, 12), t = 5, projection (5, 0), remainder (0, -12),
                    // width 12.
                    startLabel.currFrameOvalCoords.Width = (float)Math.Sqrt(finalWidthVec.X * finalWidthVec.X + finalWidthVec.Y * finalWidthVec.Y);

                }
                else if (!startLabel.isOvalMoving && !isOvalCreating)
                {
                    // Hover hit test: the id of the first oval whose box is within 10 units of the
                    // cursor, or -1; on a hit the oval's handles are prepared for the next paint.
                    SelectedOvalId = FindOvalByPoint(e.Location);
                    if (SelectedOvalId != -1)
                    {
                        selectedOval = ParentForm.framesMarkedObjects.getOvals(SelectedOvalId);
                        needDrawControlPoints = true;
                    }

                }

                // Once creation is over, the pending start label gets its own hover tracking.
                if (startLabel.isDisplayed && !isOvalCreating)
                {
                    LabelOval_MouseMove(e);
                }

                // Any handle box under the cursor switches it to the four-way move cursor.
                if (isControlPointSelected(e.Location))
                {
                    Cursor.Current = System.Windows.Forms.Cursors.SizeAll;
                }
            }
            MarkedObjectsControl.Invalidate();
        }

        /// <summary>
        /// Tracks whether the cursor is within 10 units of the start label's box. Only when that
        /// state flips does it rebuild selectedOval around the label, refresh handles and arm
        /// handle dragging, so further moves on the same side cost nothing extra.
        /// </summary>
        private void LabelOval_MouseMove(MouseEventArgs e)
        {
            bool isMouseSelect = IsOvalSelected(new PointF(e.Location.X / resizeCoef, e.Location.Y / resizeCoef), startLabel.currFrameOvalCoords, 10);
            if (!(startLabel.isOvalSelected == isMouseSelect))
            {
                startLabel.isOvalSelected = isMouseSelect;
                // A new OvalInfo carrying the label's chord, so the handles sit on the label; this
                // object is not added to framesMarkedObjects.
                selectedOval = new OvalInfo { ovalChord = startLabel.currFrameOvalCoords };
                updateLocationControlPoints();
                isControlPointActive = true;
                needDrawControlPoints = true;
                MarkedObjectsControl.Invalidate();
            }
            // The default cursor returns only when neither the label nor a stored oval is under
            // the mouse.
            if (!isMouseSelect && SelectedOvalId == -1)
            {
                MarkedObjectsControl.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Handles button release: middle ends the rubber band and fixes the group selection; left
        /// completes a new chord, ends a group drag and stops handle dragging.
        /// </summary>
        public void MarkedOvalClass_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Middle)
            {
                // Members are picked from the final rectangle, then their bounds are computed so
                // later presses can test against them.
                SelectOvalTool.SelectedOvals = SelectedRectToListOvals();
                SelectOvalTool.GenerateCounterRect(resizeCoef);
                SelectOvalTool.IsSelectToolsOn = false;
            }
            if (e.Button == MouseButtons.Left)
            {
                // The chord gets its final second end and a starting width from
                // Oval.calculateWidth; setting isOvalSelected moves creation into its width phase.
                if (!startLabel.isOvalSelected && isOvalCreating)
                {
                    startLabel.currFrameOvalCoords.Second = new PointF((e.Location.X / resizeCoef), (e.Location.Y / resizeCoef));
                    startLabel.currFrameOvalCoords.Width = Oval.calculateWidth(startLabel.currFrameOvalCoords.First, startLabel.currFrameOvalCoords.Second);
                    MarkedObjectsControl.Invalidate();
                    startLabel.isOvalSelected = true;
                }
                // Bounds are regenerated at the members' new positions.
                if (SelectOvalTool.isMoving)
                {
                    SelectOvalTool.isMoving = false;
                    SelectOvalTool.GenerateCounterRect(resizeCoef);
                }
                // Cleared on every left release so later moves cannot keep reshaping.
                isControlPointActive = false;
            }
        }

        /// <summary>
        /// Handles clicks. A left click during the width phase finishes a new oval through the
        /// label dialog; a right click opens a context menu chosen by what lies under the cursor.
        /// </summary>
        public void MarkedOvalClass_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Creation ends here whatever the dialog result, so hover selection works again
                // afterwards.
                if (startLabel.isOvalSelected && isOvalCreating)
                {
                    startLabel.isOvalSelected = false;
                    isOvalCreating = false;
                    // Creation dialog, pre-filled with the last accepted label when there is one.
                    SetMarkupObjectForm newOvalForm = new SetMarkupObjectForm(ParentForm.AllLabels, MarkedObjectsMainControl.MarkupType.None);

                    if (LastLabelOval != null)
                    {
                        newOvalForm.LabelText = LastLabelOval;
                    }

                    if (newOvalForm.ShowDialog() == DialogResult.OK)
                    {
                        // A label not found among getAllLabels needs confirmation; answering No
                        // throws the new oval away.
                        if (IsNewName(newOvalForm.LabelText))
                        {
                            DialogResult result = MessageBox.Show("This name is new. ", "Warning", MessageBoxButtons.YesNo);

                            if (result == DialogResult.No)
                            {
                                startLabel.ovalId = -1;
                                startLabel.isDisplayed = false;
                                isOvalCreating = false;
                                MarkedObjectsControl.Invalidate();
                                return;
                            }
                        }
                        // Accepted: the label and the current chord become the start-frame data.
                        LastLabelOval = newOvalForm.LabelText;
                        startLabel.Label = newOvalForm.LabelText;
                        startLabel.startFrameOvalCoords = startLabel.currFrameOvalCoords;
                        // With the ignore-end-label item checked the oval is stored at once
                        // through interpolationOvales for the current frame; otherwise the start
                        // label stays on screen until an end label comes from the E key or the
                        // context menu.
                        if (ParentForm.ignoreEndLabelToolStripMenuItem.Checked)
                        {
                            ParentForm.framesMarkedObjects.interpolationOvales(startLabel, currentFrameNumber);
                            if (ParentForm.hideMarkupToolStripMenuItem.Checked)
                            {
                                // In hide mode the new id is remembered so it stays selectable and
                                // highlighted.
                                lastCreateOlavId.Add(startLabel.ovalId);
                            }
                            startLabel.ovalId = -1;
                            startLabel.isDisplayed = false;
                            startLabel.isOvalMoving = false;
                            startLabel.isOvalSelected = false;
                            MarkedObjectsControl.Invalidate();
                            ParentForm.needHelpToExit = true;
                        }
                    }
                    else
                    {
                        // Dialog cancelled: the pending oval is dropped.
                        startLabel.ovalId = -1;
                        startLabel.isDisplayed = false;
                        isOvalCreating = false;
                        MarkedObjectsControl.Invalidate();
                    }
                    MarkedObjectsControl.Invalidate();
                }

            }

            if (e.Button == MouseButtons.Right)
            {
                // FindOvalByPoint scales the point itself, so the raw control-pixel location is
                // passed.
                SelectedOvalId = FindOvalByPoint(new PointF(e.Location.X, e.Location.Y));
                // Single-oval menu: an oval is under the cursor, nothing is being drawn, and the
                // click is outside the group bounds.
                if (SelectedOvalId != -1 && !isOvalCreating && !SelectOvalTool.CounterCopyOval.Contains(e.Location))
                {
                    ContextMenu menu = new ContextMenu();
                    menu.MenuItems.AddRange(new MenuItem[]{new MenuItem("Make Start Label", onMakeStartLabelItem_Click),
                        new MenuItem("-"),
                        new MenuItem("Undo Movement", onUndoMovemenMenuItem_Click),
                        new MenuItem("Delete", onDeleteSingleOvalMenuItem_Click),
                        new MenuItem("Rename", onRenameSingleOvalMenuItem_Click),
                        new MenuItem("-"),
                        new MenuItem("Copy", onCopyOvalMenuItem_Click),
                        new MenuItem("-"),
                new MenuItem("Delete Appearance", onDeleteTimeGroupMenuItem_Click),
                        new MenuItem("Rename Appearance", onRenameTimeGroupMenuItem_Click)
                    });
                    menu.Show(MarkedObjectsControl, new Point(e.Location.X, e.Location.Y));
                }
                else if(startLabel.isDisplayed && IsOvalSelected(new PointF(e.Location.X / resizeCoef, e.Location.Y / resizeCoef), startLabel.currFrameOvalCoords , 10))
                {
                    // Start-label menu, when the click lies within 10 units of the label's box.
                    ContextMenu menu = new ContextMenu();
                    menu.MenuItems.Add(new MenuItem("Make End Label", onMakeEndLabelItem_Click));
                    menu.MenuItems.Add(new MenuItem("Delete Label", onDeleteLabelItem_Click));
                    menu.Show(MarkedObjectsControl, new Point(e.Location.X, e.Location.Y));
                }
                else if (SelectOvalTool.SelectedOvals.Count != 0 && SelectOvalTool.CounterCopyOval.Contains(e.Location))
                {
                    // Group menu, when the click lies inside the group bounds.
                    ContextMenu menu = new ContextMenu();
                    menu.MenuItems.AddRange(new MenuItem[]{
                        new MenuItem("Delete", onDeleteSelectedOvalsMenuItem_Click),
                        new MenuItem("Rename", onRenameSelectedOvalMenuItem_Click),
                        new MenuItem("Copy", onCopySelectedOvalsMenuItem_Click)
                    });
                    menu.Show(MarkedObjectsControl, new Point(e.Location.X, e.Location.Y));
                }
                else if (SelectedOvalId == -1)
                {
                    // Empty-area menu: Paste Group is offered when a group is selected, otherwise
                    // Paste when a single oval was copied.
                    ContextMenu menu = new ContextMenu();
                    if (SelectOvalTool.SelectedOvals.Count != 0)
                    {
                        menu.MenuItems.Add(new MenuItem("Paste Group", onPasteSelectedOvalsMenuItem_Click));
                    }
                    else if(copyOvalInfo != null)
                    {
                        menu.MenuItems.Add(new MenuItem("Paste", onPasteSingleOvalMenuItem_Click));
                    }
                    menu.Show(MarkedObjectsControl, new Point(e.Location.X, e.Location.Y));
                }
            }
            MarkedObjectsControl.Invalidate();
        }

        /// <summary>
        /// Finishes the pending oval: hands it and the current frame to interpolationOvales,
        /// remembers its id in hide mode, and clears the start label so it is no longer drawn or
        /// hit-tested.
        /// </summary>
        private void onMakeEndLabelItem_Click(object sender, EventArgs e)
        {
            ParentForm.framesMarkedObjects.interpolationOvales(startLabel, currentFrameNumber);
            if (ParentForm.hideMarkupToolStripMenuItem.Checked)
            {
                lastCreateOlavId.Add(startLabel.ovalId);
            }
            startLabel.ovalId = -1;
            startLabel.isDisplayed = false;
            startLabel.isOvalMoving = false;
            startLabel.isOvalSelected = false;
            MarkedObjectsControl.Invalidate();
            ParentForm.needHelpToExit = true;
        }


        private void onRenameTimeGroupMenuItem_Click(object sender, EventArgs e)
        {
            renameTimeGroupOfOvals();
        }

        private void onRenameSingleOvalMenuItem_Click(object sender, EventArgs e)
        {
            renameSingleOval();
        }

        private void onRenameSelectedOvalMenuItem_Click(object sender, EventArgs e)
        {
            renameSelectOvals();
        }

        /// <summary>
        /// Turns the hovered oval into a start label on the current frame, copying its chord into
        /// all three coordinate slots and its label, then calls deleteObjectsTimeGroup with the
        /// current frame, whereas the delete actions pass 0.
        /// </summary>
        private void onMakeStartLabelItem_Click(object sender, EventArgs e)
        {
            startLabel.startFrameNumber = currentFrameNumber;
            startLabel.ovalId = SelectedOvalId;
            startLabel.isDisplayed = true;
            startLabel.currFrameStartMovingOvalCoords = selectedOval.ovalChord;
            startLabel.currFrameOvalCoords = selectedOval.ovalChord;
            startLabel.startFrameOvalCoords = selectedOval.ovalChord;
            startLabel.Label = selectedOval.label;
            startLabel.isOvalMoving = false;
            startLabel.isOvalSelected = false;
            ParentForm.framesMarkedObjects.deleteObjectsTimeGroup(SelectedOvalId, currentFrameNumber);
            MarkedObjectsControl.Invalidate();
        }

        /// <summary>
        /// Puts back the chord saved at the first press on this oval in this frame, writing it into
        /// selectedOval; the snapshot is then used up.
        /// </summary>
        private void onUndoMovemenMenuItem_Click(object sender, EventArgs e)
        {
            if (SelectedOvalId == undoOval.ovalId)
            {
                selectedOval.ovalChord = undoOval.currFrameOvalCoords;
                undoOval.ovalId = -1;
                MarkedObjectsControl.Invalidate();
            }
        }

        /// <summary>
        /// Discards the pending oval without storing anything.
        /// </summary>
        private void onDeleteLabelItem_Click(object sender, EventArgs e)
        {
            startLabel.ovalId = -1;
            startLabel.isOvalMoving = false;
            startLabel.isOvalSelected = false;
            startLabel.isDisplayed = false;
            MarkedObjectsControl.Invalidate();
        }

        private void onDeleteSingleOvalMenuItem_Click(object sender, EventArgs e)
        {
            deleteSingleOval();
        }

        private void onDeleteSelectedOvalsMenuItem_Click(object sender, EventArgs e)
        {
            deleteSelectOvals();
        }

        private void onDeleteTimeGroupMenuItem_Click(object sender, EventArgs e)
        {
            deleteTimeGroupOfOvals();
        }

        /// <summary>
        /// Rebuilds the member list from the current rectangle before
        /// SelectOvalTool.CopySelectedOvals copies it, and clears the single copy so Ctrl+V pastes
        /// the group.
        /// </summary>
        private void onCopySelectedOvalsMenuItem_Click(object sender, EventArgs e)
        {
            if (SelectOvalTool.SelectedOvals.Count != 0)
            {
                SelectOvalTool.SelectedOvals = SelectedRectToListOvals();
                SelectOvalTool.CopySelectedOvals(resizeCoef);
                copyOvalInfo = null;
            }
        }

        /// <summary>
        /// Single-oval copy: clears the group copy and keeps the hovered oval's OvalInfo object
        /// itself rather than a snapshot, so later changes to that object change what gets pasted.
        /// </summary>
        private void onCopyOvalMenuItem_Click(object sender, EventArgs e)
        {
            if (SelectedOvalId != -1)
            {
                SelectOvalTool.CopyOvals.Clear();
                selectedOval = ParentForm.framesMarkedObjects.getOvals(SelectedOvalId);
                copyOvalInfo = selectedOval;
            }
        }

        /// <summary>
        /// Pastes the copied oval centred on the cursor, with the same width, direction and label,
        /// as a new oval on the current frame, then makes it the hovered oval.
        /// </summary>
        private void onPasteSingleOvalMenuItem_Click(object sender, EventArgs e)
        {
            if (copyOvalInfo == null)
            {
                return;
            }
            LabelOval copyOval = default(LabelOval);
            PointF clientPoint = MarkedObjectsControl.PointToClient(Cursor.Position);
            // way is the chord vector from Second to First; splitting it around the cursor keeps
            // length and direction. With First (10, 10), Second (30, 10) and the cursor at image
            // point (100, 50), way is (-20, 0), so Second becomes (110, 50) and First (90, 50).
            PointF way = new PointF(copyOvalInfo.ovalChord.First.X - copyOvalInfo.ovalChord.Second.X, copyOvalInfo.ovalChord.First.Y - copyOvalInfo.ovalChord.Second.Y);

            Oval oval = default(Oval);
            oval.Width = copyOvalInfo.ovalChord.Width;
            oval.Second = new PointF(clientPoint.X/resizeCoef - way.X / 2, clientPoint.Y/resizeCoef - way.Y / 2);
            oval.First = new PointF(clientPoint.X / resizeCoef + way.X / 2, clientPoint.Y / resizeCoef + way.Y / 2);

            copyOval.startFrameNumber = currentFrameNumber;
            copyOval.ovalId = Id.getId();
            copyOval.isDisplayed = true;
            copyOval.currFrameStartMovingOvalCoords = oval;
            copyOval.currFrameOvalCoords = oval;
            copyOval.startFrameOvalCoords = oval;
            copyOval.Label = copyOvalInfo.label;
            copyOval.isOvalMoving = false;
            copyOval.isOvalSelected = false;
            // Stored the same way as a finished start label, starting and ending on the current
            // frame.
            ParentForm.framesMarkedObjects.interpolationOvales(copyOval, currentFrameNumber);
            if (ParentForm.hideMarkupToolStripMenuItem.Checked)
            {
                lastCreateOlavId.Add(copyOval.ovalId);
            }
            SelectedOvalId = copyOval.ovalId;
            selectedOval = new OvalInfo() { ovalChord = oval, label = copyOval.Label };
            MarkedObjectsControl.Invalidate();

        }

        /// <summary>
        /// Pastes every copied oval so the centre of the copied group's bounds lands on the cursor,
        /// keeping each oval's offset from that centre, its width and its label; the new ovals then
        /// become the group selection.
        /// </summary>
        private void onPasteSelectedOvalsMenuItem_Click(object sender, EventArgs e)
        {
            if (SelectOvalTool.CopyOvals != null && SelectOvalTool.CopyOvals.Count != 0)
            {
                Dictionary<int, OvalInfo> copyOvals = new Dictionary<int, OvalInfo>();

                LabelOval copyOval = default(LabelOval);
                PointF clientPoint = MarkedObjectsControl.PointToClient(Cursor.Position);

                // Centre of CounterCopyOval in control pixels; it is divided by resizeCoef below
                // to get image units.
                PointF mediana = new PointF(SelectOvalTool.CounterCopyOval.Left + SelectOvalTool.CounterCopyOval.Width / 2, SelectOvalTool.CounterCopyOval.Top + SelectOvalTool.CounterCopyOval.Height / 2);
                PointF clientPointForResizeCoeff = new PointF(clientPoint.X / resizeCoef, clientPoint.Y / resizeCoef);
                foreach (var oval in SelectOvalTool.CopyOvals.Values)
                {
                    // Example with resizeCoef 2: a bounds centre at (200, 100) is (100, 50) in
                    // image units; a First end at (90, 40) has offset (-10, -10); with the cursor
                    // at (400, 300), that is (200, 150), the new First end is (190, 140).
                    PointF rectOneShift = new PointF(oval.ovalChord.First.X - mediana.X / resizeCoef, oval.ovalChord.First.Y - mediana.Y / resizeCoef);
                    PointF rectTwoShift = new PointF(oval.ovalChord.Second.X - mediana.X / resizeCoef, oval.ovalChord.Second.Y  - mediana.Y / resizeCoef);
                    Oval newOval = new Oval(new PointF(clientPointForResizeCoeff.X + rectOneShift.X, clientPointForResizeCoeff.Y + rectOneShift.Y),
                        new PointF(clientPointForResizeCoeff.X + rectTwoShift.X, clientPointForResizeCoeff.Y + rectTwoShift.Y), oval.ovalChord.Width);
                    // One LabelOval is reused across iterations; the fields set here are set again
                    // for each oval.
                    copyOval.startFrameNumber = currentFrameNumber;
                    copyOval.ovalId = Id.getId();
                    copyOval.isDisplayed = true;
                    copyOval.currFrameStartMovingOvalCoords = newOval;
                    copyOval.currFrameOvalCoords = newOval;
                    copyOval.startFrameOvalCoords = newOval;
                    copyOval.Label = oval.label;
                    copyOval.isOvalMoving = false;
                    copyOval.isOvalSelected = false;
                    ParentForm.framesMarkedObjects.interpolationOvales(copyOval, currentFrameNumber);
                    if (ParentForm.hideMarkupToolStripMenuItem.Checked)
                    {
                        lastCreateOlavId.Add(copyOval.ovalId);
                    }
                    copyOvals.Add(copyOval.ovalId, new OvalInfo { ovalChord = newOval, label = oval.label });
                }
                // The pasted ovals replace the selection through CopyDictionary.
                SelectOvalTool.CopyDictionary(copyOvals, ref SelectOvalTool.SelectedOvals);
                // CounterCopyOval is saved and put back around GenerateCounterRect, so only
                // SelectRect takes the bounds of the pasted ovals while CounterCopyOval keeps its
                // earlier value.
                var counter = SelectOvalTool.CounterCopyOval;
                SelectOvalTool.GenerateCounterRect(resizeCoef);
                SelectOvalTool.SelectRect = SelectOvalTool.CounterCopyOval;
                SelectOvalTool.CounterCopyOval = counter;
                MarkedObjectsControl.Invalidate();
            }
        }

        /// <summary>
        /// Keyboard dispatcher. Editing shortcuts come first and some return early; then the
        /// fast-rename keys; then WASD moves and Shift+WASD resizes, applied to the group if one is
        /// selected, otherwise to selectedOval.
        /// </summary>
        public void MarkedOval_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete removes the hovered oval's time group when no group is selected, otherwise
            // each group member's time group.
            if (e.KeyCode == Keys.Delete)
            {
                if (SelectedOvalId != -1 && SelectOvalTool.SelectedOvals.Count == 0)
                {
                    deleteTimeGroupOfOvals();
                }
                else if (SelectOvalTool.SelectedOvals.Count != 0)
                {
                    deleteSelectOvals();
                }
            }
            else if (e.Modifiers == Keys.Control && e.KeyCode == Keys.R)
            {
                // Ctrl+R renames the hovered oval's time group, or every group member when a group
                // exists.
                if (SelectOvalTool.SelectedOvals.Count == 0)
                {
                    renameTimeGroupOfOvals();
                }
                else if (SelectOvalTool.SelectedOvals.Count != 0)
                {
                    renameSelectOvals();
                }
            }
            else if (e.Modifiers == Keys.Control && e.KeyCode == Keys.C)
            {
                if (SelectedOvalId != -1 && SelectOvalTool.SelectedOvals.Count == 0)
                {
                    onCopyOvalMenuItem_Click(sender, e);
                }
                else
                {
                    onCopySelectedOvalsMenuItem_Click(sender, e);
                }
            }
            else if (e.Modifiers == Keys.Control && e.KeyCode == Keys.V)
            {
                // A single copy wins over a group copy; copying either kind clears the other.
                if (copyOvalInfo != null)
                {
                    onPasteSingleOvalMenuItem_Click(sender, e);
                    return;
                }
                if (SelectOvalTool.CopyOvals.Count != 0)
                {
                    onPasteSelectedOvalsMenuItem_Click(sender, e);
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Escape drops the group selection and repaints at once.
                SelectOvalTool.SelectedOvals.Clear();
                SelectOvalTool.SelectRect = default(RectangleF);
                MarkedObjectsControl.Refresh();
                return;
            }
            else if (e.KeyCode == Keys.E)
            {
                // E turns the hovered oval into a start label, or, with nothing hovered, ends a
                // displayed start label.
                if (SelectedOvalId != -1 && !isOvalCreating)
                {
                    onMakeStartLabelItem_Click(sender, e);
                }
                else if (startLabel.isDisplayed)
                {
                    onMakeEndLabelItem_Click(sender, e);
                }
                return;

            }

            // Exceptions from fast renames are swallowed, so a key whose fastNameList slot is
            // missing does nothing.
            try
            {
                // F1 to F12 map to fastNameList[0] to [11], the digit keys 1 to 9 and then 0 to
                // [12] to [21], and minus and plus to [22] and [23].
                if (e.KeyCode == Keys.F1)
                {
                    FastRename(SelectedOvalId, ParentForm.fastNameList[0]);
                }
                else if (e.KeyCode == Keys.F2)
                {
                    FastRename(SelectedOvalId, ParentForm.fastNameList[1]);
                }
                else if (e.KeyCode == Keys.F3)
                {
                    FastRename(SelectedOvalId, ParentForm.fastNameList[2]);
                }
                else if (e.KeyCode == Keys.F4)
                {
                    FastRename(SelectedOvalId, ParentForm.fastNameList[3]);
                }
                else if (e.KeyCode == Keys.F5)
                {
                    FastRename(SelectedOvalId, ParentForm.fastNameList[4]);
                }
                else if (e.KeyCode == Keys.F6)
                {
                    FastRename(SelectedOvalId, ParentForm.fastNameList[5]);
                }
                else if (e.KeyCode == Keys.F7)
                {
                    FastRename(SelectedOvalId, ParentForm.fastNameList[6]);
                }
                else if (e.KeyCode == Keys.F8)
                {
                    FastRename(SelectedOvalId, ParentForm.fastNameList[7]);
                }
                else if (e.KeyCode == Keys.F9)
                {
                    FastRename(SelectedOvalId, ParentForm.fastNameList[8]);
                }
                else if (e.KeyCode == Keys.F10)
                {
                    FastRename(SelectedOvalId, ParentForm.fastNameList[9]);
                }
                else if (e.KeyCode == Keys.F11)
                {
                    FastRename(SelectedOvalId, ParentForm.fastNameList[10]);
                }
                else if (e.KeyCode == Keys.F12)
                {
                    FastRename(SelectedOvalId, ParentForm.fastNameList[11]);
                }
                else if (e.KeyCode == Keys.D1)
                {
                    FastRename(SelectedOvalId, ParentForm.fastNameList[12]);
                }
                else if (e.KeyCode == Keys.D2)
                {
                    FastRename(SelectedOvalId, ParentForm.fastNameList[13]);
                }
                else if (e.KeyCode == Keys.D3)
                {
                    FastRename(SelectedOvalId, ParentForm.fastNameList[14]);
                }
                else if (e.KeyCode == Keys.D4)
                {
                    FastRename(SelectedOvalId, ParentForm.fastNameList[15]);
                }
                else if (e.KeyCode == Keys.D5)
                {
                    FastRename(SelectedOvalId, ParentForm.fastNameList[16]);
                }
                else if (e.KeyCode == Keys.D6)
                {
                    FastRename(SelectedOvalId, ParentForm.fastNameList[17]);
                }
                else if (e.KeyCode == Keys.D7)
                {
                    FastRename(SelectedOvalId, ParentForm.fastNameList[18]);
                }
                else if (e.KeyCode == Keys.D8)
                {
                    FastRename(SelectedOvalId, ParentForm.fastNameList[19]);
                }
                else if (e.KeyCode == Keys.D9)
                {
                    FastRename(SelectedOvalId, ParentForm.fastNameList[20]);
                }
                else if (e.KeyCode == Keys.D0)
                {
                    FastRename(SelectedOvalId, ParentForm.fastNameList[21]);
                }
                else if (e.KeyCode == Keys.OemMinus)
                {
                    FastRename(SelectedOvalId, ParentForm.fastNameList[22]);
                }
                else if (e.KeyCode == Keys.Oemplus)
                {
                    FastRename(SelectedOvalId, ParentForm.fastNameList[23]);
                }
            }
            catch (Exception)
            {
            }



            // Plain W, A, S and D move by 10 control pixels only while the hand tool is off.
            if (ParentForm.isHandToolOn == false)
            {
                if (!e.Shift && e.KeyCode == Keys.W)
                {
                    if (SelectOvalTool.SelectedOvals.Count != 0)
                    {
                        rectTransformType = RectTransformType.TOP;
                        TransformSelectedOvals(rectTransformType);
                    }
                    else
                    {
                        rectTransformType = RectTransformType.TOP;
                        MoveOvalWithKeys(ref selectedOval.ovalChord, rectTransformType);
                        MarkedObjectsControl.Invalidate();
                    }
                }
                else if (!e.Shift && e.KeyCode == Keys.A)
                {
                    if (SelectOvalTool.SelectedOvals.Count != 0)
                    {
                        rectTransformType = RectTransformType.LEFT;
                        TransformSelectedOvals(rectTransformType);
                    }
                    else
                    {
                        rectTransformType = RectTransformType.LEFT;
                        MoveOvalWithKeys(ref selectedOval.ovalChord, rectTransformType);
                        MarkedObjectsControl.Invalidate();
                    }
                }
                else if (!e.Shift && e.KeyCode == Keys.D)
                {
                    if (SelectOvalTool.SelectedOvals.Count != 0)
                    {
                        rectTransformType = RectTransformType.RIGHT;
                        TransformSelectedOvals(rectTransformType);
                    }
                    else
                    {
                        rectTransformType = RectTransformType.RIGHT;
                        MoveOvalWithKeys(ref selectedOval.ovalChord, rectTransformType);
                        MarkedObjectsControl.Invalidate();
                    }
                }
                else if (!e.Shift && e.KeyCode == Keys.S)
                {
                    if (SelectOvalTool.SelectedOvals.Count != 0)
                    {
                        rectTransformType = RectTransformType.BOTTOM;
                        TransformSelectedOvals(rectTransformType);
                    }
                    else
                    {
                        rectTransformType = RectTransformType.BOTTOM;
                        MoveOvalWithKeys(ref selectedOval.ovalChord, rectTransformType);
                        MarkedObjectsControl.Invalidate();
                    }
                }
            }

            // Shift combinations resize whatever the hand tool state: W widens and S narrows by 10
            // pixels' worth, while D and A move the chord ends along x, D mapping to LEFT and A to
            // RIGHT.
            if (e.Shift && e.KeyCode == Keys.W)
            {
                if (SelectOvalTool.SelectedOvals.Count != 0)
                {
                    rectTransformType = RectTransformType.TOP;
                    ResizeSelectedOvals(rectTransformType);
                    MarkedObjectsControl.Invalidate();
                }
                else
                {
                    rectTransformType = RectTransformType.TOP;
                    ResizeOvalWithKeys(ref selectedOval.ovalChord, rectTransformType);
                    MarkedObjectsControl.Invalidate();
                }
            }
            else if (e.Shift && e.KeyCode == Keys.D)
            {
                // Shift+D passes LEFT, which moves each end 5 pixels' worth toward the other along
                // x when First lies left of Second.
                if (SelectOvalTool.SelectedOvals.Count != 0)
                {
                    rectTransformType = RectTransformType.LEFT;
                    ResizeSelectedOvals(rectTransformType);
                    MarkedObjectsControl.Invalidate();
                }
                else
                {
                    rectTransformType = RectTransformType.LEFT;
                    ResizeOvalWithKeys(ref selectedOval.ovalChord, rectTransformType);
                    MarkedObjectsControl.Invalidate();
                }
            }
            else if (e.Shift && e.KeyCode == Keys.A)
            {
                // Shift+A passes RIGHT, which spreads the ends apart along x in that same case.
                if (SelectOvalTool.SelectedOvals.Count != 0)
                {
                    rectTransformType = RectTransformType.RIGHT;
                    ResizeSelectedOvals(rectTransformType);
                    MarkedObjectsControl.Invalidate();
                }
                else
                {
                    rectTransformType = RectTransformType.RIGHT;
                    ResizeOvalWithKeys(ref selectedOval.ovalChord, rectTransformType);
                    MarkedObjectsControl.Invalidate();
                }



            }
            else if (e.Shift && e.KeyCode == Keys.S)
            {
                if (SelectOvalTool.SelectedOvals.Count != 0)
                {
                    rectTransformType = RectTransformType.BOTTOM;
                    ResizeSelectedOvals(rectTransformType);
                    MarkedObjectsControl.Invalidate();
                }
                else
                {
                    rectTransformType = RectTransformType.BOTTOM;
                    ResizeOvalWithKeys(ref selectedOval.ovalChord, rectTransformType);
                    MarkedObjectsControl.Invalidate();
                }
            }
        }

        /// <summary>
        /// Calls deleteObjectsTimeGroup for the hovered oval with 0 as the second argument, then
        /// forgets the hover and hides handles even when nothing was hovered.
        /// </summary>
        private void deleteTimeGroupOfOvals()
        {
            if (SelectedOvalId != -1)
            {
                ParentForm.framesMarkedObjects.deleteObjectsTimeGroup(SelectedOvalId, 0);
                MarkedObjectsControl.Invalidate();
            }
            SelectedOvalId = -1;
            needDrawControlPoints = false;
            MarkedObjectsControl.Cursor = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Calls deleteObjectsTimeGroup with 0 for each group member, then empties the selection
        /// and its bounds.
        /// </summary>
        private void deleteSelectOvals()
        {
            if (SelectOvalTool.SelectedOvals.Count != 0)
            {
                foreach (var oval in SelectOvalTool.SelectedOvals.Keys)
                {
                    ParentForm.framesMarkedObjects.deleteObjectsTimeGroup(oval, 0);
                }
                SelectOvalTool.SelectedOvals.Clear();
                SelectOvalTool.CounterCopyOval = default(RectangleF);
                MarkedObjectsControl.Invalidate();
            }
            needDrawControlPoints = false;
            MarkedObjectsControl.Cursor = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Removes the hovered oval through deleteObject instead of the time-group delete, then
        /// resets hover state.
        /// </summary>
        private void deleteSingleOval()
        {
            if (SelectedOvalId != -1)
            {
                ParentForm.framesMarkedObjects.deleteObject(SelectedOvalId);
                MarkedObjectsControl.Invalidate();
            }
            SelectedOvalId = -1;
            needDrawControlPoints = false;
            MarkedObjectsControl.Cursor = System.Windows.Forms.Cursors.Default;
        }


        /// <summary>
        /// Opens the label dialog pre-filled with the hovered oval's label and applies the result
        /// through renameObjectsTimeGroup; Cancel changes nothing.
        /// </summary>
        private void renameTimeGroupOfOvals()
        {
            if (SelectedOvalId != -1)
            {
                SetMarkupObjectForm renameOvalForm = new SetMarkupObjectForm(ParentForm.AllLabels, MarkedObjectsMainControl.MarkupType.None);

                renameOvalForm.LabelText = ParentForm.framesMarkedObjects.getOvals(SelectedOvalId).label;
                if (renameOvalForm.ShowDialog() == DialogResult.OK)
                {
                    ParentForm.framesMarkedObjects.renameObjectsTimeGroup(SelectedOvalId, renameOvalForm.LabelText);
                }
                MarkedObjectsControl.Invalidate();
            }
        }

        /// <summary>
        /// Renames every group member to one label from an empty dialog, one oval at a time through
        /// renameObject.
        /// </summary>
        private void renameSelectOvals()
        {
            if (SelectOvalTool.SelectedOvals.Count != 0)
            {
                SetMarkupObjectForm renameOvalForm = new SetMarkupObjectForm(ParentForm.AllLabels, MarkedObjectsMainControl.MarkupType.None);
                if (renameOvalForm.ShowDialog() == DialogResult.OK)
                {
                    foreach (var oval in SelectOvalTool.SelectedOvals.Keys)
                    {
                        ParentForm.framesMarkedObjects.renameObject(oval, renameOvalForm.LabelText);
                        // The selection's own OvalInfo also gets the label, so later copies of the
                        // group carry it.
                        SelectOvalTool.SelectedOvals[oval].label = renameOvalForm.LabelText;
                    }
                }
                MarkedObjectsControl.Invalidate();
            }
        }

        /// <summary>
        /// Renames the hovered oval through renameObject rather than the time-group rename.
        /// </summary>
        private void renameSingleOval()
        {
            if (SelectedOvalId != -1)
            {
                SetMarkupObjectForm renameOvalForm = new SetMarkupObjectForm(ParentForm.AllLabels, MarkedObjectsMainControl.MarkupType.None);

                renameOvalForm.LabelText = ParentForm.framesMarkedObjects.getOvals(SelectedOvalId).label;
                if (renameOvalForm.ShowDialog() == DialogResult.OK)
                {
                    ParentForm.framesMarkedObjects.renameObject(SelectedOvalId, renameOvalForm.LabelText);
                }
                MarkedObjectsControl.Invalidate();
            }
        }

        /// <summary>
        /// Translates both chord ends by moveCount control pixels converted into image units, so
        /// one key press moves the same on screen at any zoom.
        /// </summary>
        private void MoveOvalWithKeys(ref Oval oval, RectTransformType transformType, float moveCount = 10)
        {
            // With resizeCoef 2 the default 10 becomes 5 image units, which is 10 pixels once
            // drawn.
            float count = moveCount / resizeCoef;
            switch (transformType)
            {
                case RectTransformType.TOP:
                    {
                        oval.First.Y -= count;
                        oval.Second.Y -= count;
                    }
                    break;
                case RectTransformType.BOTTOM:
                    {
                        oval.First.Y += count;
                        oval.Second.Y += count;
                    }
                    break;
                case RectTransformType.LEFT:
                    {
                        oval.First.X -= count;
                        oval.Second.X -= count;
                    }
                    break;
                case RectTransformType.RIGHT:
                    {
                        oval.First.X += count;
                        oval.Second.X += count;
                    }
                    break;
            }
        }

        /// <summary>
        /// Places every group member so it keeps its saved offset from the mouse, writes each
        /// result into the OvalInfo that getOvals returns, and moves the rubber band to the new
        /// bounds.
        /// </summary>
        private void MoveSelectedOvals(Point mouseLocation)
        {
            // Mouse position in image units truncated to whole units, so the group moves in steps
            // of one image unit.
            Point changeLocation = new Point((int)(mouseLocation.X/resizeCoef), (int)(mouseLocation.Y/resizeCoef));
            int key = 0;

            foreach (var i in SelectOvalTool.SelectedOvals)
            {
                key = i.Key;
                // new end = mouse - delta, so DeltasOvalToMouse[key][0] and [1] hold the
                // mouse-minus-end offsets of First and Second, keeping each end where it sat
                // relative to the cursor.
                SelectOvalTool.SelectedOvals[key].ovalChord.First.X = changeLocation.X - SelectOvalTool.DeltasOvalToMouse[key][0].X;
                SelectOvalTool.SelectedOvals[key].ovalChord.First.Y = changeLocation.Y - SelectOvalTool.DeltasOvalToMouse[key][0].Y;

                SelectOvalTool.SelectedOvals[key].ovalChord.Second.X = changeLocation.X - SelectOvalTool.DeltasOvalToMouse[key][1].X;
                SelectOvalTool.SelectedOvals[key].ovalChord.Second.Y = changeLocation.Y - SelectOvalTool.DeltasOvalToMouse[key][1].Y;

                ParentForm.framesMarkedObjects.getOvals(key).ovalChord = SelectOvalTool.SelectedOvals[key].ovalChord;
            }
            // CounterCopyOval is saved and restored around GenerateCounterRect, so only SelectRect
            // shows the moved bounds during the drag; MouseUp regenerates the bounds afterwards.
            var counterToShow = SelectOvalTool.CounterCopyOval;
            SelectOvalTool.GenerateCounterRect(resizeCoef);
            SelectOvalTool.SelectRect = SelectOvalTool.CounterCopyOval;
            SelectOvalTool.CounterCopyOval = counterToShow;

        }

        /// <summary>
        /// Moves every group member one key step and regenerates the group bounds so the next press
        /// tests against the moved group.
        /// </summary>
        public void TransformSelectedOvals(RectTransformType rectTransformType)
        {
            foreach (var key in SelectOvalTool.SelectedOvals.Keys)
            {
                MoveOvalWithKeys(ref ParentForm.framesMarkedObjects.getOvals(key).ovalChord, rectTransformType);
            }
            SelectOvalTool.GenerateCounterRect(resizeCoef);
            MarkedObjectsControl.Invalidate();
        }

        /// <summary>
        /// Resizes every group member one key step; the group bounds are not regenerated here.
        /// </summary>
        public void ResizeSelectedOvals(RectTransformType rectTransformType)
        {
            foreach (var key in SelectOvalTool.SelectedOvals.Keys)
            {
                ResizeOvalWithKeys(ref ParentForm.framesMarkedObjects.getOvals(key).ovalChord, rectTransformType);
            }
            MarkedObjectsControl.Invalidate();
        }

        /// <summary>
        /// Changes a chord by 10 control pixels converted into image units: TOP and BOTTOM add to
        /// or take from the width, and LEFT and RIGHT move the two ends half a step each along x in
        /// opposite directions.
        /// </summary>
        private void ResizeOvalWithKeys(ref Oval oval, RectTransformType transformType)
        {
            float count = 10 / resizeCoef;
            switch (transformType)
            {
                case RectTransformType.TOP:
                    {
                        oval.Width += count;
                    }
                    break;
                case RectTransformType.BOTTOM:
                    {
                        oval.Width -= count;
                    }
                    break;
                // Example with resizeCoef 1: First (0, 0) and Second (40, 0) become (5, 0) and
                // (35, 0); the ends move along x only, whatever the chord's angle.
                case RectTransformType.LEFT:
                    {
                        oval.First.X += count / 2;
                        oval.Second.X -= count / 2;
                    }
                    break;
                case RectTransformType.RIGHT:
                    {
                        oval.Second.X += count / 2;
                        oval.First.X -= count / 2;
                    }
                    break;
            }
        }



        /// <summary>
        /// Hit test against the oval's axis-aligned box from Oval.generateOvalCounter: true inside
        /// the box or within distance_to_pointer of an edge, corners included. For a box from (0,
        /// 0) to (100, 50) with distance 10, (105, 25) and (105, 58) hit near the right edge, (50,
        /// 60) hits near the bottom, and (50, 61) misses.
        /// </summary>
        private bool IsOvalSelected(PointF mouse_position, Oval oval, int distance_to_pointer)
        {
            // In hide mode with no recent ovals nothing can be hit, the start label included.
            if (ParentForm.hideMarkupToolStripMenuItem.Checked && lastCreateOlavId.Count == 0)
            {
                return false;
            }
            RectangleF figure = Oval.generateOvalCounter(oval.First, oval.Second, oval.Width);
            if (Math.Abs(figure.Right - mouse_position.X) <= distance_to_pointer)
            {
                if (Math.Abs(figure.Bottom - mouse_position.Y) <= distance_to_pointer)
                {
                    return true;
                }
                else if (Math.Abs(figure.Top - mouse_position.Y) <= distance_to_pointer)
                {
                    return true;
                }
                else if (mouse_position.Y < figure.Bottom && mouse_position.Y > figure.Top)
                {
                    return true;
                }
            }
            if (Math.Abs(figure.Left - mouse_position.X) <= distance_to_pointer)
            {
                if (Math.Abs(figure.Top - mouse_position.Y) <= distance_to_pointer)
                {
                    return true;
                }
                else if (Math.Abs(figure.Bottom - mouse_position.Y) <= distance_to_pointer)
                {
                    return true;
                }
                else if (mouse_position.Y < figure.Bottom && mouse_position.Y > figure.Top)
                {
                    return true;
                }
            }
            // The top and bottom tests need x strictly between the sides; the last branch covers
            // points strictly inside the box.
            if (Math.Abs(figure.Top - mouse_position.Y) <= distance_to_pointer)
            {
                if (mouse_position.X < figure.Right && mouse_position.X > figure.Left)
                {
                    return true;
                }
            }
            else if (Math.Abs(figure.Bottom - mouse_position.Y) <= distance_to_pointer)
            {
                if (mouse_position.X < figure.Right && mouse_position.X > figure.Left)
                {
                    return true;
                }
            }
            else if (mouse_position.X < figure.Right && mouse_position.X > figure.Left)
            {
                if (mouse_position.Y < figure.Bottom && mouse_position.Y > figure.Top)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the id of the first oval whose box the control-pixel point hits within 10 units,
        /// or -1, searching only the candidates the current mode allows.
        /// </summary>
        private int FindOvalByPoint(PointF mouse_position)
        {
            PointF mp = new PointF(mouse_position.X / resizeCoef, mouse_position.Y / resizeCoef);

            if (ParentForm.framesMarkedObjects.getOvals().Count == 0)
            {
                return -1;
            }

            // Hide mode with recent ovals: only those ids are tried, in the order they were added.
            if (ParentForm.hideMarkupToolStripMenuItem.Checked && lastCreateOlavId.Count != 0)
            {


                foreach (var id in lastCreateOlavId)
                {
                    if (IsOvalSelected(mp, ParentForm.framesMarkedObjects.getOvals(id).ovalChord, 10))
                    {
                        return id;
                    }

                }
                return -1;
            }
            else if (ParentForm.showOnlyActiveLabelToolStripMenuItem.Checked)
            {
                // Active-label mode: ovals whose label is not in ActiveLabels are ignored even
                // when hit.
                foreach (var oval in ParentForm.framesMarkedObjects.getOvals())
                {
                    OvalInfo ov = oval.Value;
                    if (IsOvalSelected(mp, ov.ovalChord, 10) && ParentForm.ActiveLabels.Contains(ov.label))
                    {
                        return oval.Key;
                    }

                }
                // A miss resets the control's cursor.
                MarkedObjectsControl.Cursor = System.Windows.Forms.Cursors.Default;
                return -1;
            }
            else
            {
                // Writes the oval count to the console on every unfiltered search.
                Console.WriteLine(ParentForm.framesMarkedObjects.getOvals().Count);
                foreach (var oval in ParentForm.framesMarkedObjects.getOvals())
                {
                    if (IsOvalSelected(mp, oval.Value.ovalChord, 10))
                    {
                        return oval.Key;
                    }

                }
                MarkedObjectsControl.Cursor = System.Windows.Forms.Cursors.Default;
                return -1;
            }
        }



        /// <summary>
        /// True when no label from getAllLabels equals newName exactly; the comparison is
        /// case-sensitive, and an empty label list makes every name new.
        /// </summary>
        public bool IsNewName(string newName)
        {
            foreach (var str in ParentForm.framesMarkedObjects.getAllLabels())
            {
                if (str == newName)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Renames the time group of id to a preset name with surrounding whitespace trimmed; a
        /// name not yet in use needs a Yes in the warning box first.
        /// </summary>
        public void FastRename(int id, string newName)
        {
            // Does nothing unless an oval is hovered, even though the id to rename arrives
            // separately.
            if (SelectedOvalId != -1)
            {
                if (IsNewName(newName))
                {
                    DialogResult result = MessageBox.Show("This name is new. ", "Warning", MessageBoxButtons.YesNo);

                    if (result == DialogResult.Yes)
                    {
                        ParentForm.framesMarkedObjects.renameObjectsTimeGroup(id, newName.Trim());
                    }
                }
                else
                {
                    ParentForm.framesMarkedObjects.renameObjectsTimeGroup(id, newName.Trim());
                }
            }
        }


        /// <summary>
        /// Checks ovals made in hide mode against all other ovals, deletes those that cover too
        /// much of another, then empties lastCreateOlavId. It returns at once while the hide-markup
        /// item is checked, so it only does this work when that item is unchecked.
        /// </summary>
        public void activateHideMode()
        {
            if (ParentForm.hideMarkupToolStripMenuItem.Checked)
            {
                return;
            }

            List<int> idsToDelete = new List<int>();

            // Every stored oval is compared with every recent oval except itself.
            foreach (KeyValuePair<int, OvalInfo> currObj in ParentForm.framesMarkedObjects.getOvals())
            {                
                foreach (int id in lastCreateOlavId)
                {
                    // continue skips only this pair; the loop goes on with the next recent id.
                    if (currObj.Key == id)//уже получили от пользователя разметку, что это нормальный овал
                    {
                        continue;

                    }
                    //проверка на потенциальные ошибки разметки
                    OvalInfo objectOval = currObj.Value;
                    Oval userMarckupedOval = ParentForm.framesMarkedObjects.getOvals(id).ovalChord;
                    RectangleF objectCounter = Oval.generateOvalCounter(objectOval.ovalChord.First, objectOval.ovalChord.Second, objectOval.ovalChord.Width);
                    RectangleF userMarkupCounter = Oval.generateOvalCounter(userMarckupedOval.First, userMarckupedOval.Second, userMarckupedOval.Width);//объект внутри объекта
                    // Measured on bounding boxes: RectangleF.Intersect yields an empty rectangle
                    // for disjoint boxes, so their overlap area is 0.
                    RectangleF objInUserMarkup = RectangleF.Intersect(objectCounter, userMarkupCounter);

                    float IntersectArea = objInUserMarkup.Width * objInUserMarkup.Height;
                    float areaObjectOval = objectCounter.Width * objectCounter.Height;
                    // Share of the existing oval's box covered by the recent one. Example: a 10 by
                    // 10 box overlapped over a 5 by 10 region gives 50 / 100 = 0.5, above 0.4, so
                    // the recent oval is marked; a zero-area box gives 0 / 0, which is NaN and
                    // fails the comparison.
                    float aaa = IntersectArea / areaObjectOval;
                    if(aaa > 0.4)
                    {
                        if (!idsToDelete.Contains(id))
                        {
                            idsToDelete.Add(id);
                        }
                    }

                }
            }
            // Marked ovals are deleted after the user acknowledges the message; each id appears in
            // the list once.
            if(idsToDelete.Count != 0)
            {
                DialogResult result = MessageBox.Show("Incorrect markup were found and deleted!", "warning", MessageBoxButtons.OK);
                if (result == DialogResult.OK)
                {
                    foreach (var id in idsToDelete)
                    {
                        ParentForm.framesMarkedObjects.deleteObject(id);
                    }
                }

            }
            // The list is emptied whether or not anything was deleted.
            lastCreateOlavId.Clear();
            needDrawControlPoints = false;

        }

        /// <summary>
        /// Returns true as soon as some oval's box is more than 75% covered by another object's
        /// oval box in currObjects, and false when no pair passes. Example: a 10 by 10 box lying
        /// wholly inside another scores 1.0.
        /// </summary>
        public bool chectIntersect()
        {
            foreach (KeyValuePair<int, ObjectInfo> currObjFirst in ParentForm.framesMarkedObjects.currObjects)
            {
                foreach (KeyValuePair<int, ObjectInfo> currObjSecond in ParentForm.framesMarkedObjects.currObjects)
                {
                    // Pairs are skipped when both keys match or when the first object is not an
                    // oval; the second is read through getOvals by its key.
                    if (currObjFirst.Key == currObjSecond.Key || currObjFirst.Value.GetObjectType() != MarkedObjectsMainControl.MarkupType.Oval)
                    {
                        continue;

                    }
                    //проверка на потенциальные ошибки разметки
                    OvalInfo objectOvalFirst = (OvalInfo)currObjFirst.Value;
                    Oval objectOvalSecond = ParentForm.framesMarkedObjects.getOvals(currObjSecond.Key).ovalChord;
                    RectangleF objectCounterFirst = Oval.generateOvalCounter(objectOvalFirst.ovalChord.First, objectOvalFirst.ovalChord.Second, objectOvalFirst.ovalChord.Width);
                    RectangleF objectCounterFirstInsideSecond = Oval.generateOvalCounter(objectOvalSecond.First, objectOvalSecond.Second, objectOvalSecond.Width);//объект во втором объекте
                    RectangleF objInUserMarkup = RectangleF.Intersect(objectCounterFirst, objectCounterFirstInsideSecond);

                    float IntersectArea = objInUserMarkup.Width * objInUserMarkup.Height;
                    float areaObjectOval = objectCounterFirst.Width * objectCounterFirst.Height;
                    float aaa = IntersectArea / areaObjectOval;
                    if (aaa > 0.75)
                    {
                        return true;
                    }

                }
            }
            return false;
        }




        /// <summary>
        /// Collects ovals whose bounding box has at least one corner inside the rubber band mapped
        /// into image units, honouring hide mode and the active-label filter.
        /// </summary>
        public Dictionary<int, OvalInfo> SelectedRectToListOvals()
        {
            Dictionary<int, OvalInfo> answ = new Dictionary<int, OvalInfo>();

            RectangleF selectRect = SelectOvalTool.SelectRect;
            // Each member is divided by resizeCoef and truncated: with 2, a band at (101, 100)
            // sized 200 by 101 becomes (50, 50) sized 100 by 50.
            selectRect.X = (int)(selectRect.X / resizeCoef);
            selectRect.Y = (int)(selectRect.Y / resizeCoef);
            selectRect.Width = (int)(selectRect.Width / resizeCoef);
            selectRect.Height = (int)(selectRect.Height / resizeCoef);

            if (ParentForm.hideMarkupToolStripMenuItem.Checked)
            {

                // Hide mode considers only recent ovals, so with none the result is empty.
                if (lastCreateOlavId.Count == 0)
                {

                    return answ;
                }

                foreach (var ovalId in lastCreateOlavId)
                {
                    OvalInfo oval = ParentForm.framesMarkedObjects.getOvals(ovalId);
                    RectangleF ovalRect = Oval.generateOvalCounter(oval.ovalChord.First, oval.ovalChord.Second, oval.ovalChord.Width);

                    // An oval counts when any corner of its box falls in the band; an oval that
                    // crosses the band with no corner inside it is not picked.
                    if (selectRect.Contains(new PointF(ovalRect.Left, ovalRect.Top)) ||
                        selectRect.Contains(new PointF(ovalRect.Left, ovalRect.Bottom)) ||
                        selectRect.Contains(new PointF(ovalRect.Right, ovalRect.Top)) ||
                        selectRect.Contains(new PointF(ovalRect.Right, ovalRect.Bottom)))
                    {

                        if (ParentForm.showOnlyActiveLabelToolStripMenuItem.Checked)
                        {
                            if (ParentForm.ActiveLabels.Contains(oval.label))
                            {
                                answ.Add(ovalId, oval);
                            }
                        }
                        else
                        {
                            answ.Add(ovalId, oval);
                        }
                    }
                }
                return answ;
            }
            else
            {
                // Outside hide mode every stored oval is a candidate.
                foreach (var oval in ParentForm.framesMarkedObjects.getOvals())
                {
                    RectangleF ovalRect = Oval.generateOvalCounter(oval.Value.ovalChord.First, oval.Value.ovalChord.Second, oval.Value.ovalChord.Width);
                    if (selectRect.Contains(new PointF(ovalRect.Left, ovalRect.Top)) ||
                        selectRect.Contains(new PointF(ovalRect.Left, ovalRect.Bottom)) ||
                        selectRect.Contains(new PointF(ovalRect.Right, ovalRect.Top)) ||
                        selectRect.Contains(new PointF(ovalRect.Right, ovalRect.Bottom)))
                    {
                        if (ParentForm.showOnlyActiveLabelToolStripMenuItem.Checked)
                        {
                            if (ParentForm.ActiveLabels.Contains(oval.Value.label))
                            {
                                answ.Add(oval.Key, oval.Value);
                            }
                            else
                            {
                                continue;
                            }
                        }
                        else
                        {
                            answ.Add(oval.Key, oval.Value);
                        }
                    }
                }
                return answ;
            }
        }
    }


}

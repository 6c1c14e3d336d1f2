/*
 * Handles rectangle markup on a shown frame. It hit-tests the pointer against stored boxes, drags,
 * resizes and creates boxes with the mouse and keys, draws them, and runs copy, paste, rename,
 * delete and a nearby-object detector from context menus and shortcuts. The mouse handlers share
 * state fields. MouseDown picks a group move, a box move, a start-label move or a new start label.
 * MouseMove applies that drag through UpdateRectangle or, when idle, hit-tests to find the hovered
 * box, and MouseUp ends the drag and asks for a new box's label. A new box lives in startLabel,
 * drawn red and dashed, until framesMarkedObjects.interpolationRectangles turns it into stored
 * boxes, either at once or when an end label is made. Stored coordinates are in image units and
 * shown scaled by resizeCoef, so pointer positions are divided by it first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObjectMarkup;
using ObjectMarkup.AI;

namespace MarkedMarkup
{
    /// <summary>
    /// All interaction state is kept in instance fields, so one instance serves one markup control.
    /// ParentForm and MarkedObjectsControl must be set before any handler or paint runs, because
    /// most methods read them without a null check.
    /// </summary>
    public class MarkedRectangleClass
    {
       
        /// <summary>
        /// Frame index set by goToFrame. New boxes use it as their start frame, interpolation
        /// receives it, and the detector uses it to index MainForm.ImagePaths.
        /// </summary>
        private int currentFrameNumber = 0;
        /// <summary>
        /// Display scale from image units to control pixels, copied from each paint call. Pointer
        /// positions are divided by it to get image units, and drawn image coordinates are
        /// multiplied by it. At 2.0, a click at (200,100) maps to image point (100,50).
        /// </summary>
        private float resizeCoef = 1.0f;

        /// <summary>
        /// True from a left press on a hovered stored box until the left release. While it is set,
        /// MouseMove drags selectedRectangle and skips hover detection.
        /// </summary>
        private bool isRectMoving ;

        /// <summary>
        /// True while the user drags out a new start label with the left button.
        /// </summary>
        private bool isRectCreating ;

        /// <summary>
        /// Key of the box under the pointer, or of the box last right-clicked, and -1 when there is
        /// none. It drives highlighting, drag start, the box context menu and keyboard edits.
        /// </summary>
        private int selectedRectangleId = -1;

        /// <summary>
        /// Label given to the last created box, offered as the default in the next label dialog. It
        /// is null until the first box gets a label.
        /// </summary>
        string LastLabelRect = null;

        /// <summary>
        /// RectangleInfo object edited by drags, undo and keyboard moves. It is the object returned
        /// by getRectangle, so changing its rectCoords changes that object. It keeps the last
        /// hovered box after the pointer leaves all boxes, until goToFrame replaces it with an
        /// empty one.
        /// </summary>
        private RectangleInfo selectedRectangle = new RectangleInfo();

        /// <summary>
        /// Copy of the dragged box's coordinates, taken at the left press. UpdateRectangle adds the
        /// pointer's travel to this copy rather than to the live coords, so deltas do not pile up
        /// across mouse-move events.
        /// </summary>
        private RectangleF unchangedSelectedRectangle;

        /// <summary>
        /// Pointer position at the left press, in image units, paired with
        /// unchangedSelectedRectangle.
        /// </summary>
        private PointF startMovingPoint;

        /// <summary>
        /// Edge, corner or whole-box move that the current drag applies. Every successful
        /// IsRectangleSelected call writes it as a side effect, so the last hit test before a press
        /// decides the drag mode. Creating a new box forces BOTTOM_RIGHT.
        /// </summary>
        private RectTransformType rectTransformType;

        /// <summary>
        /// Single-box clipboard. It holds the RectangleInfo object itself, not a snapshot of its
        /// coords, and is null while the group clipboard is in use.
        /// </summary>
        private RectangleInfo copyRectInfo = null;
        /// <summary>
        /// Box being drawn, or carried across frames, before it becomes stored boxes. rectId -1
        /// means there is none, and isDisplayed is recomputed on each frame change.
        /// startFrameRectCoords holds its position on the start frame and currFrameRectCoords its
        /// position on the shown frame.
        /// </summary>
        private LabelRectangle startLabel;

        /// <summary>
        /// One-step undo for box moves. rectId names the box and currFrameRectCoords holds its
        /// coords before the first drag; -1 means there is nothing to undo.
        /// </summary>
        private LabelRectangle undoRectangle;

        /// <summary>
        /// Ids of boxes made while hide mode is on. In that mode only these boxes are hit-tested,
        /// selectable and drawn in the normal colours. activateHideMode checks them for overlap and
        /// then empties the list, and goToFrame empties it too.
        /// </summary>
        private List<int> lastCreateRectId = new List<int>();
        public MainForm ParentForm { get; set; }
        public MarkedObjectsMainControl MarkedObjectsControl { get; set; }

        /// <summary>
        /// Shortcut to the detector owned by the parent form. It throws NullReferenceException if
        /// ParentForm is unset.
        /// </summary>
        public ArroundDetector arroundDetector
        {
            get { return ParentForm.ArroundDetector; }
        }

        public void init()
        {
            
        }

        /// <summary>
        /// Drag or key-step mode: a single edge, a corner (two edges at once), or FULL_MOVING,
        /// which shifts the box without resizing it. The keyboard move and resize methods act only
        /// on the four single-edge values.
        /// </summary>
        public enum RectTransformType
        {
            TOP, BOTTOM, LEFT, RIGHT, TOP_LEFT, TOP_RIGHT, BOTTOM_LEFT, BOTTOM_RIGHT, FULL_MOVING
        }

        /// <summary>
        /// Translucent black, alpha 30 of 255, passed to RectangleInfo.Draw with each pen.
        /// </summary>
        private Brush ShadowBrush = new SolidBrush(Color.FromArgb(30, 0, 0, 0));

        /// <summary>
        /// Orange 2px outline for the hovered box and group-selected boxes. yellowPen draws the
        /// other boxes and all labels.
        /// </summary>
        private Pen orangePen = new Pen(Color.OrangeRed, 2f);

        private Pen yellowPen = new Pen(Color.Yellow, 1);

        /// <summary>
        /// Clears the drag flags and marks startLabel and undoRectangle as empty with rectId -1.
        /// The other methods check for that value before using either one.
        /// </summary>
        public MarkedRectangleClass()
        {
            isRectMoving = false;
            isRectCreating = false;
            selectedRectangleId = -1;
            startLabel.rectId = -1;
            startLabel.isDisplayed = false;
            undoRectangle.rectId = -1;
        }

        /// <summary>
        /// Nudges each group-selected box and the green selection outline one key step. Boxes move
        /// 10 / resizeCoef image units. The outline is in control pixels, so it is passed 10 *
        /// resizeCoef, which MoveRectangleWithKeys divides back to 10. At resizeCoef 2, boxes move
        /// 5 image units and the outline moves 10 pixels, so they stay aligned on screen.
        /// </summary>
        public void TransformSelectedRect(RectTransformType rectTransformType)
        {
            foreach (int key in SelectRectTool.SelectedRects.Keys)
            {
                // getRectangle returns a RectangleInfo object, so its rectCoords field can be
                // passed by ref and is moved in place.
                MoveRectangleWithKeys(ref ParentForm.framesMarkedObjects.getRectangle(key).rectCoords, rectTransformType, 10f);
            }
            MoveRectangleWithKeys(ref SelectRectTool.SelectRect, rectTransformType, 10f * resizeCoef);
            MarkedObjectsControl.Invalidate();
        }

        /// <summary>
        /// Applies one keyboard resize step to each group-selected box. The selection outline is
        /// not resized here.
        /// </summary>
        public void ResizeSelectedRect(RectTransformType rectTransformType)
        {
            foreach (int key in SelectRectTool.SelectedRects.Keys)
            {
                ResizeRectangleWithKeys(ref ParentForm.framesMarkedObjects.getRectangle(key).rectCoords, rectTransformType);
            }
            MarkedObjectsControl.Invalidate();
        }

        /// <summary>
        /// Hit-tests a point in image units against a rectangle's edges, corners and inside. On a
        /// hit it also sets rectTransformType and the matching resize cursor; the caller only
        /// receives true or false. The tests run right edge, left edge, top, bottom, then inside,
        /// so a point near both the right and top edges reads as TOP_RIGHT. Corners accept 4 more
        /// units vertically than horizontally.
        /// </summary>
        private bool IsRectangleSelected(PointF mouse_position, RectangleF rect, int distance_to_pointer = 10)
        {
            // In hide mode with no boxes created since, nothing can be picked, whatever rect is
            // passed.
            if (ParentForm.hideMarkupToolStripMenuItem.Checked == true)
            {
                if (lastCreateRectId.Count == 0) { return false; }
            }

            // The grab band is given in control pixels, turned into image units, then clamped.
            // Values above 30 become 30, values below 10 become 3, and 10 to 30 is kept. With the
            // default 10: resizeCoef 0.5 gives 20, 0.25 gives 40 and then 30, and 2 gives 5 and
            // then 3.
            distance_to_pointer = (int)(distance_to_pointer / resizeCoef);              
            if (distance_to_pointer > 30) distance_to_pointer = 30;
            else if (distance_to_pointer < 10) distance_to_pointer = 3;

            // Right edge within the band: the bottom corner is tried first, then the top corner,
            // then the side itself if Y lies strictly between top and bottom.
            if (Math.Abs(rect.Right - mouse_position.X) <= distance_to_pointer)
            {
                if (Math.Abs(rect.Bottom - mouse_position.Y) <= distance_to_pointer + 4)
                {
                    rectTransformType = RectTransformType.BOTTOM_RIGHT;
                    if (MarkedObjectsControl.Cursor != Cursors.SizeNWSE)
                    {
                        MarkedObjectsControl.Cursor = Cursors.SizeNWSE;
                    }
                    return true;
                }
                else if (Math.Abs(rect.Top - mouse_position.Y) <= distance_to_pointer + 4)
                {
                    rectTransformType = RectTransformType.TOP_RIGHT;
                    if (MarkedObjectsControl.Cursor != Cursors.SizeNESW)
                    {
                        MarkedObjectsControl.Cursor = Cursors.SizeNESW;
                    }
                    return true;
                }
                else if ((mouse_position.Y < rect.Bottom) && (mouse_position.Y > rect.Top))
                {
                    rectTransformType = RectTransformType.RIGHT;
                    if (MarkedObjectsControl.Cursor != Cursors.SizeWE)
                    {
                        MarkedObjectsControl.Cursor = Cursors.SizeWE;
                    }
                    return true;
                }
            }
            if (Math.Abs(rect.Left - mouse_position.X) <= distance_to_pointer)
            {
                if (Math.Abs(rect.Top - mouse_position.Y) <= distance_to_pointer + 4)
                {
                    rectTransformType = RectTransformType.TOP_LEFT;
                    if (MarkedObjectsControl.Cursor != Cursors.SizeNWSE)
                    {
                        MarkedObjectsControl.Cursor = Cursors.SizeNWSE;
                    }
                    return true;
                }
                else if (Math.Abs(rect.Bottom - mouse_position.Y) <= distance_to_pointer + 4)
                {
                    rectTransformType = RectTransformType.BOTTOM_LEFT;
                    if (MarkedObjectsControl.Cursor != Cursors.SizeNESW)
                    {
                        MarkedObjectsControl.Cursor = Cursors.SizeNESW;
                    }
                    return true;
                }
                else if ((mouse_position.Y < rect.Bottom) && (mouse_position.Y > rect.Top))
                {
                    rectTransformType = RectTransformType.LEFT;
                    if (MarkedObjectsControl.Cursor != Cursors.SizeWE)
                    {
                        MarkedObjectsControl.Cursor = Cursors.SizeWE;
                    }
                    return true;
                }
            }
            // The top and bottom edges count only when X is strictly inside the box, because the
            // corner cases above already took the ends.
            if (Math.Abs(rect.Top - mouse_position.Y) <= distance_to_pointer && (mouse_position.X < rect.Right && mouse_position.X > rect.Left))
            {
                rectTransformType = RectTransformType.TOP;
                if (MarkedObjectsControl.Cursor != Cursors.SizeNS)
                {
                    MarkedObjectsControl.Cursor = Cursors.SizeNS;
                }
                return true;
            }
            else if (Math.Abs(rect.Bottom - mouse_position.Y) <= distance_to_pointer && (mouse_position.X < rect.Right && mouse_position.X > rect.Left))
            {
                rectTransformType = RectTransformType.BOTTOM;
                if (MarkedObjectsControl.Cursor != Cursors.SizeNS)
                {
                    MarkedObjectsControl.Cursor = Cursors.SizeNS;
                }
                return true;
            }
            else if ((mouse_position.X < rect.Right && mouse_position.X > rect.Left) && 
               (mouse_position.Y < rect.Bottom && mouse_position.Y > rect.Top))
            {
                rectTransformType = RectTransformType.FULL_MOVING;
                if (MarkedObjectsControl.Cursor != Cursors.SizeAll)
                {
                    MarkedObjectsControl.Cursor = Cursors.SizeAll;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the key of the first box, in the collection's enumeration order, whose edge band
        /// or inside holds the point (in image units), or -1. When boxes overlap, the earlier one
        /// wins, and the cursor and rectTransformType come from that box.
        /// </summary>
        private int FindRectangleByPoint(PointF mouse_position)
        {
            if (ParentForm.framesMarkedObjects.getRectangles().Count == 0)
            {
                return -1;
            }
           
            // Hide mode with recent boxes tries only those ids. The cursor is not reset on a miss
            // here.
            if ((ParentForm.hideMarkupToolStripMenuItem.Checked == true) && (lastCreateRectId.Count != 0))
            {
                foreach (int id in lastCreateRectId)
                {
                    if (IsRectangleSelected(mouse_position, ParentForm.framesMarkedObjects.getRectangle(id).rectCoords))
                    {
                        return id;
                    }
                }
                return -1;
            }
            else if (ParentForm.showOnlyActiveLabelToolStripMenuItem.Checked == true)
            {
                foreach (var objects_pair in ParentForm.framesMarkedObjects.getRectangles())
                {
                    RectangleInfo rect = objects_pair.Value;
                    if (IsRectangleSelected(mouse_position, rect.rectCoords, 10) && ParentForm.ActiveLabels.Contains(rect.label))
                    {
                        return objects_pair.Key;
                    }
                }
                MarkedObjectsControl.Cursor = System.Windows.Forms.Cursors.Default;
                return -1;
            }
            else
            {
                foreach (var rect in ParentForm.framesMarkedObjects.getRectangles())
                {
                    if (IsRectangleSelected(mouse_position, rect.Value.rectCoords))
                    {
                        return rect.Key;
                    }
                }              
                MarkedObjectsControl.Cursor = System.Windows.Forms.Cursors.Default;
                return -1;
            }
        }

        /// <summary>
        /// Clears drag, creation and hover state for a newly loaded image collection.
        /// </summary>
        public void loadImageCollectionParameters(int frames_count)
        {
            isRectMoving = false;
            isRectCreating  = false;
            selectedRectangleId = -1;
        }

        /// <summary>
        /// Switches to another frame. The start label stays visible only on its start frame and
        /// later ones, and snaps back to its start-frame coords. A move made to it on another frame
        /// is therefore dropped when the frame changes. Undo, group selection, hide-mode ids, hover
        /// and the size label are all cleared.
        /// </summary>
        public void goToFrame(int currFrameNumber)
        {
            this.currentFrameNumber = currFrameNumber;

            startLabel.isDisplayed = false;
            // Example: a start label made on frame 5 shows on frames 5, 6 and later, and is hidden
            // on frame 4.
            if (startLabel.rectId != -1 && currentFrameNumber >= startLabel.startFrameNumber)
            {
                startLabel.isDisplayed = true;
            }
            startLabel.currFrameStartMovingRectCoords = startLabel.startFrameRectCoords;
            startLabel.currFrameRectCoords = startLabel.startFrameRectCoords;

            undoRectangle.rectId = -1;
            // Hides the size read-out shown for a hovered box.
            ParentForm.UpdateFaceRectangleSizeLabel(false, new RectangleF());

            SelectRectTool.SelectedRects.Clear();
            SelectRectTool.SelectRect = new RectangleF();
            lastCreateRectId.Clear();
            // The box hovered on the frame left behind is no longer the one that keys move.
            selectedRectangleId = -1;
            selectedRectangle = new RectangleInfo();
        }

        /// <summary>
        /// Draws the rubber band in control pixels; Rectangle.Round turns its float coords into
        /// ints.
        /// </summary>
        public void drawSelectToolRect(Graphics g)
        {
            Pen selectPen = Pens.Green;
            g.DrawRectangle(selectPen, Rectangle.Round(SelectRectTool.SelectRect));
        }

        /// <summary>
        /// Draws each box for the shown frame, then the pending start label, the rubber band and,
        /// if enabled, the detector search area. It stores resizeCoef first, and the mouse handlers
        /// use that stored value, so a zoom change reaches hit tests only after the next paint.
        /// </summary>
        public void paint(Graphics g, float resizeCoef = 1.0f)
        {
            this.resizeCoef = resizeCoef;
            if (ParentForm != null)
            {
                if (ParentForm.hideMarkupToolStripMenuItem.Checked == false)
                {
                    // In this mode only boxes whose label is in ActiveLabels are drawn.
                    if (ParentForm.showOnlyActiveLabelToolStripMenuItem.Checked == true)
                    {
                        // The selected keys are copied to a list once per paint for the Contains
                        // checks below.
                        var selectedRectsKey = SelectRectTool.SelectedRects.Keys.ToList();
                        foreach (var key_value_pair in ParentForm.framesMarkedObjects.getRectangles())
                        {
                            int key = key_value_pair.Key;
                            if (ParentForm.ActiveLabels.Contains(key_value_pair.Value.label))
                            {
                                // While the start label shows, the stored box with the same id is
                                // skipped, because the red dashed start label is drawn in its
                                // place below.
                                if (key == startLabel.rectId && startLabel.isDisplayed)
                                {
                                    continue;
                                }
                                if (key == selectedRectangleId || selectedRectsKey.Contains(key))
                                {
                                    key_value_pair.Value.Draw(g, orangePen, ShadowBrush, resizeCoef);
                                    if (ParentForm.doNotShowLablesToolStripMenuItem.Checked == false)
                                        key_value_pair.Value.DrawLabel(key_value_pair.Value.label, g, yellowPen, resizeCoef);
                                }
                                else
                                {
                                    key_value_pair.Value.Draw(g, yellowPen, ShadowBrush, resizeCoef);
                                    if (ParentForm.doNotShowLablesToolStripMenuItem.Checked == false)
                                        key_value_pair.Value.DrawLabel(key_value_pair.Value.label, g, yellowPen, resizeCoef);
                                }
                            }
                        }
                    }
                    else
                    {
                        var selectedRectsKey = SelectRectTool.SelectedRects.Keys.ToList();
                        foreach (var key_value_pair in ParentForm.framesMarkedObjects.getRectangles())
                        {
                            int key = key_value_pair.Key;
                            if (key == startLabel.rectId && startLabel.isDisplayed)
                            {
                                continue;
                            }
                            if (key == selectedRectangleId || selectedRectsKey.Contains(key))
                            {
                                key_value_pair.Value.Draw(g, orangePen, ShadowBrush, resizeCoef);
                                if (ParentForm.doNotShowLablesToolStripMenuItem.Checked == false)
                                    key_value_pair.Value.DrawLabel(key_value_pair.Value.label, g, yellowPen, resizeCoef);
                            }
                            else
                            {
                                key_value_pair.Value.Draw(g, yellowPen, ShadowBrush, resizeCoef);
                                if (ParentForm.doNotShowLablesToolStripMenuItem.Checked == false)
                                    key_value_pair.Value.DrawLabel(key_value_pair.Value.label, g, yellowPen, resizeCoef);
                            }
                        }
                    }
                }
                else if (ParentForm.hideMarkupToolStripMenuItem.Checked == true)
                {
                    var selectedRectsKey = SelectRectTool.SelectedRects.Keys.ToList();
                    foreach (var key_value_pair in ParentForm.framesMarkedObjects.getRectangles())
                    {
                        if (lastCreateRectId.Contains(key_value_pair.Key))
                        {
                            if (key_value_pair.Key == selectedRectangleId || selectedRectsKey.Contains(key_value_pair.Key))
                            {
                                key_value_pair.Value.Draw(g, orangePen, ShadowBrush, resizeCoef);
                                if (ParentForm.doNotShowLablesToolStripMenuItem.Checked == false)
                                    key_value_pair.Value.DrawLabel(key_value_pair.Value.label, g, yellowPen, resizeCoef);
                            }
                            else
                            {
                                key_value_pair.Value.Draw(g, yellowPen, ShadowBrush, resizeCoef);
                                if (ParentForm.doNotShowLablesToolStripMenuItem.Checked == false)
                                    key_value_pair.Value.DrawLabel(key_value_pair.Value.label, g, yellowPen, resizeCoef);
                            }
                        }
                        else
                        {
                            // White marks boxes that cannot be picked in this mode, since
                            // FindRectangleByPoint and IsRectangleSelected only accept ids from
                            // lastCreateRectId.
                            key_value_pair.Value.Draw(g, new Pen(Brushes.White, 2.0f), ShadowBrush, resizeCoef);
                            if (ParentForm.doNotShowLablesToolStripMenuItem.Checked == false)
                                key_value_pair.Value.DrawLabel(key_value_pair.Value.label, g, yellowPen, resizeCoef);
                        }
                    }
                }
            }


            // The start label is kept in image units, so it is scaled here. A thicker pen marks it
            // as hovered. The caption box sits 29 pixels above it, 26 high, and 10 pixels wide per
            // character plus 15, so a three-letter label gets a 45×26 box.
            if (startLabel.isDisplayed)
            {
               
                Pen startLabelPen;
                if (startLabel.isRectSelected)
                {
                    startLabelPen = new Pen(Color.Red, 3.0f);                   
                }
                else
                {
                    startLabelPen = new Pen(Color.Red, 2.0f);
                }
                startLabelPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                RectangleF startRect = new RectangleF(startLabel.currFrameRectCoords.X * resizeCoef,
                                                      startLabel.currFrameRectCoords.Y * resizeCoef,
                                                      startLabel.currFrameRectCoords.Width * resizeCoef,
                                                      startLabel.currFrameRectCoords.Height * resizeCoef);
                g.DrawRectangle(startLabelPen, Rectangle.Round(startRect));
                TextRenderer.DrawText(g, startLabel.Label, new Font("Thaoma", 10f), new Rectangle((int)startRect.X, (int)startRect.Y - 29, startLabel.Label.Length * 10 + 15, 26),
                                                  Color.Black, SystemColors.Control, TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
            }
            if (SelectRectTool.IsSelectToolsOn)
            {
                drawSelectToolRect(g);
            }
            // Draws the detector's search region around the hovered box. The region is the box
            // size times the two settings coefficients, centred on the box. A 100×50 box at
            // (200,100) with both coefficients 2 gives a 200×100 region at (150,75) in image
            // units, which is then scaled to pixels.
            if (ParentForm.showDetectorWorkAreaToolStripMenuItem.Checked == true && selectedRectangleId != -1)
            {
                RectangleF noroundRect = new RectangleF();
                noroundRect.Width = selectedRectangle.rectCoords.Width * Settings.ArroundDetector.pos_loc_finder_search_region_w_coeff;
                noroundRect.Height = selectedRectangle.rectCoords.Height * Settings.ArroundDetector.pos_loc_finder_search_region_h_coeff;
                noroundRect.X = selectedRectangle.rectCoords.X - noroundRect.Width/2 + selectedRectangle.rectCoords.Width/2;
                noroundRect.Y = selectedRectangle.rectCoords.Y - noroundRect.Height / 2 + selectedRectangle.rectCoords.Height / 2;
                noroundRect.X *= resizeCoef;
                noroundRect.Y *= resizeCoef;
                noroundRect.Width *= resizeCoef;
                noroundRect.Height *= resizeCoef;

                Pen p = new Pen(Color.DarkBlue, 1.0f);
                p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

                SolidBrush b = new SolidBrush(Color.FromArgb(30, 0, 0, 150));

                g.DrawRectangle(p, Rectangle.Ceiling(noroundRect));

                g.FillRectangle(b, Rectangle.Ceiling(noroundRect));
            }
        }

        /// <summary>
        /// Runs on each pointer move. It updates the rubber band and any group drag. It then
        /// applies the single-box drag or, when no drag or creation is in progress, re-picks the
        /// hovered box. The start label's own move or hover is handled last, and the method ends
        /// with a repaint.
        /// </summary>
        public void MarkedRectanglesArray_MouseMove(object sender, MouseEventArgs e)
        {
            if (SelectRectTool.IsSelectToolsOn)
            {
                // The rubber band runs from the press point to the current cursor in control
                // pixels, not image units. Dragging up or left gives a negative width or height.
                SelectRectTool.SelectRect = new Rectangle(SelectRectTool.MouseStart.X,
                    SelectRectTool.MouseStart.Y,
                    MarkedObjectsControl.PointToClient(Cursor.Position).X - SelectRectTool.MouseStart.X,
                    MarkedObjectsControl.PointToClient(Cursor.Position).Y - SelectRectTool.MouseStart.Y);
            }
            // The group drag runs only after a left press landed on the group's bounds, which sets
            // isMoving.
            if (SelectRectTool.isMoving && SelectRectTool.SelectedRects.Count != 0)
            {
                MoveSelectedRects(e.Location);
            }

            if (isRectMoving)
            {
                // Each move recomputes from the press-time snapshot and start point, so the box
                // follows the pointer without drift.
                UpdateRectangle(ref selectedRectangle.rectCoords, unchangedSelectedRectangle, startMovingPoint, rectTransformType, e.Location);
            }
            else
            {
                if (!startLabel.isRectMoving && !isRectCreating)
                {
                    // The pointer is converted to image units. FindRectangleByPoint also updates
                    // the cursor.
                    int rectangleId = FindRectangleByPoint(new PointF(e.Location.X / resizeCoef, e.Location.Y / resizeCoef));
                    // Only a change of hovered box updates selectedRectangle and the size label;
                    // moving within the same box does neither.
                    if (rectangleId != selectedRectangleId)
                    {
                        selectedRectangleId = rectangleId;
                        if (selectedRectangleId != -1)
                        {
                            selectedRectangle = ParentForm.framesMarkedObjects.getRectangle(selectedRectangleId);
                            ParentForm.UpdateFaceRectangleSizeLabel(true, selectedRectangle.rectCoords);
                        }
                        else
                        {
                            ParentForm.UpdateFaceRectangleSizeLabel(false, new RectangleF()); 
                        }
                    }
                }
                // The start label is displayed during creation too, so this call is also what
                // grows a new box while the button is held.
                if (startLabel.isDisplayed)
                {
                    LabelRectangle_MouseMove(e);
                }
            }
            MarkedObjectsControl.Invalidate();
        }

        /// <summary>
        /// A middle release turns the rubber band into the group selection and ends rubber-banding.
        /// A left release ends a stored-box drag, or otherwise hands over to LabelRectangle_MouseUp
        /// for group moves, start-label moves and new boxes.
        /// </summary>
        public void MarkedRectanglesArray_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Middle)
            {
                // SelectRect keeps the band after release and the right-click group menu tests
                // against it, although the band is drawn only while IsSelectToolsOn is set.
                SelectRectTool.SelectedRects = SelectedRectToListRectangles();
                SelectRectTool.IsSelectToolsOn = false;
            }               

            if (e.Button == MouseButtons.Left)
            {
                if (isRectMoving)
                {
                    isRectMoving = false;
                }
                else
                {
                    LabelRectangle_MouseUp(e);
                }                
            }
            MarkedObjectsControl.Invalidate();
        }

        /// <summary>
        /// Finishes left-button gestures other than a stored-box drag.
        /// </summary>
        private void LabelRectangle_MouseUp(MouseEventArgs e)
        {
            if (SelectRectTool.isMoving)
            {
                SelectRectTool.isMoving = false;
                // When a group drag is done, the group's bounding rectangle is rebuilt from the
                // moved boxes.
                SelectRectTool.GenerateCounterRect(resizeCoef);
            }
            if (startLabel.isRectMoving)
            {
                startLabel.isRectMoving = false;
                // A start label dragged on its start frame updates its start coords. Dragged on a
                // later frame, only currFrameRectCoords changes, and goToFrame resets it.
                if (currentFrameNumber == startLabel.startFrameNumber)
                {
                    startLabel.startFrameRectCoords = startLabel.currFrameRectCoords;
                }
            }
            else if(isRectCreating)
            {
                // Accepts the new box only if its on-screen area exceeds 4 pixels and its width is
                // positive. Together these also force a positive height, so a drag up or to the
                // left is rejected. At resizeCoef 1, a 3×2 box passes (area 6) and a 2×2 box fails
                // (area 4).
                if (startLabel.currFrameRectCoords.Width * startLabel.currFrameRectCoords.Height * resizeCoef * resizeCoef > 4.0f && startLabel.currFrameRectCoords.Width > 0)
                {
                    // Opens the label dialog, pre-filled with the previous box's label.
                    SetMarkupObjectForm setForm = new SetMarkupObjectForm(ParentForm.AllLabels,MarkedObjectsMainControl.MarkupType.None);                    
                    if (LastLabelRect != null)
                    {
                        setForm.LabelText = LastLabelRect;
                    }
           

                    if (setForm.ShowDialog() == DialogResult.OK)
                    {
                        // A label not found on any stored box needs confirmation, and No discards
                        // the new box entirely.
                        if (isNewName(setForm.LabelText))
                        {
                            DialogResult dr = MessageBox.Show("This name is new. ", "Warning", MessageBoxButtons.YesNo);
                            if (dr == DialogResult.No)
                            {
                                startLabel.rectId = -1;
                                startLabel.isDisplayed = false;
                                isRectCreating = false;
                                MarkedObjectsControl.Invalidate();
                                return;
                            }
                        }
                        LastLabelRect = setForm.LabelText;
                        startLabel.Label = setForm.LabelText;
                        // The drawn position becomes the start-frame position.
                        startLabel.startFrameRectCoords = startLabel.currFrameRectCoords;
                        // With this option on, the box becomes stored boxes at once from the
                        // current frame and the start label is cleared. With it off, the start
                        // label stays shown until an end label is made with E or from the context
                        // menu.
                        if (ParentForm.ignoreEndLabelToolStripMenuItem.Checked == true)
                        {
                            ParentForm.framesMarkedObjects.interpolationRectangles(startLabel, currentFrameNumber);
                            if (ParentForm.hideMarkupToolStripMenuItem.Checked == true)
                            {
                                // The id is remembered so the box stays pickable and normally
                                // coloured in hide mode.
                                lastCreateRectId.Add(startLabel.rectId);
                            }
                            startLabel.rectId = -1;
                            startLabel.isDisplayed = false;
                            startLabel.isRectMoving = false;
                            startLabel.isRectSelected = false;

                            MarkedObjectsControl.Invalidate();
                            ParentForm.needHelpToExit = true;
                        }
                    }
                    else
                    {
                        // Dialog cancelled: the new box is dropped.
                        startLabel.rectId = -1;
                        startLabel.isDisplayed = false;
                        isRectCreating = false;
                        MarkedObjectsControl.Invalidate();
                    }
                    MarkedObjectsControl.Invalidate();
                }
                else
                {
                    // Too small: the box is dropped without asking.
                    startLabel.rectId = -1;
                    startLabel.isDisplayed = false;
                }
                // Creation ends here on each path except the early return above, which clears the
                // flag itself.
                isRectCreating = false;
            }
           
        }

        /// <summary>
        /// While a start label is being moved or created, this reshapes it from its press-time
        /// coords. Otherwise it hit-tests the start label to set its hover flag, repaints only when
        /// that flag changes, and resets the cursor when neither the start label nor a stored box
        /// is under the pointer.
        /// </summary>
        private void LabelRectangle_MouseMove(MouseEventArgs e)
        {
            if (startLabel.isRectMoving  || isRectCreating == true)
            {
                UpdateRectangle(ref startLabel.currFrameRectCoords, startLabel.currFrameStartMovingRectCoords, startLabel.startMovingPoint, rectTransformType, e.Location);
            }
            else
            {
                // The pointer is converted to image units to match the start label's coords.
                bool isRectSelected = IsRectangleSelected(new PointF(e.Location.X / resizeCoef, e.Location.Y / resizeCoef), startLabel.currFrameRectCoords);
                if (startLabel.isRectSelected != isRectSelected)
                {
                    startLabel.isRectSelected = isRectSelected;
                    MarkedObjectsControl.Invalidate();
                }
                if (isRectSelected == false && selectedRectangleId == -1)
                {
                    MarkedObjectsControl.Cursor = System.Windows.Forms.Cursors.Default;
                }
            }
        }

        /// <summary>
        /// A left press picks one gesture in priority order: move the group selection if the press
        /// hits its bounds, move the hovered stored box, move the hovered start label, or start a
        /// new start label. A middle press starts a rubber band only when nothing is hovered and no
        /// box is being created.
        /// </summary>
        public void MarkedRectanglesArray_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Middle)
            {
                if (!isRectCreating && selectedRectangleId == -1)
                {
                    SelectRectTool.IsSelectToolsOn = true;
                    SelectRectTool.SelectedRects.Clear();
                    SelectRectTool.MouseStart = e.Location;
                }
            }

            if (e.Button == MouseButtons.Left)
            {
                // With a group selected, the raw pointer position is tested against the group's
                // bounds from GenerateCounterRect. A hit starts a group drag and skips the rest,
                // and a miss drops the selection. SavePositions receives the press point in image
                // units, and MoveSelectedRects later uses DeltasRectToMouse.
                if (SelectRectTool.SelectedRects.Count != 0)
                {                    
                    SelectRectTool.GenerateCounterRect(resizeCoef);
                    if (IsRectangleSelected(e.Location, SelectRectTool.CounterCopyRects))
                    {
                        SelectRectTool.isMoving = true;
                        SelectRectTool.SavePositions(new PointF(e.Location.X / resizeCoef, e.Location.Y / resizeCoef));
                        return;
                    }
                    else
                    {
                        SelectRectTool.SelectedRects.Clear();
                        SelectRectTool.SelectRect = new Rectangle();
                        SelectRectTool.DeltasRectToMouse.Clear();
                    }
                }

                if (selectedRectangleId != -1)
                {
                    // The undo snapshot is taken only when a different box is pressed, so repeated
                    // drags of the same box undo back to where it was before the first of them.
                    if (undoRectangle.rectId != selectedRectangleId)
                    {
                        undoRectangle.rectId = selectedRectangleId;
                        undoRectangle.currFrameRectCoords = ParentForm.framesMarkedObjects.getRectangle(selectedRectangleId).rectCoords;
                    }
                    startMovingPoint = new PointF(e.Location.X / resizeCoef, e.Location.Y / resizeCoef);
                    isRectMoving = true;
                    // The box is re-read from the store so the drag edits the stored object.
                    // rectTransformType still holds the mode from the last hover test.
                    selectedRectangle = ParentForm.framesMarkedObjects.getRectangle(selectedRectangleId);
                    unchangedSelectedRectangle = selectedRectangle.rectCoords;
                }
                else if (startLabel.isRectSelected)
                {
                    // A start-label drag keeps its own press point and snapshot in startLabel,
                    // separate from the stored-box drag fields.
                    startLabel.startMovingPoint = new PointF(e.Location.X / resizeCoef, e.Location.Y / resizeCoef);
                    startLabel.isRectMoving = true;
                    startLabel.currFrameStartMovingRectCoords = startLabel.currFrameRectCoords;
                }
                else
                {                                     
                    // A new box gets a fresh id, a 1-pixel square just above and left of the
                    // pointer, and BOTTOM_RIGHT mode, so moving the pointer grows its bottom-right
                    // corner. At resizeCoef 2, a press at (101,51) gives (50,25) with size
                    // 0.5×0.5.
                    startLabel.rectId = Id.getId();
                    startLabel.isDisplayed = true;
                    startLabel.Label = "";
                    startLabel.startMovingPoint = new PointF(e.Location.X / resizeCoef, e.Location.Y / resizeCoef);
                    startLabel.startFrameNumber = currentFrameNumber;
                    isRectCreating = true;
                    rectTransformType = RectTransformType.BOTTOM_RIGHT;
                    startLabel.currFrameRectCoords = new RectangleF((e.Location.X - 1) / resizeCoef, (e.Location.Y - 1) / resizeCoef, 1f / resizeCoef, 1f / resizeCoef);
                    startLabel.currFrameStartMovingRectCoords = startLabel.currFrameRectCoords;                   
                }
                MarkedObjectsControl.Invalidate();
            }
        }

        /// <summary>
        /// Puts the hovered box in the single clipboard and empties the group clipboard, so Ctrl+V
        /// and the Paste menu use the single paste.
        /// </summary>
        private void onCopyRectangleMenuItem_Click(object sender, EventArgs e)
        {
            if (selectedRectangleId != -1)
            {
                SelectRectTool.CopyRects.Clear();
                selectedRectangle = ParentForm.framesMarkedObjects.getRectangle(selectedRectangleId);
                copyRectInfo = selectedRectangle;
            }
        }

        /// <summary>
        /// Re-collects the group from the rubber band before copying it, and clears the single
        /// clipboard.
        /// </summary>
        private void onCopySelectedRectMenuItem_Click(object sender, EventArgs e)
        {
            if (SelectRectTool.SelectedRects.Count != 0)
            {
                SelectRectTool.SelectedRects = SelectedRectToListRectangles();
                SelectRectTool.CopySelectedRects(resizeCoef);
                copyRectInfo = null;
            }
        }

        /// <summary>
        /// Pastes the copied box, centred on the pointer, as a new box on the current frame with
        /// the same label and size. Example: a 40×20 copy, the pointer at (200,100) and resizeCoef
        /// 2 give image point (100,50) and a new box at (80,40). Start and current coords are
        /// equal, and the box is passed to interpolationRectangles with the current frame.
        /// </summary>
        private void onPasteRectangleMenuItem_Click(object sender, EventArgs e)
        {
            if (copyRectInfo != null)
            {
                LabelRectangle newLabelRectangle = new LabelRectangle();
                PointF mouse = (PointF)MarkedObjectsControl.PointToClient(Cursor.Position);
                RectangleF newRectangleCoords = copyRectInfo.rectCoords;
                newRectangleCoords.X = mouse.X / resizeCoef - newRectangleCoords.Width / 2;
                newRectangleCoords.Y = mouse.Y / resizeCoef - newRectangleCoords.Height / 2;
                newLabelRectangle.startFrameNumber = currentFrameNumber;
                newLabelRectangle.rectId = Id.getId();
                newLabelRectangle.isDisplayed = true;
                newLabelRectangle.currFrameStartMovingRectCoords = newRectangleCoords;
                newLabelRectangle.currFrameRectCoords = newRectangleCoords;
                newLabelRectangle.startFrameRectCoords = newRectangleCoords;
                newLabelRectangle.Label = copyRectInfo.label;
                newLabelRectangle.isRectMoving = false;
                newLabelRectangle.isRectSelected = false;
                ParentForm.framesMarkedObjects.interpolationRectangles(newLabelRectangle, currentFrameNumber);

                if (ParentForm.hideMarkupToolStripMenuItem.Checked == true)
                {
                    lastCreateRectId.Add(newLabelRectangle.rectId);
                }
                // The pasted box becomes the hovered box in move mode, so the keys act on it right
                // away.
                selectedRectangleId = newLabelRectangle.rectId;
                selectedRectangle = ParentForm.framesMarkedObjects.getRectangle(selectedRectangleId);
                rectTransformType = RectTransformType.FULL_MOVING;
                MarkedObjectsControl.Invalidate();
                
            }           
        }

        /// <summary>
        /// Pastes the copied group so that the centre of its bounds lands on the pointer, keeping
        /// each box's offset from that centre. Each box gets a new id, and the pasted boxes become
        /// the selection. The centre is divided by resizeCoef, so CounterCopyRects is read as
        /// control pixels. At resizeCoef 1, bounds centred at (150,150), a box at (120,140) and the
        /// pointer at (300,200) put that box at (270,190).
        /// </summary>
        private void onPasteSelectedRectangleMenuItem_Click(object sender, EventArgs e)
        {
            if (SelectRectTool.CopyRects != null && SelectRectTool.CopyRects.Count != 0)
            {
                Dictionary<int, RectangleInfo> PastedRects = new Dictionary<int, RectangleInfo>();
                // One LabelRectangle instance is refilled for each pasted box before each
                // interpolationRectangles call.
                LabelRectangle newLabelRectangle = new LabelRectangle();
                PointF mouse = (PointF)MarkedObjectsControl.PointToClient(Cursor.Position);
                PointF centroid = new PointF(SelectRectTool.CounterCopyRects.Left + SelectRectTool.CounterCopyRects.Width / 2,
                    SelectRectTool.CounterCopyRects.Top + SelectRectTool.CounterCopyRects.Height / 2);
                PointF transformedMouse = new PointF(mouse.X / resizeCoef, mouse.Y / resizeCoef);
                foreach (RectangleInfo rect in SelectRectTool.CopyRects.Values)
                {
                    PointF RelativePointPosition = new PointF(rect.rectCoords.X - centroid.X/resizeCoef, rect.rectCoords.Y - centroid.Y / resizeCoef);
                    RectangleF TransformedRectangle = new RectangleF(transformedMouse.X + RelativePointPosition.X, transformedMouse.Y + RelativePointPosition.Y,
                        rect.rectCoords.Width, rect.rectCoords.Height);
                    newLabelRectangle.startFrameNumber = currentFrameNumber;
                    newLabelRectangle.rectId = Id.getId();
                    newLabelRectangle.isDisplayed = true;
                    newLabelRectangle.currFrameStartMovingRectCoords = TransformedRectangle;
                    newLabelRectangle.currFrameRectCoords = TransformedRectangle;
                    newLabelRectangle.startFrameRectCoords = TransformedRectangle;
                    newLabelRectangle.Label = rect.label;
                    newLabelRectangle.isRectMoving = false;
                    newLabelRectangle.isRectSelected = false;
                    ParentForm.framesMarkedObjects.interpolationRectangles(newLabelRectangle, currentFrameNumber);
                    if (ParentForm.hideMarkupToolStripMenuItem.Checked == true)
                    {
                        lastCreateRectId.Add(newLabelRectangle.rectId);
                    }
                    RectangleInfo newRectangle = new RectangleInfo();
                    newRectangle.rectCoords = TransformedRectangle;
                    newRectangle.label = rect.label;
                    PastedRects.Add(newLabelRectangle.rectId, newRectangle);
                }
                // CounterCopyRects is saved and restored, so a second paste still uses the copied
                // group's bounds while SelectRect shows the bounds of the pasted boxes.
                SelectRectTool.CopyDictionary(PastedRects, ref SelectRectTool.SelectedRects);
                RectangleF buffer = SelectRectTool.CounterCopyRects;
                SelectRectTool.GenerateCounterRect(resizeCoef);
                SelectRectTool.SelectRect = SelectRectTool.CounterCopyRects;
                SelectRectTool.CounterCopyRects = buffer;
                MarkedObjectsControl.Invalidate();
                
            }
        }

        /// <summary>
        /// A right click opens a context menu chosen by what is under the pointer. Inside the
        /// rubber band it shows the group menu, over a stored box the box menu, and over the start
        /// label the start-label menu. Otherwise it shows a single or group paste menu, depending
        /// on which clipboard holds data. The click also overwrites selectedRectangleId with the
        /// hit result.
        /// </summary>
        public void MarkedRectanglesArray_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (!SelectRectTool.SelectRect.Contains(new Point(e.Location.X, e.Location.Y)))
                {
                    selectedRectangleId = FindRectangleByPoint(new PointF(e.Location.X / resizeCoef, e.Location.Y / resizeCoef));
                    if (selectedRectangleId != -1 && !isRectCreating)
                    {
                        // Box menu; its handlers act on selectedRectangleId as set just above.
                        ContextMenu m = new ContextMenu();
                        m.MenuItems.AddRange(new MenuItem[] { new MenuItem("Make Start Label", onMakeStartLabelItem_Click, (Shortcut)Keys.E),
                                                              new MenuItem("-"),
                                                              new MenuItem("Arround Detect", onArroundDetectItem_Click, (Shortcut)Keys.R),
                                                              new MenuItem("-"),
                                                              new MenuItem("Undo Movement", onUndoMovemenMenuItem_Click, Shortcut.CtrlZ),
                                                              new MenuItem("Delete", onDeleteMenuItem_Click, Shortcut.Del),
                                                              new MenuItem("Rename", onRenameMenuItem_Click, Shortcut.CtrlR),
                                                              new MenuItem("-"),
                                                              new MenuItem("Copy", onCopyRectangleMenuItem_Click, Shortcut.CtrlC),
                                                              new MenuItem("-"),
                                                              new MenuItem("Delete Appearance", onDeleteGroupMenuItem_Click),
                                                              new MenuItem("Rename Appearance", onRenameGroupMenuItem_Click)});
                        m.Show(MarkedObjectsControl, new Point(e.Location.X, e.Location.Y));
                    }
                    else
                    {
                        // Over the start label, the menu offers to end or discard it.
                        if (startLabel.isDisplayed && IsRectangleSelected(new PointF(e.Location.X / resizeCoef, e.Location.Y / resizeCoef), startLabel.currFrameRectCoords))
                        {
                            ContextMenu cm = new ContextMenu();
                            cm.MenuItems.AddRange(new MenuItem[] { new MenuItem("Make End Label", onMakeEndLabelItem_Click, (Shortcut)Keys.E),
                                                                   new MenuItem("Delete Label", onDeleteLabelItem_Click)});
                            cm.Show(MarkedObjectsControl, new Point(e.Location.X, e.Location.Y));
                        }
                        else if (selectedRectangleId == -1 && SelectRectTool.CopyRects.Count == 0)
                        {
                            ContextMenu m = new ContextMenu();
                            m.MenuItems.Add(new MenuItem("Paste", onPasteRectangleMenuItem_Click, Shortcut.CtrlV));
                            m.Show(MarkedObjectsControl, new Point(e.Location.X, e.Location.Y));
                        }
                        else if (selectedRectangleId == -1 && SelectRectTool.CopyRects.Count != 0)
                        {
                            ContextMenu m = new ContextMenu();
                            m.MenuItems.Add(new MenuItem("Paste Group", onPasteSelectedRectangleMenuItem_Click, Shortcut.CtrlV));
                            m.Show(MarkedObjectsControl, new Point(e.Location.X, e.Location.Y));
                        }
                    }
                }
                else
                {
                    ContextMenu m = new ContextMenu();
                    m.MenuItems.AddRange(new MenuItem[] { new MenuItem("Copy", onCopySelectedRectMenuItem_Click, Shortcut.CtrlC),
                                                              new MenuItem("Delete", onSelectedRectsDeleteMenuItem_Click, Shortcut.Del),
                                                              new MenuItem("Rename", onSelectedRectsRenameMenuItem_Click, Shortcut.CtrlR)
                                                        });
                    m.Show(MarkedObjectsControl, new Point(e.Location.X, e.Location.Y));
                }
            }
            MarkedObjectsControl.Invalidate();
        }

        /// <summary>
        /// Restores the saved coords only when the hovered box is the one the snapshot belongs to,
        /// and the snapshot is then used up.
        /// </summary>
        private void onUndoMovemenMenuItem_Click(object sender, EventArgs e)
        {
            if (selectedRectangleId == undoRectangle.rectId)
            {
                // The write goes through selectedRectangle, the object fetched for this id when it
                // was last hovered or pressed.
                selectedRectangle.rectCoords = undoRectangle.currFrameRectCoords;
                undoRectangle.rectId = -1;
                MarkedObjectsControl.Invalidate();
            }
        }

        /// <summary>
        /// Discards the pending start label; nothing in the store changes.
        /// </summary>
        private void onDeleteLabelItem_Click(object sender, EventArgs e)
        {
            startLabel.rectId = -1;
            startLabel.isRectMoving = false;
            startLabel.isRectSelected = false;
            startLabel.isDisplayed = false;
            MarkedObjectsControl.Invalidate();
            ParentForm.needHelpToExit = true;
        }

        private void onRenameGroupMenuItem_Click(object sender, EventArgs e)
        {
            renameGroupOfRectangles();
            ParentForm.needHelpToExit = true;
        }

        private void onDeleteGroupMenuItem_Click(object sender, EventArgs e)
        {
            deleteGroupOfRectangels();
            ParentForm.needHelpToExit = true;
        }

        /// <summary>
        /// Turns the hovered box into the pending start label on this frame, copying its coords and
        /// label. deleteObjectsTimeGroup is called for its id with the current frame number, while
        /// the other delete paths pass 0. The start label keeps the box's id, so paint skips any
        /// stored box with that id while it shows.
        /// </summary>
        private void onMakeStartLabelItem_Click(object sender, EventArgs e)
        {
            startLabel.startFrameNumber = currentFrameNumber;
            startLabel.rectId = selectedRectangleId;
            startLabel.isDisplayed = true;
            startLabel.currFrameStartMovingRectCoords = selectedRectangle.rectCoords;
            startLabel.currFrameRectCoords = selectedRectangle.rectCoords;
            startLabel.startFrameRectCoords = selectedRectangle.rectCoords;
            startLabel.Label = selectedRectangle.label;
            startLabel.isRectMoving = false;
            startLabel.isRectSelected = false;
            ParentForm.framesMarkedObjects.deleteObjectsTimeGroup(selectedRectangleId, this.currentFrameNumber);
            MarkedObjectsControl.Invalidate();
        }

        /// <summary>
        /// Runs when the detector reports completion, and Invoke runs the work on the control's UI
        /// thread. Each detection is added as a new box with the detector's label unless it covers
        /// at least 20% of some current object's bounding area. A 30×10 overlap on a 100×100 object
        /// is 3% and the detection is added; a 50×50 overlap is 25% and it is dropped.
        /// </summary>
        private void onArroundDetector_DetectDone()
        {
            MarkedObjectsControl.Invoke(new Action(() =>
            {
                Dictionary<int, ObjectInfo> objs = ParentForm.framesMarkedObjects.currObjects;
                Dictionary<int, ObjectInfo>.KeyCollection keys = objs.Keys;

                foreach (Rectangle detect in arroundDetector.Detects)
                {
                    bool IsApplyPointInSideAnyRect = true;
                    foreach (var key in keys)
                    {
                        RectangleF rect = objs[key].GetBoundingRectangle();
                        Rectangle interSect = Rectangle.Intersect(detect, Rectangle.Round(rect));
                        // Overlap is measured against the existing object's area, not the
                        // detection's, and the float divisor makes it a float division.
                        float interSectPercent = interSect.Height * interSect.Width / (rect.Height * rect.Width);
                        if (interSectPercent >= 0.2f)
                            IsApplyPointInSideAnyRect = false;
                    }

                    if (IsApplyPointInSideAnyRect)
                    {
                        RectangleInfo r = new RectangleInfo() { label = arroundDetector.DetectsLabel, rectCoords = detect };
                        ParentForm.framesMarkedObjects.addObject(r);
                    }

                    // The handler detaches itself inside the per-detection loop; repeating -=
                    // after it is gone has no effect.
                    arroundDetector.onDetectorWorkDoneEvent -= onArroundDetector_DetectDone;
                }
            }));
        }

        /// <summary>
        /// Starts the detector on the current frame's image with the hovered box's label and area,
        /// after subscribing onArroundDetector_DetectDone for the result. If the detector is not
        /// ready, only a message is shown.
        /// </summary>
        private void onArroundDetectItem_Click(object sender, EventArgs e)
        {
            if (!arroundDetector.isReady)
            {
                MessageBox.Show("Arround Detector is not ready.");
            }
            else
            {
                arroundDetector.onDetectorWorkDoneEvent += onArroundDetector_DetectDone;
                // The hovered box's area is rounded outward to whole units for the detector.
                arroundDetector.Detect(MainForm.ImagePaths[this.currentFrameNumber], selectedRectangle.label, Rectangle.Ceiling(selectedRectangle.rectCoords));
            }
        }

        /// <summary>
        /// Finishes the pending start label on the current frame. interpolationRectangles receives
        /// the start label, which carries its start frame and coords, together with this frame, and
        /// the start label is then cleared.
        /// </summary>
        private void onMakeEndLabelItem_Click(object sender, EventArgs e)
        {
            ParentForm.framesMarkedObjects.interpolationRectangles(startLabel, this.currentFrameNumber);
            if (ParentForm.hideMarkupToolStripMenuItem.Checked == true)
            {
                lastCreateRectId.Add(startLabel.rectId);
            }
            startLabel.rectId = -1;
            startLabel.isDisplayed = false;
            startLabel.isRectMoving = false;
            startLabel.isRectSelected = false;
            MarkedObjectsControl.Invalidate();
            ParentForm.needHelpToExit = true;
        }

        private void onRenameMenuItem_Click(object sender, EventArgs e)
        {          
            renameGroupOfRectangles();
            ParentForm.needHelpToExit = true;
        }

        /// <summary>
        /// Deletes only the hovered box, through deleteObject. The Delete key instead calls
        /// deleteGroupOfRectangels, which uses deleteObjectsTimeGroup.
        /// </summary>
        private void onDeleteMenuItem_Click(object sender, EventArgs e)
        {
            if (selectedRectangleId != -1)
            {
                ParentForm.framesMarkedObjects.deleteObject(selectedRectangleId);
                lastCreateRectId.Remove(selectedRectangleId);
                MarkedObjectsControl.Invalidate();
            }
            selectedRectangleId = -1;
            MarkedObjectsControl.Cursor = System.Windows.Forms.Cursors.Default;
            ParentForm.needHelpToExit = true;
        }

        private void onSelectedRectsDeleteMenuItem_Click(object sender, EventArgs e)
        {
            deleteSelectedRectangels();
        }

        private void onSelectedRectsCopyMenuItem_Click(object sender, EventArgs e)
        {
         
        }

        private void onSelectedRectsRenameMenuItem_Click(object sender, EventArgs e)
        {
            renameSelectedRectangles();
        }

        /// <summary>
        /// Keyboard dispatch. The first if-chain handles at most one command. Escape returns at
        /// once, and so does E when markup is visible. Every other key falls through to the
        /// fast-rename keys and then the move and resize keys, which each test the modifiers again.
        /// </summary>
        public void MarkedRectanglesArray_KeyDown(object sender, KeyEventArgs e)
        {
            // R alone runs the detector on the hovered box; Ctrl+R is matched further down as
            // rename.
            if (e.Modifiers == Keys.None && e.KeyCode == Keys.R)
            {
                onArroundDetectItem_Click(sender, e);
            }
            else if (e.KeyCode == Keys.Delete)
            {
                if (e.Modifiers == Keys.None)
                {
                    // Plain Delete removes the hovered box's whole group when there is no group
                    // selection, and otherwise each selected box.
                    if (selectedRectangleId != -1 && SelectRectTool.SelectedRects.Count == 0)
                    {
                        deleteGroupOfRectangels();
                    }
                    else if (SelectRectTool.SelectedRects.Count != 0)
                    {
                        deleteSelectedRectangels();
                    }
                }
                else if (e.Modifiers == Keys.Control)
                {
                    // Ctrl+Delete asks for a label and calls deleteObjectsTimeGroup with 0 for
                    // each box with exactly that label.
                    selectedRectangleId = -1;
                    SetMarkupObjectForm labelForm = new SetMarkupObjectForm(ParentForm.AllLabels, MarkedObjectsMainControl.MarkupType.Polygon);
                    if (labelForm.ShowDialog() == DialogResult.OK)
                    {
                        string label = labelForm.LabelText;
                        // This dialog is opened with the Polygon markup type, while the rename
                        // dialogs use None.
                        foreach (var rect in ParentForm.framesMarkedObjects.getRectangles())
                        {
                            if (rect.Value.label == label)
                            {
                                ParentForm.framesMarkedObjects.deleteObjectsTimeGroup(rect.Key, 0);
                            }
                        }
                    }
                    ParentForm.Update();
                }
                else if (e.Modifiers == Keys.Shift)
                {
                    // Shift+Delete calls deleteObjectsTimeGroup with 0 for each box from
                    // getRectangles(); T below does the same.
                    selectedRectangleId = -1;
                    foreach (var rect in ParentForm.framesMarkedObjects.getRectangles())
                    {
                        ParentForm.framesMarkedObjects.deleteObjectsTimeGroup(rect.Key, 0);
                    }
                    ParentForm.Update();
                }
            }
            else if (e.Modifiers == Keys.Control && e.KeyCode == Keys.R)
            {
                if (SelectRectTool.SelectedRects.Count == 0)
                {
                    renameGroupOfRectangles();
                }
                else if (SelectRectTool.SelectedRects.Count != 0)
                {
                    renameSelectedRectangles();
                }                
            }
            else if (e.Modifiers == Keys.Control && e.KeyCode == Keys.C)
            {
                if (selectedRectangleId != -1 && SelectRectTool.SelectedRects.Count == 0)
                {
                    onCopyRectangleMenuItem_Click(sender, e);
                }
                else
                {
                    onCopySelectedRectMenuItem_Click(sender, e);
                }
            }
            else if (e.Modifiers == Keys.Control && e.KeyCode == Keys.V)
            {
                // A filled single-box clipboard takes priority over the group clipboard.
                if (copyRectInfo != null)
                {
                    onPasteRectangleMenuItem_Click(sender, e);
                    return;
                }
                if(SelectRectTool.CopyRects.Count != 0)
                {
                    onPasteSelectedRectangleMenuItem_Click(sender, e);
                }                   
            }
            else if (e.Modifiers == Keys.Control && e.KeyCode == Keys.A)
            {
                // Ctrl+A selects each box from getRectangles(), ignoring hide and active-label
                // modes, and leaves SelectRect unchanged.
                selectedRectangleId = -1;
                SelectRectTool.SelectedRects.Clear();
                foreach(var rect in ParentForm.framesMarkedObjects.getRectangles())
                {
                    SelectRectTool.SelectedRects.Add(rect.Key, rect.Value);
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Escape clears the group selection and the band, repaints at once, and skips all
                // later key handling.
                SelectRectTool.SelectedRects.Clear();
                SelectRectTool.SelectRect = new Rectangle();
                MarkedObjectsControl.Refresh();
                return;
            }
            else if (e.KeyCode == Keys.E)
            {
                if (ParentForm.hideMarkupToolStripMenuItem.Checked == false)
                {
                    // E makes a start label from the hovered box, or ends the start label already
                    // shown. Both need markup to be visible.
                    if (selectedRectangleId != -1 && !isRectCreating && !startLabel.isDisplayed)
                    {
                        onMakeStartLabelItem_Click(sender, e);
                    }
                    else if (startLabel.isDisplayed)
                    {
                        onMakeEndLabelItem_Click(sender, e);
                    }
                    return;
                }
            }
            else if(e.KeyCode == Keys.T)
            {
                selectedRectangleId = -1;
                foreach (var rect in ParentForm.framesMarkedObjects.getRectangles())
                {
                    ParentForm.framesMarkedObjects.deleteObjectsTimeGroup(rect.Key, 0);
                }
                ParentForm.Update();
            }
            
           

            // F1–F12 map to fast names 0–11, and the digit keys 1–9 and 0 map to names 12–21. Any
            // exception in this block, such as an index past the end of fastNameList, is swallowed
            // and handling continues below.
            try
            {
                if (e.KeyCode == Keys.F1)
                {
                    FastRename(selectedRectangleId, Settings.FastNames.fastNameList[0]);
                }
                else if (e.KeyCode == Keys.F2)
                {
                    FastRename(selectedRectangleId, Settings.FastNames.fastNameList[1]);
                }
                else if (e.KeyCode == Keys.F3)
                {
                    FastRename(selectedRectangleId, Settings.FastNames.fastNameList[2]);
                }
                else if (e.KeyCode == Keys.F4)
                {
                    FastRename(selectedRectangleId, Settings.FastNames.fastNameList[3]);
                }
                else if (e.KeyCode == Keys.F5)
                {
                    FastRename(selectedRectangleId, Settings.FastNames.fastNameList[4]);
                }
                else if (e.KeyCode == Keys.F6)
                {
                    FastRename(selectedRectangleId, Settings.FastNames.fastNameList[5]);
                }
                else if (e.KeyCode == Keys.F7)
                {
                    FastRename(selectedRectangleId, Settings.FastNames.fastNameList[6]);
                }
                else if (e.KeyCode == Keys.F8)
                {
                    FastRename(selectedRectangleId, Settings.FastNames.fastNameList[7]);
                }
                else if (e.KeyCode == Keys.F9)
                {
                    FastRename(selectedRectangleId, Settings.FastNames.fastNameList[8]);
                }
                else if (e.KeyCode == Keys.F10)
                {
                    FastRename(selectedRectangleId, Settings.FastNames.fastNameList[9]);
                }
                else if (e.KeyCode == Keys.F11)
                {
                    FastRename(selectedRectangleId, Settings.FastNames.fastNameList[10]);
                }
                else if (e.KeyCode == Keys.F12)
                {
                    FastRename(selectedRectangleId, Settings.FastNames.fastNameList[11]);
                }
                else if (e.KeyCode == Keys.D1)
                {
                    FastRename(selectedRectangleId, Settings.FastNames.fastNameList[12]);
                }
                else if (e.KeyCode == Keys.D2)
                {
                    FastRename(selectedRectangleId, Settings.FastNames.fastNameList[13]);
                }
                else if (e.KeyCode == Keys.D3)
                {
                    FastRename(selectedRectangleId, Settings.FastNames.fastNameList[14]);
                }
                else if (e.KeyCode == Keys.D4)
                {
                    FastRename(selectedRectangleId, Settings.FastNames.fastNameList[15]);
                }
                else if (e.KeyCode == Keys.D5)
                {
                    FastRename(selectedRectangleId, Settings.FastNames.fastNameList[16]);
                }
                else if (e.KeyCode == Keys.D6)
                {
                    FastRename(selectedRectangleId, Settings.FastNames.fastNameList[17]);
                }
                else if (e.KeyCode == Keys.D7)
                {
                    FastRename(selectedRectangleId, Settings.FastNames.fastNameList[18]);
                }
                else if (e.KeyCode == Keys.D8)
                {
                    FastRename(selectedRectangleId, Settings.FastNames.fastNameList[19]);
                }
                else if (e.KeyCode == Keys.D9)
                {
                    FastRename(selectedRectangleId, Settings.FastNames.fastNameList[20]);
                }
                else if (e.KeyCode == Keys.D0)
                {
                    FastRename(selectedRectangleId, Settings.FastNames.fastNameList[21]);
                }
            }
            catch (Exception)
            { }

            // W, A, S and D without modifiers move the group selection, or else selectedRectangle,
            // by 10 control pixels. These keys do nothing while the hand tool is on.
            if (ParentForm.isHandToolOn == false)
            {
                if (e.Modifiers == Keys.None && e.KeyCode == Keys.W)
                {
                    if (SelectRectTool.SelectedRects.Count != 0)
                    {
                        rectTransformType = RectTransformType.TOP;
                        TransformSelectedRect(rectTransformType);
                    }
                    else
                    {
                        rectTransformType = RectTransformType.TOP;
                        // Without a group, the move goes to selectedRectangle, which can still be
                        // the last box hovered after the pointer has left it.
                        MoveRectangleWithKeys(ref selectedRectangle.rectCoords, rectTransformType);
                        MarkedObjectsControl.Invalidate();
                    }
                }
                else if (e.Modifiers == Keys.None && e.KeyCode == Keys.A)
                {
                    if (SelectRectTool.SelectedRects.Count != 0)
                    {
                        rectTransformType = RectTransformType.LEFT;
                        TransformSelectedRect(rectTransformType);
                    }
                    else
                    {
                        rectTransformType = RectTransformType.LEFT;
                        MoveRectangleWithKeys(ref selectedRectangle.rectCoords, rectTransformType);
                        MarkedObjectsControl.Invalidate();
                    }
                }
                else if (e.Modifiers == Keys.None && e.KeyCode == Keys.D)
                {
                    if (SelectRectTool.SelectedRects.Count != 0)
                    {
                        rectTransformType = RectTransformType.RIGHT;
                        TransformSelectedRect(rectTransformType);
                    }
                    else
                    {
                        rectTransformType = RectTransformType.RIGHT;
                        MoveRectangleWithKeys(ref selectedRectangle.rectCoords, rectTransformType);
                        MarkedObjectsControl.Invalidate();
                    }
                }
                else if (e.Modifiers == Keys.None && e.KeyCode == Keys.S)
                {
                    if (SelectRectTool.SelectedRects.Count != 0)
                    {
                        rectTransformType = RectTransformType.BOTTOM;
                        TransformSelectedRect(rectTransformType);
                    }
                    else
                    {
                        rectTransformType = RectTransformType.BOTTOM;
                        MoveRectangleWithKeys(ref selectedRectangle.rectCoords, rectTransformType);
                        MarkedObjectsControl.Invalidate();
                    }
                }
            }
            // Shift+W grows the height and Shift+S shrinks it; Shift+D (LEFT) grows the width and
            // Shift+A (RIGHT) shrinks it, each about the box centre. These run whether or not the
            // hand tool is on.
            if (e.Modifiers == Keys.Shift && e.KeyCode == Keys.W)
            {
                if (SelectRectTool.SelectedRects.Count != 0)
                {
                    rectTransformType = RectTransformType.TOP;
                    ResizeSelectedRect(rectTransformType);
                    MarkedObjectsControl.Invalidate();
                }
                else
                {
                    rectTransformType = RectTransformType.TOP;
                    ResizeRectangleWithKeys(ref selectedRectangle.rectCoords, rectTransformType);
                    MarkedObjectsControl.Invalidate();
                }
            }
            else if (e.Modifiers == Keys.Shift && e.KeyCode == Keys.D)
            {
                if (SelectRectTool.SelectedRects.Count != 0)
                {
                    rectTransformType = RectTransformType.LEFT;
                    ResizeSelectedRect(rectTransformType);
                    MarkedObjectsControl.Invalidate();
                }
                else
                {
                    rectTransformType = RectTransformType.LEFT;
                    ResizeRectangleWithKeys(ref selectedRectangle.rectCoords, rectTransformType);
                    MarkedObjectsControl.Invalidate();
                }
            }
            else if (e.Modifiers == Keys.Shift && e.KeyCode == Keys.A)
            {
                if (SelectRectTool.SelectedRects.Count != 0)
                {
                    rectTransformType = RectTransformType.RIGHT;
                    ResizeSelectedRect(rectTransformType);
                    MarkedObjectsControl.Invalidate();
                }
                else
                {
                    rectTransformType = RectTransformType.RIGHT;
                    ResizeRectangleWithKeys(ref selectedRectangle.rectCoords, rectTransformType);
                    MarkedObjectsControl.Invalidate();
                }
            }
            else if (e.Modifiers == Keys.Shift && e.KeyCode == Keys.S)
            {
                if (SelectRectTool.SelectedRects.Count != 0)
                {
                    rectTransformType = RectTransformType.BOTTOM;
                    ResizeSelectedRect(rectTransformType);
                    MarkedObjectsControl.Invalidate();
                }
                else
                {
                    rectTransformType = RectTransformType.BOTTOM;
                    ResizeRectangleWithKeys(ref selectedRectangle.rectCoords, rectTransformType);
                    MarkedObjectsControl.Invalidate();
                }
            }    
                     
        }

        /// <summary>
        /// Reshapes a rectangle from its press-time copy and the pointer's travel since the press,
        /// both in image units. Top and left edges are set to the pointer position, bottom and
        /// right edges move by the travel, and FULL_MOVING shifts X and Y by the travel. For RIGHT,
        /// width 50, press X 100 and pointer X 120 give width 70. Dragging an edge past the
        /// opposite one gives a negative size.
        /// </summary>
        private void UpdateRectangle(ref RectangleF rectangle, RectangleF unchangedRectangle, PointF startMovingPoint, RectTransformType rectTransformType, Point mousePosition)
        {           
            PointF currentMousePoint = new PointF(mousePosition.X / resizeCoef, mousePosition.Y / resizeCoef);
            switch (rectTransformType)
            {
                case RectTransformType.BOTTOM:
                    rectangle.Height = unchangedRectangle.Height + currentMousePoint.Y - startMovingPoint.Y;
                    break;
                case RectTransformType.TOP:
                    // Y jumps to the pointer. The bottom lands at press Y plus the old height,
                    // which is the old bottom only if the press was exactly on the top edge.
                    rectangle.Y = currentMousePoint.Y;
                    rectangle.Height = unchangedRectangle.Height + startMovingPoint.Y - currentMousePoint.Y;
                    break;
                case RectTransformType.LEFT:
                    rectangle.X = currentMousePoint.X;
                    rectangle.Width = unchangedRectangle.Width + startMovingPoint.X - currentMousePoint.X;
                    break;
                case RectTransformType.RIGHT:
                    rectangle.Width = unchangedRectangle.Width + currentMousePoint.X - startMovingPoint.X;
                    break;
                case RectTransformType.BOTTOM_LEFT:
                    rectangle.Height = unchangedRectangle.Height + currentMousePoint.Y - startMovingPoint.Y;
                    rectangle.X = currentMousePoint.X;
                    rectangle.Width = unchangedRectangle.Width + startMovingPoint.X - currentMousePoint.X;
                    break;
                case RectTransformType.BOTTOM_RIGHT:
                    rectangle.Height = unchangedRectangle.Height + currentMousePoint.Y - startMovingPoint.Y;
                    rectangle.Width = unchangedRectangle.Width + currentMousePoint.X - startMovingPoint.X;
                    break;
                case RectTransformType.TOP_LEFT:
                    rectangle.Y = currentMousePoint.Y;
                    rectangle.Height = unchangedRectangle.Height + startMovingPoint.Y - currentMousePoint.Y;
                    rectangle.X = currentMousePoint.X;
                    rectangle.Width = unchangedRectangle.Width + startMovingPoint.X - currentMousePoint.X;
                    break;
                case RectTransformType.TOP_RIGHT:
                    rectangle.Y = currentMousePoint.Y;
                    rectangle.Height = unchangedRectangle.Height + startMovingPoint.Y - currentMousePoint.Y;
                    rectangle.Width = unchangedRectangle.Width + currentMousePoint.X - startMovingPoint.X;
                    break;
                case RectTransformType.FULL_MOVING:
                    rectangle.X = unchangedRectangle.X + currentMousePoint.X - startMovingPoint.X;
                    rectangle.Y = unchangedRectangle.Y + currentMousePoint.Y - startMovingPoint.Y;
                    break;
            }
            MarkedObjectsControl.Invalidate();
        }

        /// <summary>
        /// One keyboard resize step of 10 control pixels (10 / resizeCoef image units), split
        /// evenly so the box stays centred. At resizeCoef 1, TOP turns a box 100 high at Y 50 into
        /// one 110 high at Y 45, and BOTTOM gives 90 high at Y 55. Other modes are ignored.
        /// </summary>
        private void ResizeRectangleWithKeys(ref RectangleF rectangle, RectTransformType transformType)
        {
            float resizeValue = 10/ resizeCoef;

            switch (transformType)
            {
                case RectTransformType.TOP:
                    rectangle.Height += resizeValue;
                    rectangle.Y -= resizeValue / 2;
                    break;
                case RectTransformType.BOTTOM:
                    rectangle.Height -= resizeValue;
                    rectangle.Y += resizeValue / 2;
                    break;
                case RectTransformType.LEFT:
                    rectangle.Width += resizeValue;
                    rectangle.X -= resizeValue / 2;
                    break;
                case RectTransformType.RIGHT:
                    rectangle.Width -= resizeValue;
                    rectangle.X += resizeValue / 2;
                    break;
            }                   
        }

        /// <summary>
        /// Shifts a rectangle without resizing it, by moveCount / resizeCoef. At resizeCoef 2, the
        /// default 10 moves 5 image units, which show as 10 pixels. Corner and FULL_MOVING modes do
        /// nothing.
        /// </summary>
        private void MoveRectangleWithKeys(ref RectangleF rectangle, RectTransformType transformType, float moveCount = 10f)
        {
            float moveValue = moveCount / resizeCoef;

            switch (transformType)
            {
                case RectTransformType.TOP:
                    rectangle.Y -= moveValue;
                    break;
                case RectTransformType.BOTTOM:
                    rectangle.Y += moveValue;
                    break;
                case RectTransformType.LEFT:
                    rectangle.X -= moveValue;
                    break;
                case RectTransformType.RIGHT:
                    rectangle.X += moveValue;
                    break;
            }

        }

        /// <summary>
        /// Places each selected box at the pointer minus its offset in DeltasRectToMouse and copies
        /// the new coords into the stored box. It then refreshes SelectRect to the group's new
        /// bounds while keeping CounterCopyRects as it was.
        /// </summary>
        private void MoveSelectedRects(Point mouseLocation)
        {
            // The cast to int truncates, so boxes move in whole image units while dragged.
            Point transfomedMouseLocation = new Point((int)(mouseLocation.X / resizeCoef), (int)(mouseLocation.Y / resizeCoef));
            int id = 0;
            foreach (KeyValuePair<int, RectangleInfo> item in SelectRectTool.SelectedRects)
            {
                id = item.Key;                
                SelectRectTool.SelectedRects[id].rectCoords.X = transfomedMouseLocation.X - SelectRectTool.DeltasRectToMouse[id].X;
                SelectRectTool.SelectedRects[id].rectCoords.Y = transfomedMouseLocation.Y - SelectRectTool.DeltasRectToMouse[id].Y;
                ParentForm.framesMarkedObjects.getRectangle(id).rectCoords = SelectRectTool.SelectedRects[id].rectCoords;
            }
            RectangleF buffer = SelectRectTool.CounterCopyRects;
            SelectRectTool.GenerateCounterRect(resizeCoef);
            SelectRectTool.SelectRect = SelectRectTool.CounterCopyRects;
            SelectRectTool.CounterCopyRects = buffer;

        }

        /// <summary>
        /// Reports whether any rectangle among the current objects has more than 75% of its own
        /// area covered by another object's rectangle. Only rect1 is type-checked; rect2's coords
        /// come from getRectangle. A 100×100 box overlapped 90×90 gives 0.81 and returns true.
        /// </summary>
        public bool chectIntersect()
        {
            foreach (var rect1 in ParentForm.framesMarkedObjects.currObjects)
            {
                foreach (var rect2 in ParentForm.framesMarkedObjects.currObjects)
                {
                    if ((rect1.Key == rect2.Key) || (rect1.Value.GetObjectType() != MarkedObjectsMainControl.MarkupType.Rectangle))
                    {
                        continue;
                    }
                    RectangleInfo rect1Info = (RectangleInfo)rect1.Value;
                    // Intersect gives an empty rectangle for boxes that do not overlap, so their
                    // ratio is 0.
                    RectangleF NewRect1Rect2 = RectangleF.Intersect(rect1Info.rectCoords, ParentForm.framesMarkedObjects.getRectangle(rect2.Key).rectCoords);
                    float interSectPercent = NewRect1Rect2.Width * NewRect1Rect2.Height / (rect1Info.rectCoords.Width * rect1Info.rectCoords.Height);
                    if (interSectPercent > 0.75f)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Runs only while hide mode is off. Each box from getRectangles is compared with each box
        /// created in hide mode. A created box is marked when it covers more than 40% of the other
        /// box's area; against a 50×50 box, a 40×30 overlap gives 0.48. The marked boxes are
        /// deleted after the message is confirmed, and the created-id list is emptied either way.
        /// </summary>
        public void activateHideMode()
        {
            if (ParentForm.hideMarkupToolStripMenuItem.Checked)
            {
                return;
            }
            List<int> wrongApplyedLabbels = new List<int>();

            foreach (var rect1 in ParentForm.framesMarkedObjects.getRectangles())
            {
                foreach (var rect2id in lastCreateRectId)
                {
                    if (rect1.Key == rect2id)
                    {
                        continue;
                    }
                    RectangleInfo rect1Info = rect1.Value;
                    RectangleF NewRect1Rect2 = RectangleF.Intersect(rect1Info.rectCoords, ParentForm.framesMarkedObjects.getRectangle(rect2id).rectCoords);
                    float interSectPercent = NewRect1Rect2.Width * NewRect1Rect2.Height / (rect1Info.rectCoords.Width * rect1Info.rectCoords.Height);
                    if (interSectPercent > 0.4f)
                    {
                        if (!wrongApplyedLabbels.Contains(rect2id))
                        {
                            wrongApplyedLabbels.Add(rect2id);
                        }
                        
                    }
                }
            }
            if (wrongApplyedLabbels.Count != 0)
            {
                DialogResult dr = MessageBox.Show("Incorrect markup were found and deleted!", "warning", MessageBoxButtons.OK);
                if (dr == DialogResult.OK)
                {
                    foreach (var id1 in wrongApplyedLabbels)
                    {
                        ParentForm.framesMarkedObjects.deleteObject(id1);
                    }
                }
            }
            lastCreateRectId.Clear();
        }

        /// <summary>
        /// A name counts as new when no label from getAllLabels equals it exactly. The string
        /// comparison is ordinal and case-sensitive.
        /// </summary>
        private bool isNewName(string newName)
        {
            foreach (var key in ParentForm.framesMarkedObjects.getAllLabels())
            {
                if (key == newName)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Renames the hovered box's group, opening the dialog with its current label. The entered
        /// text is trimmed, and a label not yet in use needs confirmation in RenameDialog.
        /// </summary>
        private void renameGroupOfRectangles()
        {
            if (selectedRectangleId != -1)
            {
                SetMarkupObjectForm renameForm = new SetMarkupObjectForm(ParentForm.AllLabels, MarkedObjectsMainControl.MarkupType.None);
                renameForm.LabelText = ParentForm.framesMarkedObjects.getRectangle(selectedRectangleId).label;
                if (renameForm.ShowDialog() == DialogResult.OK)
                {
                    if (isNewName(renameForm.LabelText.Trim()))
                    {                        
                        RenameDialog(selectedRectangleId, renameForm.LabelText.Trim());
                    }
                    else
                    {
                        ParentForm.framesMarkedObjects.renameObjectsTimeGroup(selectedRectangleId, renameForm.LabelText.Trim());
                    }
                }
                MarkedObjectsControl.Invalidate();
                ParentForm.needHelpToExit = true;
            }
        }

        /// <summary>
        /// Gives the group of each selected box one trimmed label. The dialog starts empty, and a
        /// new label needs a single confirmation covering all of them.
        /// </summary>
        private void renameSelectedRectangles()
        {
            if (SelectRectTool.SelectedRects.Count != 0)
            {                
                SetMarkupObjectForm renameForm = new SetMarkupObjectForm(ParentForm.AllLabels, MarkedObjectsMainControl.MarkupType.None);
                renameForm.LabelText = "";
                if (renameForm.ShowDialog() == DialogResult.OK)
                {
                    if (isNewName(renameForm.LabelText.Trim()))
                    {
                        DialogResult dr = MessageBox.Show("This name is new. ", "Warning", MessageBoxButtons.YesNo);
                        if (dr == DialogResult.Yes)
                        {
                            foreach (var rect in SelectRectTool.SelectedRects)
                            {
                                ParentForm.framesMarkedObjects.renameObjectsTimeGroup(rect.Key, renameForm.LabelText.Trim());
                            }
                        }
                    }
                    else
                    {
                        foreach (var rect in SelectRectTool.SelectedRects)
                        {
                            ParentForm.framesMarkedObjects.renameObjectsTimeGroup(rect.Key, renameForm.LabelText.Trim());
                        }
                    }
                }
                MarkedObjectsControl.Invalidate();
                ParentForm.needHelpToExit = true;
            }
        }

        /// <summary>
        /// Asks to confirm a new label, then renames the group of id; No leaves it unchanged.
        /// </summary>
        public void RenameDialog(int id, string newName)
        {
            DialogResult dr = MessageBox.Show("This name is new. ", "Warning", MessageBoxButtons.YesNo);
            if (dr == DialogResult.Yes)
            {
                ParentForm.framesMarkedObjects.renameObjectsTimeGroup(id, newName.Trim());
            }
        }

        /// <summary>
        /// Renames id's group to a preset name, asking first if the name is new. It does nothing
        /// when no box is hovered.
        /// </summary>
        public void FastRename(int id, string newName)
        {
            if (selectedRectangleId != -1)
            {
                if (isNewName(newName))
                {
                    DialogResult dr = MessageBox.Show("This name is new. ", "Warning", MessageBoxButtons.YesNo);
                    if (dr == DialogResult.Yes)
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
        /// Removes the hovered box's group, takes its id off the hide-mode list, and clears the
        /// hover.
        /// </summary>
        private void deleteGroupOfRectangels()
        {
            if (selectedRectangleId != -1)
            {
                // Breaking right after Remove keeps the foreach valid, because enumerating a List
                // after it has changed throws.
                foreach (var id in lastCreateRectId)
                {
                    if (id == selectedRectangleId)
                    {
                        lastCreateRectId.Remove(id);
                        break;
                    }
                }
                ParentForm.framesMarkedObjects.deleteObjectsTimeGroup(selectedRectangleId, 0);
                MarkedObjectsControl.Invalidate();
            }
            selectedRectangleId = -1;
            MarkedObjectsControl.Cursor = System.Windows.Forms.Cursors.Default;
            ParentForm.needHelpToExit = true;
        }

        /// <summary>
        /// Removes the group of each selected box, then clears the selection and the band.
        /// </summary>
        private void deleteSelectedRectangels()
        {
            if (SelectRectTool.SelectedRects.Count != 0)
            {
                foreach (var st in SelectRectTool.SelectedRects)
                {
                    foreach (var id in lastCreateRectId)
                    {
                        if (id == st.Key)
                        {
                            // Same break-after-Remove pattern as in deleteGroupOfRectangels.
                            lastCreateRectId.Remove(id);
                            break;
                        }
                    }
                    ParentForm.framesMarkedObjects.deleteObjectsTimeGroup(st.Key, 0);
                }
                MarkedObjectsControl.Invalidate();
            }
            SelectRectTool.SelectedRects.Clear();
            SelectRectTool.SelectRect = new Rectangle();
            MarkedObjectsControl.Cursor = System.Windows.Forms.Cursors.Default;
            ParentForm.needHelpToExit = true;
        }

        /// <summary>
        /// Collects the boxes that have at least one corner inside the band, after converting the
        /// band from control pixels to whole image units. In hide mode only recently created boxes
        /// count, and in active-label mode only boxes with an active label. A box with one corner
        /// in the band is chosen even if the rest lies outside.
        /// </summary>
        public Dictionary<int, RectangleInfo> SelectedRectToListRectangles()
        {
            Dictionary<int, RectangleInfo> selectedRectangles = new Dictionary<int, RectangleInfo>();
            RectangleF currSelectRect = SelectRectTool.SelectRect;
            // Each value is truncated after scaling: at resizeCoef 2, a band at x 101 becomes x
            // 50.
            currSelectRect.X = (int)(currSelectRect.X / resizeCoef);
            currSelectRect.Y = (int)(currSelectRect.Y / resizeCoef);
            currSelectRect.Width = (int)(currSelectRect.Width / resizeCoef);
            currSelectRect.Height = (int)(currSelectRect.Height / resizeCoef);

            if (ParentForm.hideMarkupToolStripMenuItem.Checked == true)
            {
                // In hide mode with nothing created yet, nothing is selected.
                if (lastCreateRectId.Count == 0)
                {
                    return selectedRectangles;
                }

                foreach (int id in lastCreateRectId)
                {
                    RectangleInfo currRect = ParentForm.framesMarkedObjects.getRectangle(id);

                    if (currSelectRect.Contains(new PointF(currRect.rectCoords.Left, currRect.rectCoords.Top)) ||
                    currSelectRect.Contains(new PointF(currRect.rectCoords.Left, currRect.rectCoords.Bottom)) ||
                    currSelectRect.Contains(new PointF(currRect.rectCoords.Right, currRect.rectCoords.Top)) ||
                    currSelectRect.Contains(new PointF(currRect.rectCoords.Right, currRect.rectCoords.Bottom)))
                    {
                        if (ParentForm.showOnlyActiveLabelToolStripMenuItem.Checked == true)
                        {
                            if (ParentForm.ActiveLabels.Contains(currRect.label))
                            {
                                selectedRectangles.Add(id, currRect);
                            }
                        }
                        else
                        {
                            selectedRectangles.Add(id, currRect);
                        }
                    }
                }
                return selectedRectangles;
            }

            foreach (var rect in ParentForm.framesMarkedObjects.getRectangles())
            {
                if (currSelectRect.Contains(new PointF(rect.Value.rectCoords.Left, rect.Value.rectCoords.Top)) ||
                    currSelectRect.Contains(new PointF(rect.Value.rectCoords.Left, rect.Value.rectCoords.Bottom)) ||
                    currSelectRect.Contains(new PointF(rect.Value.rectCoords.Right, rect.Value.rectCoords.Top)) ||
                    currSelectRect.Contains(new PointF(rect.Value.rectCoords.Right, rect.Value.rectCoords.Bottom)))
                {
                    if (ParentForm.showOnlyActiveLabelToolStripMenuItem.Checked == true)
                    {
                        if (ParentForm.ActiveLabels.Contains(rect.Value.label))
                        {
                            selectedRectangles.Add(rect.Key, rect.Value);
                        }
                        else
                        {
                            continue;
                        }
                    }
                    else
                    {
                        selectedRectangles.Add(rect.Key, rect.Value);
                    }
                }
            }
            return selectedRectangles;
        }
    }
}

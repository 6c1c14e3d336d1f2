/*
 * Handles mouse input and painting for ten-point face markups across a sequence of frames. A left
 * click starts a new start label, and further clicks add its points until there are ten; the
 * points are then sorted into a fixed layout. Hovering hit-tests stored faces by point or by
 * border, and dragging moves either one point or the whole face. A right click opens menus that
 * edit stored faces or hand the start label to framesMarkedObjects for interpolation. Mouse
 * positions are divided by resizeCoef, which paint stores, and it stays 1 until the first paint.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using Newtonsoft.Json;
using Emgu.CV;
using Emgu.CV.Structure;
using Emgu.CV.CvEnum;

namespace MarkedMarkup
{
    public class MarkedFaceClass
    {
        /// <summary>
        /// Number of points per face. Hit tests and drags index slots 0 up to this value directly,
        /// so every coordinate array passed to them needs at least this many entries.
        /// </summary>
        private const int NUM_FACE_POINTS = 10;
        /// <summary>
        /// True while a stored face, not the start label, is being dragged, from left mouse-down
        /// until mouse-up.
        /// </summary>
        private bool isFaceMoving;
        /// <summary>
        /// True from the first to the tenth click of a new face. Mouse down/up and hover
        /// hit-testing are suspended during that time.
        /// </summary>
        private bool isFaceCreating;
        /// <summary>
        /// Stored in image coordinates, that is, the mouse position divided by resizeCoef.
        /// </summary>
        private PointF startMovingPoint;  //point where object was captured
        private int currentFrameNumber;
        
        public MainForm ParentForm { get; set; }
        public MarkedObjectsMainControl MarkedObjectsControl { get; set; }

        /// <summary>
        /// Set by paint. Every mouse position is divided by it, and the 10-pixel hit threshold
        /// becomes 10 / resizeCoef image units.
        /// </summary>
        private float resizeCoef = 1;  //resize coefficient

        /// <summary>
        /// -1 means no stored face is under the cursor. It is set by hovering in
        /// MarkedFace_MouseMove and by right-clicking.
        /// </summary>
        private int selectedFaceId = -1;   //id of selected rect
        /// <summary>
        /// -1 means the whole face is targeted, not a single point. It is updated on every hover
        /// move, so the next mouse-down drags whatever was under the cursor.
        /// </summary>
        private int selectedFacePoint = -1;   //index of selected point
        /// <summary>
        /// Working copy of the hovered face. Drags edit its faceCoords, and paint draws the
        /// selected face from it instead of from the stored list.
        /// </summary>
        private FaceInfo selectedFace = new FaceInfo();
        /// <summary>
        /// Snapshot of selectedFace's points taken at mouse-down. Drag offsets are always applied
        /// to this snapshot, never to points that have already moved.
        /// </summary>
        private PointF[] unchangedSelectedFace = new PointF[10];

        /// <summary>
        /// The face being created, or being carried across frames; rectId -1 means there is none.
        /// </summary>
        private LabelFace startLabel = new LabelFace();
        /// <summary>
        /// Coordinates of the last dragged face from before its drag, keyed by rectId; goToFrame
        /// resets rectId to -1.
        /// </summary>
        private LabelFace undoRectangle = new LabelFace();

        public MarkedFaceClass()
        {
            isFaceMoving = false;
            
            isFaceCreating = false;
            startLabel.rectId = -1;
            startLabel.isDisplayed = false;
        }

        public void init()
        {
        }


        public void MarkedFace_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                AddFacePoints(e);
            }

            if (e.Button == MouseButtons.Right)
            {
                ShowContextMenu(e);
            }
        }

        /// <summary>
        /// When no start label exists, the first click gets a new id and stores point 0, and each
        /// later click fills the next slot. On the tenth point the points are sorted, labelled Face
        /// and saved as start-frame coordinates, and creation ends. After that lastMarkPointIndex
        /// stays at 10, so clicks change nothing until the label is ended or deleted.
        /// </summary>
        private void AddFacePoints(MouseEventArgs e)
        {
            // A click that ends a drag must not also add a point.
            if (startLabel.isFaceMoving || isFaceMoving)
            {
                return;
            }

            if (!isFaceCreating && startLabel.rectId == -1)
            {
                startLabel.rectId = Id.getId();
                startLabel.isDisplayed = true;
                startLabel.Label = "";
                startLabel.startFrameNumber = currentFrameNumber;
                // Index of the next slot to fill; slot 0 is written just below.
                startLabel.lastMarkPointIndex = 1;

                startLabel.currFrameRectCoords[0] = new PointF(e.Location.X / resizeCoef, e.Location.Y / resizeCoef);

                isFaceCreating = true;
            }
            else
            {
                if (startLabel.lastMarkPointIndex < NUM_FACE_POINTS)
                {
                    startLabel.currFrameRectCoords[startLabel.lastMarkPointIndex] = new PointF(e.Location.X / resizeCoef,
                                                                            e.Location.Y / resizeCoef);
                    startLabel.lastMarkPointIndex += 1;

                    if (startLabel.lastMarkPointIndex == NUM_FACE_POINTS)
                    {
                        // Sorting has to happen before the copy below, so the start-frame
                        // coordinates hold the sorted order.
                        ArrangeFacePoints(ref startLabel.currFrameRectCoords);
                        startLabel.Label = "Face";
                        // Saving to startFrameRectCoords lets goToFrame restore this layout
                        // whenever the frame changes.
                        Array.Copy(startLabel.currFrameRectCoords, startLabel.startFrameRectCoords, startLabel.currFrameRectCoords.Length);
    
                        isFaceCreating = false; //поставить точку -> создание закончено
                    }
                }
            }
            MarkedObjectsControl.Invalidate();
        }

        private static int ComparePointFByX(PointF p1, PointF p2)
        {
            return p1.X.CompareTo(p2.X);
        }

        /// <summary>
        /// Sorts all ten points by Y, then orders slots 0–5 and slots 7–9 from left to right,
        /// leaving slot 6 as the seventh point by height. The six highest points therefore read
        /// left to right in slots 0–5, and the three lowest in slots 7–9.
        /// </summary>
        private void ArrangeFacePoints(ref PointF[] facePoints)
        {
            if (startLabel.lastMarkPointIndex > NUM_FACE_POINTS) { return; }

            IComparer myPointYComparer = new PointFCompareByY();
            Array.Sort(facePoints, myPointYComparer);

            IComparer myPointXComparer = new PointFCompareByX();
            // Array.Sort(array, index, length, comparer) sorts slots 0–5 here and slots 7–9 on the
            // next line.
            Array.Sort(facePoints, 0, 6, myPointXComparer);
            Array.Sort(facePoints, 7, 3, myPointXComparer);
        }


        /// <summary>
        /// Ignored while a face is being created. A stored face's drag simply stops here; a
        /// start-label drag is finished in LabelFace_MouseUp.
        /// </summary>
        public void MarkedFace_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || isFaceCreating)
            { return; }

            if (isFaceMoving) //если можем двигать прямоугольник
            {
                isFaceMoving = false;
            }
            else
            { 
                LabelFace_MouseUp(e);
            }

            MarkedObjectsControl.Invalidate();
        }

        private void LabelFace_MouseUp(MouseEventArgs e)
        {
            if (startLabel.isFaceMoving)
            {
                startLabel.isFaceMoving = false;

                // A move made on the start frame becomes the new start-frame coordinates. A move
                // on a later frame stays only in currFrameRectCoords, which goToFrame overwrites
                // from the start-frame copy.
                if (currentFrameNumber == startLabel.startFrameNumber)
                {
                    Array.Copy(startLabel.currFrameRectCoords, startLabel.startFrameRectCoords, startLabel.currFrameRectCoords.Length);
                }
            }
        }

        /// <summary>
        /// Begins a drag, and a hovered stored face takes priority over the start label. The mouse
        /// position and the face's current points are saved as the base that UpdateFacePoints
        /// offsets from.
        /// </summary>
        public void MarkedFace_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || isFaceCreating)
            { return; }

            if (selectedFaceId != -1)
            {
                // The undo snapshot is taken only on the first drag of a face. Repeated drags of
                // the same face therefore keep its earliest coordinates until the frame changes.
                if (undoRectangle.rectId != selectedFaceId)
                {
                    undoRectangle.rectId = selectedFaceId;
                    // A copy, so the snapshot keeps the coordinates from before the drag.
                    undoRectangle.currFrameRectCoords = (PointF[])ParentForm.framesMarkedObjects.getFace(selectedFaceId).faceCoords.Clone();
                }

                startMovingPoint = new PointF(e.Location.X / resizeCoef, e.Location.Y / resizeCoef);
                isFaceMoving = true;

                // The face is fetched again so the drag starts from its current stored points.
                selectedFace = ParentForm.framesMarkedObjects.getFace(selectedFaceId);
                Array.Copy(selectedFace.faceCoords, unchangedSelectedFace, selectedFace.faceCoords.Length);
            }
            else if (startLabel.isFaceSelected)
            {
                startLabel.startMovingPoint = new PointF(e.Location.X / resizeCoef, e.Location.Y / resizeCoef);
                startLabel.isFaceMoving = true;
                Array.Copy(startLabel.currFrameRectCoords, startLabel.currFrameStartMovingRectCoords, startLabel.currFrameRectCoords.Length);
            }
        }

        /// <summary>
        /// Hit-tests the click in image coordinates. A stored face under the cursor gets the full
        /// edit menu. Otherwise, if a point or the border of the displayed start label is hit, a
        /// smaller menu offers ending or deleting it, and ending is left out while the face is
        /// still being created.
        /// </summary>
        private void ShowContextMenu(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                Tuple<int, int> result = FindFaceByPoint(new PointF(e.Location.X / resizeCoef, e.Location.Y / resizeCoef));

                // A right click replaces the selection, so the menu handlers act on the face that
                // was clicked.
                selectedFaceId = result.Item1;
                if (selectedFaceId != -1 && !isFaceCreating)
                {
                    ContextMenu menu = new ContextMenu();
                    menu.MenuItems.AddRange(new MenuItem[]{
                    new MenuItem("Make Start Label", onMakeStartLabelItem_Click),
                    new MenuItem("-"),   
                    new MenuItem("Delete", onDeleteMenuItem_Click),
                    new MenuItem("Rename", onRenameMenuItem_Click),
                    new MenuItem("-"),
                    new MenuItem("Delete Appearance", onDeleteGroupMenuItem_Click),
                    new MenuItem("Rename Appearance", onRenameGroupMenuItem_Click)
                    });

                    // The menu is placed at the raw control coordinates, not the image
                    // coordinates.
                    menu.Show(MarkedObjectsControl, new Point(e.Location.X, e.Location.Y));
                }
                else if(startLabel.isDisplayed &
                    (((IsAllFaceSelected(new PointF(e.Location.X / resizeCoef, e.Location.Y / resizeCoef), startLabel.currFrameRectCoords, 10 / resizeCoef))) |
                    (IsFacePointSelected(new PointF(e.Location.X / resizeCoef, e.Location.Y / resizeCoef), startLabel.currFrameRectCoords, 10 / resizeCoef) != -1)))
                {
                    ContextMenu menu = new ContextMenu();
                    if (!isFaceCreating)
                    {
                        menu.MenuItems.Add(new MenuItem("Make End Label", onMakeEndLabelItem_Click));
                    }
                    menu.MenuItems.Add(new MenuItem("Delete Label", onDeleteLabelItem_Click));

                    menu.Show(MarkedObjectsControl, new Point(e.Location.X, e.Location.Y));
                }
            }
            MarkedObjectsControl.Invalidate();
        }

        //переименовывает серию прямоугольников
        private void onRenameGroupMenuItem_Click(object sender, EventArgs e)
        {
            renameGroupOfRectangles();
        }

        //функция переименования серии прямоугольников
        private void renameGroupOfRectangles()
        {
            // The dialog opens with the face's current label, and renameObjectsTimeGroup applies
            // the new name only after OK.
            if (selectedFaceId != -1)
            {
                SetMarkupObjectForm form = new SetMarkupObjectForm(this.ParentForm.AllLabels, MarkedObjectsMainControl.MarkupType.None);
                form.LabelText = this.ParentForm.framesMarkedObjects.getFace(selectedFaceId).label;
                if (form.ShowDialog() == DialogResult.OK)
                {
                    //обновление в list
                    this.ParentForm.framesMarkedObjects.renameObjectsTimeGroup(selectedFaceId, form.LabelText);
                }
                MarkedObjectsControl.Invalidate();
            }
        }

        //удаляет серию прямоугольников
        private void onDeleteGroupMenuItem_Click(object sender, EventArgs e)
        {
            deleteGroupOfRectangels();
        }

        //функция удаления серии прямоугольников
        private void deleteGroupOfRectangels()
        {
            if (selectedFaceId != -1)
            {
                this.ParentForm.framesMarkedObjects.deleteObjectsTimeGroup(selectedFaceId, 0);
                MarkedObjectsControl.Invalidate();
            }
            // The selection and cursor are reset so that no handler keeps acting on the deleted
            // id.
            selectedFaceId = -1;
            MarkedObjectsControl.Cursor = Cursors.Default;
        }


        //создать стартовый прямоугольник
        private void onMakeStartLabelItem_Click(object sender, EventArgs e)
        {
            // Turns the right-clicked face into the start label on this frame; it relies on
            // selectedFace having been loaded for that id while hovering. Setting
            // lastMarkPointIndex to 10 marks the label as complete, so left clicks add no points
            // to it.
            startLabel.startFrameNumber = currentFrameNumber;
            startLabel.rectId = selectedFaceId;
            startLabel.isDisplayed = true;
            startLabel.lastMarkPointIndex = NUM_FACE_POINTS;
            Array.Copy(selectedFace.faceCoords, startLabel.currFrameStartMovingRectCoords, selectedFace.faceCoords.Length);
            Array.Copy(selectedFace.faceCoords, startLabel.currFrameRectCoords, selectedFace.faceCoords.Length);
            Array.Copy(selectedFace.faceCoords, startLabel.startFrameRectCoords, selectedFace.faceCoords.Length);
            startLabel.Label = selectedFace.label;
            startLabel.isFaceMoving = false;
            startLabel.isFaceSelected = false;

            // Passes the face id and the current frame to deleteObjectsTimeGroup; the start label
            // now carries the face's points and label.
            ParentForm.framesMarkedObjects.deleteObjectsTimeGroup(selectedFaceId, currentFrameNumber);
            MarkedObjectsControl.Invalidate();
        }

        //создать последний прямоугольник
        private void onMakeEndLabelItem_Click(object sender, EventArgs e)
        {
            // Hands the start label and the current frame to interpolationFaces, then clears the
            // label so the next left click starts a new face.
            ParentForm.framesMarkedObjects.interpolationFaces(startLabel, currentFrameNumber);

            startLabel.rectId = -1;
            startLabel.isDisplayed = false;
            startLabel.isFaceMoving = false;
            startLabel.isFaceSelected = false;

            MarkedObjectsControl.Invalidate();
        }

        //переименовывает прямоугольник
        private void onRenameMenuItem_Click(object sender, EventArgs e)
        {
            if (selectedFaceId != -1)
            {
                SetMarkupObjectForm form = new SetMarkupObjectForm(this.ParentForm.AllLabels, MarkedObjectsMainControl.MarkupType.None);
                form.LabelText = this.ParentForm.framesMarkedObjects.getFace(selectedFaceId).label;
                if (form.ShowDialog() == DialogResult.OK)
                {
                    //обновление в list
                    this.ParentForm.framesMarkedObjects.renameObject(selectedFaceId, form.LabelText);
                }
                MarkedObjectsControl.Invalidate();
            }
        }

        //удаляет прямоугольник из list
        private void onDeleteMenuItem_Click(object sender, EventArgs e)
        {
            if (selectedFaceId != -1)
            {
                this.ParentForm.framesMarkedObjects.deleteObject(selectedFaceId);
                MarkedObjectsControl.Invalidate();
            }
            selectedFaceId = -1;
            MarkedObjectsControl.Cursor = Cursors.Default;
        }

        private void onUndoMovemenMenuItem_Click(object sender, EventArgs e)
        {
            if (selectedFaceId == undoRectangle.rectId)
            {
                Array.Copy(undoRectangle.currFrameRectCoords, selectedFace.faceCoords, undoRectangle.currFrameRectCoords.Length);
                undoRectangle.rectId = -1;
                MarkedObjectsControl.Invalidate();
            }
        }

        //удаляет Label
        private void onDeleteLabelItem_Click(object sender, EventArgs e)
        {
            // Also clears isFaceCreating and the point counter, so this can cancel a face part-way
            // through creation.
            startLabel.rectId = -1;
            startLabel.isFaceMoving = false;
            startLabel.isFaceSelected = false;
            startLabel.isDisplayed = false;
            startLabel.lastMarkPointIndex = 0;
            isFaceCreating = false;
            MarkedObjectsControl.Invalidate();
        }

        /// <summary>
        /// Stores resizeCoef for the mouse handlers, then draws the stored faces with the start
        /// label on top. A face whose id matches the displayed start label is skipped, so it is not
        /// drawn twice.
        /// </summary>
        public void paint(Graphics g, float resizeCoef = 1)
        {
            this.resizeCoef = resizeCoef;

            if (ParentForm != null)
            {
                foreach (KeyValuePair<int, FaceInfo> fr in ParentForm.framesMarkedObjects.getFaces())
                {
                    int i = fr.Key;
                    if (i == startLabel.rectId & startLabel.isDisplayed) { continue; }

                    if (i == selectedFaceId)
                    {
                        Pen p = new Pen(Color.OrangeRed, 4);
                        Pen p1 = new Pen(Color.Yellow, 2);
                        // The hovered face is drawn from selectedFace, so an in-progress drag is
                        // what appears on screen.
                        selectedFace.DrawSelected(g, p1, p, selectedFacePoint, resizeCoef);
                        selectedFace.DrawLabel(selectedFace.label, g, resizeCoef);
                    }
                    else
                    {
                        Pen p2 = new Pen(Color.Yellow, 2);
                        fr.Value.Draw(g, p2, resizeCoef);
                        fr.Value.DrawLabel(fr.Value.label, g, resizeCoef);
                    }
                }
            }

            // The start label is painted after the stored faces, in red, with heavier pens while
            // it is hovered.
            if (startLabel.isDisplayed)
            {
                Pen p3;
                if (startLabel.isFaceSelected)
                {
                    Pen p4 = new Pen(Color.DarkRed, 4);
                    Pen p5 = new Pen(Color.Red, 2);
                    startLabel.DrawSelected(g, p5, p4, startLabel.selectedFacePoint, resizeCoef);
                }
                else
                {
                    p3 = new Pen(Color.Red, 2);
                    startLabel.Draw(g, p3, resizeCoef);
                }
            }
        }

        /// <summary>
        /// A stored-face drag uses up the move. Otherwise, when nothing is being dragged or
        /// created, hover hit-testing updates the selected point on every move, and reloads
        /// selectedFace and the size label only when the hovered id changes. The start label then
        /// gets its own hover or drag handling.
        /// </summary>
        public void MarkedFace_MouseMove(object sender, MouseEventArgs e)
        {
            if (isFaceMoving)
            {
                // Offsets are measured from unchangedSelectedFace, which was captured at
                // mouse-down.
                UpdateFacePoints(ref selectedFace.faceCoords, unchangedSelectedFace, startMovingPoint, selectedFacePoint, e.Location);
            }
            else
            {
                if (!startLabel.isFaceMoving && !isFaceCreating)
                {
                    Tuple<int, int> result = FindFaceByPoint(new PointF(e.Location.X / resizeCoef, e.Location.Y / resizeCoef));

                    int id = result.Item1;
                    selectedFacePoint = result.Item2;

                    if (id != selectedFaceId)
                    {
                        selectedFaceId = id;
                        if (selectedFaceId != -1)
                        {
                          
                            selectedFace = ParentForm.framesMarkedObjects.getFace(selectedFaceId);
                            ParentForm.UpdateFaceRectangleSizeLabel(true, FaceInfo.MakeFace(selectedFace.faceCoords));
                        }
                        else
                        {
                            ParentForm.UpdateFaceRectangleSizeLabel(false, new RectangleF());
                        }
                    }
                }

                if (startLabel.isDisplayed && !isFaceCreating)
                {
                    LabelFace_MouseMove(e);
                }
            }
            MarkedObjectsControl.Invalidate();
        }

        /// <summary>
        /// While the start label is dragged, its points follow the mouse from the mouse-down
        /// snapshot. Otherwise it counts as selected when the cursor is near one of its points or
        /// its border, and the size label and repaint run only when that state changes.
        /// </summary>
        private void LabelFace_MouseMove(MouseEventArgs e)
        {
            if (startLabel.isFaceMoving)
            {
                UpdateFacePoints(ref startLabel.currFrameRectCoords, startLabel.currFrameStartMovingRectCoords, startLabel.startMovingPoint, startLabel.selectedFacePoint, e.Location);
            }
            else
            {
                startLabel.selectedFacePoint = IsFacePointSelected(new PointF(e.Location.X / resizeCoef, e.Location.Y / resizeCoef), startLabel.currFrameRectCoords, 10 / resizeCoef);
                bool isSelected = startLabel.selectedFacePoint != -1;
                isSelected |= IsAllFaceSelected(new PointF(e.Location.X / resizeCoef, e.Location.Y / resizeCoef), startLabel.currFrameRectCoords, 10 / resizeCoef);


                if (startLabel.isFaceSelected != isSelected)
                {
                    startLabel.isFaceSelected = isSelected;
                    ParentForm.UpdateFaceRectangleSizeLabel(isSelected, FaceInfo.MakeFace(startLabel.currFrameRectCoords));
                    MarkedObjectsControl.Invalidate();
                }

                // The cursor is reset only when neither the start label nor a stored face is
                // hovered.
                if (!isSelected && selectedFaceId == -1)
                {
                    MarkedObjectsControl.Cursor = Cursors.Default;
                }
            }
        }


        /// <summary>
        /// Returns (face id, point index) for the first hit face in enumeration order. A point
        /// within the threshold gives its index, a border hit gives -1 as the index, and no hit
        /// gives (-1, -1). Each face's points are tested before its border. The 10-pixel screen
        /// threshold becomes 10 / resizeCoef, for example 5 image units at resizeCoef 2.
        /// </summary>
        private Tuple<int, int> FindFaceByPoint(PointF mouse_position)
        {
            if (ParentForm.framesMarkedObjects.getFaces().Count == 0)
            {
                return new Tuple<int, int>(-1, -1);
            }

            foreach (KeyValuePair<int, FaceInfo> fr in ParentForm.framesMarkedObjects.getFaces())
            {
                int pointIndex = IsFacePointSelected(mouse_position, fr.Value.faceCoords, 10 / resizeCoef);
                if (pointIndex != -1)
                {
                    return new Tuple<int, int>(fr.Key, pointIndex);
                }

                if (IsAllFaceSelected(mouse_position, fr.Value.faceCoords, 10/resizeCoef))
                {
                    return new Tuple<int, int>(fr.Key, -1);
                }
            }

            MarkedObjectsControl.Cursor = Cursors.Default;
            return new Tuple<int, int>(-1, -1);
        }

        /// <summary>
        /// Finds the nearest point inside a square of half-side distance_to_pointer. Distance is
        /// the larger of the X and Y gaps, truncated to int, and ties keep the lower index.
        /// Example: with the mouse at (100,100), point 3 at (104,97) gives 4 and point 5 at
        /// (102,101) gives 2, so 5 is returned. Returns -1 when no point is in range.
        /// </summary>
        private int IsFacePointSelected(PointF mouse_position, PointF[] faceCoords, float distance_to_pointer)
        {
            int min_dist = 1000;
            int closestPointIndex = -1;
         

            for (int i = 0; i < NUM_FACE_POINTS; i++)
            {
                if (Math.Abs(faceCoords[i].X - mouse_position.X) <= distance_to_pointer &&
                    Math.Abs(faceCoords[i].Y - mouse_position.Y) <= distance_to_pointer)
                {
                    int dist = (int)Math.Max(Math.Abs(faceCoords[i].X - mouse_position.X), Math.Abs(faceCoords[i].Y - mouse_position.Y));
                    if (dist < min_dist)
                    {
                        min_dist = dist;
                        closestPointIndex = i;
                    }
                }
            }
            return closestPointIndex;
        }


        /// <summary>
        /// True when the mouse is within the threshold of any of the four edges of the rectangle
        /// FaceInfo.MakeFace builds, with each edge extended by the threshold at both ends. The
        /// interior is not a hit. Example: for rectangle (50,50,100,80) and threshold 10, (55,90)
        /// hits the left edge and (100,90) misses.
        /// </summary>
        private bool IsAllFaceSelected(PointF mouse_position, PointF[] faceCoords, float distance_to_pointer)
        {
            RectangleF face = FaceInfo.MakeFace(faceCoords);

            if ((Math.Abs(face.X - mouse_position.X) < distance_to_pointer &&   //левая граница
                mouse_position.Y > face.Y - distance_to_pointer &&
                mouse_position.Y < face.Y + face.Height + distance_to_pointer) |

                ((Math.Abs(face.X + face.Width - mouse_position.X) < distance_to_pointer && //правая граница
                mouse_position.Y > face.Y - distance_to_pointer &&
                mouse_position.Y < face.Y + face.Height + distance_to_pointer) |

                (Math.Abs(face.Y - mouse_position.Y) < distance_to_pointer &&   //верхняя граница
                mouse_position.X > face.X - distance_to_pointer &&
                mouse_position.X < face.X + face.Width + distance_to_pointer) |

                (Math.Abs(face.Y + face.Height - mouse_position.Y) < distance_to_pointer &&  //нижняя граница
                mouse_position.X > face.X - distance_to_pointer &&
                mouse_position.X < face.X + face.Width + distance_to_pointer)))
            {
                return true;
            }
            else 
                return false;
        }


        /// <summary>
        /// Sets each moved point to its snapshot position plus the mouse offset since mouse-down,
        /// so error never builds up across moves. Example: snapshot (40,60), start (100,100), mouse
        /// (220,210) and resizeCoef 2 give offset (10,5) and point (50,65). Index -1 moves all ten
        /// points; any other index moves only that point.
        /// </summary>
        private void UpdateFacePoints(ref PointF[] facePoints, PointF[] unchangedFacePoints, PointF startMovingPoint, int movingPointIndex, Point mousePosition)
        {
            PointF mousePositionResized = new PointF(mousePosition.X / resizeCoef, mousePosition.Y / resizeCoef);

            if (movingPointIndex != -1)
            {
                facePoints[movingPointIndex].X = unchangedFacePoints[movingPointIndex].X + mousePositionResized.X - startMovingPoint.X;
                facePoints[movingPointIndex].Y = unchangedFacePoints[movingPointIndex].Y + mousePositionResized.Y - startMovingPoint.Y;
            }
            if (movingPointIndex == -1)  //если юзер выбрал rectangle
            {
                for (int point = 0; point < NUM_FACE_POINTS; point++)
                {
                    facePoints[point].X = unchangedFacePoints[point].X + mousePositionResized.X - startMovingPoint.X;
                    facePoints[point].Y = unchangedFacePoints[point].Y + mousePositionResized.Y - startMovingPoint.Y;
                }
            }
            MarkedObjectsControl.Invalidate();
        }

        /// <summary>
        /// Runs on a frame change. The start label is shown only on or after its start frame, and
        /// its current points and drag-base points are reset from the start-frame copy. The undo
        /// snapshot is dropped and the size label cleared.
        /// </summary>
        public void goToFrame(int currFrameNumber)
        {
            currentFrameNumber = currFrameNumber;
            startLabel.isDisplayed = false;
            if (startLabel.rectId != -1 && currentFrameNumber >= startLabel.startFrameNumber)
            {
                startLabel.isDisplayed = true;
            }

            Array.Copy(startLabel.startFrameRectCoords, startLabel.currFrameStartMovingRectCoords, startLabel.startFrameRectCoords.Length);
            Array.Copy(startLabel.startFrameRectCoords, startLabel.currFrameRectCoords, startLabel.startFrameRectCoords.Length);
            undoRectangle.rectId = -1;

            ParentForm.UpdateFaceRectangleSizeLabel(false, new RectangleF());
        }

        /// <summary>
        /// Non-generic comparers for Array.Sort on PointF arrays. Each comparison unboxes both
        /// points and orders them by X here, or by Y in the class below.
        /// </summary>
        public class PointFCompareByX : IComparer
        {
            int IComparer.Compare(Object p1, Object p2)
            {
                return ((PointF)p1).X.CompareTo(((PointF)p2).X);
            }
        }

        public class PointFCompareByY : IComparer
        {
            int IComparer.Compare(Object p1, Object p2)
            {
                return ((PointF)p1).Y.CompareTo(((PointF)p2).Y);
            }
        }
    }

}

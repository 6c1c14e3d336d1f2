/*
 * Turns a user-drawn rectangle plus optional brushed hints into labelled polygons on the active
 * frame, using OpenCV GrabCut through Emgu CV. The mouse handlers drive a small state machine.
 * MouseDown sets the rectangle origin, MouseMove resizes it and clamps it to the image, and
 * MouseUp marks it ready and allocates a hint bitmap the size of the rectangle. After that,
 * Shift-drags paint white (foreground) or gray (background) strokes into that bitmap. GrabCut()
 * reads the rectangle and the hint bitmap, runs the segmentation and passes the binary mask to the
 * form's segmentation detector, which yields polygons that are added to the frame's marked
 * objects.
 */
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace MarkedMarkup
{
    /// <summary>
    /// Interactive foreground extraction: a rectangle is dragged first, then with Shift held the
    /// user brushes hints into a mask the size of that rectangle, and GrabCut turns the result into
    /// polygons for the active frame.
    /// </summary>
    public class GrabCutMode
    {
        /// <summary>
        /// Chooses what the next Shift-drag paints and is set by a Shift+mouse-down. In Eraise, the
        /// starting value, no painting branch matches, so nothing is drawn until a Shift-click
        /// picks a mode.
        /// </summary>
        private enum GrabCutBrushModes
        {
            Foregound,
            Background,
            Eraise
        }
        /// <summary>
        /// Size given to the brush preview and fill circles, in the same coordinates as
        /// mouse_location; ClearState restores it to 5.
        /// </summary>
        public float GrabCut_BrushSize = 5;
        public float BrushSizeDelta = 0.4f;


        /// <summary>
        /// Passed unchanged to postDetectorData when mask contours become polygons.
        /// </summary>
        public float aproxCoef = 0.005f; // коэффициент аппроксимация полигонов
        /// <summary>
        /// Hint bitmap exactly the size of GrabCut_Rectangle, addressed relative to its top-left
        /// corner; unpainted pixels stay transparent black and read as gray 0.
        /// </summary>
        private Bitmap GrabCut_FgAndBgMask = null;
        private Graphics GrabCut_FgAndBgMask_G = null;
        /// <summary>
        /// Separates the drag phase (false) from the hint-painting phase (true); MouseUp sets it,
        /// and a plain left press or ClearState clears it.
        /// </summary>
        private bool GrabCut_isRectangleReady = false;
        private GrabCutBrushModes GrabCut_BrushMode = GrabCutBrushModes.Eraise;

        /// <summary>
        /// The origin is set on mouse-down and the size on mouse-move; an origin of Point.Empty is
        /// treated everywhere as no rectangle started.
        /// </summary>
        private Rectangle GrabCut_Rectangle;

        public MarkedPolygonClass markedPolygonClass;
        public MainForm ParentForm;


        public void GrabCut()
        {
            try
            {
                if (GrabCut_isRectangleReady)
                {
                    // OpenCV needs 1x65 double arrays for its colour models (13 values for each of
                    // 5 components); reusing both in the second call carries the model learned
                    // from the rectangle into the refinement.
                    var bgdModel = new Matrix<double>(1, 65);
                    var fgdModel = new Matrix<double>(1, 65);

                    bgdModel.SetZero();
                    fgdModel.SetZero();


                    var image = new Image<Bgr, byte>(new Bitmap(ParentForm.getActiveFramePath()));
                    Image<Gray, Byte> imageMask = new Image<Gray, Byte>(image.Size);


                    var rectangle = GrabCut_Rectangle;


                    // One iteration seeded from the rectangle alone leaves imageMask at 0 outside
                    // the rectangle and at the probable values 2 or 3 inside it, giving a baseline
                    // that the brushed hints then override.
                    CvInvoke.GrabCut(image, imageMask, rectangle, bgdModel, fgdModel, 1, GrabcutInitType.InitWithRect);

                    // Converting the hint bitmap to gray maps white strokes to 255, Brushes.Gray
                    // strokes to 128 and untouched pixels to 0; j and i are offset by the
                    // rectangle origin to address the full-image mask.
                    Image<Gray, byte> resultMask = new Image<Gray, byte>(GrabCut_FgAndBgMask);
                    for (int i = 0; i < resultMask.Cols; i++)
                    {
                        for (int j = 0; j < resultMask.Rows; j++)
                        {
                            // Values above 200 become definite foreground (1), and values strictly
                            // between 50 and 200 become definite background (0). Values of 50 or
                            // less, and exactly 200, keep the first pass's label, so unpainted
                            // areas stay probable.
                            if (resultMask[j, i].Intensity > new Gray(200).Intensity) // 200 - оптимальный порог
                            {
                                imageMask[rectangle.Y + j, rectangle.X + i] = new Gray(1);
                            }
                            else if (resultMask[j, i].Intensity < new Gray(200).Intensity && resultMask[j, i].Intensity > new Gray(50).Intensity) // 50 - оптимальный порог
                            {
                                imageMask[rectangle.Y + j, rectangle.X + i] = new Gray(0);
                            }
                        }
                    }

                    // Five iterations seeded with the edited mask; definite labels stay fixed
                    // while probable ones are re-estimated.
                    CvInvoke.GrabCut(image, imageMask, rectangle, bgdModel, fgdModel, 5, GrabcutInitType.InitWithMask);

                    for (int i = 0; i < resultMask.Cols; i++)
                    {
                        for (int j = 0; j < resultMask.Rows; j++)
                        {
                            // Collapses the four GrabCut labels to binary: 1 and 3 become 255,
                            // while 0 and 2 become 0. Pixels outside the rectangle are already 0
                            // from the first pass, so the whole mask ends up either 0 or 255.
                            if (imageMask[rectangle.Y + j, rectangle.X + i].Intensity == new Gray(1).Intensity || imageMask[rectangle.Y + j, rectangle.X + i].Intensity == new Gray(3).Intensity)
                            {
                                imageMask[rectangle.Y + j, rectangle.X + i] = new Gray(255);
                            }
                            else if (imageMask[rectangle.Y + j, rectangle.X + i].Intensity == new Gray(0).Intensity || imageMask[rectangle.Y + j, rectangle.X + i].Intensity == new Gray(2).Intensity)
                            {
                                imageMask[rectangle.Y + j, rectangle.X + i] = new Gray(0);
                            }
                        }
                    }

                    // The single-entry dictionary ties white to the last used polygon label, so
                    // every returned polygon carries that label.
                    var polygons = ParentForm.SegmentationDetector.postDetectorData(imageMask, new Dictionary<string, Color>() { { markedPolygonClass.LastLabelPolygon, Color.White } }, aproxCoef);
                    foreach (var (label, polygon) in polygons)
                    {
                        // Outlines with fewer than three points enclose no area and are dropped.
                        if (polygon.Length >= 3)
                        {
                            // GrabCut may run off the UI thread, so adding objects and redrawing
                            // go through the form's Invoke.
                            ParentForm.Invoke(new Action(() =>
                            {
                                // The draw index is computed per label and prepared before the
                                // PolygonInfo is built with it.
                                int index = markedPolygonClass.calcNewDrawIndex(label);
                                markedPolygonClass.preparePolygonDrawIndexForAddNew(index);
                                ParentForm.framesMarkedObjects.addObject(new PolygonInfo(polygon.ToList().ToList(), label, index));                             

                            }));
                        }
                    }
                    // The refresh runs once, after all polygons have been queued.
                    ParentForm.Invoke(new Action(() =>
                    {
                        ParentForm.Update();
                    }));

                }
            }
            catch(Exception e)
            {
                // Failures, such as an unreadable frame file, are only written to the console; no
                // polygons are added and the rectangle state is left as it was.
                Console.WriteLine("Grabcut Exceptiom " + e.Message);
            }

        }

        public void paint_GrabCutMode(Graphics g, float resizeCoef = 1)
        {
            // Yellow outlines the rectangle while it is still being dragged; green shows it is
            // ready, and the hint bitmap is then drawn over it at its origin.
            if (GrabCut_Rectangle.Location != Point.Empty && GrabCut_Rectangle.Size != Size.Empty && !GrabCut_isRectangleReady)
            {
                Pen pen = new Pen(Color.Yellow, 2);
                g.DrawRectangle(pen, GrabCut_Rectangle);
            }
            else if (GrabCut_Rectangle.Location != Point.Empty && GrabCut_Rectangle.Size != Size.Empty && GrabCut_isRectangleReady)
            {
                Pen pen = new Pen(Color.Green, 2);
                g.DrawRectangle(pen, GrabCut_Rectangle);

                // рисуем изображение выделенной области
                if (GrabCut_FgAndBgMask != null)
                    g.DrawImage(GrabCut_FgAndBgMask, new Point(GrabCut_Rectangle.X, GrabCut_Rectangle.Y));


                // With Shift held, the brush cursor is a black circle offset by one pixel under a
                // white one, so it stays visible on both light and dark areas.
                if (Control.ModifierKeys == Keys.Shift)
                {

                    Pen penWhite = new Pen(Color.White, 4);
                    Pen panIn = new Pen(Color.Black, 4);

                    g.DrawCircle(panIn, markedPolygonClass.resizeMouseLocation.X + 1, markedPolygonClass.resizeMouseLocation.Y + 1, GrabCut_BrushSize);
                    g.DrawCircle(penWhite, markedPolygonClass.resizeMouseLocation.X, markedPolygonClass.resizeMouseLocation.Y, GrabCut_BrushSize);

                }
            }
        }
        public void GrabCutMode_MouseClick(object sender, MouseEventArgs e, Point mouse_location)
        {

        }
        /// <summary>
        /// While dragging, the size follows the cursor; dragging up or left gives a negative size,
        /// which MouseUp will not accept as finished.
        /// </summary>
        public void GrabCutMode_MouseMove(object sender, MouseEventArgs e, Point mouse_location)
        {
            if (GrabCut_Rectangle.Location != Point.Empty && !GrabCut_isRectangleReady)
            {
                // добавляем возможность перетаскивать область выделения
                GrabCut_Rectangle.Size = new Size(mouse_location.X - GrabCut_Rectangle.X, mouse_location.Y - GrabCut_Rectangle.Y);

                var currentImageSize = ParentForm.markedObjectsMainControl.currImage.Size;

                // Если мы залезаем за рамки фотки то делаем полифилл к краю
                if (GrabCut_Rectangle.X + GrabCut_Rectangle.Width > currentImageSize.Width)
                {
                    // Edges past the image are pulled in to one pixel inside it. For example, with
                    // X 100, width 950 and an image 1000 wide, the right edge is 1050 and delta is
                    // 50, so the width becomes 899 and the right edge 999.
                    int rightX = GrabCut_Rectangle.X + GrabCut_Rectangle.Width;
                    int deltaX = rightX - currentImageSize.Width;
                    GrabCut_Rectangle.Width -= deltaX + 1;
                }
                if (GrabCut_Rectangle.Y + GrabCut_Rectangle.Height > currentImageSize.Height)
                {
                    int rightY = GrabCut_Rectangle.Y + GrabCut_Rectangle.Height;
                    int deltaY = rightY - currentImageSize.Height;
                    GrabCut_Rectangle.Height -= deltaY + 1;

                }
            }
            // Painting needs Shift held and a brush mode whose button matches the pressed one;
            // points are shifted by the rectangle origin into hint-bitmap coordinates.
            if (GrabCut_isRectangleReady && Control.ModifierKeys == Keys.Shift)
            {
                if (GrabCut_BrushMode == GrabCutBrushModes.Background && e.Button == MouseButtons.Right)
                {
                    GrabCut_FgAndBgMask_G.FillCircle(Brushes.Gray, new Point(mouse_location.X - GrabCut_Rectangle.X, mouse_location.Y - GrabCut_Rectangle.Y), GrabCut_BrushSize);
                }
                else if (GrabCut_BrushMode == GrabCutBrushModes.Foregound && e.Button == MouseButtons.Left)
                {
                    GrabCut_FgAndBgMask_G.FillCircle(Brushes.White, new Point(mouse_location.X - GrabCut_Rectangle.X, mouse_location.Y - GrabCut_Rectangle.Y), GrabCut_BrushSize);
                }
            }
        }
        public void GrabCutMode_MouseDown(object sender, MouseEventArgs e, Point mouseLocation)
        {
            // Before the rectangle is ready, a left press only sets its origin; the size comes
            // from MouseMove.
            if (!GrabCut_isRectangleReady)
            {
                if (e.Button == MouseButtons.Left)
                {
                    GrabCut_Rectangle.Location = mouseLocation;
                }
            }
            else
            {
                // A Shift press with the right or left button picks the background or foreground
                // brush for the following drag.
                if (Control.ModifierKeys == Keys.Shift)
                {
                    if (e.Button == MouseButtons.Right)
                    {
                        GrabCut_BrushMode = GrabCutBrushModes.Background;
                    }
                    else if (e.Button == MouseButtons.Left)
                    {
                        GrabCut_BrushMode = GrabCutBrushModes.Foregound;

                    }
                }
                else
                {
                    // A plain left press drops the ready rectangle and starts a new drag; the old
                    // hint bitmap stays until MouseUp replaces it.
                    if (e.Button == MouseButtons.Left)
                    {
                        Cursor.Current = Cursors.Cross;
                        GrabCut_Rectangle.Location = mouseLocation;
                        GrabCut_Rectangle.Size = Size.Empty;
                        GrabCut_isRectangleReady = false;
                    }
                }
               
            }
        }       

        public void GrabCutMode_MouseUp(object sender, MouseEventArgs e, Point mouseLocation)
        {
            // A drag counts as finished only with a positive width and height; the hint bitmap and
            // its Graphics are then created anew, discarding earlier strokes.
            if (GrabCut_Rectangle.Location != Point.Empty && GrabCut_Rectangle.Size != Size.Empty && !GrabCut_isRectangleReady)
            {
                if (GrabCut_Rectangle.Width > 0 && GrabCut_Rectangle.Height > 0)
                {
                    GrabCut_isRectangleReady = true;
                    Cursor.Current = Cursors.Default;
                    GrabCut_FgAndBgMask = new Bitmap(GrabCut_Rectangle.Width, GrabCut_Rectangle.Height);
                    GrabCut_FgAndBgMask_G = Graphics.FromImage(GrabCut_FgAndBgMask);

                }
            }

            if (GrabCut_isRectangleReady && Control.ModifierKeys == Keys.Shift)
            {
                if (GrabCut_BrushMode == GrabCutBrushModes.Background && e.Button == MouseButtons.Left)
                {
                    // Flush pushes any pending drawing on the hint Graphics into the bitmap.
                    GrabCut_FgAndBgMask_G.Flush();
                    GrabCut_FgAndBgMask_G.Save();
                }

            };
        }
        public void GrabCutMode_KeyDown(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// Returns to the no-rectangle state and drops the hint bitmap; the brush mode and
        /// aproxCoef are not reset, so the last brush choice carries over.
        /// </summary>
        public void ClearState()
        {
            GrabCut_BrushSize = 5;
            BrushSizeDelta = 0.4f;
            GrabCut_FgAndBgMask = null;
            GrabCut_FgAndBgMask_G = null;
            GrabCut_Rectangle = new Rectangle();
            GrabCut_isRectangleReady = false;
        }
    }
}

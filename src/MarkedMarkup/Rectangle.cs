/*
 * Defines the markup shapes (axis-aligned rectangles, ten-point faces, and ovals given by a chord
 * and a width) plus static selection state for rectangles. Each shape extends ObjectInfo, whose
 * contract is shared by all three: ToString(id) writes one text line, Load reads that line back
 * from its tokens, GetBoundingRectangle gives an axis-aligned box, and Clone copies the object.
 * Shapes keep unscaled coordinates, and the drawing methods multiply by resizeCoef only while
 * painting. SelectRectTool holds static dictionaries keyed by object id. SavePositions records
 * mouse offsets for a drag, and CopySelectedRects snapshots the selection together with its
 * enclosing box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Emgu.CV;
using Emgu.CV.Structure;
using Emgu.CV.CvEnum;
using Emgu.CV.Util;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Globalization;
using System.Drawing.Imaging;

namespace MarkedMarkup
{
    /// <summary>
    /// Static, process-wide state for selecting, dragging and copying RectangleInfo objects. Every
    /// dictionary is keyed by object id, so after SavePositions or CopySelectedRects runs, the keys
    /// of DeltasRectToMouse and CopyRects line up with SelectedRects.
    /// </summary>
    static class SelectRectTool
    {
        public static bool isMoving = false; 
        public static bool IsSelectToolsOn = false;
        /// <summary>
        /// For each selected id, the offset from the mouse to the rectangle's top-left when the
        /// drag started. SavePositions rebuilds it from scratch.
        /// </summary>
        public static Dictionary<int, PointF> DeltasRectToMouse = new Dictionary<int, PointF>();
        public static Dictionary<int, RectangleInfo> SelectedRects = new Dictionary<int, RectangleInfo>();
        /// <summary>
        /// Snapshot of SelectedRects made by CopySelectedRects. It holds the same RectangleInfo
        /// objects, not copies of them.
        /// </summary>
        public static Dictionary<int, RectangleInfo> CopyRects = new Dictionary<int, RectangleInfo>();
        public static Point MouseStart;
        public static RectangleF SelectRect;
        /// <summary>
        /// Box enclosing the copied rectangles, already multiplied by resizeCoef, set by
        /// GenerateCounterRect.
        /// </summary>
        public static RectangleF CounterCopyRects;

        /// <summary>
        /// Stores mouse minus top-left for each selected rectangle. With the mouse at (120, 80) and
        /// a rectangle at (100, 50) the delta is (20, 30); subtracting it from a later mouse
        /// position gives the top-left that keeps the same grip. MouseLocation must be in the same
        /// unscaled units as rectCoords, since no resizeCoef is applied here.
        /// </summary>
        public static void SavePositions(PointF MouseLocation)
        {
            // Clearing first drops the offsets of rectangles that left the selection since the
            // last drag.
            DeltasRectToMouse.Clear();
            foreach (KeyValuePair<int, RectangleInfo> X in SelectedRects)
            {
                DeltasRectToMouse.Add(X.Key, new PointF(MouseLocation.X - X.Value.rectCoords.X, MouseLocation.Y - X.Value.rectCoords.Y));
            }
        }
        /// <summary>
        /// Replaces output's contents with input's entries. The values are object references, so
        /// both dictionaries then point at the same RectangleInfo instances. Passing one dictionary
        /// as both arguments empties it, because Clear runs before the loop reads input.
        /// </summary>
        public static void CopyDictionary(Dictionary<int, RectangleInfo> input, ref Dictionary<int, RectangleInfo> output)
        {
            output.Clear();
            foreach (int X in input.Keys)
            {
                output.Add(X, input[X]);
            }

        }
        /// <summary>
        /// An empty selection does nothing, leaving the previous CopyRects and CounterCopyRects in
        /// place. Otherwise the snapshot and its enclosing box are refreshed together.
        /// </summary>
        public static void CopySelectedRects(float resizeCoef)
        {
            
            if (SelectedRects.Count != 0)
            {
                CopyDictionary(SelectedRects, ref CopyRects);
                GenerateCounterRect(resizeCoef);
            }


        }
        /// <summary>
        /// Takes the union box of the selected rectangles and scales it. For (10, 20, 30, 40) and
        /// (50, 5, 10, 10), MinX 10, MinY 5, MaxX 60 and MaxY 60 give (10, 5, 50, 55), which
        /// resizeCoef 2 turns into (20, 10, 100, 110). It reads SelectedRects, which equals
        /// CopyRects when called from CopySelectedRects.
        /// </summary>
        public static void GenerateCounterRect(float resizeCoef)
        {
            float MinX = float.MaxValue;
            float MinY = float.MaxValue;
            // The far edges start at zero, so the box's right and bottom never come out below
            // zero. With no rectangles the minimums stay at float.MaxValue.
            float MaxX = 0;
            float MaxY = 0;
            foreach (KeyValuePair<int, RectangleInfo> X in SelectedRects)
            {
                if (MinX > X.Value.rectCoords.Left)
                    MinX = X.Value.rectCoords.Left;
                if (MinY > X.Value.rectCoords.Top)
                    MinY = X.Value.rectCoords.Top;
                if (MaxX < X.Value.rectCoords.Right)
                    MaxX = X.Value.rectCoords.Right;
                if (MaxY < X.Value.rectCoords.Bottom)
                    MaxY = X.Value.rectCoords.Bottom;
            }
            CounterCopyRects = new RectangleF(MinX*resizeCoef, MinY*resizeCoef, (MaxX - MinX)*resizeCoef, (MaxY - MinY)*resizeCoef);
        }
    }


    /// <summary>
    /// Common contract for every markup shape: a free-text label plus the serialisation, type tags,
    /// bounds and cloning that each subclass supplies.
    /// </summary>
    public abstract class ObjectInfo
    {
        public string label { set; get; }
        /// <summary>
        /// Makes the label one space-free token for the text line, so " my box " becomes "my_box".
        /// Each Load reads the label from one fixed token index. Trim throws on a null label, so
        /// label must be set before serialising.
        /// </summary>
        public string getPreparedLabel
        {
            get
            {
                return label.Trim(' ').Replace(' ', '_');
            }
        }

        /// <summary>
        /// Writes the object as one line that the same class's Load can read back. The id goes into
        /// the line but is not stored on the object.
        /// </summary>
        public abstract string ToString(int id);
        /// <summary>
        /// Rebuilds the object from the tokens of one line and returns false when the tokens don't
        /// form that class's line.
        /// </summary>
        public abstract bool Load(string[] substrings);
        public abstract string GetObjectTypeStr();
        public abstract MarkedObjectsMainControl.MarkupType GetObjectType();
        public abstract RectangleF GetBoundingRectangle();
        public abstract Object Clone();

        protected ObjectInfo()
        {
        }
    }

    /// <summary>
    /// An axis-aligned rectangle in unscaled coordinates.
    /// </summary>
    public class RectangleInfo : ObjectInfo
    {
        public RectangleF rectCoords;

        /// <summary>
        /// Produces, for example, "Rect_id: 3 Rect_coordinates: [10; 20; 30.5; 40] Rect_label:
        /// box", with invariant-culture numbers.
        /// </summary>
        public override string ToString(int id)
        {
            // Negative X or Y is clamped in the stored field itself, so writing a line changes the
            // object. Width is kept, so X -5 with width 20 becomes X 0 with width 20, moving the
            // right edge from 15 to 20.
            if (rectCoords.X < 0) rectCoords.X = 0;
            if (rectCoords.Y < 0) rectCoords.Y = 0;
            return "Rect_id: " + id.ToString() + " Rect_coordinates: [" + rectCoords.X.ToString("G", CultureInfo.InvariantCulture) + "; " + rectCoords.Y.ToString("G", CultureInfo.InvariantCulture) + "; " + rectCoords.Width.ToString("G", CultureInfo.InvariantCulture) + "; " + rectCoords.Height.ToString("G", CultureInfo.InvariantCulture) + "] Rect_label: " + getPreparedLabel;
        }

        /// <summary>
        /// Needs exactly 17 tokens. If the ToString line is split at every space, colon, semicolon
        /// and bracket with empty pieces kept, X, Y, width, height and the label land at indices 6,
        /// 8, 10, 12 and 16. rectCoords and label change only when all four numbers parse.
        /// </summary>
        public override bool Load(string[] substrings)
        {
            if (substrings[0] != "Rect_id" || substrings.Length != 17) return false;

            float x = 0;
            float y = 0;
            float width = 0;
            float height = 0;

            // A comma in any coordinate sends all four numbers through the current culture's
            // parser, which reads decimal commas where that culture uses them. Otherwise the
            // invariant culture that ToString writes is used.
            if (substrings[6].Contains(',') || substrings[8].Contains(',') || substrings[10].Contains(',') || substrings[12].Contains(','))
            {
                bool parseSuccess = Single.TryParse(substrings[6], out x);
                parseSuccess = parseSuccess && Single.TryParse(substrings[8], out y);
                parseSuccess = parseSuccess && Single.TryParse(substrings[10], out width);
                parseSuccess = parseSuccess && Single.TryParse(substrings[12], out height);

                if (!parseSuccess)
                    return false;
            }
            else
            {
                bool parseSuccess = Single.TryParse(substrings[6], NumberStyles.Any, CultureInfo.InvariantCulture, out x);
                parseSuccess = parseSuccess && Single.TryParse(substrings[8], NumberStyles.Any, CultureInfo.InvariantCulture, out y);
                parseSuccess = parseSuccess && Single.TryParse(substrings[10], NumberStyles.Any, CultureInfo.InvariantCulture, out width);
                parseSuccess = parseSuccess && Single.TryParse(substrings[12], NumberStyles.Any, CultureInfo.InvariantCulture, out height);

                if (!parseSuccess)
                    return false;
            }
            

            rectCoords = new RectangleF(x, y, width, height);
            label = substrings[16];

            return true;
        }

        public override string GetObjectTypeStr()
        {
            return "Rectangle";
        }

        public override RectangleF GetBoundingRectangle()
        {
            return rectCoords;
        }

        public override MarkedObjectsMainControl.MarkupType GetObjectType()
        {
            return MarkedObjectsMainControl.MarkupType.Rectangle;
        }

        /// <summary>
        /// Scales all four values by resizeCoef, then rounds to whole pixels. The outline and the
        /// fill use that same rounded rectangle.
        /// </summary>
        public void Draw(Graphics g, Pen pen, Brush fill, float resizeCoef = 1)
        {
            RectangleF resizedRect = new RectangleF(rectCoords.X * resizeCoef, rectCoords.Y * resizeCoef,
                       rectCoords.Width * resizeCoef, rectCoords.Height * resizeCoef);
            g.DrawRectangle(pen, Rectangle.Round(resizedRect));
            g.FillRectangle(fill, Rectangle.Round(resizedRect));
        }

        /// <summary>
        /// Places a text box 2 pixels left of and 23 pixels above the scaled top-left, 10 pixels
        /// wide per character plus 15, and 26 high, on the control background colour. Label "car"
        /// at (100, 50) with resizeCoef 1 gets (98, 27, 45, 26). The label parameter is drawn, not
        /// the label property.
        /// </summary>
        public void DrawLabel(string label, Graphics g, Pen pen, float resizeCoef = 1)
        {
            TextRenderer.DrawText(g, label, new Font("Thaoma", 10), new Rectangle((int)(rectCoords.X * resizeCoef) - 2, (int)(rectCoords.Y * resizeCoef) - 23, label.Length * 10 + 15, 26), Color.Black, SystemColors.Control, TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
        }

        /// <summary>
        /// A memberwise copy. rectCoords is a struct, so the clone's coordinates can change without
        /// touching the original's.
        /// </summary>
        public override Object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// Ten landmark points in unscaled coordinates. ToArTrainerString names points 0 to 5 as eye
    /// anchors, point 6 as the nose and points 7 to 9 as mouth anchors.
    /// </summary>
    public class FaceInfo : ObjectInfo
    {
        public PointF[] faceCoords = new PointF[10];

        /// <summary>
        /// Writes the ten points as "x y" pairs separated by semicolons inside brackets, each
        /// number in the invariant culture, followed by the prepared label.
        /// </summary>
        public override string ToString(int id)
        {
            return "Face_id: " + id.ToString() + " Face_coordinates: [" + 
                faceCoords[0].X.ToString("G", CultureInfo.InvariantCulture)+ " "+ faceCoords[0].Y.ToString("G", CultureInfo.InvariantCulture) + "; " +
                faceCoords[1].X.ToString("G", CultureInfo.InvariantCulture)+ " "+ faceCoords[1].Y.ToString("G", CultureInfo.InvariantCulture) + "; " +
                faceCoords[2].X.ToString("G", CultureInfo.InvariantCulture) + " " + faceCoords[2].Y.ToString("G", CultureInfo.InvariantCulture) + "; " +
                faceCoords[3].X.ToString("G", CultureInfo.InvariantCulture) + " " +faceCoords[3].Y.ToString("G", CultureInfo.InvariantCulture) + "; " +
                faceCoords[4].X.ToString("G", CultureInfo.InvariantCulture) + " " + faceCoords[4].Y.ToString("G", CultureInfo.InvariantCulture) + "; " +
                faceCoords[5].X.ToString("G", CultureInfo.InvariantCulture)+ " "+ faceCoords[5].Y.ToString("G", CultureInfo.InvariantCulture) + "; " +
                faceCoords[6].X.ToString("G", CultureInfo.InvariantCulture) + " " + faceCoords[6].Y.ToString("G", CultureInfo.InvariantCulture) + "; " +
                faceCoords[7].X.ToString("G", CultureInfo.InvariantCulture) + " " + faceCoords[7].Y.ToString("G", CultureInfo.InvariantCulture) + "; " +
                faceCoords[8].X.ToString("G", CultureInfo.InvariantCulture) + " " + faceCoords[8].Y.ToString("G", CultureInfo.InvariantCulture) + "; " +
                faceCoords[9].X.ToString("G", CultureInfo.InvariantCulture) + " " + faceCoords[9].Y.ToString("G", CultureInfo.InvariantCulture) + "]" +
                " Face_label: " +getPreparedLabel;
        }



        /// <summary>
        /// Emits ten newline-terminated lines, one per point, each tagged with fileName. Anchor
        /// numbers follow a different order from the array: point 2 is written as anchor 1 and
        /// point 1 as anchor 2, and points 5, 3 and 4 become anchors 3, 4 and 5. Points 0 and 6 to
        /// 9 keep their index.
        /// </summary>
        public string ToArTrainerString(string fileName)
        {
        return "ppm: " + fileName +" x: " + faceCoords[0].X.ToString("G", CultureInfo.InvariantCulture) + " y: " + faceCoords[0].Y.ToString("G", CultureInfo.InvariantCulture) + "  anchorTypeInt: 0  anchorType: Right_outer_eye\n" +
               "ppm: " + fileName +" x: " + faceCoords[2].X.ToString("G", CultureInfo.InvariantCulture) + " y: " + faceCoords[2].Y.ToString("G", CultureInfo.InvariantCulture) + "  anchorTypeInt: 1  anchorType: Right_inner_eye\n" +
               "ppm: " + fileName +" x: " + faceCoords[1].X.ToString("G", CultureInfo.InvariantCulture) + " y: " + faceCoords[1].Y.ToString("G", CultureInfo.InvariantCulture) + "  anchorTypeInt: 2  anchorType: Right_eye_center\n" +
               "ppm: " + fileName +" x: " + faceCoords[5].X.ToString("G", CultureInfo.InvariantCulture) + " y: " + faceCoords[5].Y.ToString("G", CultureInfo.InvariantCulture) + "  anchorTypeInt: 3  anchorType: Left_outer_eye\n" +
               "ppm: " + fileName +" x: " + faceCoords[3].X.ToString("G", CultureInfo.InvariantCulture) + " y: " + faceCoords[3].Y.ToString("G", CultureInfo.InvariantCulture) + "  anchorTypeInt: 4  anchorType: Left_inner_eye\n" +
               "ppm: " + fileName +" x: " + faceCoords[4].X.ToString("G", CultureInfo.InvariantCulture) + " y: " + faceCoords[4].Y.ToString("G", CultureInfo.InvariantCulture) + "  anchorTypeInt: 5  anchorType: Left_eye_center\n" +
               "ppm: " + fileName +" x: " + faceCoords[6].X.ToString("G", CultureInfo.InvariantCulture) + " y: " + faceCoords[6].Y.ToString("G", CultureInfo.InvariantCulture) + "  anchorTypeInt: 6  anchorType: Nose_peak\n" +
               "ppm: " + fileName +" x: " + faceCoords[7].X.ToString("G", CultureInfo.InvariantCulture) + " y: " + faceCoords[7].Y.ToString("G", CultureInfo.InvariantCulture) + "  anchorTypeInt: 7  anchorType: Mouth_right\n" +
               "ppm: " + fileName +" x: " + faceCoords[8].X.ToString("G", CultureInfo.InvariantCulture) + " y: " + faceCoords[8].Y.ToString("G", CultureInfo.InvariantCulture) + "  anchorTypeInt: 8  anchorType: Mouth_center\n" +
               "ppm: " + fileName +" x: " + faceCoords[9].X.ToString("G", CultureInfo.InvariantCulture) + " y: " + faceCoords[9].Y.ToString("G", CultureInfo.InvariantCulture) + "  anchorTypeInt: 9  anchorType: Mouth_left\n";
        }




        /// <summary>
        /// Needs exactly 39 tokens. Under the same split as RectangleInfo.Load, point i's X and Y
        /// sit at 6 + 3i and 7 + 3i (point 9 at 33 and 34), and the label at 38. Points are written
        /// into faceCoords as they parse, so a failure midway leaves the points read so far
        /// overwritten and the label unchanged.
        /// </summary>
        public override bool Load(string[] substrings)
        {
            if (substrings[0] != "Face_id" || substrings.Length != 39)
                return false;

            bool parseSuccess = true;

            // Only the first two points' numbers are checked for a comma. When one has it, all
            // twenty numbers go through the current culture's parser.
            if (substrings[6].Contains(',')|| substrings[7].Contains(',')|| substrings[9].Contains(',') || substrings[10].Contains(','))
            {
                for (int i = 0; i < 10; i++)
                {
                    float u = 0;
                    // Once a parse fails, && skips the remaining parses, and the loop returns at
                    // the check below.
                    parseSuccess = parseSuccess && Single.TryParse(substrings[6 + 3 * i], out u);
                    faceCoords[i].X = u;
                    parseSuccess = parseSuccess && Single.TryParse(substrings[6 + 3 * i + 1], out u);
                    faceCoords[i].Y = u;

                    if (!parseSuccess)
                        return false;
                }
            }
            else
            {
                for (int i = 0; i < 10; i++)
                {
                    float u = 0;
                    parseSuccess = parseSuccess && Single.TryParse(substrings[6 + 3 * i], NumberStyles.Any, CultureInfo.InvariantCulture, out u);
                    faceCoords[i].X = u;
                    parseSuccess = parseSuccess && Single.TryParse(substrings[6 + 3 * i + 1], NumberStyles.Any, CultureInfo.InvariantCulture, out u);
                    faceCoords[i].Y = u;

                    if (!parseSuccess)
                        return false;
                }
            }

            label = substrings[38];
            return parseSuccess;
        }

        public override string GetObjectTypeStr()
        {
            return "Face";
        }

        /// <summary>
        /// The face box from MakeFace at scale 1, so it is in the same unscaled coordinates as
        /// faceCoords.
        /// </summary>
        public override RectangleF GetBoundingRectangle()
        {
            return MakeFace(faceCoords);
        }

        public override MarkedObjectsMainControl.MarkupType GetObjectType()
        {
            return MarkedObjectsMainControl.MarkupType.Face;
        }

        /// <summary>
        /// Marks each point with a 6-by-6 pixel cross centred on its scaled position and draws its
        /// index 29 pixels above. It then outlines the MakeFace box at the same scale.
        /// </summary>
        public void Draw(Graphics g, Pen pen, float resizeCoef = 1)
        {
            for(int i = 0; i<10; i ++)
            {
                var ps = faceCoords[i];
                g.DrawLine(pen, new PointF(ps.X * resizeCoef - 3, ps.Y * resizeCoef - 3), new PointF(ps.X * resizeCoef + 3, ps.Y * resizeCoef + 3));
                g.DrawLine(pen, new PointF(ps.X * resizeCoef - 3, ps.Y * resizeCoef + 3), new PointF(ps.X * resizeCoef + 3, ps.Y * resizeCoef - 3));
                TextRenderer.DrawText(g, i.ToString(), new Font("Thaoma", 10), new Rectangle((int)(ps.X * resizeCoef), (int)(ps.Y * resizeCoef) - 29, 20, 20), Color.Black, SystemColors.Control, TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
            }
            




            RectangleF resizedRect = MakeFace(faceCoords, resizeCoef);

            g.DrawRectangle(pen, Rectangle.Round(resizedRect));
        }
        /// <summary>
        /// Builds the face box from y1, the mean Y of points 0 to 5; y2, the mean Y of points 7 to
        /// 9; and the mean X of points 0 to 5, which is the box's centre despite the name
        /// FaceWidth. Point 6 is not used. With h = y2 − y1, the box spans from 0.4·h + 0.5 above
        /// y1 to 0.3·h + 0.5 below y2, and its width is FullHeight / 1.2. With y1 100, y2 150 and
        /// mean X 200 at scale 1: h 50, UpperHeight 20.5, LowerHeight 15.5, FullHeight 86.5 and
        /// half-width 36.04, giving about (163.96, 79.5, 72.08, 86).
        /// </summary>
        public static RectangleF MakeFace(PointF[] facePoints, float resizeCoef = 1)
        {
            float WidthHeightRelation = 1.2f;

            float y1 = (facePoints[0].Y + facePoints[1].Y + facePoints[3].Y + facePoints[2].Y + facePoints[4].Y + facePoints[5].Y) / 6;
            float y2 = (facePoints[7].Y + facePoints[8].Y + facePoints[9].Y)/3;
            float FaceHeight = y2 - y1;
            float UpperHeight = 0.4f*FaceHeight + 0.5f;
            float LowerHeight = 0.3f*FaceHeight + 0.5f;
            float FullHeight = FaceHeight + UpperHeight + LowerHeight + 0.5f;
            float FaceWidth = (facePoints[0].X + facePoints[1].X + facePoints[3].X + facePoints[2].X + facePoints[4].X + facePoints[5].X) / 6;
            float width = FullHeight / (2*WidthHeightRelation);
            RectangleF resizedRect = new RectangleF();
            // resizeCoef scales the edges, and Width and Height are taken as the scaled far edge
            // minus the scaled near edge. When the mouth points average above the eye points, h is
            // negative and so are Width and Height.
            resizedRect.X = (FaceWidth - width) * resizeCoef;
            resizedRect.Width = (FaceWidth + width) * resizeCoef - resizedRect.X;
            resizedRect.Y = (y1 - UpperHeight) * resizeCoef;
            resizedRect.Height = (y2 + LowerHeight) * resizeCoef - resizedRect.Y;
            return resizedRect;
        }
        /// <summary>
        /// Like Draw, but the point whose index equals pointSelectedIndex gets penActive. A value
        /// of -1 highlights the box instead of a point, and any other value outside 0 to 9 draws
        /// everything with penInactive.
        /// </summary>
        public void DrawSelected(Graphics g, Pen penInactive, Pen penActive, int pointSelectedIndex, float resizeCoef = 1)
        {
            for (int i = 0; i < 10; i++)
            {
                var ps = faceCoords[i];

                Pen p = penInactive;
                if (i == pointSelectedIndex)
                {
                    p = penActive;
                }

                g.DrawLine(p, new PointF(ps.X * resizeCoef - 3, ps.Y * resizeCoef - 3), new PointF(ps.X * resizeCoef + 3, ps.Y * resizeCoef + 3));
                g.DrawLine(p, new PointF(ps.X * resizeCoef - 3, ps.Y * resizeCoef + 3), new PointF(ps.X * resizeCoef + 3, ps.Y * resizeCoef - 3));
                TextRenderer.DrawText(g, i.ToString(), new Font("Thaoma", 10), new Rectangle((int)(ps.X * resizeCoef), (int)(ps.Y * resizeCoef) - 29, 20, 20), Color.Black, SystemColors.Control, TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
            }







            Pen pen = penInactive;
            if (pointSelectedIndex == -1)
            {
                pen = penActive;
            }

            RectangleF resizedRect = MakeFace(faceCoords, resizeCoef);

            g.DrawRectangle(pen, Rectangle.Round(resizedRect));
        }

        public void DrawLabel(string label, Graphics g, float resizeCoef = 1)
        {
        }

        /// <summary>
        /// Memberwise copy: the clone shares the faceCoords array with the original, so changing a
        /// point through either object changes both.
        /// </summary>
        public override Object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// An ellipse stored as a chord between two points plus a width. The drawing code centres it on
    /// the chord's midpoint, sizes it chord length by Width, and rotates it by Oval.calculateAngle
    /// of the chord ends, treated as degrees.
    /// </summary>
    public class OvalInfo : ObjectInfo
    {
        public Oval ovalChord;
        /// <summary>
        /// Writes the five parameters space-separated in brackets (first X and Y, second X and Y,
        /// then Width) in the invariant culture, for example "Oval_Id: 2 Oval_Parameters: [0 0 0 10
        /// 4] Oval_Label: mark".
        /// </summary>
        public override string ToString(int id)
        {
            return "Oval_Id: " + id.ToString(CultureInfo.InvariantCulture)+
                " Oval_Parameters: ["+ ovalChord.First.X.ToString(CultureInfo.InvariantCulture) + " " + ovalChord.First.Y.ToString(CultureInfo.InvariantCulture) + " " + 
                        ovalChord.Second.X.ToString(CultureInfo.InvariantCulture) +" " + ovalChord.Second.Y.ToString(CultureInfo.InvariantCulture) +" " +  
                        ovalChord.Width.ToString(CultureInfo.InvariantCulture)+"]" + 

                        " Oval_Label: " + getPreparedLabel;
        }
        /// <summary>
        /// Under the same split as the other Load methods, tokens 6 to 10 hold the five numbers and
        /// token 14 the label. The token count is not checked. The label is assigned before the
        /// parse result is tested, so a failed load still replaces it, while ovalChord changes only
        /// on success.
        /// </summary>
        public override bool Load(string[] substrings)
        {
            if (substrings[0] != "Oval_Id") return false;
            float x1 = 0, y1 = 0, x2 = 0, y2 = 0, width = 0;
            bool parseSuccess;
            // Read in the invariant culture that ToString writes.
            parseSuccess = Single.TryParse(substrings[6], NumberStyles.Float, CultureInfo.InvariantCulture, out x1);
            parseSuccess = parseSuccess && Single.TryParse(substrings[7], NumberStyles.Float, CultureInfo.InvariantCulture, out y1);
            parseSuccess = parseSuccess && Single.TryParse(substrings[8], NumberStyles.Float, CultureInfo.InvariantCulture, out x2);
            parseSuccess = parseSuccess && Single.TryParse(substrings[9], NumberStyles.Float, CultureInfo.InvariantCulture, out y2);
            parseSuccess = parseSuccess && Single.TryParse(substrings[10], NumberStyles.Float, CultureInfo.InvariantCulture, out width);
            label = substrings[14];
            if (!parseSuccess) return false;
            ovalChord.First = new PointF(x1, y1);
            ovalChord.Second = new PointF(x2, y2);
            ovalChord.Width = width;
            return true;
        }

        public override string GetObjectTypeStr()
        {
            return "Oval";
        }
        public override MarkedObjectsMainControl.MarkupType GetObjectType()
        {
            return MarkedObjectsMainControl.MarkupType.Oval;
        }

        /// <summary>
        /// The box that bounds the ellipse as DrawOval draws it: centred at the chord's midpoint,
        /// the chord's length along the chord and Width across it.
        /// </summary>
        public override RectangleF GetBoundingRectangle()
        {
            // The box is in unscaled coordinates; resizeCoef is not applied here.
            float a = ovalChord.First.X - ovalChord.Second.X;
            float b = ovalChord.First.Y - ovalChord.Second.Y;
            float focal = (float)Math.Sqrt(a * a + b * b);
            // calculateAngle is treated as degrees here and converted to radians, matching the
            // degrees RotateTransform takes in the drawing methods.
            double angle = Oval.calculateAngle(ovalChord.First, ovalChord.Second) * Math.PI / 180;
            // These are the half-extents of an ellipse with half-axes Width/2 and focal/2 rotated
            // by angle. Along X the Width half-axis contributes through cos and the chord
            // half-axis through sin, and the reverse holds along Y. At angle 0, a chord from (0,
            // 0) to (0, 10) with Width 4 gives half-extents 2 and 5 and the box (-2, 0, 4, 10).
            float halfWidth = (float)Math.Sqrt(Math.Pow(ovalChord.Width / 2 * Math.Cos(angle), 2) + Math.Pow(focal / 2 * Math.Sin(angle), 2));
            float halfHeight = (float)Math.Sqrt(Math.Pow(ovalChord.Width / 2 * Math.Sin(angle), 2) + Math.Pow(focal / 2 * Math.Cos(angle), 2));
            float centerX = (ovalChord.First.X + ovalChord.Second.X) / 2, centerY = (ovalChord.First.Y + ovalChord.Second.Y) / 2;
            return new RectangleF(centerX - halfWidth, centerY - halfHeight, halfWidth * 2, halfHeight * 2);
        }

        public override Object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Static counterpart of Draw for an Oval that need not belong to an OvalInfo. It draws a
        /// 3-by-3 centre marker and the chord, then the ellipse in a frame moved to the scaled
        /// centre and rotated by the chord's angle.
        /// </summary>
        public static void DrawOval(Graphics g, Pen pen, Brush fill, Oval oval, float resizeCoef = 1)
        {
            float a = oval.First.X - oval.Second.X;
            float b = oval.First.Y - oval.Second.Y;
            float focal = (float)Math.Sqrt(a * a + b * b);
            // The oval centre is the chord's midpoint.
            float centerX = (oval.First.X + oval.Second.X) / 2, centerY = (oval.First.Y + oval.Second.Y) / 2;
            centerX *= resizeCoef; centerY *= resizeCoef;
            Rectangle center = new Rectangle((int)centerX - 1, (int)centerY - 1, 3, 3);
            g.DrawRectangle(pen, center);
            PointF P1 = new PointF(oval.First.X * resizeCoef, oval.First.Y * resizeCoef), P2 = new PointF(oval.Second.X * resizeCoef, oval.Second.Y * resizeCoef);
            g.DrawLine(pen, P1, P2);
            // In the rotated frame the ellipse is centred on the origin, Width wide along its X
            // axis and the chord length tall along its Y axis, both scaled.
            RectangleF arect = new RectangleF(-(oval.Width / 2) * resizeCoef, -(focal / 2) * resizeCoef, oval.Width * resizeCoef, focal * resizeCoef);
            g.TranslateTransform(centerX, centerY);
            float angle = Oval.calculateAngle(oval.First, oval.Second);
            g.RotateTransform(angle);
            g.DrawEllipse(pen, arect);
            g.FillEllipse(fill, arect);
            // The rotation and translation are undone in reverse order, so the Graphics transform
            // returns to what the caller had, up to float rounding. Skipping this would shift
            // everything drawn afterwards.
            g.RotateTransform(-angle);
            g.TranslateTransform(-(centerX), -(centerY));
        }
        /// <summary>
        /// Rotates a point about centerPoint with the standard 2-D rotation and truncates the
        /// result to int: (2, 1) about (1, 1) by 90 degrees gives (1, 2). Truncation toward zero
        /// means a result like 0.9999 becomes 0, not 1.
        /// </summary>
        private static Point RotatePoint(PointF pointToRotate, PointF centerPoint, double angleInDegrees)
        {
            double angleInRadians = angleInDegrees * (Math.PI / 180);
            double cosTheta = Math.Cos(angleInRadians);
            double sinTheta = Math.Sin(angleInRadians);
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
        /// Uses the same geometry and drawing order as DrawOval, applied to this object's
        /// ovalChord. GetBoundingRectangle assumes this geometry, so a change here needs the same
        /// change there.
        /// </summary>
        public void Draw(Graphics g, Pen pen, Brush fill, float resizeCoef = 1)
        {
            float a = ovalChord.First.X - ovalChord.Second.X;
            float b = ovalChord.First.Y - ovalChord.Second.Y;
            float focal = (float)Math.Sqrt(a * a + b * b);
            float centerX = (ovalChord.First.X + ovalChord.Second.X) / 2, centerY = (ovalChord.First.Y + ovalChord.Second.Y) / 2;
            centerX *= resizeCoef; centerY *= resizeCoef;
            Rectangle center = new Rectangle((int)centerX - 1, (int)centerY - 1, 3, 3);
            g.DrawRectangle(pen, center);
            PointF P1 = new PointF(ovalChord.First.X * resizeCoef, ovalChord.First.Y * resizeCoef), P2 = new PointF(ovalChord.Second.X * resizeCoef, ovalChord.Second.Y * resizeCoef);
            g.DrawLine(pen, P1, P2);
            RectangleF arect = new RectangleF(-(ovalChord.Width / 2) * resizeCoef, -(focal / 2) * resizeCoef, ovalChord.Width * resizeCoef, focal * resizeCoef);
            float angle = Oval.calculateAngle(ovalChord.First, ovalChord.Second);
            g.TranslateTransform(centerX, centerY);
            g.RotateTransform(angle);
            g.DrawEllipse(pen, arect);
            g.FillEllipse(fill, arect);
            g.RotateTransform(-angle);
            g.TranslateTransform(-(centerX), -(centerY));
        }

        /// <summary>
        /// Draws the label with its box's top-left 29 pixels above the truncated, scaled chord
        /// midpoint, sized like RectangleInfo's label box. Label "ab" at centre (40, 60) gets (40,
        /// 31, 35, 26).
        /// </summary>
        public void DrawLabel(string label, Graphics g, float resizeCoef = 1)
        {
            float centerX = (ovalChord.First.X + ovalChord.Second.X) / 2, centerY = (ovalChord.First.Y + ovalChord.Second.Y) / 2;
            centerX *= resizeCoef; centerY *= resizeCoef;
            Rectangle center = new Rectangle((int)centerX, (int)centerY, 3, 3);
            TextRenderer.DrawText(g, label, new Font("Thaoma", 10), new Rectangle(center.X, center.Y - 29, label.Length * 10 + 15, 26), Color.Black, SystemColors.Control, TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
        }
    }

}

/*
 * Holds one face markup of up to ten points and draws it onto a Graphics surface, scaling every
 * stored coordinate by resizeCoef. Only the first lastMarkPointIndex entries of
 * currFrameRectCoords are drawn, each as a small cross. Once all ten points are placed, each point
 * also gets its index as a label, and a box from FaceInfo.MakeFace is drawn around them.
 * DrawSelected draws the same picture but gives the active pen to one chosen point, or to the box
 * when no point is chosen.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MarkedMarkup
{
    public class LabelFace
    {
        /// <summary>
        /// All three coordinate arrays are created with ten slots in the constructor, so point
        /// indexes run from 0 to 9.
        /// </summary>
        public PointF[] startFrameRectCoords;
        public PointF[] currFrameRectCoords;
        public PointF[] currFrameStartMovingRectCoords;
        /// <summary>
        /// Starts at -1, the same value that DrawSelected treats as no point selected.
        /// </summary>
        public int selectedFacePoint = -1;
        public PointF startMovingPoint;
        public string Label;
        public int rectId;
        public int startFrameNumber;
        public bool isFaceMoving;
        public bool isFaceSelected;
        public bool isDisplayed;
        /// <summary>
        /// Number of points placed so far. Both draw loops read the first lastMarkPointIndex slots,
        /// so this stays between 0 and 10, and the value 10 marks a complete face.
        /// </summary>
        public int lastMarkPointIndex;
        public LabelFace()
        {
            startFrameRectCoords = new PointF[10];
            currFrameRectCoords = new PointF[10];
            currFrameStartMovingRectCoords = new PointF[10];
        }
        
        /// <summary>
        /// Each cross spans 3 pixels either side of the scaled point. For example, point (100, 50)
        /// with resizeCoef 0.5 gets lines from (47, 22) to (53, 28) and from (47, 28) to (53, 22).
        /// </summary>
        public void Draw(Graphics g, Pen pen, float resizeCoef = 1f)
        {
            for (int i = 0; i < lastMarkPointIndex; i++)
            {
                var point = currFrameRectCoords[i];
                // x
                g.DrawLine(pen,
                            new PointF(point.X * resizeCoef - 3, point.Y * resizeCoef - 3),
                            new PointF(point.X * resizeCoef + 3, point.Y * resizeCoef + 3));
                g.DrawLine(pen,
                            new PointF(point.X * resizeCoef - 3, point.Y * resizeCoef + 3),
                            new PointF(point.X * resizeCoef + 3, point.Y * resizeCoef - 3));
                // text
                if (lastMarkPointIndex == 10) // draw markup > 9
                {
                    // The 20x20 label box starts at the scaled point and is raised 29 pixels, so
                    // the index text sits above its cross.
                    TextRenderer.DrawText(g, i.ToString(), new Font("Thaoma", 10), new Rectangle((int)(point.X * resizeCoef), (int)(point.Y * resizeCoef) - 29, 20, 20), Color.Black, Color.FromKnownColor(KnownColor.Control),
                    TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                }
            }

            // draw rectangle
            if (lastMarkPointIndex != 10) return;

            // The box is built by FaceInfo.MakeFace from the scaled points and rounded to whole
            // pixels before drawing.
            var face = FaceInfo.MakeFace(currFrameRectCoords, resizeCoef);
            g.DrawRectangle(pen, Rectangle.Round(face));
        }
        public void DrawSelected(Graphics g, Pen penInactive, Pen penActive, int pointSelectedIndex, float resizeCoef = 1f)
        {
            for (int i = 0; i < lastMarkPointIndex; i++)
            {
                var point = currFrameRectCoords[i];
                var p = penInactive;
                // Only the cross whose index equals pointSelectedIndex gets penActive. An index
                // outside 0..lastMarkPointIndex-1 leaves every cross inactive.
                if (i == pointSelectedIndex)
                {
                    p = penActive;
                }
                // x
                g.DrawLine(p,
                            new PointF(point.X * resizeCoef - 3, point.Y * resizeCoef - 3),
                            new PointF(point.X * resizeCoef + 3, point.Y * resizeCoef + 3));
                g.DrawLine(p,
                            new PointF(point.X * resizeCoef - 3, point.Y * resizeCoef + 3),
                            new PointF(point.X * resizeCoef + 3, point.Y * resizeCoef - 3));
                // text
                if (lastMarkPointIndex == 10) // draw markup > 9
                {
                    TextRenderer.DrawText(g, i.ToString(), new Font("Thaoma", 10), new Rectangle((int)(point.X * resizeCoef), (int)(point.Y * resizeCoef) - 29, 20, 20), Color.Black, Color.FromKnownColor(KnownColor.Control),
                    TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                }
            }

            // draw rectangle
            if (lastMarkPointIndex != 10) return;
            Pen p_1 = penInactive;
            // The box is highlighted only when pointSelectedIndex is -1. For example, with point 4
            // selected, cross 4 is active and the box is inactive.
            if (pointSelectedIndex == -1)
            {
                p_1 = penActive;
            }
            var face = FaceInfo.MakeFace(currFrameRectCoords, resizeCoef);
            g.DrawRectangle(p_1, Rectangle.Round(face));
        }
        public object Clone()
        {
            // MemberwiseClone copies field values, so the clone shares the same three PointF
            // arrays with this instance.
            return this.MemberwiseClone();
        }
    }
}

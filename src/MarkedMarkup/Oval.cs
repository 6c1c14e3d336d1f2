/*
 * Represents ovals as a chord between two points plus a width, and keeps static selection state
 * for dragging and copying them. SavePositions records each selected oval's endpoint offsets from
 * the mouse. CopySelectedOvals snapshots the selection into CopyOvals and builds one scaled
 * bounding rectangle from the per-oval boxes that Oval.generateOvalCounter returns. LabelOval
 * groups an oval's start-frame and current-frame coordinates with its label, id and display flags.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace MarkedMarkup
{
    public static class SelectOvalTool
    {
        public static bool isMoving = false;
        public static bool IsSelectToolsOn = false;
        public static Point MouseStart;
        public static RectangleF SelectRect;
        /// <summary>
        /// Keyed by the same ids as SelectedOvals; each array holds the mouse minus First, then the
        /// mouse minus Second.
        /// </summary>
        public static Dictionary<int, PointF[]> DeltasOvalToMouse = new Dictionary<int, PointF[]>();
        public static Dictionary<int, OvalInfo> SelectedOvals = new Dictionary<int, OvalInfo>();
        /// <summary>
        /// Union of the copied ovals' bounding boxes, scaled by the resizeCoef passed to
        /// GenerateCounterRect.
        /// </summary>
        public static RectangleF CounterCopyOval;
        public static Dictionary<int, OvalInfo> CopyOvals = new Dictionary<int, OvalInfo>();
        /// <summary>
        /// Clears the old offsets first, so ovals no longer selected keep none. For example, mouse
        /// (10,10) and First (4,6) store (6,4).
        /// </summary>
        public static void SavePositions(PointF MouseLocation)
        {
            DeltasOvalToMouse.Clear();
            foreach (var oval in SelectedOvals)
            {
                DeltasOvalToMouse.Add(oval.Key, new PointF[] { 
                    new PointF(MouseLocation.X - oval.Value.ovalChord.First.X, MouseLocation.Y - oval.Value.ovalChord.First.Y),
                    new PointF(MouseLocation.X - oval.Value.ovalChord.Second.X, MouseLocation.Y - oval.Value.ovalChord.Second.Y) }); 
            }
        }

        /// <summary>
        /// Clearing first lets Add run without duplicate-key exceptions, because input keys are
        /// unique; output must already exist.
        /// </summary>
        public static void CopyDictionary(Dictionary<int, OvalInfo> input, ref Dictionary<int, OvalInfo> output)
        {
            output.Clear();
            foreach (int i in input.Keys)
            {
                output.Add(i,input[i]);
            }
        }
        
        public static void CopySelectedOvals(float resizeCoef)
        {
            // An empty selection leaves the previous copy and rectangle as they were.
            if (SelectedOvals.Count != 0)
            {
                CopyDictionary(SelectedOvals, ref CopyOvals);
                GenerateCounterRect(resizeCoef);
            }
        }

        public static void GenerateCounterRect(float resizeCoef)
        {
            // left and top start at float.MaxValue so the first box always replaces them; right
            // and bottom start at 0 and only grow past it.
            float left = float.MaxValue;
            float top = float.MaxValue;
            float right = 0;
            float bottom = 0;

            foreach (OvalInfo ovalInfo in SelectedOvals.Values)
            {
                var rect = Oval.generateOvalCounter(ovalInfo.ovalChord.First, ovalInfo.ovalChord.Second, ovalInfo.ovalChord.Width);
                if (left > rect.Left)
                    left = rect.Left;
                if (top > rect.Top)
                    top = rect.Top;
                if (right < rect.Right)
                    right = rect.Right;
                if (bottom < rect.Bottom)
                    bottom = rect.Bottom;
            }
            // Origin and size use the same coefficient. For example, a box from (10,20) to (30,40)
            // with coefficient 2 gives (20,40,40,40).
            CounterCopyOval = new RectangleF(left * resizeCoef, top * resizeCoef, (right - left) * resizeCoef, (bottom - top) * resizeCoef);
        }
    }

    public struct Oval
    {
        public PointF First;
        public PointF Second;
        public float Width;
        public Oval(PointF first, PointF second)
        {
            First = first;
            Second = second;
            Width = calculateWidth( first,  second);
        }

        public Oval(PointF first, PointF second, float width)
        {
            First = first;
            Second = second;
            Width = width;
        }
        /// <summary>
        /// Oval is a struct, so this scales a copy and leaves the argument unchanged; Width is
        /// scaled along with both endpoints.
        /// </summary>
        public static Oval multiplicationOval(Oval oval, float count)
        {
            Oval  oval1 = oval;
            oval1.First.X *= count;
            oval1.First.Y *= count;
            oval1.Second.X *= count;
            oval1.Second.Y *= count;
            oval1.Width *= count;
            return oval1;
        }
        /// <summary>
        /// Half the chord length: (0,0) and (6,8) give 5.
        /// </summary>
        public static float calculateWidth(PointF first, PointF second)
        {
            float x = first.X - second.X;
            float y = first.Y - second.Y;
            return (float)Math.Sqrt(x*x+y*y)/2;
        }
        public static float calculateAngle(PointF first, PointF second)
        {
            float x = first.X - second.X;
            float y = first.Y - second.Y;
            // Converts Atan2's radians to degrees and shifts by 90. For example, (0,0) to (10,0)
            // gives 180+90=270.
            return (float)Math.Atan2(y, x) * 57.29578f + 90;
        }

        public static RectangleF generateOvalCounter(PointF first, PointF second, float width = 0.0f)
        {
            PointF Center = new PointF((first.X + second.X) / 2, ((first.Y + second.Y) / 2));
            // With Abs, (0,0) to (0,10) gives |-90+90| = 0, which takes the else branch.
            float angle = Math.Abs(calculateAngle(first, second));
            // Chords in these angle bands are laid out with the chord's X span as the box length;
            // the others use the Y span.
            if ((angle > 40 && angle < 150) || (angle > 230 && angle < 330))
            {
                float height = 0;
                // A width of 0 falls back to the half-chord length divided by 1.2.
                if (width == 0)
                {
                    height = calculateWidth(first, second) / 1.2f;
                }
                else
                {
                    // Here width/2 is the half-height, so the box is width tall; the else branch
                    // makes the box width wide.
                    height = width / 2;
                }
                float length = Math.Abs(first.X - second.X);
                return new RectangleF(Center.X - length / 2, Center.Y - height, length, height * 2);
            }
            else
            {
                float length = Math.Abs(second.Y - first.Y);
                float height = 0;
                if (width == 0)
                {
                    height = calculateWidth(first, second) / 1.2f;
                }
                else
                {
                    height = width;
                }
                return new RectangleF(Center.X - height / 2, Center.Y - length / 2, height, length);
            }
        }

        public override string ToString()
        {
            return String.Format("F:[{0}], S:[{1} W:{2}]", First, Second, Width);
        }
    }

    public struct LabelOval
    {
        public Oval startFrameOvalCoords;
        public Oval currFrameOvalCoords;
        public Oval currFrameStartMovingOvalCoords;
        public PointF startMovingPoint;
        public string Label;
        public int ovalId;
        public int startFrameNumber;
        public bool isOvalMoving;
        public bool isOvalSelected;
        public bool isDisplayed;

        /// <summary>
        /// Returns a boxed shallow copy; the Oval fields are copied by value, and Label still
        /// refers to the same string.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}

/*
 * Holds one polygon markup object, with its outer point list, optional inner rings and a draw
 * order, and turns it to and from text lines. Load parses one line at a time: a "Poly_id" line
 * sets the outer polygon, label and DrawIndex, and a "rootPoly_id" line adds one inner ring to
 * InsidePolygons. ToString(int) writes the outer line and then one "rootPoly_id" line per inner
 * ring, all with the same id. When a line carries no usable DrawIndex, a static counter shared by
 * all instances supplies one. ResetLastId restarts that counter, so the next index handed out is
 * 0.
 */
using static MarkedMarkup.MarkedObjectsMainControl;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

namespace MarkedMarkup
{
    public class PolygonInfo : ObjectInfo
    {
        /// <summary>
        /// Shared by every instance; -1 means no index has been handed out yet.
        /// </summary>
        static int lastId = -1;
        /// <summary>
        /// Increments and then returns, so the first call after a reset yields 0, then 1, and so
        /// on.
        /// </summary>
        public static int TakeNextId()
        {
            lastId++;
            return lastId;
        }
        public static void ResetLastId()
        {
            lastId = -1;
        }
        public List<PointF> Polygon = new List<PointF>();
        /// <summary>В некоторых полигонах могут быть вложенные</summary>
        public List<List<PointF>> InsidePolygons = new List<List<PointF>>();
        /// <summary>Сортировка для полигонов и прямоугольников</summary>
        public int DrawIndex = -1;
        #region Конструкторы

        public PolygonInfo() { }

        public PolygonInfo(List<PointF> polyCoordinates, string label, int drawIndex = -1)
        {
            // The list is copied, so later changes to the caller's list do not reach this polygon.
            Polygon = new List<PointF>(polyCoordinates);
            InsidePolygons = new List<List<PointF>>();
            // Trims only space characters and then turns inner spaces into underscores, e.g. " my
            // car " becomes "my_car". A null label throws here.
            this.label = label.Trim(' ').Replace(" ", "_");
            this.DrawIndex = drawIndex;
        }

        #endregion

        /// <summary>
        /// Поверхностное клонирование
        /// </summary>
        public override object Clone()
        {
            // The copy shares the Polygon and InsidePolygons lists with the original, so editing
            // points through one changes the other.
            return MemberwiseClone();
        }

        /// <summary>
        /// Получить границы полигона
        /// </summary>
        /// <param name="points">Массив точек полигона</param>
        /// <returns>Границы полигона</returns>
        public static RectangleF GetBoundingRectangle(List<PointF> points)
        {
            // An empty list throws InvalidOperationException from Min. For the points (1,5) and
            // (4,2), the result is left 1, top 2, width 3, height 3.
            float left = points.Min(p => p.X);
            float top = points.Min(p => p.Y);
            float right = points.Max(p => p.X);
            float bottom = points.Max(p => p.Y);
            return new RectangleF(new PointF(left, top), new SizeF(right - left, bottom - top));
        }

        /// <summary>
        /// Получить границы полигона
        /// </summary>
        /// <returns>Границы полигона</returns>
        public override RectangleF GetBoundingRectangle()
        {
            return GetBoundingRectangle(Polygon);
        }

        public override MarkedObjectsMainControl.MarkupType GetObjectType()
        {
            return MarkupType.Polygon;
        }

        public override string GetObjectTypeStr()
        {
            return MarkupType.Polygon.ToString();
        }

        public override bool Load(string[] substrings)
        {
            if (substrings[0] != "Poly_id" && substrings[0] != "rootPoly_id")
                return false;
            else if (substrings[0] == "Poly_id")
            {
                int tempInt = -1;
                int count = -1;
                // Token 2 is the id and token 5 is the point count. The id is parsed only as a
                // format check, and its value is not kept.
                bool result = int.TryParse(substrings[2], out tempInt);
                result = result && int.TryParse(substrings[5], out count);
                if (!result)
                    return false;

                List<PointF> points = new List<PointF>();
                // Each point takes four tokens, with x at 7+4i and y at 9+4i; for the second point
                // (i=1) these are tokens 11 and 13.
                for (int i = 0; i < count; i++)
                {
                    float x = 0, y = 0;
                    result = result && float.TryParse(substrings[7 + i * 4], out x);
                    result = result && float.TryParse(substrings[9 + i * 4], out y);
                    if (!result)
                        return false;
                    points.Add(new PointF(x, y));
                }
                Polygon = new List<PointF>(points);

                // Empty tokens are dropped before reversing, so the trailing label fields can be
                // addressed from the end of the line whatever came before them.
                var subStrReverse = substrings.Where(item => item != "").Reverse().ToArray();
                //Старая разметка (она тоже используется)
                if (subStrReverse[3] == "Poly_label")
                {
                    // In this layout the reversed tail reads DrawIndex value, "Poly_DrawIndex",
                    // label, "Poly_label". int.Parse throws on a non-numeric index.
                    DrawIndex = int.Parse(subStrReverse[0]);
                    this.label = subStrReverse[2];
                }
                else if (subStrReverse[1] == "Poly_label")
                {
                    // This layout ends with the label and has no DrawIndex, so one is taken from
                    // the shared counter.
                    label = subStrReverse[0];
                    DrawIndex = TakeNextId();
                }
                //Если метки нет или DrawIndex вдруг -1, то тягаем новый нетронутый
                if (label == null || DrawIndex == -1)
                {
                    label = "Some Object";
                    DrawIndex = TakeNextId();
                }
                return true;
            }
            else
            {
                if (substrings[0] == "rootPoly_id")
                {
                    // The list may be null after deserialisation or after a caller replaces it, so
                    // it is recreated before adding.
                    if (InsidePolygons == null)
                        InsidePolygons = new List<List<PointF>>();
                    int tempInt2 = -1;
                    int count2 = -1;
                    bool result2 = int.TryParse(substrings[2], out tempInt2);
                    result2 = result2 && int.TryParse(substrings[5], out count2);
                    if (!result2)
                        return false;

                    List<PointF> points2 = new List<PointF>();
                    for (int i = 0; i < count2; i++)
                    {
                        float x = 0, y = 0;
                        // Same token layout as the outer polygon: four tokens per point starting
                        // at index 7.
                        result2 = result2 && float.TryParse(substrings[7 + i * 4], out x);
                        result2 = result2 && float.TryParse(substrings[9 + i * 4], out y);
                        if (!result2)
                            return false;
                        points2.Add(new PointF(x, y));
                    }
                    InsidePolygons.Add(new List<PointF>(points2));
                }
                return false;
            }
        }

        public override string ToString(int id)
        {
            StringBuilder str = new StringBuilder();
            str.AppendFormat($"Poly_id: {id} ");
            str.AppendFormat($"Poly_coordinates: {Polygon.Count} ");
            foreach (PointF point in Polygon)
            {
                // Ceiling rounds each coordinate up, so (1.2, 3.0) is written as [2; 3].
                Point p = Point.Ceiling(point);
                str.AppendFormat($"[{p.X}; {p.Y}],");
            }
            // Overwrites the comma after the last point with a space. With no points, it
            // overwrites the space after the count.
            str[str.Length - 1] = ' ';
            str.Append("Poly_label: " + getPreparedLabel + " ");
            str.Append($"Poly_DrawIndex: {DrawIndex}");

            if (InsidePolygons == null)
                return str.ToString();

            // Each inner ring goes on its own line, reusing the parent's id under "rootPoly_id",
            // so Load can attach it to this object again.
            foreach (List<PointF> insidePolygon in InsidePolygons)
            {
                str.AppendLine();
                str.Append($"rootPoly_id: {id} ");
                str.Append($"Poly_coordinates: {insidePolygon.Count} ");
                foreach (PointF point in insidePolygon)
                {
                    Point p = Point.Ceiling(point);
                    str.Append($"[{p.X}; {p.Y}],");
                }
                str[str.Length - 1] = ' ';
                // Inner rings are always written with this fixed label, and no DrawIndex is
                // written for them.
                str.Append("Poly_label: _background_");
            }

            return str.ToString();
        }

        public void Draw(Graphics g, Brush selectPointPen, Brush pointsPen, Pen linePen, Brush fillBrush, float resizeCoef = 1f)
        {
            g.FillPolygon(fillBrush, Polygon);
            g.DrawPolygon(selectPointPen, pointsPen, linePen, Polygon);
        }

        public void Draw(Graphics g, Pen linePen, Brush fillBrush, float resizeCoef = 1f)
        {
            // The fill is drawn first so that the outlines stay visible on top of it.
            g.FillPolygon(fillBrush, Polygon);

            // A black pen 1.5 wider is drawn under the line pen, leaving a dark border on both
            // sides of the coloured line.
            Pen blackOutLine = new Pen(Color.Black, linePen.Width + 1.5f);
            g.DrawPolygon(blackOutLine, Polygon);

            g.DrawPolygon(linePen, Polygon);
        }

        /// <summary>
        /// Отрисовка (без управляющих точек) полигонов, внутри обычного полигона
        /// </summary>
        public void DrawInsidePolygon(Graphics g, Pen linePen, Brush fillBrush, float resizeCoef = 1f)
        {
            if (InsidePolygons == null)
                return;

            foreach (List<PointF> insidePolygon in InsidePolygons)
            {
                // Each ring is filled and outlined on its own, with no control points, on top of
                // whatever the outer polygon already drew.
                g.FillPolygon(fillBrush, insidePolygon);
                g.DrawPolygon(linePen, insidePolygon);
            }
        }
        /// <summary>
        /// Отрисовыет полигоны, внутри обычных полигонов
        /// </summary>
        public void DrawInsidePolygon(Graphics g, Brush selectPointPen, Brush pointsPen, Pen linePen, Brush fillBrush, float resizeCoef = 1f)
        {
            if (InsidePolygons == null)
                return;

            foreach (List<PointF> insidePolygon in InsidePolygons)
            {
                // Same order as the outer Draw overload with control-point brushes: fill first,
                // then outline and points.
                g.FillPolygon(fillBrush, insidePolygon);
                g.DrawPolygon(selectPointPen, pointsPen, linePen, insidePolygon);
            }

        }
    }
}

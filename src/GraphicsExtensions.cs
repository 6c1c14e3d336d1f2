/*
 * Adds GDI+ drawing helpers. Circles are given by centre and radius. Polygon vertices are drawn as
 * outlined dots, with an optional larger dot for the selected one. Outlines and fills handle lists
 * with too few points, and a colour helper shifts brightness per channel. The vertex and polygon
 * helpers build on the circle helpers and share one black outline pen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

public static class GraphicsExtensions
{
    /// <summary>
    /// This black pen, one pixel wide, outlines every vertex dot drawn by DrawPointsPolygon.
    /// </summary>
    static Pen circleStroke = new Pen(Color.Black, 1);

    public static void DrawCircle(this Graphics g, Pen pen, float centerX, float centerY, float radius)
    {
        // Turns centre and radius into the ellipse's bounding box; for example, centre (10,20)
        // with radius 3 gives a 6×6 box at (7,17).
        g.DrawEllipse(pen, centerX - radius, centerY - radius, radius + radius, radius + radius);
    }

    public static void DrawCircle(this Graphics g, Pen pen, Point point, float radius)
    {
        g.DrawCircle(pen, point.X, point.Y, radius);
    }

    public static void DrawCircle(this Graphics g, Pen pen, PointF point, float radius)
    {
        g.DrawCircle(pen, point.X, point.Y, radius);
    }


    public static void FillCircle(this Graphics g, Brush brush, float centerX, float centerY, float radius)
    {
        g.FillEllipse(brush, centerX - radius, centerY - radius, radius + radius, radius + radius);
    }

    public static void FillCircle(this Graphics g, Brush brush, Point point, float radius)
    {
        g.FillCircle(brush, point.X, point.Y, radius);
    }

    public static void FillCircle(this Graphics g, Brush brush, PointF point, float radius)
    {
        g.FillCircle(brush, point.X, point.Y, radius);
    }


    public static void DrawPointsPolygon(this Graphics g, Brush selectPointPen, Brush pointPen, List<PointF> polyCoordinates, int selectedIndex = -1)
    {
        // This shorter overload uses a dot radius of 2.
        DrawPointsPolygon(g, selectPointPen, pointPen, 2, polyCoordinates, selectedIndex);
    }

    /// <summary>
    /// circleWidth is used as the dot radius. The selected dot is drawn after all the others with
    /// radius circleWidth + 1, so it lies on top and looks larger.
    /// </summary>
    public static void DrawPointsPolygon(this Graphics g, Brush selectPointPen, Brush pointPen, float circleWidth, List<PointF> polyCoordinates, int selectedIndex = -1)
    {
        if (polyCoordinates.Count == 0) return;

        g.FillCircle(pointPen, polyCoordinates[0], circleWidth);
        g.DrawCircle(circleStroke, polyCoordinates[0], circleWidth);

        
        for (int i = 1; i < polyCoordinates.Count; i++)
        {
            g.FillCircle(pointPen, polyCoordinates[i], circleWidth);
            g.DrawCircle(circleStroke, polyCoordinates[i], circleWidth);
        }

        // -1 means nothing is selected, and an index past the end is ignored instead of being
        // drawn.
        if (selectedIndex != -1 && selectedIndex < polyCoordinates.Count())
        {
            g.FillCircle(selectPointPen, polyCoordinates[selectedIndex], circleWidth + 1);
            g.DrawCircle(circleStroke, polyCoordinates[selectedIndex], circleWidth + 1);
        }
    }

    public static void DrawPolygon(this Graphics g, Brush firsPointPen, Brush pointPen, Pen linePen, List<PointF> PolyCoordinates)
    {
        // The outline is drawn first, so the vertex dots are painted over the line ends.
        g.DrawPolygon(linePen, PolyCoordinates);
        g.DrawPointsPolygon(firsPointPen, pointPen, PolyCoordinates);
    }

    public static void DrawPolygon(this Graphics g, Pen pen, List<PointF> points)
    {
        // Zero or one point draws nothing, and two points are joined by a single line instead of a
        // polygon.
        if (points.Count <= 1) return;

        if (points.Count == 2)
            g.DrawLine(pen, points[0], points[1]);
        else
            g.DrawPolygon(pen, points.ToArray());
    }

    public static void FillPolygon(this Graphics g, Brush brush, List<PointF> points)
    {
        // A fill needs at least three vertices to enclose an area, so shorter lists draw nothing.
        if (points.Count <= 2) return;

        g.FillPolygon(brush, points.ToArray());
    }

    public static void Offset(this Color color, int offset)
    { }

    /// <summary>
    /// Adds offset to each of R, G and B, clamps each result to 0–255 and keeps alpha. For example,
    /// (250, 10, 100) with +10 gives (255, 20, 110), and with −20 gives (230, 0, 80).
    /// </summary>
    public static Color ColorOffset(this Color color, int offset)
    {
        int R = (color.R + offset > 255) ? 255 : ((color.R + offset < 0) ? 0 : (color.R + offset));
        int G = (color.G + offset > 255) ? 255 : ((color.G + offset < 0) ? 0 : (color.G + offset));
        int B = (color.B + offset > 255) ? 255 : ((color.B + offset < 0) ? 0 : (color.B + offset));

        Color nextColor = Color.FromArgb(color.A, R, G, B);
        return nextColor;
    }
}

/*
 * Scales a vector to unit length; a zero vector gives NaN components.
 */
using System;
using System.Drawing;

public static class PointFExtensions
{
    public static PointF Normalize(this PointF A)
    {
        float lenAeps = (float)Math.Sqrt(A.X * A.X + A.Y * A.Y);
        return new PointF(A.X / lenAeps, A.Y / lenAeps);
    }
}

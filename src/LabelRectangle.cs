/*
 * Value type holding one labelled rectangle: its coordinates on the start frame and the current
 * frame, its drag base and its state flags. Clone returns a boxed memberwise copy.
 */
using System;
using System.Drawing;

public struct LabelRectangle
{
    public RectangleF startFrameRectCoords;
    public RectangleF currFrameRectCoords;
    public RectangleF currFrameStartMovingRectCoords;
    public PointF startMovingPoint;
    public string Label;
    public int rectId;
    public int startFrameNumber;
    public bool isRectMoving;
    public bool isRectSelected;
    public bool isDisplayed;

    public Object Clone()
    {
        return this.MemberwiseClone();
    }
}

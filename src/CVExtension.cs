/*
 * Runs Emgu CV contour finding on an image and returns the contours as jagged point arrays. The
 * Mat overload gives integer points and the other overload gives float points. Both default to
 * listing every contour and to TC89-KCOS chain approximation.
 */
using Emgu.CV.CvEnum;
using Emgu.CV;
using Emgu.CV.Util;
using System.Collections.Generic;
using System.Drawing;

public static class CVExtension
{
    public static Point[][] FindContour(this Mat img, Mat hierarchy = null, RetrType type = RetrType.List,
        ChainApproxMethod method = ChainApproxMethod.ChainApproxTc89Kcos)
    {
        var contours = new VectorOfVectorOfPoint();
        CvInvoke.FindContours(img, contours, hierarchy, type, method);
        return contours.ToArrayOfArray();
    }
    
    //pointがfloatのFindContour
    public static PointF[][] FindContour(this IInputOutputArray img, Mat hierarchy = null, RetrType type = RetrType.List,
        ChainApproxMethod method = ChainApproxMethod.ChainApproxTc89Kcos)
    {
        var contours = new VectorOfVectorOfPointF();
        // The float overload always hands FindContours a Mat, and creates a temporary one when the
        // caller gives none.
        var hierarchyMat = hierarchy ?? new Mat();
        CvInvoke.FindContours(img, contours, hierarchyMat, type, method);
        return contours.ToArrayOfArray();
    }
}

// Stand-in for the Emgu CV library (namespaces Emgu.CV, Emgu.CV.Structure, Emgu.CV.CvEnum,
// Emgu.CV.Util), which is not served here. Only the members the project calls, each forwarding to
// OpenCvSharp4; an Image<TColor, TDepth> wraps an OpenCvSharp Mat of bytes (Gray: 1 channel,
// Bgr: 3 channels), and a Bitmap is copied to and from it by LockBits.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using Cv = OpenCvSharp;

namespace Emgu.CV.CvEnum
{
    public enum RetrType { External = 0, List = 1, Ccomp = 2, Tree = 3 }
    public enum ChainApproxMethod { ChainApproxNone = 1, ChainApproxSimple = 2, ChainApproxTc89L1 = 3, ChainApproxTc89Kcos = 4 }
    public enum DepthType { Cv8U = 0, Cv32F = 5 }
    public enum BorderType { Reflect101 = 4 }
    public enum ElementShape { Rectangle = 0 }
    public enum MorphOp { Open = 2, Close = 3 }
    public enum GrabcutInitType { InitWithRect = 0, InitWithMask = 1 }
}

namespace Emgu.CV.Structure
{
    public struct MCvScalar
    {
        public double V0, V1, V2, V3;

        public MCvScalar(double v0, double v1 = 0, double v2 = 0, double v3 = 0)
        {
            V0 = v0; V1 = v1; V2 = v2; V3 = v3;
        }

        internal Cv.Scalar ToScalar() => new Cv.Scalar(V0, V1, V2, V3);
    }

    public struct Gray
    {
        public Gray(double intensity) { Intensity = intensity; }
        public double Intensity { get; set; }
    }

    public struct Bgr
    {
        public Bgr(double blue, double green, double red) { Blue = blue; Green = green; Red = red; }
        public Bgr(Color color) : this(color.B, color.G, color.R) { }
        public double Blue { get; set; }
        public double Green { get; set; }
        public double Red { get; set; }
    }
}

namespace Emgu.CV
{
    public interface IInputArray { }
    public interface IOutputArray { }
    public interface IInputOutputArray : IInputArray, IOutputArray { }

    /// <summary>What CvInvoke reads and writes: the OpenCvSharp matrix behind a Mat, Matrix or Image.</summary>
    internal interface IHasCvMat
    {
        Cv.Mat CvMat { get; }
    }

    public class Mat : IInputOutputArray, IHasCvMat, IDisposable
    {
        public Mat() : this(new Cv.Mat()) { }

        internal Mat(Cv.Mat mat) { CvMat = mat; }

        public Cv.Mat CvMat { get; }

        public void ConvertTo(IOutputArray m, DepthType rtype, double alpha = 1, double beta = 0)
        {
            CvMat.ConvertTo(CvInvoke.Out(m), (Cv.MatType)(int)rtype, alpha, beta);
        }

        public void Dispose() => CvMat.Dispose();
    }

    public class Matrix<TDepth> : IInputOutputArray, IHasCvMat where TDepth : struct
    {
        public Matrix(int rows, int cols)
        {
            // Every Matrix here holds 64-bit floats in one channel whatever TDepth is, unlike Emgu
            // CV, whose Matrix<TDepth> takes its element type from TDepth (a Matrix<float> there
            // holds 32-bit floats).
            CvMat = new Cv.Mat(rows, cols, Cv.MatType.CV_64FC1);
        }

        public Cv.Mat CvMat { get; }

        public void SetZero() => CvMat.SetTo(Cv.Scalar.All(0));
    }

    /// <summary>
    /// An image of bytes. With ROI set, sizes, pixel access and every operation use that part only.
    /// </summary>
    public class Image<TColor, TDepth> : IInputOutputArray, IHasCvMat where TColor : struct where TDepth : struct
    {
        private static readonly bool isGray = typeof(TColor) == typeof(Gray);
        private readonly Cv.Mat data;
        private Rectangle roi = Rectangle.Empty;

        internal Image(Cv.Mat mat) { data = mat; }

        /// <summary>
        /// Pixels are always bytes here, and any TColor other than Gray gets three channels. In
        /// Emgu CV, TDepth sets the element type and TColor the channel count (Bgra has four).
        /// </summary>
        public Image(Size size) : this(new Cv.Mat(size.Height, size.Width, isGray ? Cv.MatType.CV_8UC1 : Cv.MatType.CV_8UC3, Cv.Scalar.All(0))) { }

        public Image(Bitmap bitmap) : this(FromBitmap(bitmap)) { }

        /// <summary>The ROI part of the image, sharing its pixels.</summary>
        public Cv.Mat CvMat => roi.IsEmpty ? data : new Cv.Mat(data, new Cv.Rect(roi.X, roi.Y, roi.Width, roi.Height));

        public Rectangle ROI
        {
            get => roi.IsEmpty ? new Rectangle(0, 0, data.Width, data.Height) : roi;
            set => roi = value;
        }

        public Size Size => new Size(Width, Height);
        public int Width => CvMat.Width;
        public int Height => CvMat.Height;
        public int Rows => Height;
        public int Cols => Width;
        public Mat Mat => new Mat(CvMat);

        public TColor this[int row, int col]
        {
            get
            {
                if (isGray)
                {
                    return (TColor)(object)new Gray(CvMat.At<byte>(row, col));
                }
                var p = CvMat.At<Cv.Vec3b>(row, col);
                return (TColor)(object)new Bgr(p.Item0, p.Item1, p.Item2);
            }
            set
            {
                if (value is Gray g)
                {
                    CvMat.Set(row, col, Clamp(g.Intensity));
                }
                else
                {
                    var c = (Bgr)(object)value;
                    CvMat.Set(row, col, new Cv.Vec3b(Clamp(c.Blue), Clamp(c.Green), Clamp(c.Red)));
                }
            }
        }

        public Bitmap Bitmap => ToBitmap(CvMat);

        public Image<TColor, TDepth> Copy() => new Image<TColor, TDepth>(CvMat.Clone());

        /// <summary>
        /// Only Gray and the three-channel layout are converted, and TOtherDepth is ignored. Emgu
        /// CV also converts other colour spaces and the depth.
        /// </summary>
        public Image<TOtherColor, TOtherDepth> Convert<TOtherColor, TOtherDepth>() where TOtherColor : struct where TOtherDepth : struct
        {
            bool toGray = typeof(TOtherColor) == typeof(Gray);
            var result = new Cv.Mat();
            if (toGray == isGray)
            {
                CvMat.CopyTo(result);
            }
            else
            {
                Cv.Cv2.CvtColor(CvMat, result, toGray ? Cv.ColorConversionCodes.BGR2GRAY : Cv.ColorConversionCodes.GRAY2BGR);
            }
            return new Image<TOtherColor, TOtherDepth>(result);
        }

        public Image<Gray, byte> InRange(TColor lower, TColor higher)
        {
            var mask = new Cv.Mat();
            Cv.Cv2.InRange(CvMat, ToScalar(lower), ToScalar(higher), mask);
            return new Image<Gray, byte>(mask);
        }

        public Image<TColor, TDepth> MorphologyEx(MorphOp operation, IInputArray kernel, Point anchor, int iterations,
            BorderType borderType, MCvScalar borderValue)
        {
            var result = new Cv.Mat();
            Cv.Cv2.MorphologyEx(CvMat, result, (Cv.MorphTypes)(int)operation, CvInvoke.In(kernel), new Cv.Point(anchor.X, anchor.Y),
                iterations, (Cv.BorderTypes)(int)borderType, borderValue.ToScalar());
            return new Image<TColor, TDepth>(result);
        }

        public Image<TColor, TDepth> SmoothBilateral(int kernelSize, int colorSigma, int spaceSigma)
        {
            var result = new Cv.Mat();
            Cv.Cv2.BilateralFilter(CvMat, result, kernelSize, colorSigma, spaceSigma);
            return new Image<TColor, TDepth>(result);
        }

        public Image<TColor, TDepth> AddWeighted(Image<TColor, TDepth> img2, double alpha, double beta, double gamma)
        {
            var result = new Cv.Mat();
            Cv.Cv2.AddWeighted(CvMat, alpha, img2.CvMat, beta, gamma, result);
            return new Image<TColor, TDepth>(result);
        }

        /// <summary>Equalizes a grey image, or the brightness (Y of YCrCb) of a colour one, in place.</summary>
        public void _EqualizeHist()
        {
            var part = CvMat;
            if (isGray)
            {
                Cv.Cv2.EqualizeHist(part, part);
                return;
            }
            var ycc = new Cv.Mat();
            Cv.Cv2.CvtColor(part, ycc, Cv.ColorConversionCodes.BGR2YCrCb);
            var channels = Cv.Cv2.Split(ycc);
            Cv.Cv2.EqualizeHist(channels[0], channels[0]);
            Cv.Cv2.Merge(channels, ycc);
            Cv.Cv2.CvtColor(ycc, part, Cv.ColorConversionCodes.YCrCb2BGR);
        }

        /// <summary>Subtracts the colour from every pixel, clamping at 0.</summary>
        public static Image<TColor, TDepth> operator -(Image<TColor, TDepth> image, TColor value)
        {
            var result = new Cv.Mat();
            Cv.Cv2.Subtract(image.CvMat, ToScalar(value), result);
            return new Image<TColor, TDepth>(result);
        }

        private static byte Clamp(double value) => (byte)Math.Max(0, Math.Min(255, Math.Round(value)));

        private static Cv.Scalar ToScalar(TColor color)
        {
            if (color is Gray g)
            {
                return new Cv.Scalar(g.Intensity);
            }
            var c = (Bgr)(object)color;
            return new Cv.Scalar(c.Blue, c.Green, c.Red);
        }

        private static Cv.Mat FromBitmap(Bitmap bitmap)
        {
            var rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            var argb = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format32bppArgb);
            using (var g = Graphics.FromImage(argb))
            {
                g.DrawImage(bitmap, rect);
            }
            var bits = argb.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            var bgra = new Cv.Mat(bitmap.Height, bitmap.Width, Cv.MatType.CV_8UC4);
            var row = new byte[bitmap.Width * 4];
            for (int y = 0; y < bitmap.Height; y++)
            {
                Marshal.Copy(bits.Scan0 + y * bits.Stride, row, 0, row.Length);
                Marshal.Copy(row, 0, bgra.Ptr(y), row.Length);
            }
            argb.UnlockBits(bits);
            argb.Dispose();
            var result = new Cv.Mat();
            Cv.Cv2.CvtColor(bgra, result, isGray ? Cv.ColorConversionCodes.BGRA2GRAY : Cv.ColorConversionCodes.BGRA2BGR);
            return result;
        }

        internal static Bitmap ToBitmap(Cv.Mat mat)
        {
            var bgr = new Cv.Mat();
            if (mat.Channels() == 1)
            {
                Cv.Cv2.CvtColor(mat, bgr, Cv.ColorConversionCodes.GRAY2BGR);
            }
            else
            {
                mat.CopyTo(bgr);
            }
            int width = mat.Width, height = mat.Height;
            var bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            var bits = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            var row = new byte[width * 3];
            for (int y = 0; y < height; y++)
            {
                Marshal.Copy(bgr.Ptr(y), row, 0, row.Length);
                Marshal.Copy(row, 0, bits.Scan0 + y * bits.Stride, row.Length);
            }
            bitmap.UnlockBits(bits);
            return bitmap;
        }
    }

    public static class CvInvoke
    {
        internal static Cv.Mat In(IInputArray array) => ((IHasCvMat)array).CvMat;

        internal static Cv.Mat Out(IOutputArray array) => ((IHasCvMat)array).CvMat;

        public static void GrabCut(IInputArray img, IInputOutputArray mask, Rectangle rect, IInputOutputArray bgdModel,
            IInputOutputArray fgdModel, int iterCount, GrabcutInitType type)
        {
            Cv.Cv2.GrabCut(In(img), Out(mask), new Cv.Rect(rect.X, rect.Y, rect.Width, rect.Height), Out(bgdModel), Out(fgdModel),
                iterCount, (Cv.GrabCutModes)(int)type);
        }

        public static void Canny(IInputArray image, IOutputArray edges, double threshold1, double threshold2, int apertureSize = 3,
            bool l2Gradient = false)
        {
            Cv.Cv2.Canny(In(image), Out(edges), threshold1, threshold2, apertureSize, l2Gradient);
        }

        public static void Sobel(IInputArray src, IOutputArray dst, DepthType ddepth, int xorder, int yorder, int kSize = 3,
            double scale = 1, double delta = 0, BorderType borderType = BorderType.Reflect101)
        {
            Cv.Cv2.Sobel(In(src), Out(dst), (Cv.MatType)(int)ddepth, xorder, yorder, kSize, scale, delta, (Cv.BorderTypes)(int)borderType);
        }

        public static MCvScalar Mean(IInputArray src)
        {
            var s = Cv.Cv2.Mean(In(src));
            return new MCvScalar(s.Val0, s.Val1, s.Val2, s.Val3);
        }

        /// <summary>Fills contours with integer or float points; hierarchy, when given, gets one Vec4i a contour.</summary>
        public static void FindContours(IInputOutputArray image, IOutputArray contours, IOutputArray hierarchy, RetrType mode,
            ChainApproxMethod method, Point offset = default)
        {
            Cv.Cv2.FindContours(In(image), out Cv.Point[][] found, out Cv.HierarchyIndex[] links, (Cv.RetrievalModes)(int)mode,
                (Cv.ContourApproximationModes)(int)method, new Cv.Point(offset.X, offset.Y));
            if (contours is VectorOfVectorOfPointF floats)
            {
                floats.Items = found.Select(c => c.Select(p => new PointF(p.X, p.Y)).ToArray()).ToArray();
            }
            else
            {
                ((VectorOfVectorOfPoint)contours).Items = found.Select(c => c.Select(p => new Point(p.X, p.Y)).ToArray()).ToArray();
            }
            if (hierarchy is IHasCvMat h)
            {
                h.CvMat.Create(1, links.Length, Cv.MatType.CV_32SC4);
                for (int i = 0; i < links.Length; i++)
                {
                    h.CvMat.Set(0, i, new Cv.Vec4i(links[i].Next, links[i].Previous, links[i].Child, links[i].Parent));
                }
            }
        }

        public static Mat GetStructuringElement(ElementShape shape, Size ksize, Point anchor)
        {
            return new Mat(Cv.Cv2.GetStructuringElement((Cv.MorphShapes)(int)shape, new Cv.Size(ksize.Width, ksize.Height),
                new Cv.Point(anchor.X, anchor.Y)));
        }

        public static double ArcLength(IInputArray curve, bool isClosed)
        {
            if (curve is VectorOfPointF floats)
            {
                return Cv.Cv2.ArcLength(floats.Items.Select(p => new Cv.Point2f(p.X, p.Y)), isClosed);
            }
            return Cv.Cv2.ArcLength(((VectorOfPoint)curve).Items.Select(p => new Cv.Point(p.X, p.Y)), isClosed);
        }

        public static void ApproxPolyDP(IInputArray curve, IOutputArray approxCurve, double epsilon, bool closed)
        {
            if (curve is VectorOfPointF floats)
            {
                var result = Cv.Cv2.ApproxPolyDP(floats.Items.Select(p => new Cv.Point2f(p.X, p.Y)), epsilon, closed);
                ((VectorOfPointF)approxCurve).Items = result.Select(p => new PointF(p.X, p.Y)).ToArray();
            }
            else
            {
                var result = Cv.Cv2.ApproxPolyDP(((VectorOfPoint)curve).Items.Select(p => new Cv.Point(p.X, p.Y)), epsilon, closed);
                ((VectorOfPoint)approxCurve).Items = result.Select(p => new Point(p.X, p.Y)).ToArray();
            }
        }

        public static bool Imwrite(string filename, IInputArray image)
        {
            // Once System.Drawing has been used in a process, OpenCvSharp's JPEG codec crashes
            // there, so JPEG files are written through System.Drawing.
            string extension = System.IO.Path.GetExtension(filename).ToLowerInvariant();
            if (extension == ".jpg" || extension == ".jpeg")
            {
                // A one-channel image reaches the JPEG as three equal channels through ToBitmap,
                // whereas Emgu CV writes it through OpenCV as a greyscale JPEG.
                using (var bitmap = Image<Bgr, byte>.ToBitmap(In(image)))
                {
                    bitmap.Save(filename, ImageFormat.Jpeg);
                }
                return true;
            }
            return Cv.Cv2.ImWrite(filename, In(image));
        }
    }
}

namespace Emgu.CV.Util
{
    public class VectorOfPoint : IInputOutputArray
    {
        public VectorOfPoint(Point[] values) { Items = values; }
        internal Point[] Items { get; set; }
        /// <summary>
        /// Returns the stored array itself, here and in the other three vector classes below, so
        /// changing the result changes the vector. Emgu CV's ToArray copies out of native memory
        /// into a new array.
        /// </summary>
        public Point[] ToArray() => Items;
    }

    public class VectorOfPointF : IInputOutputArray
    {
        public VectorOfPointF(PointF[] values) { Items = values; }
        internal PointF[] Items { get; set; }
        public PointF[] ToArray() => Items;
    }

    public class VectorOfVectorOfPoint : IInputOutputArray
    {
        internal Point[][] Items { get; set; } = new Point[0][];
        public int Size => Items.Length;
        public Point[][] ToArrayOfArray() => Items;
    }

    public class VectorOfVectorOfPointF : IInputOutputArray
    {
        internal PointF[][] Items { get; set; } = new PointF[0][];
        public int Size => Items.Length;
        public PointF[][] ToArrayOfArray() => Items;
    }
}

/*
 * Drives an external Python segmentation helper and turns the color-coded mask image it writes
 * into named polygons. Run creates a PythonBridge and hooks its start and result events. Once the
 * bridge reports it has started, isReady is true and Detect may send one frame path as a JSON
 * command, clearing isReady until the reply arrives. onResultReady parses the JSON reply, names
 * each listed color "Detect 0", "Detect 1" and so on, loads the mask file and hands it to
 * postDetectorData. That method isolates each color, cleans it morphologically, traces and
 * simplifies contours, snaps close vertices of different contours together and stores float
 * polygons in Detects.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.IO;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace ObjectMarkup.AI
{
    public class SegmentationDetector
    {
        /// <summary>
        /// Copied from Run's argument; it only gates the console output of reply failures in
        /// onResultReady, while the command echo in Detect prints regardless.
        /// </summary>
        private bool isLoggerOn = false;
        /// <summary>
        /// Gate for Detect: set by the bridge's start and result callbacks, cleared by Detect and
        /// Stop.
        /// </summary>
        public bool isReady = false;
        /// <summary>
        /// Result of the last reply, one entry per traced polygon, so several entries can share a
        /// name. It is cleared at the start of every result callback and stays empty when the reply
        /// fails or cannot be parsed.
        /// </summary>
        public List<(string, PointF[])> Detects = new List<(string, PointF[])>();

        private PythonBridge pythonBridge;

        public event PythonBridge.PyBridgeEvent onDetectorReadyEvent;

        public event PythonBridge.PyBridgeEvent onDetectorWorkStartEvent;

        public event PythonBridge.PyBridgeEvent onDetectorWorkDoneEvent;

        public event PythonBridge.PyBridgeEvent onStopEvent;

        public void Detect(string framePath)
        {
            // Returns without effect before Run, after Stop, or while an earlier request is still
            // pending.
            if (pythonBridge == null || !isReady) return;
            // Cleared before sending so that a second call made before onResultReady runs returns
            // early instead of overlapping requests.
            isReady = false;
            // A frame path C:\f.png becomes {"detect":"C:\\f.png"}, since JSON escapes the
            // backslash.
            string jsonCommand = JObject.FromObject(new { detect = framePath }).ToString(Formatting.None);
            Console.WriteLine(jsonCommand);

            // Listeners hear work start before the command is handed to the bridge.
            onDetectorWorkStartEvent?.Invoke();
            pythonBridge.ExecuteScriptCommand(jsonCommand);
        }
        private void onStartingDone()
        {
            // Subscribed in Run; readiness is first granted only here, so Detect does nothing
            // until the bridge reports it has started.
            isReady = true;
            onDetectorReadyEvent?.Invoke();
        }

        public void Run(bool pyBridgeLogger = false)
        {
            isLoggerOn = pyBridgeLogger;
            // Run itself leaves isReady false; the interpreter, script and argument come from the
            // static fields at the end of the class.
            pythonBridge = new PythonBridge(pyExe, pyScript, pyArgv, pyBridgeLogger);

            pythonBridge.OnStartingDoneEvent += onStartingDone;
            pythonBridge.OnResultReadyEvent += onResultReady;
            
        }

        public void Stop()
        {
            // Needs a bridge created by Run. Afterwards Detect returns early until Run is called
            // again.
            pythonBridge.CloseBridge();
            pythonBridge = null;
            isReady = false;
            onStopEvent?.Invoke();
        }

        public void onResultReady(bool isSuccessful)
        {
            // Cleared before any outcome check, so listeners never see the previous frame's
            // polygons after this callback.
            Detects.Clear();

            // if task is Incomplete
            if (!isSuccessful)
            {
                // A failed task still restores readiness and raises the done event, so a listener
                // waiting on it is released with an empty Detects.
                isReady = true;
                onDetectorWorkDoneEvent?.Invoke();
                return;
            }

            string result = pythonBridge.GetResult();
            try
            {
                dynamic obj = JObject.Parse(result);

                if (obj == null)
                {
                    // Returning here still runs the finally block below.
                    return;
                }

                // The reply is read as status, data holding the mask file path, colors as a list
                // of [r, g, b] triples, or message when status is false.
                if (obj.status == true)
                {
                    string maskPath = obj.data;
                    Dictionary<string, Color> colorPallete = new Dictionary<string, Color>();

                    int i = 0;
                    // Names follow the order of colors, so the third color becomes "Detect 2". A
                    // channel outside 0 to 255 makes Color.FromArgb throw, which ends in the catch
                    // below.
                    foreach (dynamic color in obj.colors)
                    {
                        int r = (int)color[0];
                        int g = (int)color[1];
                        int b = (int)color[2];

                        colorPallete.Add($"Detect {i}", Color.FromArgb(r, g, b));
                        i++;
                    }

                    var segmentationMask = new Bitmap(maskPath);
                    Detects = postDetectorData(segmentationMask, colorPallete);
                    segmentationMask.Dispose();
                }
                else
                {
                    // A false status is raised as an exception so its message goes through the
                    // same logging path as parse errors.
                    throw new Exception(obj.message);
                }
            }
            catch (Exception ex)
            {
                // Errors are swallowed; they are written to the console only when the logger flag
                // was set in Run.
                if(isLoggerOn)
                {
                    Console.WriteLine("Segmentation Detector Exceprion:" + ex.Message);
                }
            }
            finally
            {
                // Runs after success, failure and the early return alike, so every reply
                // re-enables Detect exactly once.
                isReady = true;
                onDetectorWorkDoneEvent?.Invoke();
            }
        }

        /// <summary>
        /// The Douglas-Peucker tolerance scales with each contour's closed perimeter: a 1000 px
        /// perimeter gives 0.5 px at 0.0005 and 2 px at the default 0.002. Names and order are
        /// kept.
        /// </summary>
        private List<(string, Point[])> ApproxCountors(List<(string, Point[])> contours, float epsilonCoef = 0.0020f)
        {
            var result = new List<(string, Point[])>(contours.Count);
            foreach (var dict in contours)
            {
                string name = dict.Item1;
                var contour = new VectorOfPoint(dict.Item2);

                double epsilon = epsilonCoef * CvInvoke.ArcLength(contour, true);
                CvInvoke.ApproxPolyDP(contour, contour, epsilon, true);

                result.Add((name, contour.ToArray()));
            }
            return result;
        }

        /// <summary>
        /// Applies the same perimeter-scaled simplification to a float polygon without touching
        /// detector state; the input list is not changed.
        /// </summary>
        public static List<PointF> simpleAproxPoligon(List< PointF > polygon, float epsilonCoef = 0.0020f)
        {
            var polyContour = new VectorOfPointF(polygon.ToArray());

            double epsilon = epsilonCoef * CvInvoke.ArcLength(polyContour, true);
            CvInvoke.ApproxPolyDP(polyContour, polyContour, epsilon, true);

            return new List<PointF>(polyContour.ToArray());
        }

        /// <summary>
        /// Moves vertices of different contours that lie within a small window of each other to
        /// their shared midpoint, so neighboring regions meet. Every ordered pair of contours is
        /// visited, so each pair is handled twice, and the arrays are changed in place.
        /// </summary>
        private List<(string, Point[])> SubtendPoints(List<(string, Point[])> contours)
        {
            RectangleF pointer = new RectangleF(0, 0, 5, 5);
            for (int detectIndex = 0; detectIndex <= contours.Count() - 1; detectIndex++)
            {
                var cnt = contours[detectIndex];
                for (int detectIndex2 = 0; detectIndex2 <= contours.Count() - 1; detectIndex2++)
                {
                    var cnt2 = contours[detectIndex2];
                    // Tuple equality compares the name and the array reference, so only a contour
                    // paired with itself is skipped; vertices within one contour are never merged.
                    if (cnt == cnt2) continue;

                    for (int pointIndex = 0; pointIndex <= cnt.Item2.Length - 1; pointIndex++)
                    {
                        var p = cnt.Item2[pointIndex];
                        for (int pointIndex2 = 0; pointIndex2 <= cnt2.Item2.Length - 1; pointIndex2++)
                        {
                            var p2 = cnt2.Item2[pointIndex2];
                            // For p = (10,10), 10 - 2.5 = 7.5 truncates to 7, so the window spans
                            // 7 up to but not including 12 on both axes: (11,8) matches, (12,10)
                            // does not.
                            pointer.Location = new Point((int)(p.X - pointer.Width / 2), (int)(p.Y - pointer.Height / 2));
                            if (pointer.Contains(p2))
                            {
                                // Integer division rounds down: (10,10) and (11,8) give (10,9).
                                int pX = (p.X + p2.X) / 2;
                                int pY = (p.Y + p2.Y) / 2;

                                // p was read before the inner loop, so later matches for this
                                // vertex still measure from its old position and the last match
                                // wins.
                                contours[detectIndex].Item2[pointIndex] = new Point(pX, pY);
                                contours[detectIndex2].Item2[pointIndex2] = new Point(pX, pY);
                            }
                        }
                    }
                }
            }

            return contours;
        }

        /// <summary>
        /// Grayscale variant: each palette entry is matched by its red component alone, as an exact
        /// gray level.
        /// </summary>
        public List<(string, PointF[])> postDetectorData(Image<Gray, byte> sigmentationMask, Dictionary<string, Color> colorPallete, float epsilonCoef = 0.000500f)
        {
            List<(string, Point[])> contours = new List<(string, Point[])>();
            foreach (var keyPair in colorPallete)
            {
                string detectName = keyPair.Key;
                Color detectColor = keyPair.Value;

                Gray lowerBound = new Gray(detectColor.R);

                // Equal lower and upper bounds keep only pixels of exactly that level, giving 255
                // for matches and 0 elsewhere.
                Image<Gray, byte> mask = sigmentationMask.InRange(lowerBound, lowerBound);

                Mat element = CvInvoke.GetStructuringElement(ElementShape.Rectangle, new System.Drawing.Size(3, 3), new System.Drawing.Point(1, 1));

                // The 3x3 opening removes isolated specks, the 15x15 closing fills gaps narrower
                // than the kernel, and the 5x5 opening trims spurs the closing leaves. Anchor
                // (-1,-1) means the kernel center.
                mask = mask.MorphologyEx(Emgu.CV.CvEnum.MorphOp.Open, element, new System.Drawing.Point(-1, -1), 1, BorderType.Reflect101, new MCvScalar(0));
                element = CvInvoke.GetStructuringElement(Emgu.CV.CvEnum.ElementShape.Rectangle, new System.Drawing.Size(15, 15), new System.Drawing.Point(1, 1));
                mask = mask.MorphologyEx(Emgu.CV.CvEnum.MorphOp.Close, element, new System.Drawing.Point(-1, -1), 1, BorderType.Reflect101, new MCvScalar(0));
                element = CvInvoke.GetStructuringElement(Emgu.CV.CvEnum.ElementShape.Rectangle, new System.Drawing.Size(5, 5), new System.Drawing.Point(1, 1));
                mask = mask.MorphologyEx(Emgu.CV.CvEnum.MorphOp.Open, element, new System.Drawing.Point(-1, -1), 1, BorderType.Reflect101, new MCvScalar(0));

                Mat m = new Mat();
                mask.Mat.ConvertTo(m, Emgu.CV.CvEnum.DepthType.Cv8U, 1, 0);

                // List retrieval returns outer and hole borders as a flat list, so a region with a
                // hole yields two polygons under the same name.
                Point[][] res = m.FindContour(null, Emgu.CV.CvEnum.RetrType.List, Emgu.CV.CvEnum.ChainApproxMethod.ChainApproxTc89Kcos);
                foreach(Point[] polygon in res)
                {
                    contours.Add((detectName, polygon));
                }
                
            }

            // Simplification runs first so that the midpoints written by SubtendPoints are the
            // final vertices.
            contours = ApproxCountors(contours, epsilonCoef);
            contours = SubtendPoints(contours);

            List<(string, PointF[])> float_contours = new List<(string, PointF[])>(contours.Count());
            for (int detectIndex = 0; detectIndex <= contours.Count() - 1; detectIndex++)
            {
                var cnt = new List<PointF>(contours[detectIndex].Item2.Length);
                for (int pointIndex = 0; pointIndex <= contours[detectIndex].Item2.Length - 1; pointIndex++)
                {
                    cnt.Add(new PointF(contours[detectIndex].Item2[pointIndex].X, contours[detectIndex].Item2[pointIndex].Y));
                }

                float_contours.Add((contours[detectIndex].Item1, cnt.ToArray()));
            }

            return float_contours;
        }
        /// <summary>
        /// Full-color variant used by onResultReady; a pixel must equal all three channels of a
        /// palette color.
        /// </summary>
        public List<(string, PointF[])> postDetectorData(Bitmap sigmentationMask, Dictionary<string, Color> colorPallete)
        {

            Image<Bgr, Byte> cImage = new Image<Bgr, byte>(sigmentationMask);
            List<(string, Point[])> contours = new List<(string, Point[])>();
            foreach (var keyPair in colorPallete)
            {
                string detectName = keyPair.Key;
                Color detectColor = keyPair.Value;

                // The Emgu Bgr constructor takes blue, green, red, so the Color's channels are
                // reordered to fit the image's BGR layout.
                Bgr lowerBound = new Bgr(detectColor.B, detectColor.G, detectColor.R);

                Image<Gray, byte> mask = cImage.InRange(lowerBound, lowerBound);

                Mat element = CvInvoke.GetStructuringElement(ElementShape.Rectangle, new System.Drawing.Size(3, 3), new System.Drawing.Point(1, 1));

                mask = mask.MorphologyEx(Emgu.CV.CvEnum.MorphOp.Open, element, new System.Drawing.Point(-1, -1), 1, BorderType.Reflect101, new MCvScalar(0));
                element = CvInvoke.GetStructuringElement(Emgu.CV.CvEnum.ElementShape.Rectangle, new System.Drawing.Size(15, 15), new System.Drawing.Point(1, 1));
                mask = mask.MorphologyEx(Emgu.CV.CvEnum.MorphOp.Close, element, new System.Drawing.Point(-1, -1), 1, BorderType.Reflect101, new MCvScalar(0));
                element = CvInvoke.GetStructuringElement(Emgu.CV.CvEnum.ElementShape.Rectangle, new System.Drawing.Size(5, 5), new System.Drawing.Point(1, 1));
                mask = mask.MorphologyEx(Emgu.CV.CvEnum.MorphOp.Open, element, new System.Drawing.Point(-1, -1), 1, BorderType.Reflect101, new MCvScalar(0));

                Mat m = new Mat();
                mask.Mat.ConvertTo(m, Emgu.CV.CvEnum.DepthType.Cv8U, 1, 0);

                Point[][] res = m.FindContour(null, Emgu.CV.CvEnum.RetrType.List, Emgu.CV.CvEnum.ChainApproxMethod.ChainApproxTc89Kcos);
                foreach (Point[] polygon in res)
                {
                    contours.Add((detectName, polygon));
                }
            }

            // The fixed coefficient equals the grayscale variant's default, so both variants
            // simplify alike.
            contours = ApproxCountors(contours, 0.0005f);
            contours = SubtendPoints(contours);

            List<(string, PointF[])> float_contours = new List<(string, PointF[])>(contours.Count());
            for (int detectIndex = 0; detectIndex <= contours.Count() - 1; detectIndex++)
            {
                var cnt = new List<PointF>(contours[detectIndex].Item2.Length);
                for (int pointIndex = 0; pointIndex <= contours[detectIndex].Item2.Length - 1; pointIndex++)
                {
                    cnt.Add(new PointF(contours[detectIndex].Item2[pointIndex].X, contours[detectIndex].Item2[pointIndex].Y));
                }

                float_contours.Add((contours[detectIndex].Item1, cnt.ToArray()));
            }

            return float_contours;
        }

        /// <summary>
        /// Read by Run when it builds the bridge, so changing it affects only later Run calls.
        /// </summary>
        public static string pyExe = @"python";
        /// <summary>
        /// The script path is built from the program's own folder, so the helper location does not
        /// depend on the current directory; the interpreter gets it with the system's separators.
        /// </summary>
        public static string pyScript = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AI", "SegmentationDetector", "scr", "SegmentationDetector.py");
        /// <summary>
        /// Passed to the bridge as the script's argument; unlike pyScript it is a relative path.
        /// </summary>
        public static string pyArgv = @"AI\SegmentationDetector\scr\LNMN2.h5";
    }
}

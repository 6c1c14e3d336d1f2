/*
 * Checks the around detector and the segmentation detector as the program runs them, through a
 * helper each detector starts with Run, and drives a form's polygon control with made-up key and
 * mouse events to check the OpenCV polygon tools. Test images are drawn with System.Drawing into a
 * folder from Ui.NewDir, so the expected boxes follow from the drawing calls. The detector tests
 * hook onDetectorWorkDoneEvent, call Run, wait for isReady, then Detect, wait for the event, and
 * Stop. Results arrive through events, so WaitFor polls while pumping window messages. Two tests
 * change static settings and restore them in finally blocks.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using ObjectMarkup.AI;
using Xunit;

namespace ObjectMarkup.Tests
{
    /// <summary>
    /// The around and segmentation detectors, run as the program runs them, and the polygon tools
    /// that go through OpenCV.
    /// </summary>
    public class AiDetectorTests
    {
        /// <summary>Waits, letting the window handle what the helpers hand it meanwhile.</summary>
        private static void WaitFor(Func<bool> done, int seconds = 30)
        {
            var clock = Stopwatch.StartNew();
            // Polls every 50 ms, and DoEvents lets events that the detectors raise through the
            // window message loop run on this thread. After the time limit, done() is asked once
            // more, so a result that arrives at the last moment still passes, and a real timeout
            // fails with "timed out".
            while (!done() && clock.Elapsed.TotalSeconds < seconds)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(50);
            }
            Assert.True(done(), "timed out");
        }

        /// <summary>Grey noise with the same 20x20 black-and-white block pattern at each place.</summary>
        private static string PatternImage(params Point[] places)
        {
            string path = Path.Combine(Ui.NewDir(), "pattern.png");
            // The fixed seed makes the noise and the block pattern the same on every run, which
            // keeps the expected detections stable. Next(90, 130) gives greys 90..129.
            var random = new Random(1);
            using (var image = new Bitmap(200, 120))
            {
                for (int x = 0; x < 200; x++)
                    for (int y = 0; y < 120; y++)
                    {
                        int v = random.Next(90, 130);
                        image.SetPixel(x, y, Color.FromArgb(v, v, v));
                    }
                // Holds one colour for each 5x5 cell of the 20x20 block. Pixel (x, y) uses cell
                // x/5*4 + y/5; for example (7, 12) uses cell 1*4+2 = 6. Each place must leave the
                // whole block inside 200x120, or SetPixel throws.
                bool[] blocks = Enumerable.Range(0, 16).Select(i => random.Next(2) == 1).ToArray();
                foreach (Point p in places)
                    for (int x = 0; x < 20; x++)
                        for (int y = 0; y < 20; y++)
                            image.SetPixel(p.X + x, p.Y + y, blocks[x / 5 * 4 + y / 5] ? Color.White : Color.Black);
                image.Save(path, ImageFormat.Png);
            }
            return path;
        }

        [Fact]
        public void AroundDetectorFindsTheSamePatternInsideTheSearchRegion()
        {
            // The search region of (100, 40, 20, 20) is (80, 20, 60, 60): the second pattern lies
            // inside it, the third outside.
            string frame = PatternImage(new Point(100, 40), new Point(80, 60), new Point(160, 95));
            var detector = new ArroundDetector();
            bool done = false;
            detector.onDetectorWorkDoneEvent += () => done = true;
            void RunAndDetect()
            {
                done = false;
                detector.Run();
                WaitFor(() => detector.isReady);
                // The pattern at the given rectangle is the one searched for. The expected result
                // lists only the other copy, so the given place itself is not reported.
                detector.Detect(frame, "box", new Rectangle(100, 40, 20, 20));
                WaitFor(() => done);
                detector.Stop();
            }

            RunAndDetect();
            Assert.Equal(new[] { new Rectangle(80, 60, 20, 20) }, detector.Detects);
            Assert.Equal("box", detector.DetectsLabel);

            // A wider search region set before the next start reaches the helper.
            Settings.ArroundDetector.pos_loc_finder_search_region_w_coeff = 10;
            Settings.ArroundDetector.pos_loc_finder_search_region_h_coeff = 8;
            try
            {
                RunAndDetect();
            }
            finally
            {
                // These fields are static, so any value left here would carry into the other
                // tests. 3 is the value behind the 60x60 region of the first run.
                Settings.ArroundDetector.pos_loc_finder_search_region_w_coeff = 3;
                Settings.ArroundDetector.pos_loc_finder_search_region_h_coeff = 3;
            }
            // The order of the detections is not part of the check, so they are sorted by X first.
            Assert.Equal(new[] { new Rectangle(80, 60, 20, 20), new Rectangle(160, 95, 20, 20) }, detector.Detects.OrderBy(r => r.X));
        }

        [Fact]
        public void AroundDetectorIgnoresDetectBeforeStartAndAfterStop()
        {
            string frame = PatternImage(new Point(60, 50), new Point(90, 50));
            var detector = new ArroundDetector();
            bool started = false;
            detector.onDetectorWorkStartEvent += () => started = true;

            // A Detect before Run must not start any work.
            detector.Detect(frame, "box", new Rectangle(60, 50, 20, 20));
            Assert.False(started);

            detector.Run();
            // A Detect right after Run, before the helper reports ready, is expected to be dropped
            // too.
            detector.Detect(frame, "box", new Rectangle(60, 50, 20, 20));
            Assert.False(started);
            WaitFor(() => detector.isReady);

            bool stopped = false;
            detector.onStopEvent += () => stopped = true;
            // Reflection reads the private pythonBridge field, then PythonBridge.pyProcess, to get
            // the helper's process id. If either field is renamed, GetField gives null and the
            // test fails with a NullReferenceException.
            var bridge = typeof(ArroundDetector).GetField("pythonBridge", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(detector);
            int helper = ((Process)typeof(PythonBridge).GetField("pyProcess", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bridge)).Id;
            detector.Stop();
            Assert.True(stopped);
            // The helper process ends.
            WaitFor(() => { try { return Process.GetProcessById(helper).HasExited; } catch (ArgumentException) { return true; } });
            Assert.False(detector.isReady);
            detector.Detect(frame, "box", new Rectangle(60, 50, 20, 20));
            Assert.False(started);
        }
    
        [Fact]
        public void AroundDetectorGoesOnAfterAWarningAndRepliesItCannotRead()
        {
            // A helper that warns on stderr before its first reply, then answers null and nonsense.
            string helper = Path.Combine(Ui.NewDir(), "helper.py");
            // The script prints "Start Successful", then answers one reply for each line it reads
            // from stdin. The first reply comes after a stderr line and a half-second pause. It is
            // followed by "null" and then "nonsense".
            File.WriteAllText(helper, "import sys, time\nprint('Start Successful', flush=True)\nsys.stdin.readline()\n" +
                "print('warning', file=sys.stderr, flush=True)\ntime.sleep(0.5)\nprint('{\"Detect\":[[1,2,3,4]]}', flush=True)\n" +
                "sys.stdin.readline()\nprint('null', flush=True)\nsys.stdin.readline()\nprint('nonsense', flush=True)\nsys.stdin.readline()\n");
            string exe = ArroundDetector.pyExe;
            // pyExe and pyScript are static, so they are swapped only for this test and put back
            // in the finally block.
            ArroundDetector.pyExe = "python";
            ArroundDetector.pyScript = helper;
            var detector = new ArroundDetector();
            bool done = false;
            detector.onDetectorWorkDoneEvent += () => done = true;
            try
            {
                detector.Run();
                WaitFor(() => detector.isReady);
                // These are the expected Detects after each reply: the JSON [1,2,3,4] as
                // Rectangle(1, 2, 3, 4), then nothing for both "null" and "nonsense". After every
                // reply the detector must still be ready.
                foreach (var expected in new[] { new[] { new Rectangle(1, 2, 3, 4) }, new Rectangle[0], new Rectangle[0] })
                {
                    done = false;
                    detector.Detect("frame.png", "box", new Rectangle(0, 0, 5, 5));
                    WaitFor(() => done, 10);
                    Assert.Equal(expected, detector.Detects);
                    Assert.True(detector.isReady);
                }
                detector.Stop();
            }
            finally
            {
                ArroundDetector.pyExe = exe;
                ArroundDetector.pyScript = "";
            }
        }

        /// <summary>A 120x90 PNG frame: a dark left part and a bright right part.</summary>
        private static string TwoRegionFrame()
        {
            string dir = Ui.NewDir();
            using (var image = new Bitmap(120, 90))
            using (var g = Graphics.FromImage(image))
            {
                // The dark part covers columns 0..59 and the bright part covers columns 60..119.
                g.Clear(Color.FromArgb(30, 30, 30));
                g.FillRectangle(new SolidBrush(Color.FromArgb(220, 220, 220)), 60, 0, 60, 90);
                image.Save(Path.Combine(dir, "frame.png"), ImageFormat.Png);
            }
            return dir;
        }

        /// <summary>
        /// Width and height are max minus min, so an outline over pixel columns 0..59 has width 59.
        /// This is where the 59s and 89s in the expected boxes come from.
        /// </summary>
        private static RectangleF Bounds(PointF[] outline)
        {
            float left = outline.Min(p => p.X), top = outline.Min(p => p.Y);
            return new RectangleF(left, top, outline.Max(p => p.X) - left, outline.Max(p => p.Y) - top);
        }

        [Fact]
        public void SegmentationDetectOnTheFrameAddsPolygonsFollowingItsRegions()
        {
            var form = Ui.NewForm();
            Ui.Call(form, "LoadAllImagesFromFolder", TwoRegionFrame());
            var polygons = form.markedObjectsMainControl.markedPolygonControl;
            form.SegmentationDetector.Run();
            WaitFor(() => form.SegmentationDetector.isReady);

            // The T key is expected to make the form detect on the shown frame and add one polygon
            // for each region. The wait ends when two polygons exist.
            polygons.MarkedPolygon_KeyDown(null, new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.T));
            WaitFor(() => form.framesMarkedObjects.getPolygons().Count == 2);
            form.SegmentationDetector.Stop();

            var outlines = form.framesMarkedObjects.getPolygons().Values.OrderBy(p => p.label).ToList();
            // Labels are compared after sorting by label, because the order in the dictionary is
            // not fixed by the test.
            Assert.Equal(new[] { "Detect_0", "Detect_1" }, outlines.Select(p => p.label));
            // Neighbouring outlines meet: the bright part's left edge snaps onto the dark part's
            // right edge.
            Assert.Equal(new RectangleF(0, 0, 59, 89), Bounds(outlines[0].Polygon.ToArray()));
            Assert.Equal(new RectangleF(59, 0, 60, 89), Bounds(outlines[1].Polygon.ToArray()));
        }

        [Fact]
        public void SegmentationDetectorAnswersNothingForAFrameItCannotRead()
        {
            string jpeg = Path.Combine(Ui.NewDir(), "frame.jpg");
            // A blank 20x20 bitmap saved as JPEG. The test only needs the done event to fire and
            // Detects to come back empty for it.
            new Bitmap(20, 20).Save(jpeg, ImageFormat.Jpeg);
            var detector = new SegmentationDetector();
            bool done = false;
            detector.onDetectorWorkDoneEvent += () => done = true;
            detector.Run();
            WaitFor(() => detector.isReady);

            detector.Detect(jpeg);
            WaitFor(() => done);
            detector.Stop();

            Assert.Empty(detector.Detects);
        }

        [Fact]
        public void MaskColoursBecomeNamedOutlines()
        {
            using (var mask = new Bitmap(100, 60))
            using (var g = Graphics.FromImage(mask))
            {
                g.Clear(Color.Black);
                // Brushes.Red is (255, 0, 0) and Brushes.Lime is (0, 255, 0), the same colours as
                // the label dictionary below. The expected labels follow the dictionary's order.
                g.FillRectangle(Brushes.Red, 10, 10, 30, 40);
                g.FillRectangle(Brushes.Lime, 60, 20, 30, 30);
                // A speck of the car's colour is noise that the cleanup removes.
                g.FillRectangle(Brushes.Red, 70, 5, 1, 1);
                var outlines = new SegmentationDetector().postDetectorData(mask,
                    new System.Collections.Generic.Dictionary<string, Color> { { "car", Color.Red }, { "road", Color.Lime } });

                Assert.Equal(new[] { "car", "road" }, outlines.Select(o => o.Item1));
                // The red box covers x 10..39 and y 10..49, so Bounds gives (10, 10, 29, 39). The
                // speck at (70, 5) must neither become an outline nor widen this box.
                Assert.Equal(new RectangleF(10, 10, 29, 39), Bounds(outlines[0].Item2));
                Assert.Equal(new RectangleF(60, 20, 29, 29), Bounds(outlines[1].Item2));
            }
        }

        [Fact]
        public void GrabCutModeTurnsTheObjectInTheRectangleIntoAPolygon()
        {
            string dir = Ui.NewDir();
            using (var image = new Bitmap(120, 90))
            using (var g = Graphics.FromImage(image))
            {
                g.Clear(Color.White);
                // The circle spans x 40..80 and y 25..65. The ranges below allow 3 pixels either
                // side of those edges.
                g.FillEllipse(new SolidBrush(Color.FromArgb(40, 60, 160)), 40, 25, 40, 40);
                image.Save(Path.Combine(dir, "frame.png"), ImageFormat.Png);
            }
            var form = Ui.NewForm();
            Ui.Call(form, "LoadAllImagesFromFolder", dir);
            var polygons = form.markedObjectsMainControl.markedPolygonControl;
            float k = polygons.resizeCoef;
            // Turns frame pixels into control coordinates by multiplying by resizeCoef and
            // rounding up.
            System.Windows.Forms.MouseEventArgs At(int x, int y) =>
                new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, (int)Math.Ceiling(x * k), (int)Math.Ceiling(y * k), 0);

            // G, then a left drag from (30, 15) to (95, 78) that encloses the circle, then E. The
            // test expects this to leave exactly one polygon, labelled "Object".
            polygons.MarkedPolygon_KeyDown(null, new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.G));
            polygons.MarkedPolygon_MouseDown(null, At(30, 15));
            polygons.MarkedPolygon_MouseMove(null, At(95, 78));
            polygons.MarkedPolygon_MouseUp(null, At(95, 78));
            polygons.MarkedPolygon_KeyDown(null, new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.E));

            var made = form.framesMarkedObjects.getPolygons().Values.Single();
            Assert.Equal("Object", made.label);
            var box = Bounds(made.Polygon.ToArray());
            Assert.InRange(box.Left, 37, 43);
            Assert.InRange(box.Top, 22, 28);
            Assert.InRange(box.Right, 77, 83);
            Assert.InRange(box.Bottom, 62, 68);
        }

        [Fact]
        public void MagnetCountersPullAPointOntoTheNearbyEdge()
        {
            string dir = Ui.NewDir();
            using (var image = new Bitmap(120, 90))
            using (var g = Graphics.FromImage(image))
            {
                g.Clear(Color.Black);
                g.FillRectangle(Brushes.White, 60, 0, 60, 90);
                image.Save(Path.Combine(dir, "frame.png"), ImageFormat.Png);
            }
            var form = Ui.NewForm();
            Ui.Call(form, "LoadAllImagesFromFolder", dir);
            var polygons = form.markedObjectsMainControl.markedPolygonControl;

            // With the menu item unchecked, the point comes back unchanged.
            Assert.Equal(new Point(50, 40), polygons.MagnetCounters(new Point(50, 40)));
            form.useMagnetCountersToolStripMenuItem.Checked = true;
            // When it is checked, (50, 40) is expected to move onto the black-to-white edge at x =
            // 60 while keeping about the same y.
            Point snapped = polygons.MagnetCounters(new Point(50, 40));

            Assert.InRange(snapped.X, 59, 61);
            Assert.InRange(snapped.Y, 38, 42);
        }
    }
}

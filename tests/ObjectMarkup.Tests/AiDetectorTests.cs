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
    /// <summary>The around and segmentation detectors, run as the program runs them.</summary>
    public class AiDetectorTests
    {
        private static void WaitFor(Func<bool> done, int seconds = 30)
        {
            var clock = Stopwatch.StartNew();
            while (!done() && clock.Elapsed.TotalSeconds < seconds)
            {
                Thread.Sleep(50);
            }
            Assert.True(done(), "timed out");
        }

        /// <summary>Grey noise with the same 20x20 black-and-white block pattern at each place.</summary>
        private static string PatternImage(params Point[] places)
        {
            string path = Path.Combine(Ui.NewDir(), "pattern.png");
            var random = new Random(1);
            using (var image = new Bitmap(200, 120))
            {
                for (int x = 0; x < 200; x++)
                    for (int y = 0; y < 120; y++)
                    {
                        int v = random.Next(90, 130);
                        image.SetPixel(x, y, Color.FromArgb(v, v, v));
                    }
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
            detector.Run();
            WaitFor(() => detector.isReady);

            detector.Detect(frame, "box", new Rectangle(100, 40, 20, 20));
            WaitFor(() => done);
            detector.Stop();

            Assert.Equal(new[] { new Rectangle(80, 60, 20, 20) }, detector.Detects);
            Assert.Equal("box", detector.DetectsLabel);
        }

        [Fact]
        public void AroundDetectorIgnoresDetectBeforeStartAndAfterStop()
        {
            string frame = PatternImage(new Point(60, 50), new Point(90, 50));
            var detector = new ArroundDetector();
            bool started = false;
            detector.onDetectorWorkStartEvent += () => started = true;

            detector.Detect(frame, "box", new Rectangle(60, 50, 20, 20));
            Assert.False(started);

            detector.Run();
            detector.Detect(frame, "box", new Rectangle(60, 50, 20, 20));
            Assert.False(started);
            WaitFor(() => detector.isReady);

            bool stopped = false;
            detector.onStopEvent += () => stopped = true;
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
    }
}

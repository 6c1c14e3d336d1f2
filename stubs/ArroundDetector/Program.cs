// Stand-in for the neural around detector (AI/ArroundDetector/ArroundDetector.exe) whose weights
// can't be had. It speaks the PythonBridge line protocol: prints "Start Successful" when ready,
// then for each JSON line {"framePath": ..., "rect": ...} answers one line
// {"Detect":[[x,y,w,h],...]} (an empty list, the error on stderr, when it can't serve one).
// Arguments, in the order ArroundDetector.pyArgv builds them: search region height and width
// coefficients, step x and y fractions, IoU threshold, similarity threshold, network path (not
// read). The rect's patch is compared (normalised correlation)
// with same-size windows in the search region, the rect scaled by the coefficients about its
// centre, stepped by the step fractions of its size; a window is kept when it reaches the
// similarity threshold and its IoU with the query and with every window kept before stays under
// the IoU threshold.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using OpenCvSharp;

namespace ArroundDetector
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The program starts this one by a path with Windows separators, which Mono keeps in
            // the application folder; the libraries beside it are found here instead.
            string folder = Path.GetDirectoryName(typeof(Program).Assembly.Location.Replace('\\', '/'));
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                string file = Path.Combine(folder, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(file) ? Assembly.LoadFrom(file) : null;
            };
            return Serve(args);
        }

        private static int Serve(string[] args)
        {
            float F(int i) => float.Parse(args[i], CultureInfo.InvariantCulture);
            float regionH = F(0), regionW = F(1), stepX = F(2), stepY = F(3), iouThreshold = F(4), similarity = F(5);
            Console.WriteLine("Start Successful");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    var (framePath, rect) = ParseRequest(line);
                    var found = Detect(framePath, rect, regionW, regionH, stepX, stepY, iouThreshold, similarity);
                    Console.WriteLine("{\"Detect\":[" + string.Join(",", found.Select(r => $"[{r.X},{r.Y},{r.Width},{r.Height}]")) + "]}");
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e.Message);
                    Console.WriteLine("{\"Detect\":[]}");
                }
            }
            return 0;
        }

        /// <summary>
        /// Reads the frame path and the rectangle, which arrives as "x, y, w, h" or as an object
        /// with X, Y, Width and Height.
        /// </summary>
        private static (string, Rect) ParseRequest(string json)
        {
            var path = Regex.Match(json, "\"framePath\"\\s*:\\s*\"((?:[^\"\\\\]|\\\\.)*)\"").Groups[1].Value;
            path = Regex.Unescape(path).Replace('\\', '/');
            var text = Regex.Match(json, "\"rect\"\\s*:\\s*\"([^\"]*)\"");
            int[] v;
            if (text.Success)
            {
                v = text.Groups[1].Value.Split(',').Select(s => int.Parse(s.Trim())).ToArray();
            }
            else
            {
                v = new[] { "X", "Y", "Width", "Height" }
                    .Select(k => int.Parse(Regex.Match(json, "\"" + k + "\"\\s*:\\s*(-?\\d+)").Groups[1].Value)).ToArray();
            }
            return (path, new Rect(v[0], v[1], v[2], v[3]));
        }

        private static double IoU(Rect a, Rect b)
        {
            var inter = a & b;
            double common = inter.Width > 0 && inter.Height > 0 ? inter.Width * (double)inter.Height : 0;
            return common / (a.Width * (double)a.Height + b.Width * (double)b.Height - common);
        }

        private static List<Rect> Detect(string framePath, Rect query, float regionW, float regionH, float stepX, float stepY,
            float iouThreshold, float similarity)
        {
            var kept = new List<Rect>();
            using (var frame = Cv2.ImRead(framePath, ImreadModes.Grayscale))
            {
                var whole = new Rect(0, 0, frame.Width, frame.Height);
                query &= whole;
                if (frame.Empty() || query.Width < 2 || query.Height < 2)
                {
                    return kept;
                }
                int width = (int)Math.Round(query.Width * regionW), height = (int)Math.Round(query.Height * regionH);
                var region = new Rect(query.X + query.Width / 2 - width / 2, query.Y + query.Height / 2 - height / 2, width, height) & whole;
                using (var template = new Mat(frame, query))
                using (var area = new Mat(frame, region))
                using (var scores = new Mat())
                {
                    Cv2.MatchTemplate(area, template, scores, TemplateMatchModes.CCoeffNormed);
                    int sx = Math.Max(1, (int)Math.Round(query.Width * stepX)), sy = Math.Max(1, (int)Math.Round(query.Height * stepY));
                    var candidates = new List<(double score, Rect window)>();
                    // Each step cell gives its best window.
                    for (int y = 0; y < scores.Rows; y += sy)
                    {
                        for (int x = 0; x < scores.Cols; x += sx)
                        {
                            using (var cell = new Mat(scores, new Rect(x, y, Math.Min(sx, scores.Cols - x), Math.Min(sy, scores.Rows - y))))
                            {
                                Cv2.MinMaxLoc(cell, out _, out double best, out _, out Point at);
                                var window = new Rect(region.X + x + at.X, region.Y + y + at.Y, query.Width, query.Height);
                                if (best >= similarity && IoU(window, query) < iouThreshold)
                                {
                                    candidates.Add((best, window));
                                }
                            }
                        }
                    }
                    foreach (var (_, window) in candidates.OrderByDescending(c => c.score))
                    {
                        if (kept.All(k => IoU(k, window) < iouThreshold))
                        {
                            kept.Add(window);
                        }
                    }
                }
            }
            return kept;
        }
    }
}

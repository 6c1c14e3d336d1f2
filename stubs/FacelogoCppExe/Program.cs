// Stand-in for the outside C++ face / tracking / frame tool that the program runs as
// BrarovelFacelogoCppExe.exe (CallExe.run). It does the same jobs through OpenCvSharp and writes
// its results in the program's own single-file markup format:
//   -detect_faces_pwn | -detect_faces_and_adjust_pwn -frame_names F -out_file O
//       faces found by OpenCV's Haar cascade (Debian's opencv-data); the ten landmark points, whose
//       model can't be had, are placed at fixed proportions of each face box, and the "adjust" mode
//       moves the eye points onto the eyes that the eye cascade finds.
//   -track_objects -rects R -im_dir D -out_file O
//       each rectangle or face of R followed from its frame through the later frames of D (sorted
//       by name) by template matching near its last place, keeping its id and label.
//   -save_frames -avi A -aspect_ratio r -frame_begin b -frame_end e -out_dir D -out_file O
//       frames b..e of the video cropped about the centre to the aspect ratio, saved to D as PNG,
//       their paths one a line in O.
// The output file is written only when the job succeeds; the exit code is 0 then, 1 otherwise.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using OpenCvSharp;

namespace FacelogoCppExe
{
    public static class Program
    {
        private const string CascadeFolder = "/usr/share/opencv4/haarcascades/";
        private static readonly string[] ImageExtensions = { ".png", ".jpg", ".bmp" };

        public static int Main(string[] args)
        {
            try
            {
                var options = new Dictionary<string, string>();
                for (int i = 1; i + 1 < args.Length; i += 2)
                {
                    // The program builds Windows paths; this stand-in runs where '/' separates.
                    options[args[i]] = args[i + 1].Replace('\\', '/');
                }
                List<string> lines;
                switch (args.Length > 0 ? args[0] : "")
                {
                    case "-detect_faces_pwn":
                        lines = DetectFaces(File.ReadAllLines(options["-frame_names"]), false);
                        break;
                    case "-detect_faces_and_adjust_pwn":
                        lines = DetectFaces(File.ReadAllLines(options["-frame_names"]), true);
                        break;
                    case "-track_objects":
                        lines = TrackObjects(options["-rects"], options["-im_dir"]);
                        break;
                    case "-save_frames":
                        lines = SaveFrames(options["-avi"], float.Parse(options["-aspect_ratio"], CultureInfo.InvariantCulture),
                            int.Parse(options["-frame_begin"]), int.Parse(options["-frame_end"]), options["-out_dir"]);
                        break;
                    default:
                        throw new ArgumentException("Unknown mode: " + string.Join(" ", args));
                }
                File.WriteAllLines(options["-out_file"], lines);
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }

        private static string Num(float value) => value.ToString("G", CultureInfo.InvariantCulture);

        private static string Header(Mat frame) => $"Frame_width: {frame.Width} Frame_height: {frame.Height}";

        private static string FrameLine(string path, int number) => $"Frame_name: {Path.GetFileName(path)} Frame_number: {number}";

        /// <summary>A face line as FaceInfo.ToString writes it.</summary>
        private static string FaceLine(int id, Point2f[] points, string label)
        {
            return $"Face_id: {id} Face_coordinates: [" + string.Join("; ", points.Select(p => Num(p.X) + " " + Num(p.Y))) + "] Face_label: " + label;
        }

        /// <summary>A rectangle line as RectangleInfo.ToString writes it.</summary>
        private static string RectLine(int id, Rect2f r, string label)
        {
            return $"Rect_id: {id} Rect_coordinates: [{Num(r.X)}; {Num(r.Y)}; {Num(r.Width)}; {Num(r.Height)}] Rect_label: " + label;
        }

        /// <summary>
        /// The ten points in the program's order: right eye outer, centre, inner; left eye inner,
        /// centre, outer; nose; mouth right, centre, left (the face's right is the image's left).
        /// </summary>
        private static Point2f[] FacePoints(Rect face, Point2f? rightEye = null, Point2f? leftEye = null)
        {
            Point2f At(float x, float y) => new Point2f(face.X + x * face.Width, face.Y + y * face.Height);
            Point2f right = rightEye ?? At(0.3f, 0.4f), left = leftEye ?? At(0.7f, 0.4f);
            float half = 0.1f * face.Width;
            return new[]
            {
                new Point2f(right.X - half, right.Y), right, new Point2f(right.X + half, right.Y),
                new Point2f(left.X - half, left.Y), left, new Point2f(left.X + half, left.Y),
                At(0.5f, 0.62f), At(0.35f, 0.8f), At(0.5f, 0.8f), At(0.65f, 0.8f)
            };
        }

        private static List<string> DetectFaces(IEnumerable<string> framePaths, bool adjust)
        {
            var lines = new List<string>();
            int id = 0;
            using (var faces = new CascadeClassifier(CascadeFolder + "haarcascade_frontalface_default.xml"))
            using (var eyes = new CascadeClassifier(CascadeFolder + "haarcascade_eye.xml"))
            {
                int number = 0;
                foreach (string path in framePaths.Where(p => p.Trim() != "").Select(p => p.Replace('\\', '/')))
                {
                    using (var frame = Cv2.ImRead(path))
                    using (var gray = new Mat())
                    {
                        if (frame.Empty())
                        {
                            throw new IOException("Can't read frame " + path);
                        }
                        if (lines.Count == 0)
                        {
                            lines.Add(Header(frame));
                        }
                        Cv2.CvtColor(frame, gray, ColorConversionCodes.BGR2GRAY);
                        Rect[] found = faces.DetectMultiScale(gray, 1.1, 5, HaarDetectionTypes.ScaleImage, new Size(30, 30));
                        if (found.Length > 0)
                        {
                            lines.Add(FrameLine(path, number));
                        }
                        foreach (Rect face in found)
                        {
                            Point2f? rightEye = null, leftEye = null;
                            if (adjust)
                            {
                                // Eyes are looked for in the upper half of the face only.
                                var upper = new Rect(face.X, face.Y, face.Width, face.Height / 2);
                                using (var part = new Mat(gray, upper))
                                {
                                    // The largest eye found on each side of the face is taken.
                                    foreach (Rect eye in eyes.DetectMultiScale(part, 1.05, 2, HaarDetectionTypes.ScaleImage, new Size(face.Width / 10, face.Width / 10))
                                        .OrderByDescending(e => e.Width * e.Height))
                                    {
                                        var centre = new Point2f(upper.X + eye.X + eye.Width / 2f, upper.Y + eye.Y + eye.Height / 2f);
                                        if (centre.X < face.X + face.Width / 2f)
                                            rightEye = rightEye ?? centre;
                                        else
                                            leftEye = leftEye ?? centre;
                                    }
                                }
                            }
                            lines.Add(FaceLine(id++, FacePoints(face, rightEye, leftEye), "Face"));
                        }
                    }
                    number++;
                }
            }
            if (lines.Count == 0)
            {
                throw new IOException("No frames given.");
            }
            return lines;
        }

        /// <summary>One object of the -rects file: its line parts, to move its points.</summary>
        private class Tracked
        {
            public int Id;
            public string Label;
            public Rect2f Box;
            public Point2f[] Face;

            public string Line(float dx, float dy)
            {
                return Face == null
                    ? RectLine(Id, new Rect2f(Box.X + dx, Box.Y + dy, Box.Width, Box.Height), Label)
                    : FaceLine(Id, Face.Select(p => new Point2f(p.X + dx, p.Y + dy)).ToArray(), Label);
            }
        }

        /// <summary>Reads the objects of a single-file markup, by frame name.</summary>
        private static Dictionary<string, List<Tracked>> ReadMarkup(string path)
        {
            var result = new Dictionary<string, List<Tracked>>();
            List<Tracked> current = null;
            foreach (string line in File.ReadLines(path).Skip(1))
            {
                string[] t = line.Split(new[] { ' ', '[', ']', ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (t.Length == 0)
                {
                    continue;
                }
                if (t[0] == "Frame_name:")
                {
                    int end = Array.IndexOf(t, "Frame_number:");
                    string name = string.Join(" ", t.Skip(1).Take((end < 0 ? t.Length : end) - 1));
                    result[name] = current = new List<Tracked>();
                    continue;
                }
                float F(int i) => float.Parse(t[i], CultureInfo.InvariantCulture);
                if (t[0] == "Rect_id:" && current != null)
                {
                    var box = new Rect2f(F(3), F(4), F(5), F(6));
                    current.Add(new Tracked { Id = int.Parse(t[1]), Box = box, Label = t[t.Length - 1] });
                }
                else if (t[0] == "Face_id:" && current != null)
                {
                    var points = Enumerable.Range(0, 10).Select(i => new Point2f(F(3 + 2 * i), F(4 + 2 * i))).ToArray();
                    float minX = points.Min(p => p.X), minY = points.Min(p => p.Y);
                    // The box followed for a face reaches from the eyes to below the mouth.
                    float width = points.Max(p => p.X) - minX, height = points.Max(p => p.Y) - minY;
                    var box = new Rect2f(minX - width * 0.3f, minY - height * 0.5f, width * 1.6f, height * 1.8f);
                    current.Add(new Tracked { Id = int.Parse(t[1]), Box = box, Face = points, Label = t[t.Length - 1] });
                }
            }
            return result;
        }

        private static List<string> TrackObjects(string rectsFile, string imageFolder)
        {
            var given = ReadMarkup(rectsFile);
            string[] frames = Directory.GetFiles(imageFolder)
                .Where(f => ImageExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                .OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal).ToArray();
            if (frames.Length == 0)
            {
                throw new IOException("No images in " + imageFolder);
            }
            var output = frames.Select(f => new List<string>()).ToArray();
            // Each object is followed from every frame where it is given until it is lost or
            // given again; its template is the part of that frame inside its box. An object given
            // where a carried track's box overlaps it (IoU at least 0.5) continues that track.
            var active = new Dictionary<int, (Tracked start, Mat template, Rect origin, Rect place)>();
            var images = new Mat[frames.Length];
            for (int i = 0; i < frames.Length; i++)
            {
                images[i] = Cv2.ImRead(frames[i], ImreadModes.Grayscale);
                given.TryGetValue(Path.GetFileName(frames[i]), out List<Tracked> here);
                var carried = new List<int>();
                foreach (int id in active.Keys.ToList())
                {
                    if (here != null && here.Any(o => o.Id == id))
                    {
                        continue;
                    }
                    var (start, template, origin, place) = active[id];
                    Rect? next = Follow(images[i], template, place);
                    if (next == null)
                    {
                        active.Remove(id);
                        continue;
                    }
                    active[id] = (start, template, origin, next.Value);
                    carried.Add(id);
                }
                foreach (Tracked o in here ?? new List<Tracked>())
                {
                    int same = carried.FindIndex(id => IoU(active[id].place, o.Box) >= 0.5);
                    if (same >= 0)
                    {
                        o.Id = carried[same];
                        carried.RemoveAt(same);
                    }
                    output[i].Add(o.Line(0, 0));
                    var box = Clip(o.Box, images[i]);
                    if (box.Width >= 4 && box.Height >= 4)
                    {
                        active[o.Id] = (o, new Mat(images[i], box).Clone(), box, box);
                    }
                }
                foreach (int id in carried)
                {
                    var (start, _, origin, place) = active[id];
                    output[i].Add(start.Line(place.X - origin.X, place.Y - origin.Y));
                }
            }
            var lines = new List<string> { Header(images[0]) };
            for (int i = 0; i < frames.Length; i++)
            {
                if (output[i].Count > 0)
                {
                    lines.Add(FrameLine(frames[i], i));
                    lines.AddRange(output[i]);
                }
            }
            return lines;
        }

        private static double IoU(Rect a, Rect2f b)
        {
            float width = Math.Min(a.Right, b.Right) - Math.Max(a.X, b.X), height = Math.Min(a.Bottom, b.Bottom) - Math.Max(a.Y, b.Y);
            if (width <= 0 || height <= 0)
            {
                return 0;
            }
            return width * height / (a.Width * a.Height + b.Width * b.Height - width * height);
        }

        private static Rect Clip(Rect2f box, Mat image)
        {
            int x = Math.Max(0, (int)box.X), y = Math.Max(0, (int)box.Y);
            int right = Math.Min(image.Width, (int)(box.X + box.Width)), bottom = Math.Min(image.Height, (int)(box.Y + box.Height));
            return new Rect(x, y, Math.Max(0, right - x), Math.Max(0, bottom - y));
        }

        /// <summary>
        /// Looks for the template within one template size around its last place; gives the new
        /// place, or null when no window correlates by at least 0.5.
        /// </summary>
        private static Rect? Follow(Mat image, Mat template, Rect last)
        {
            var area = Clip(new Rect2f(last.X - last.Width, last.Y - last.Height, last.Width * 3, last.Height * 3), image);
            if (area.Width < template.Width || area.Height < template.Height)
            {
                return null;
            }
            using (var window = new Mat(image, area))
            using (var result = new Mat())
            {
                Cv2.MatchTemplate(window, template, result, TemplateMatchModes.CCoeffNormed);
                Cv2.MinMaxLoc(result, out _, out double best, out _, out Point at);
                return best < 0.5 ? null : new Rect(area.X + at.X, area.Y + at.Y, last.Width, last.Height);
            }
        }

        private static List<string> SaveFrames(string video, float aspectRatio, int first, int last, string outFolder)
        {
            Directory.CreateDirectory(outFolder);
            var paths = new List<string>();
            using (var capture = new VideoCapture(video))
            using (var frame = new Mat())
            {
                if (!capture.IsOpened())
                {
                    throw new IOException("Can't open video " + video);
                }
                string name = Path.GetFileNameWithoutExtension(video);
                for (int i = 0; i <= last && capture.Read(frame) && !frame.Empty(); i++)
                {
                    if (i < first)
                    {
                        continue;
                    }
                    int width = frame.Width, height = frame.Height;
                    if (width > height * aspectRatio)
                    {
                        width = (int)Math.Round(height * aspectRatio);
                    }
                    else
                    {
                        height = (int)Math.Round(width / aspectRatio);
                    }
                    var crop = new Rect((frame.Width - width) / 2, (frame.Height - height) / 2, width, height);
                    string path = Path.Combine(outFolder, $"{name}_{i:D6}.png");
                    using (var part = new Mat(frame, crop))
                    {
                        Cv2.ImWrite(path, part);
                    }
                    paths.Add(Path.GetFullPath(path));
                }
            }
            if (paths.Count == 0)
            {
                throw new IOException("No frames in the range were read from " + video);
            }
            return paths;
        }
    }
}

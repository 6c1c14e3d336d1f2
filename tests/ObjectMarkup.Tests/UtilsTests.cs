/*
 * Drives the main form's mask, Mask-rcnn export and rectangle jobs by reflection on a small
 * dataset: one 40x30 frame, a markup file holding a road with a car inside it, and a two-class
 * scheme. Each test reads back pixels or JSON to check the result. The batch and rectangle tests
 * answer the program's file and folder dialogs ahead of time through Ui, so the dialogs close as
 * soon as they appear. The last test feeds hand-written Netpbm files to ImageLoader.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using MarkedMarkup;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ObjectMarkup.Tests
{
    /// <summary>Masks, Mask-rcnn export, rectangles from polygons and the Netpbm reader.</summary>
    public class UtilsTests
    {
        /// <summary>
        /// The road covers x 2..38 and y 2..28. The car, 10..20 on both axes, lies wholly inside
        /// it.
        /// </summary>
        private const string Road = "Poly_id: 1 Poly_coordinates: 4 [2; 2],[38; 2],[38; 28],[2; 28] Poly_label: road Poly_DrawIndex: 0";
        private const string Car = "Poly_id: 2 Poly_coordinates: 4 [10; 10],[20; 10],[20; 20],[10; 20] Poly_label: car Poly_DrawIndex: 1";

        /// <summary>
        /// A hole cut in the road at x 25..35, y 5..15. It ends in a newline because AppendAllText
        /// adds none.
        /// </summary>
        private const string Hole = "rootPoly_id: 1 Poly_coordinates: 4 [25; 5],[35; 5],[35; 15],[25; 15] Poly_label: _background_\n";

        /// <summary>An image folder, a markup file of a road with a car on it, and a scheme.</summary>
        private static (string images, string markup, string scheme) Dataset(string imagesParent = null, string images = null)
        {
            // An images parent puts the frames in a folder named "shots". The Mask-rcnn export
            // names its JSON file after that folder, as in shots.json.
            images = images ?? (imagesParent == null ? Ui.NewDir() : Path.Combine(imagesParent, "shots"));
            Directory.CreateDirectory(images);
            // A photo-like 24-bit frame: under Mono, pixels set on a 32-bit bitmap that a Graphics
            // also draws on can be overwritten by it.
            using (var frame = new Bitmap(40, 30, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
            {
                frame.Save(Path.Combine(images, "frame_0.png"), System.Drawing.Imaging.ImageFormat.Png);
            }
            // Markup and scheme go in a separate folder, and ColorScheme.json is later looked for
            // next to the scheme.
            string other = Ui.NewDir();
            string markup = Path.Combine(other, "markup.txt");
            File.WriteAllLines(markup, new[] { "info", "Frame_name: frame_0.png Frame_number: 0", Road, Car });
            string scheme = Path.Combine(other, "scheme.pcs");
            // The car has the higher priority (1 over 0), so where the two overlap it is painted
            // over the road.
            File.WriteAllLines(scheme, new[] { "road:(100,100,100):0", "car:(255,0,0):1" });
            return (images, markup, scheme);
        }

        private static Color Pixel(string path, int x, int y)
        {
            using (var image = new Bitmap(path))
            {
                // Rebuilding the colour from its ARGB value lets Assert.Equal compare it with
                // Color.FromArgb values by channels alone.
                return Color.FromArgb(image.GetPixel(x, y).ToArgb());
            }
        }

        [Fact]
        public void MaskPaintsEachClassInItsColourByPriority()
        {
            var form = Ui.NewForm();
            var (images, markup, scheme) = Dataset();
            File.AppendAllText(markup, Hole);
            string masks = Ui.NewDir();

            Ui.Call(form, "GenerateMask", images, markup, scheme, masks);

            string mask = Path.Combine(masks, "frame_0.png");
            // The point (15,15) lies inside both the road and the car, and the car's red wins.
            Assert.Equal(Color.FromArgb(255, 0, 0), Pixel(mask, 15, 15));
            // The point (30,22) is inside the road but below the hole (y 5..15), so it shows the
            // road's grey.
            Assert.Equal(Color.FromArgb(100, 100, 100), Pixel(mask, 30, 22));
            Assert.Equal(Color.FromArgb(0, 0, 0), Pixel(mask, 0, 0));
            // The road's hole is left black.
            Assert.Equal(Color.FromArgb(0, 0, 0), Pixel(mask, 30, 10));
            var json = JObject.Parse(File.ReadAllText(Path.Combine(Path.GetDirectoryName(scheme), "ColorScheme.json")));
            // IgnoreClass is added after the scheme's own classes, which keep their file order.
            Assert.Equal(new[] { "road", "car", "IgnoreClass" }, json["ColorScheme"].Select(c => (string)c["Name"]));
        }

        [Fact]
        public void MaskTogglesSaveBmpAndOutlineIgnoredBorders()
        {
            var form = Ui.NewForm();
            var (images, markup, scheme) = Dataset();
            File.AppendAllText(markup, Hole);
            // A scheme of its own IgnoreClass keeps it in the exported JSON scheme.
            File.AppendAllText(scheme, "IgnoreClass:(9,9,9):2\n");
            string masks = Ui.NewDir();
            // Each call flips one menu toggle: BMP output, the ignored-border outline, and drawing
            // inside polygons (turned off here).
            Ui.Call(form, "saveBMPToolStripMenuItem_Click", null, null);
            Ui.Call(form, "useIgnoreLabelToolStripMenuItem_Click", null, null);
            Ui.Call(form, "useDrawInsidePolygonToolStripMenuItem_Click", null, null);

            Ui.Call(form, "GenerateMask", images, markup, scheme, masks);

            string mask = Path.Combine(masks, "frame_0.bmp");
            Assert.True(File.Exists(mask));
            // The car's border is drawn in black instead of its class colour.
            Assert.Equal(Color.FromArgb(0, 0, 0), Pixel(mask, 21, 15));
            Assert.Equal(Color.FromArgb(100, 100, 100), Pixel(mask, 30, 22));
            // Without InsidePolygon the hole is painted as road.
            Assert.Equal(Color.FromArgb(100, 100, 100), Pixel(mask, 30, 10));
            var json = JObject.Parse(File.ReadAllText(Path.Combine(Path.GetDirectoryName(scheme), "ColorScheme.json")));
            // The scheme's (9,9,9) is written as the hex colour #090909.
            Assert.Equal("#090909", (string)json["ColorScheme"].Single(c => (string)c["Name"] == "IgnoreClass")["Color"]);
        }

        [Fact]
        public void MaskBatchQueueRunsEachBlock()
        {
            var form = Ui.NewForm();
            var (images, markup, scheme) = Dataset();
            string masks = Ui.NewDir();
            string queue = Path.Combine(Ui.NewDir(), "queue.txt");
            // A blank line and a line without '=' inside the block name nothing.
            File.WriteAllLines(queue, new[] { "{", "Image_Folder = " + images, "", "masks of the road", "Markup = " + markup, "Color = " + scheme, "Save_Folder = " + masks, "}" });
            // The queue file is picked in the open dialog that the menu handler shows.
            Ui.ChooseFiles(queue);

            Ui.Call(form, "GenetateAutoToolStripMenuItem_Click", null, null);

            // A red pixel at the car shows that the block's four keys were read and its mask was
            // made.
            Assert.Equal(Color.FromArgb(255, 0, 0), Pixel(Path.Combine(masks, "frame_0.png"), 15, 15));
        }

        [Fact]
        public void MaskRcnnExportWritesImagesObjectMasksJsonAndLabels()
        {
            var form = Ui.NewForm();
            var (images, markup, scheme) = Dataset(Ui.NewDir());
            using (var photo = new Bitmap(40, 30, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
            {
                photo.Save(Path.Combine(images, "frame_1.jpg"), System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            // A second frame that holds only the car, stored as JPEG.
            File.AppendAllLines(markup, new[] { "Frame_name: frame_1.jpg Frame_number: 1", Car });
            string export = Ui.NewDir();

            Ui.Call(form, "exportToMaskRcnnFormat", images, markup, scheme, export);

            var json = JArray.Parse(File.ReadAllText(Path.Combine(export, "shots.json")));
            // Image paths in the JSON are relative to the export, under "images".
            var objects = json.Single(shot => (string)shot["image_path"] == Path.Combine("images", "frame_0.png"))["objects"].ToList();
            // Objects keep the markup order, and each one's class_id is its label text.
            Assert.Equal(new[] { "road", "car" }, objects.Select(o => (string)o["class_id"]));
            Assert.Equal(new[] { "road", "car" }, File.ReadAllLines(Path.Combine(export, "labels.txt")));
            // Each object gets its own mask file named after the frame and the label.
            string carMask = Path.Combine(export, "shots", "masks", "frame_0___1_car.png");
            Assert.Equal(Color.FromArgb(255, 255, 255), Pixel(carMask, 15, 15));
            // The point (30,25) lies on the road but outside the car, and the car's own mask
            // leaves it black.
            Assert.Equal(Color.FromArgb(0, 0, 0), Pixel(carMask, 30, 25));
            Assert.True(File.Exists(Path.Combine(export, "shots", "images", "frame_0.png")));
            // The JPEG frame is copied into the export with its 40x30 size kept.
            using (var written = new Bitmap(Path.Combine(export, "shots", "images", "frame_1.jpg")))
            {
                Assert.Equal(new Size(40, 30), written.Size);
            }
        }

        [Fact]
        public void MaskRcnnBatchQueueExportsEachBlock()
        {
            var form = Ui.NewForm();
            var (images, markup, scheme) = Dataset(Ui.NewDir());
            string export = Ui.NewDir();
            string queue = Path.Combine(Ui.NewDir(), "queue.txt");
            File.WriteAllLines(queue, new[] { "{", "Image_Folder = " + images, "Markup = " + markup, "Color = " + scheme, "Save_Folder = " + export, "}" });
            Ui.ChooseFiles(queue);

            Ui.Call(form, "toMaskrcnnFormatBatchToolStripMenuItem_Click", null, null);

            Assert.True(File.Exists(Path.Combine(export, "shots.json")));
        }

        [Fact]
        public void RectanglesFromPolygonsAreTheirBoundingBoxes()
        {
            var form = Ui.NewForm();
            var (images, markup, scheme) = Dataset(images: Ui.NewHomeDir());
            string rects = Path.Combine(Ui.NewDir(), "rects.txt");
            // Each answer arms the next one before it clicks: first the image folder, then the
            // markup to open, then the file to save the rectangles to.
            Ui.ChooseHomeFolder(images, () => Ui.ChooseFilesThen(() => Ui.ChooseFiles(rects), markup));

            Ui.Call(form, "ganerateRectangleMarkupFromPylogonMarkupToolStripMenuItem_Click", null, null);

            var lines = File.ReadAllLines(rects);
            // Coordinates are x, y, width and height. For the road, 38-2 gives a width of 36 and
            // 28-2 gives a height of 26.
            Assert.Contains("Rect_id: 1 Rect_coordinates: [2; 2; 36; 26] Rect_label: road", lines);
            Assert.Contains("Rect_id: 2 Rect_coordinates: [10; 10; 10; 10] Rect_label: car", lines);
            // The window steps through the folder's images.
            Ui.Call(form, "nextFrameBtn_Click", null, null);
            Assert.Equal("Frame path: " + MainForm.ImagePaths[0], form.FramePathLabel.Text);
        }

        [Fact]
        public void UtilsOnALoadedCollectionKeepItWithoutImagesOrMakeTheirImagesTheCollection()
        {
            var (form, _) = MarkupFileTests.Collection(3);
            string[] loaded = MainForm.ImagePaths;
            // Empty markup and scheme paths make the export show a message box, which is answered
            // here.
            Ui.Answer("MessageBoxForm", box => Ui.Click(box, "OK"));
            Ui.Call(form, "exportToMaskRcnnFormat", Ui.NewDir(), "", "", Ui.NewDir());
            // The failed export leaves the loaded collection's image list unchanged.
            Assert.Equal(loaded, MainForm.ImagePaths);

            var (images, markup, scheme) = Dataset();
            Ui.Call(form, "GenerateMask", images, markup, scheme, Ui.NewDir());
            Ui.Call(form, "nextFrameBtn_Click", null, null);

            // After GenerateMask, stepping forward shows the dataset's frame, so its images have
            // replaced the collection.
            Assert.Equal("Frame path: " + Path.Combine(images, "frame_0.png"), form.FramePathLabel.Text);
        }

        [Fact]
        public void NetpbmImagesLoadInEveryForm()
        {
            string dir = Ui.NewDir();
            string ppm = Path.Combine(dir, "a.ppm"), pgm = Path.Combine(dir, "b.pgm"), pbm = Path.Combine(dir, "c.pbm");
            // Binary P6 with a comment line, 2x1 pixels and maximum 255, holding a red pixel
            // followed by a blue one.
            File.WriteAllBytes(ppm, System.Text.Encoding.ASCII.GetBytes("P6\n# two pixels\n2 1\n255\n").Concat(new byte[] { 255, 0, 0, 0, 0, 255 }).ToArray());
            // ASCII grey with maximum 15, so 0 maps to black and 15 maps to 255, which is white.
            File.WriteAllText(pgm, "P2\n2 1\n15\n0 15\n");
            // A P1 bitmap whose digits need no spaces between them. A 1 reads as black and a 0 as
            // white.
            File.WriteAllText(pbm, "P1\n2 1\n10\n");

            using (var a = (Bitmap)ImageLoader.load(ppm))
            using (var b = (Bitmap)ImageLoader.load(pgm))
            using (var c = (Bitmap)ImageLoader.load(pbm))
            {
                Assert.Equal(new Size(2, 1), a.Size);
                Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), a.GetPixel(0, 0).ToArgb());
                Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), a.GetPixel(1, 0).ToArgb());
                Assert.Equal(Color.FromArgb(0, 0, 0).ToArgb(), b.GetPixel(0, 0).ToArgb());
                Assert.Equal(Color.FromArgb(255, 255, 255).ToArgb(), b.GetPixel(1, 0).ToArgb());
                Assert.Equal(Color.FromArgb(0, 0, 0).ToArgb(), c.GetPixel(0, 0).ToArgb());
                Assert.Equal(Color.FromArgb(255, 255, 255).ToArgb(), c.GetPixel(1, 0).ToArgb());
            }
            // One value for a 2x1 image is too few, and the loader throws InvalidDataException.
            File.WriteAllText(pgm, "P2\n2 1\n15\n0\n");
            Assert.Throws<InvalidDataException>(() => ImageLoader.load(pgm));
        }
    }
}

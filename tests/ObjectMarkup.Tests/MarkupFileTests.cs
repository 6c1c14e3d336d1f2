using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using MarkedMarkup;
using Xunit;

namespace ObjectMarkup.Tests
{
    public class MarkupFileTests
    {
        [Fact]
        public void SingleFileMarkupComesBackForRectangleAndPolygonFrames()
        {
            var form = Ui.NewForm();
            string dir = Ui.NewDir();
            Ui.MakeImages(dir, 3);
            Ui.Call(form, "LoadAllImagesFromFolder", dir);
            string[] paths = MainForm.ImagePaths;
            var frames = form.framesMarkedObjects;
            frames.goToFrame(0);
            int rectId = frames.addObject(new RectangleInfo { rectCoords = new RectangleF(5, 6, 20, 10), label = "car" });
            frames.goToFrame(1);
            var outline = new List<PointF> { new PointF(1, 2), new PointF(30, 2), new PointF(30, 40) };
            int polyId = frames.addObject(new PolygonInfo(outline, "road", 0));

            var control = form.markedObjectsMainControl;
            string rectFile = Path.Combine(dir, "rects.txt"), polyFile = Path.Combine(dir, "polys.txt");
            control.changeMarkupType(MarkedObjectsMainControl.MarkupType.Rectangle);
            control.writeToSingleFile(paths, rectFile);
            control.changeMarkupType(MarkedObjectsMainControl.MarkupType.Polygon);
            control.writeToSingleFile(paths, polyFile);

            control.readFromSingleFiles(paths, rectFile);
            var rect = (RectangleInfo)frames.allFramesObjects[0][rectId];
            Assert.Equal(new RectangleF(5, 6, 20, 10), rect.rectCoords);
            Assert.Equal("car", rect.label);
            Assert.Empty(frames.allFramesObjects[1]);

            control.readFromSingleFiles(paths, polyFile);
            var polygon = (PolygonInfo)frames.allFramesObjects[1][polyId];
            Assert.Equal(outline, polygon.Polygon);
            Assert.Equal("road", polygon.label);
            Assert.Empty(frames.allFramesObjects[0]);
        }
    }
}

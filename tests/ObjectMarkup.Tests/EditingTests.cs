using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MarkedMarkup;
using Xunit;

namespace ObjectMarkup.Tests
{
    /// <summary>Markup editing through the handlers that the markup control's events call.</summary>
    public class EditingTests
    {
        private static MouseEventArgs At(float x, float y, float k, MouseButtons button = MouseButtons.Left) =>
            new MouseEventArgs(button, 1, (int)System.Math.Round(x * k), (int)System.Math.Round(y * k), 0);

        [Fact]
        public void RectangleIsMadeRenamedAndDeleted()
        {
            var form = Ui.NewForm();
            string dir = Ui.NewDir();
            Ui.MakeImages(dir, 1, 200, 150);
            Ui.Call(form, "LoadAllImagesFromFolder", dir);
            Ui.Call(form, "RectangleToolStripMenuItem_Click", null, null);
            var rectangles = form.markedObjectsMainControl.markedRectangleControl;
            float k = form.markedObjectsMainControl.markedPolygonControl.resizeCoef;

            Ui.Answer("SetMarkupObjectForm", dialog => { ((SetMarkupObjectForm)dialog).LabelText = "car"; Ui.Click(dialog, "OK"); });
            Ui.Answer("MessageBoxForm", box => Ui.Click(box, "Yes"));
            rectangles.MarkedRectanglesArray_MouseDown(null, At(20, 20, k));
            rectangles.MarkedRectanglesArray_MouseMove(null, At(80, 60, k));
            rectangles.MarkedRectanglesArray_MouseUp(null, At(80, 60, k));
            var made = form.framesMarkedObjects.getRectangles().Single();
            Assert.Equal(new[] { "car" }, form.AllLabels);

            // Hovering selects the box for the keys that follow.
            rectangles.MarkedRectanglesArray_MouseMove(null, At(50, 40, k, MouseButtons.None));
            Ui.Answer("SetMarkupObjectForm", dialog => { ((SetMarkupObjectForm)dialog).LabelText = "truck"; Ui.Click(dialog, "OK"); });
            Ui.Answer("MessageBoxForm", box => Ui.Click(box, "Yes"));
            rectangles.MarkedRectanglesArray_KeyDown(null, new KeyEventArgs(Keys.Control | Keys.R));
            Assert.Equal("truck", form.framesMarkedObjects.getRectangle(made.Key).label);
            Assert.Equal(new[] { "truck" }, form.AllLabels);

            rectangles.MarkedRectanglesArray_KeyDown(null, new KeyEventArgs(Keys.Delete));
            Assert.Empty(form.framesMarkedObjects.getRectangles());
            Assert.Empty(form.AllLabels);
        }
    }
}

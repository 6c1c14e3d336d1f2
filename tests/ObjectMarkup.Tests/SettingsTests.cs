/*
 * Checks that the static Settings survive a save and reload through Settings.json, and that a
 * polygon colour scheme round-trips through a scheme file written as one "label:(r,g,b):priority"
 * line per class. It also checks that labels found in a markup folder are added to the scheme.
 * Each test begins with Ui.NewForm, which switches to a fresh current folder and empties the
 * scheme dictionaries. Other static settings carry over between tests, so a test that changes them
 * puts them back.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace ObjectMarkup.Tests
{
    /// <summary>Settings.json and the polygon colour scheme.</summary>
    public class SettingsTests
    {
        [Fact]
        public void SettingsFileIsMadeOnFirstRunAndReadBack()
        {
            Ui.NewForm();
            Assert.True(File.Exists("Settings.json"));
            // Kept so it can be restored at the end, because the list is static and later tests
            // would otherwise see it.
            var names = Settings.FastNames.fastNameList;
            // The empty entry between two names checks that a blank survives the round trip in its
            // place.
            Settings.FastNames.fastNameList = new List<string> { "person", "", "car" };
            Settings.ArroundDetector.pos_loc_finder_iou_thresh = 0.3f;
            Settings.SaveSetting();
            // Clearing both values before the load proves that the values asserted next were read
            // from the file.
            Settings.FastNames.fastNameList = null;
            Settings.ArroundDetector.pos_loc_finder_iou_thresh = 0;

            Settings.LoadSetting();

            Assert.Equal(new[] { "person", "", "car" }, Settings.FastNames.fastNameList);
            Assert.Equal(0.3f, Settings.ArroundDetector.pos_loc_finder_iou_thresh);
            Settings.FastNames.fastNameList = names;
            Settings.ArroundDetector.pos_loc_finder_iou_thresh = 0.1f;
        }

        [Fact]
        public void ColourSchemeIsSavedAndLoadedAndALineWithTooManyFieldsStopsTheLoad()
        {
            var form = Ui.NewForm();
            string scheme = Path.Combine(Ui.NewDir(), "scheme.pcs");
            Settings.PolygonColorScheme.ColorScheme["road"] = Color.FromArgb(1, 2, 3);
            Settings.PolygonColorScheme.Priority["road"] = 4;
            Ui.ChooseFiles(scheme);
            Ui.Call(form, "savePolygonColorSchemeToolStripMenuItem_Click", null, null);
            Assert.Equal(new[] { "road:(1,2,3):4" }, File.ReadAllLines(scheme));

            // The car line has one field too many. The sky line after it is valid, but the asserts
            // show it is never read, because the load stops at the car line.
            File.AppendAllText(scheme, "car:(9,9,9):1:extra\nsky:(0,0,9):2\n");
            string shown = null;
            // Armed before loadScheme, which does not return until its modal message box is
            // closed.
            Ui.Answer("MessageBoxForm", box => { shown = box.Text; Ui.Click(box, "OK"); });
            Settings.PolygonColorScheme.loadScheme(scheme);

            Assert.Equal("Load Color Scheme", shown);
            Assert.Equal(new[] { "road" }, Settings.PolygonColorScheme.ColorScheme.Keys);
            Assert.Equal(Color.FromArgb(1, 2, 3), Settings.PolygonColorScheme.ColorScheme["road"]);
        }

        [Fact]
        public void AllLabelsOfAMarkupFolderJoinTheSchemeInKeyOrder()
        {
            Ui.NewForm();
            // The folder dialog is answered by picking a node under "Personal", so the markup must
            // live in the home folder.
            string dir = Ui.NewHomeDir();
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            File.WriteAllLines(Path.Combine(dir, "a.txt"), new[] { "info", "Poly_id: 1 Poly_coordinates: 3 [1; 1],[9; 1],[9; 9] Poly_label: road Poly_DrawIndex: 0" });
            File.WriteAllLines(Path.Combine(dir, "sub", "b.txt"), new[] { "Poly_id: 2 Poly_coordinates: 3 [1; 1],[9; 1],[9; 9] Poly_label: car Poly_DrawIndex: 0" });
            Settings.PolygonColorScheme.ColorScheme["sky"] = Color.Blue;
            Settings.PolygonColorScheme.Priority["sky"] = 7;
            Ui.ChooseHomeFolder(dir);

            Settings.PolygonColorScheme.getAllLabels();

            Assert.Equal(Color.Transparent, Settings.PolygonColorScheme.ColorScheme["road"]);
            Assert.Equal(Color.Blue, Settings.PolygonColorScheme.ColorScheme["sky"]);
            Assert.Equal(3, Settings.PolygonColorScheme.ColorScheme.Count);
            // Priorities come back renumbered 0, 1, 2. Sky was in the scheme before the others and
            // takes 0, replacing its earlier 7.
            Assert.Equal(new[] { 0, 1, 2 }, Settings.PolygonColorScheme.Priority.Values.OrderBy(v => v));
            Assert.Equal(0, Settings.PolygonColorScheme.Priority["sky"]);
        }
    }
}

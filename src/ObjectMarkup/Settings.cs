/*
 * Keeps settings in static fields that the whole process shares and changes: detector
 * hyperparameters, a list of quick label names, and a polygon color scheme with a priority for
 * each label. LoadSetting reads Settings.json, first writing it from the current static values
 * through SaveSetting if it is missing. The color scheme is held in two dictionaries keyed by the
 * same class name. They are filled from a colon-separated text file by loadScheme or from labels
 * found in markup text files by getAllLabels, and written back out by saveScheme or
 * saveJsonColorScheme.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

// ReSharper disable InconsistentNaming
namespace ObjectMarkup
{
    public static class Settings
    {
        /// <summary>
        /// A relative name, so it resolves against the process's current directory, unlike
        /// net_path, which is built from BaseDirectory.
        /// </summary>
        private static readonly string settingFileName = "Settings.json";

        public static class Program
        {
            public static readonly string Header = "Soldarix Object Markup";
        }

        /// <summary>
        /// These values are defaults until LoadSetting overwrites them from Settings.json, and they
        /// are the values SaveSetting writes when that file does not exist yet.
        /// </summary>
        public static class ArroundDetector
        {
            /// <summary>
            /// All trailing slashes or backslashes are trimmed before the relative part is
            /// appended, so exactly one separator sits at the join.
            /// </summary>
            public static readonly string net_path = String.Concat(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/'),"/AI/ArroundDetector/darknet19_448.h5");

            // location finder hyperparameters
            public static float pos_loc_finder_search_region_w_coeff = 3.0f;
            public static float pos_loc_finder_search_region_h_coeff = 3.0f;
            public static float pos_loc_finder_sw_step_x_fraction = 0.125f;
            public static float pos_loc_finder_sw_step_y_fraction = 0.125f;
            public static float pos_loc_finder_iou_thresh = 0.1f;
            // detector hyperparameters
            public static float det_similarity_thresh = 0.5f;
        }

        public static class FastNames
        {
            /// <summary>
            /// LoadSetting replaces this whole list with the "Fast Name" array, so this initializer
            /// only matters for the first Settings.json that is written.
            /// </summary>
            public static List<string> fastNameList = new List<string> { "" , "A", "B", "C", "D", "E", "G", "H", "I", "J", "L", "M", "N", "O", "P", "R", "S", "T",
                "U", "U1", "U2", "Y"
            };
        }

        public static class PolygonColorScheme
        {
            public static Color BackGroundColor = Color.Black;
            /// <summary>
            /// loadScheme and getAllLabels add each key to both dictionaries, and saveScheme looks
            /// up Priority for every ColorScheme key, so a key present only in ColorScheme makes
            /// saveScheme throw KeyNotFoundException.
            /// </summary>
            public static Dictionary<string, Color> ColorScheme = new Dictionary<string, Color>();
            public static Dictionary<string, int> Priority = new Dictionary<string, int>();

            /// <summary>
            /// Each line has the form name:(R,G,B):priority; "Road:(255,0,0):2" splits into "Road",
            /// "(255,0,0)" and "2", giving red with priority 2. Fewer than three fields,
            /// non-numeric parts, components outside 0–255 or a repeated name throw out of this
            /// method after the earlier lines have been added.
            /// </summary>
            public static void loadScheme(string schemePath)
            {
                StreamReader stream = new System.IO.StreamReader(schemePath);
                // Clearing first makes a loaded file replace the current scheme rather than merge
                // with it.
                ColorScheme.Clear();
                Priority.Clear();
                while (!stream.EndOfStream)
                {
                    string line = stream.ReadLine();
                    // Only truly empty lines are skipped; a line of spaces goes on to parsing and
                    // fails.
                    if (line == "")
                    {
                        continue;
                    }
                    
                    string[] split_line = line.Split(':');
                    // Only more than three fields is rejected. The return leaves the dictionaries
                    // half filled with the lines read so far.
                    if (split_line.Count()-1 > 2)
                    {
                        MessageBox.Show("Error Loading While Loading Color Scheme.","Load Color Scheme");
                        stream.Close();
                        return;
                    }
                    string class_name = split_line[0];
                    int class_priority = int.Parse(split_line[2]);
                    // Trim removes only the parentheses at the ends; int.Parse accepts spaces
                    // around each number.
                    string[] ls = split_line[1].Trim('(',')').Split(',');
                    string R = ls[0];
                    string G = ls[1];
                    string B = ls[2];
                    Color class_color = Color.FromArgb(int.Parse(R), int.Parse(G), int.Parse(B));
                    ColorScheme.Add(class_name, class_color);
                    Priority.Add(class_name, class_priority);



                }
                stream.Close();

            }

            /// <summary>
            /// Writes the same name:(R,G,B):priority format that loadScheme reads, one line for
            /// each ColorScheme entry; alpha is dropped. Cancelling the dialog writes nothing.
            /// </summary>
            public static void saveScheme()
            {
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = "Polygon Color Scheme files (*.pcs)|*.pcs";
                dialog.Title = "Save Color Scheme File";
                dialog.DefaultExt = ".pcs";

                var result = dialog.ShowDialog();
                if (result != DialogResult.OK)
                {
                    return;
                }
                StreamWriter stream = new StreamWriter(dialog.FileName);
                foreach (var classColor in ColorScheme)
                {
                    string RGB = $"{classColor.Value.R},{classColor.Value.G},{classColor.Value.B}";
                    int prio = Priority[classColor.Key];
                    stream.WriteLine($"{classColor.Key}:({RGB}):{prio}");

                }
                stream.Close();
            }





            /// <summary>
            /// Adds every label found in the *.txt files under the chosen folder and its
            /// subfolders, giving each new label a Transparent color, then renumbers all
            /// priorities. Labels already in ColorScheme keep their color.
            /// </summary>
            public static void getAllLabels()
            {
                var dialog = new CommonOpenFileDialog();
                dialog.EnsureReadOnly = true;
                dialog.IsFolderPicker = true;
                dialog.AllowNonFileSystemItems = false;
                dialog.Multiselect = false; // Enable single folder selection
                dialog.Title = "Select folder with marcups";

                var result = dialog.ShowDialog();
                if (result != CommonFileDialogResult.Ok) return;
                foreach (string file in Directory.GetFiles(dialog.FileName, "*.txt", SearchOption.AllDirectories))
                {
                    StreamReader reader = new StreamReader(file);

                    while (!reader.EndOfStream)
                    {
                        string line = reader.ReadLine();
                        
                        // Split with no arguments splits on white space, so two spaces in a row
                        // produce an empty token.
                        string[] lab = line.Split();
                        // Only lines whose first space-separated token is exactly "Poly_id:"
                        // count, and the label is the token after "Poly_label:", which the
                        // draw index follows in the files the program writes.
                        if (lab[0] == "Poly_id:")
                        {
                            // If "Poly_label:" is missing, IndexOf returns -1 and the token at
                            // index 0, "Poly_id:" itself, is taken; if it is the last token, the
                            // index goes out of range and this throws.
                            string lastpart = lab[Array.IndexOf(lab, "Poly_label:") + 1];
                            if (!ColorScheme.ContainsKey(lastpart))
                            {
                                ColorScheme.Add(lastpart,Color.Transparent);
                                // A key can already be in Priority without being in ColorScheme;
                                // its value is reset here, and the renumbering below overwrites it
                                // anyway.
                                if (!Priority.ContainsKey(lastpart))
                                {
                                    
                                    Priority.Add(lastpart, 0);
                                }
                                else
                                {
                                    Priority[lastpart] = 0;
                                }
                            }
                        }
                    }

                    reader.Close();
                }

                int counter = 0;
                // Every key, old or new, is renumbered 0, 1, 2… in the order Priority.Keys
                // enumerates them, so keys Car, Road and Tree get 0, 1 and 2, and priorities
                // loaded from a file are discarded. The keys are copied by ToList before the loop
                // so that writing values does not disturb the enumeration.
                foreach (var label in Priority.Keys.ToList())
                {
                    Priority[label] = counter;
                    counter++;
                }
            }

            /// <summary>
            /// Writes {"ColorScheme":[{"Name":…,"Color":…}]}. Each color is rebuilt from R, G and B
            /// only, so it is opaque and ToHtml gives hex, for example red as "#FF0000" and
            /// Transparent as "#FFFFFF". Any exception is shown in a message box and is not
            /// rethrown.
            /// </summary>
            public static void saveJsonColorScheme(string savePath)
            {
                try
                {
                    // IgnoreClass is added only for the export and removed straight after; a
                    // scheme that already holds it keeps its own.
                    bool isIgnoreClassAdded = !ColorScheme.ContainsKey("IgnoreClass");
                    if (isIgnoreClassAdded) ColorScheme.Add("IgnoreClass", Color.Black);
                    // The query runs while the JArray is built, so IgnoreClass is included before
                    // it is removed below.
                    JObject rss = new JObject(
                        new JProperty("ColorScheme",
                            new JArray(
                                from item in ColorScheme
                                    select new JObject(
                                        new JProperty("Name", item.Key),
                                        new JProperty("Color", System.Drawing.ColorTranslator
                                            .ToHtml(Color.FromArgb(item.Value.R, item.Value.G,
                                                item.Value.B)))))
                        )
                    );
                    if (isIgnoreClassAdded) ColorScheme.Remove("IgnoreClass");
                    using (StreamWriter file = new StreamWriter(savePath))
                    {
                        file.Write(rss.ToString());
                        file.Close();
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show("SaveJsonColorScheme Error!\n " + e.Message, "Save Color Scheme");
                }
            }
        }
        /// <summary>
        /// A missing file is first written from the current static values, so the reader below
        /// always finds a file.
        /// </summary>
        public static void LoadSetting()
        {
            if (!File.Exists(settingFileName))
            {
                SaveSetting();
            }
            StreamReader stream = new StreamReader(settingFileName);
            string json = stream.ReadToEnd();
            stream.Close();
            dynamic array = JsonConvert.DeserializeObject(json);
            // The values are read by name and cast to float, so the file must keep the property
            // names that SaveSetting writes.
            ArroundDetector.pos_loc_finder_search_region_w_coeff = (float)array["Arround Detector"].pos_loc_finder_search_region_w_coeff;
            ArroundDetector.pos_loc_finder_search_region_h_coeff = (float)array["Arround Detector"].pos_loc_finder_search_region_h_coeff;
            ArroundDetector.pos_loc_finder_sw_step_x_fraction = (float)array["Arround Detector"].pos_loc_finder_sw_step_x_fraction;
            ArroundDetector.pos_loc_finder_sw_step_y_fraction = (float)array["Arround Detector"].pos_loc_finder_sw_step_y_fraction;
            ArroundDetector.pos_loc_finder_iou_thresh = (float)array["Arround Detector"].pos_loc_finder_iou_thresh;
            ArroundDetector.det_similarity_thresh = (float)array["Arround Detector"].det_similarity_thresh;

            // This replaces the list object, so any reference to the old list held elsewhere keeps
            // the old names.
            FastNames.fastNameList = array["Fast Name"].ToObject<List<string>>();
        }

        /// <summary>
        /// Saves only the detector floats and the quick names, under the property names LoadSetting
        /// reads; net_path, Header and the color scheme are not written. An existing Settings.json
        /// is overwritten.
        /// </summary>
        public static void SaveSetting()
        {
            JObject rss = new JObject(
                new JProperty("Arround Detector",
                    new JObject(
                        new JProperty("pos_loc_finder_search_region_w_coeff", ArroundDetector.pos_loc_finder_search_region_w_coeff),
                        new JProperty("pos_loc_finder_search_region_h_coeff", ArroundDetector.pos_loc_finder_search_region_h_coeff),
                        new JProperty("pos_loc_finder_sw_step_x_fraction", ArroundDetector.pos_loc_finder_sw_step_x_fraction),
                        new JProperty("pos_loc_finder_sw_step_y_fraction", ArroundDetector.pos_loc_finder_sw_step_y_fraction),
                        new JProperty("pos_loc_finder_iou_thresh", ArroundDetector.pos_loc_finder_iou_thresh),
                        new JProperty("det_similarity_thresh", ArroundDetector.det_similarity_thresh)
                    )),
                new JProperty("Fast Name",FastNames.fastNameList.ToArray())
                );
            using (StreamWriter file = new StreamWriter(settingFileName))
            {
                file.Write(rss.ToString());
                file.Close();
            }
        }
    }
}

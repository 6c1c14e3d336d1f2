using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using MarkedMarkup;
using Xunit;

// One WinForms program state (static settings, current folder) is shared by all tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObjectMarkup.Tests
{
    internal static class Ui
    {
        public static string NewDir()
        {
            // One folder holds them all, so the file dialogs that open on their parent stay short.
            string dir = Path.Combine(Path.GetTempPath(), "objectmarkup_tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// A main window working in a fresh current folder (Settings.json, TempFiles), or in the
        /// program's own folder, where the program finds its outside tool by bare name.
        /// </summary>
        public static MainForm NewForm(bool inProgramFolder = false)
        {
            Directory.SetCurrentDirectory(inProgramFolder ? AppDomain.CurrentDomain.BaseDirectory : NewDir());
            Settings.PolygonColorScheme.ColorScheme.Clear();
            Settings.PolygonColorScheme.Priority.Clear();
            WatchForStuckDialogs();
            // Answers that an earlier test left waiting would answer this test's dialogs.
            pending.ForEach(t => t.Dispose());
            pending.Clear();
            var form = new MainForm();
            form.Show();
            System.Windows.Forms.Application.DoEvents();
            return form;
        }

        /// <summary>Writes frame_0.png, frame_1.png ... in plain grey.</summary>
        public static string[] MakeImages(string dir, int count, int width = 64, int height = 48)
        {
            return Enumerable.Range(0, count).Select(i =>
            {
                string path = Path.Combine(dir, $"frame_{i}.png");
                using (var bitmap = new Bitmap(width, height))
                using (var g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.Gray);
                    bitmap.Save(path, ImageFormat.Png);
                }
                return path;
            }).ToArray();
        }

        private static System.Windows.Forms.Timer watchdog;

        /// <summary>
        /// A dialog that no test answers is closed after a while, so a failing job fails its test
        /// instead of stopping the run.
        /// </summary>
        private static void WatchForStuckDialogs()
        {
            if (watchdog != null)
            {
                return;
            }
            var seen = new System.Collections.Generic.Dictionary<System.Windows.Forms.Form, DateTime>();
            watchdog = new System.Windows.Forms.Timer { Interval = 1000 };
            watchdog.Tick += (s, e) =>
            {
                foreach (var form in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().ToList())
                {
                    if (!form.Modal)
                    {
                        continue;
                    }
                    if (!seen.ContainsKey(form))
                    {
                        seen[form] = DateTime.Now;
                    }
                    else if (DateTime.Now - seen[form] > TimeSpan.FromSeconds(10))
                    {
                        Console.WriteLine("Closing an unanswered dialog: " + form.Text);
                        form.Close();
                    }
                }
            };
            watchdog.Start();
        }

        /// <summary>
        /// Answers the next dialog whose type name is given (a program form, or Mono's
        /// MessageBoxForm) once it is shown, as a user would.
        /// </summary>
        public static void Answer(string formTypeName, Action<System.Windows.Forms.Form> act)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 20 };
            pending.Add(timer);
            DateTime? shown = null;
            timer.Tick += (s, e) =>
            {
                var form = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>()
                    .FirstOrDefault(f => f.GetType().Name == formTypeName && f.Visible && !answered.Contains(f));
                // A dialog is answered once it has settled, as a person would.
                shown = form == null ? null : shown ?? DateTime.Now;
                if (form != null && DateTime.Now - shown > TimeSpan.FromMilliseconds(300))
                {
                    answered.Add(form);
                    pending.Remove(timer);
                    timer.Stop();
                    timer.Dispose();
                    act(form);
                }
            };
            timer.Start();
        }

        private static readonly System.Collections.Generic.List<System.Windows.Forms.Timer> pending = new System.Collections.Generic.List<System.Windows.Forms.Timer>();

        private static readonly System.Collections.Generic.HashSet<System.Windows.Forms.Form> answered = new System.Collections.Generic.HashSet<System.Windows.Forms.Form>();

        /// <summary>Answers the next file dialog with these files, as typed in its name box.</summary>
        public static void ChooseFiles(params string[] paths) => ChooseFilesThen(null, paths);

        /// <summary>Answers the next file dialog, then gets ready for the dialog after it.</summary>
        public static void ChooseFilesThen(Action next, params string[] paths)
        {
            Answer("DialogForm", dialog =>
            {
                dialog.Controls.OfType<System.Windows.Forms.ComboBox>().First(c => c.DropDownStyle == System.Windows.Forms.ComboBoxStyle.DropDown).Text =
                    paths.Length == 1 ? paths[0] : string.Join(" ", paths.Select(p => "\"" + p + "\""));
                next?.Invoke();
                dialog.Controls.OfType<System.Windows.Forms.Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
            });
        }

        /// <summary>
        /// Answers the next folder dialog with a folder of the home folder, which the dialog shows
        /// under "Personal".
        /// </summary>
        public static void ChooseHomeFolder(string folder, Action next = null)
        {
            Answer("DialogForm", dialog =>
            {
                var tree = dialog.Controls.OfType<System.Windows.Forms.TreeView>().First();
                var personal = tree.Nodes.Cast<System.Windows.Forms.TreeNode>().SelectMany(n => n.Nodes.Cast<System.Windows.Forms.TreeNode>()).First(n => n.Text == "Personal");
                personal.Expand();
                tree.SelectedNode = personal.Nodes.Cast<System.Windows.Forms.TreeNode>().First(n => n.Text == Path.GetFileName(folder));
                next?.Invoke();
                Click(dialog, "OK");
            });
        }

        private static bool homeCleaned;

        /// <summary>A new folder in the home folder, for the jobs that pick a folder.</summary>
        public static string NewHomeDir()
        {
            string home = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            if (!homeCleaned)
            {
                // What an earlier run left there goes first.
                foreach (string old in Directory.GetDirectories(home, "objectmarkup_*"))
                {
                    Directory.Delete(old, true);
                }
                homeCleaned = true;
            }
            string dir = Path.Combine(home, "objectmarkup_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Clicks the button of a dialog that shows this text.</summary>
        public static void Click(System.Windows.Forms.Control form, string text)
        {
            form.Controls.OfType<System.Windows.Forms.Button>().First(b => b.Text == text).PerformClick();
        }

        /// <summary>Calls a method of the program that only its own menus and events reach.</summary>
        public static object Call(object target, string method, params object[] args)
        {
            var info = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .First(m => m.Name == method && m.GetParameters().Length == args.Length);
            try
            {
                return info.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }
    }
}

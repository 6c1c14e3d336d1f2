// Stand-in for the Windows API Code Pack's common file dialogs (Microsoft.WindowsAPICodePack.Dialogs),
// which need the Windows shell. Only the members the project calls, shown through the WinForms
// FolderBrowserDialog (folder picker) or OpenFileDialog (files).
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None,
        Ok,
        Cancel
    }

    public class CommonFileDialogFilter
    {
        public CommonFileDialogFilter(string displayName, string extensionList)
        {
            DisplayName = displayName;
            Extensions = extensionList.Split(',', ';').Select(e => e.Trim().TrimStart('*', '.')).Where(e => e != "").ToList();
        }

        public string DisplayName { get; }
        public List<string> Extensions { get; }

        public override string ToString()
        {
            string patterns = string.Join(";", Extensions.Select(e => "*." + e));
            return DisplayName + "|" + patterns;
        }
    }

    public class CommonOpenFileDialog
    {
        public string Title { get; set; }
        public bool IsFolderPicker { get; set; }
        public bool Multiselect { get; set; }
        public bool EnsureReadOnly { get; set; }
        /// <summary>
        /// Kept here but never read by ShowDialog, so this stub lists only file-system paths,
        /// unlike the Code Pack, where setting it lets the dialog return shell items that are not
        /// files.
        /// </summary>
        public bool AllowNonFileSystemItems { get; set; }
        public List<CommonFileDialogFilter> Filters { get; } = new List<CommonFileDialogFilter>();
        public IEnumerable<string> FileNames { get; private set; } = new string[0];
        public string FileName => FileNames.FirstOrDefault();

        public CommonFileDialogResult ShowDialog()
        {
            if (IsFolderPicker)
            {
                using (var folder = new FolderBrowserDialog { Description = Title })
                {
                    if (folder.ShowDialog() != DialogResult.OK)
                    {
                        return CommonFileDialogResult.Cancel;
                    }
                    FileNames = new[] { folder.SelectedPath };
                    return CommonFileDialogResult.Ok;
                }
            }
            using (var open = new OpenFileDialog { Title = Title, Multiselect = Multiselect, ReadOnlyChecked = EnsureReadOnly })
            {
                if (Filters.Count > 0)
                {
                    open.Filter = string.Join("|", Filters);
                }
                if (open.ShowDialog() != DialogResult.OK)
                {
                    return CommonFileDialogResult.Cancel;
                }
                FileNames = open.FileNames;
                return CommonFileDialogResult.Ok;
            }
        }
    }
}

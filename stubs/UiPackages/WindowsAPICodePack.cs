// Stand-in for the unserved WindowsAPICodePack package's common file dialogs, on top of the file
// dialogs of WPF and the folder dialog of Windows Forms.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    /// <summary>
    /// Unlike the package's enum, which also has None, this one has only Ok and Cancel, so Ok is
    /// its default value.
    /// </summary>
    public enum CommonFileDialogResult { Ok, Cancel }

    public class CommonFileDialogFilter
    {
        public CommonFileDialogFilter(string displayName, string extensionList)
        {
            DisplayName = displayName;
            ExtensionList = extensionList;
        }

        private string DisplayName { get; }
        private string ExtensionList { get; }

        public override string ToString() => $"{DisplayName} ({ExtensionList})|{ExtensionList}";
    }

    public class CommonOpenFileDialog : System.IDisposable
    {
        public void Dispose() { }

        public bool IsFolderPicker { get; set; }
        public bool Multiselect { get; set; }
        public bool AllowNonFileSystemItems { get; set; }
        public string InitialDirectory { get; set; }
        public Collection<CommonFileDialogFilter> Filters { get; } = new Collection<CommonFileDialogFilter>();
        public IEnumerable<string> FileNames { get; private set; } = Enumerable.Empty<string>();
        public string FileName => FileNames.FirstOrDefault();

        public CommonFileDialogResult ShowDialog() => ShowDialog(null);

        public CommonFileDialogResult ShowDialog(Window owner)
        {
            // This branch ignores owner, and AllowNonFileSystemItems is never read, while the
            // package's dialog uses both.
            if (IsFolderPicker)
            {
                using (var dialog = new System.Windows.Forms.FolderBrowserDialog { SelectedPath = InitialDirectory ?? string.Empty })
                {
                    if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        return CommonFileDialogResult.Cancel;
                    FileNames = new[] { dialog.SelectedPath };
                    return CommonFileDialogResult.Ok;
                }
            }

            var fileDialog = new Microsoft.Win32.OpenFileDialog
            {
                Multiselect = Multiselect,
                InitialDirectory = InitialDirectory ?? string.Empty,
                Filter = string.Join("|", Filters)
            };
            if (fileDialog.ShowDialog(owner) != true)
                return CommonFileDialogResult.Cancel;
            FileNames = fileDialog.FileNames;
            return CommonFileDialogResult.Ok;
        }
    }

    public class CommonSaveFileDialog : System.IDisposable
    {
        public void Dispose() { }

        public CommonSaveFileDialog(string title)
        {
            Title = title;
        }

        public string Title { get; }
        public string DefaultFileName { get; set; }
        public string DefaultExtension { get; set; }
        public string InitialDirectory { get; set; }
        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog()
        {
            var dialog = new Microsoft.Win32.SaveFileDialog
            {
                Title = Title,
                FileName = DefaultFileName ?? string.Empty,
                DefaultExt = DefaultExtension ?? string.Empty,
                InitialDirectory = InitialDirectory ?? string.Empty
            };
            if (dialog.ShowDialog() != true)
                return CommonFileDialogResult.Cancel;
            FileName = dialog.FileName;
            return CommonFileDialogResult.Ok;
        }
    }
}

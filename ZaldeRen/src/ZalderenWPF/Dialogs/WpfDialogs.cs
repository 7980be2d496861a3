/*
 * Shows a Windows file or folder picker on a given dispatcher's thread and returns the chosen
 * paths that exist as the requested kind. The dialog is configured first, then shown inside an
 * action whose results fill a captured list that is read after the blocking invoke returns.
 */
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Threading;
using Utilities.FileSystem;


namespace ZalderenWPF.Dialogs
{
    
    public class WpfDialogs
    {
        #region [PUBLICS]

        public static string[] SelectItemsDialog(
            bool folderBrowser, 
            string rootPath, 
            bool multiSelect,
            Dispatcher dispatcher)
        {
            using var dialog = new CommonOpenFileDialog();
            dialog.IsFolderPicker = folderBrowser;
            dialog.Multiselect = multiSelect;
            dialog.AllowNonFileSystemItems = false;
            

            // InitialDirectory is set only when the path exists; otherwise the dialog picks its
            // own start folder.
            if (FileFolderHelper.FileOrFolderExists(rootPath))
            {
                dialog.InitialDirectory = rootPath;
            }
            var existingItems = new List<string>();
            var action = new Action(() =>
            {
                if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
                {
                    foreach (var f in dialog.FileNames)
                    {
                        // A folder picker keeps only existing directories and a file picker only
                        // existing files, so cancelling yields an empty array.
                        if (folderBrowser && LongPath.Directory.Exists(f))
                        { 
                            existingItems.Add(f);
                        }
                        if (!folderBrowser && LongPath.File.Exists(f))
                        {
                            existingItems.Add(f);
                        }
                    }
                }
            });
            // Invoke blocks until the dialog closes, so existingItems is complete before it is
            // converted below.
            dispatcher.Invoke(DispatcherPriority.Normal, action);
            return existingItems.ToArray();
        }
        

        #endregion
    }
}

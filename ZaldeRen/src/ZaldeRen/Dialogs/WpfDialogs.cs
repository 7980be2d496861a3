/*
 * Static wrappers around the Windows API Code Pack open and save dialogs. They show the dialog on
 * a given dispatcher and return only paths whose file, folder or parent folder exists.
 */
using Sentry;
using Microsoft.WindowsAPICodePack.Dialogs;
using FenleNex.Win.SharedDependencies.Utilities.FileSystem;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Threading;
using System.Linq;

namespace ZaldeRen.Dialogs
{
    public class WpfDialogs
    {
        public static String[] SelectItemsDialog(Boolean folderBrowser, String rootPath, Boolean multiSelect, Dispatcher dispatcher)
        {
            using CommonOpenFileDialog dialog = new CommonOpenFileDialog();

            dialog.IsFolderPicker = folderBrowser;
            dialog.Multiselect = multiSelect;
            dialog.AllowNonFileSystemItems = false;
            // The initial directory is set only when rootPath exists; otherwise the dialog picks
            // its own start folder.
            if (rootPath.FileOrFolderExists())
            {
                dialog.InitialDirectory = rootPath;
            }

            List<String> existingItems = new List<String>();
            Action showDialog = new Action(() =>
            {
                
                if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
                {
                    foreach (String fileName in dialog.FileNames)
                    {
                        // In folder mode only existing directories are kept; otherwise only
                        // existing files are kept.
                        if (folderBrowser && Directory.Exists(fileName))
                        {
                            existingItems.Add(fileName);
                        }
                        if (!folderBrowser && File.Exists(fileName))
                        {
                            existingItems.Add(fileName);
                        }
                    }                    
                }
            });
            // Invoke blocks the caller until the dialog closes, so existingItems is filled before
            // it is returned; a cancel gives an empty array.
            dispatcher.Invoke(DispatcherPriority.Normal, showDialog);

            return existingItems.ToArray();
        }

        public static String SaveFileDialog(String title, String rootPath, Dispatcher dispatcher, String defaultFileName = null)
        {
            using CommonSaveFileDialog dialog = new CommonSaveFileDialog(title);
            dialog.DefaultFileName = defaultFileName;
            // Extension errors are ignored, so an unusual default name still leaves the dialog
            // usable.
            try
            {
                dialog.DefaultExtension = Path.GetExtension(defaultFileName);

            }
            catch
            {

            }
            if (rootPath.FileOrFolderExists())
            {
                dialog.InitialDirectory = rootPath;
            }

            Action showDialog = new Action(() =>
            {
                if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
                {
                    // defaultFileName is reused to carry the chosen path, or null on cancel, out
                    // of the lambda.
                    defaultFileName = dialog.FileName;
                }
                else
                {
                    defaultFileName = null;
                }
            });
            dispatcher.Invoke(DispatcherPriority.Normal, showDialog);

            try
            {
                // The path is returned only if its folder exists; a cancelled null path gives
                // false here and so returns null, and any path error falls to the catch.
                return Directory.Exists(Path.GetDirectoryName(defaultFileName)) ? defaultFileName : null;
            }
            catch
            {
                return null;
            }

        }
    }
}

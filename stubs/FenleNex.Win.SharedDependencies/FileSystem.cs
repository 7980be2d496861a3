// Stand-in for the maker's FenleNex.Win.SharedDependencies.Utilities.FileSystem: file and folder
// helpers; opening things goes through the shell.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace FenleNex.Win.SharedDependencies.Utilities.FileSystem
{
    public static class FileFolderHelper
    {
        public static bool IsFile(string path) => File.Exists(path);

        public static bool IsFolder(string path) => Directory.Exists(path);

        /// <summary>A folder that is the root of its drive, such as "E:\" or "/".</summary>
        public static bool IsDiskRoot(string path) =>
            IsFolder(path) && Path.GetPathRoot(Path.GetFullPath(path)).TrimEnd('\\', '/') == Path.GetFullPath(path).TrimEnd('\\', '/');

        public static void CreateFolderIfNotExists(string path)
        {
            try
            {
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
            }
            catch (Exception)
            {
                // The caller checks whether the folder exists afterwards.
            }
        }

        /// <summary>Creates the folder and its parents; false when that fails.</summary>
        public static bool CreatePath(string path)
        {
            CreateFolderIfNotExists(path);
            return Directory.Exists(path);
        }

        public static void RemovePath(string path, bool recursive)
        {
            if (Directory.Exists(path))
                Directory.Delete(path, recursive);
            else if (File.Exists(path))
                File.Delete(path);
        }

        /// <summary>The path itself when free, else the path with " (2)", " (3)"... appended.</summary>
        public static string GetUniqueFolder(string path)
        {
            var candidate = path;
            for (var i = 2; candidate.FileOrFolderExists(); i++)
                candidate = $"{path} ({i})";
            return candidate;
        }

        public static void CopyFilesRecursively(string sourcePath, string targetPath)
        {
            Directory.CreateDirectory(targetPath);
            foreach (var directory in Directory.GetDirectories(sourcePath, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(directory.Replace(sourcePath, targetPath));
            foreach (var file in Directory.GetFiles(sourcePath, "*", SearchOption.AllDirectories))
                File.Copy(file, file.Replace(sourcePath, targetPath), true);
        }

        /// <summary>Writes a Windows shell link through the shell's scripting object.</summary>
        public static void CreateShortcut(string shortcutPath, string targetPath, string iconPath)
        {
            var shellType = Type.GetTypeFromProgID("WScript.Shell") ?? throw new PlatformNotSupportedException("No Windows shell to create shortcuts with");
            var shell = Activator.CreateInstance(shellType);
            var shortcut = shellType.InvokeMember("CreateShortcut", BindingFlags.InvokeMethod, null, shell, new object[] { shortcutPath });
            var shortcutType = shortcut.GetType();
            shortcutType.InvokeMember("TargetPath", BindingFlags.SetProperty, null, shortcut, new object[] { targetPath });
            shortcutType.InvokeMember("IconLocation", BindingFlags.SetProperty, null, shortcut, new object[] { iconPath });
            shortcutType.InvokeMember("Save", BindingFlags.InvokeMethod, null, shortcut, null);
        }

        public static void ShowItemsInNativeFileBrowser(string[] paths)
        {
            foreach (var path in paths.Where(path => path.FileOrFolderExists()))
            {
                if (File.Exists(path))
                    Process.Start("explorer.exe", $"/select,\"{path}\"");
                else
                    Process.Start("explorer.exe", $"\"{path}\"");
            }
        }

        public static void ShowUrlInWindowsDefaultBrowser(string url) => ShellOpen(url);

        public static void ShowFileInWindowsDefaultBrowser(string path) => ShellOpen(ConvertToFileUriString(path));

        public static void ShowFileInWindowsDefaultApplication(string path) => ShellOpen(path);

        /// <summary>file:// URI with the path's characters escaped, e.g. spaces as %20.</summary>
        public static string ConvertToFileUriString(string path) => new Uri(Path.GetFullPath(path)).AbsoluteUri;

        public static bool FileOrFolderExists(this string path) => !string.IsNullOrEmpty(path) && (File.Exists(path) || Directory.Exists(path));

        public static string ReplaceForbiddenFileCharacters(this string name, string replacement, bool trim) =>
            Replace(name, Path.GetInvalidFileNameChars().Concat(new[] { '<', '>', ':', '"', '/', '\\', '|', '?', '*' }).ToArray(), replacement, trim);

        public static string ReplaceForbiddenFolderCharacters(this string name, string replacement, bool trim) =>
            Replace(name, Path.GetInvalidPathChars().Concat(new[] { '<', '>', ':', '"', '/', '\\', '|', '?', '*' }).ToArray(), replacement, trim);

        private static string Replace(string name, char[] forbidden, string replacement, bool trim)
        {
            var result = string.Concat(name.Select(c => forbidden.Contains(c) ? replacement : c.ToString()));
            // Windows drops trailing dots and spaces from names.
            return trim ? result.Trim().TrimEnd('.') : result;
        }

        private static void ShellOpen(string target)
        {
            if (!string.IsNullOrEmpty(target))
                Process.Start(new ProcessStartInfo(target) { UseShellExecute = true });
        }
    }
}

// Stand-in for the maker's FenleNex.Win.SharedDependencies.Utilities.ExplorerExtension: the
// Explorer context-menu commands in the current user's registry, and the collecting of the paths
// that one Explorer selection launches the program with.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Timers;
using Microsoft.Win32;

namespace FenleNex.Win.SharedDependencies.Utilities.ExplorerExtension
{
    public enum ExplorerCommandType { Directory }

    public class ExplorerCommand
    {
        public string Name { get; set; }
        /// <summary>Arguments after the executable; Explorer replaces %V with the clicked path.</summary>
        public string Args { get; set; }
        public ExplorerCommandType Type { get; set; }
    }

    public static class ExplorerExtensionManager
    {
        private static string MenuKey(ExplorerCommandType type, string appName) => $@"Software\Classes\{type}\shell\{appName}";

        /// <summary>
        /// Adds one cascading menu named after the app; each command launches the app with a
        /// protocol URL that carries the clicked path, e.g. zalderen://create-from-explorer?source=%V.
        /// </summary>
        public static void AddCommands(List<ExplorerCommand> commands, string appName, string exeName, string protocol)
        {
            var exePath = Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), exeName);
            foreach (var group in commands.GroupBy(command => command.Type))
            {
                using (var menu = Registry.CurrentUser.CreateSubKey(MenuKey(group.Key, appName)))
                {
                    menu.SetValue("MUIVerb", appName);
                    menu.SetValue("SubCommands", string.Empty);
                    foreach (var command in group)
                    {
                        var source = command.Args.Contains("%V") ? "%V" : "%1";
                        using (var key = menu.CreateSubKey($@"shell\{command.Name}\command"))
                            key.SetValue(string.Empty, $"\"{exePath}\" \"{protocol}create-from-explorer?source={source}\"");
                    }
                }
            }
        }

        public static void RemoveCommands(string appName)
        {
            foreach (ExplorerCommandType type in Enum.GetValues(typeof(ExplorerCommandType)))
                Registry.CurrentUser.DeleteSubKeyTree(MenuKey(type, appName), false);
        }
    }

    public class ExplorerSelectionHelperEventArgs : EventArgs
    {
        public string[] Paths { get; set; }
    }

    /// <summary>
    /// Explorer starts the program once per selected item. Paths that arrive within the wait time
    /// of each other are one selection, raised once; items from different folders cannot come from
    /// one Explorer window and raise MultipleWindowsOpen instead.
    /// </summary>
    public class ExplorerSelectionHelper
    {
        private readonly List<string> _paths = new List<string>();
        private readonly Timer _timer;

        public event EventHandler<ExplorerSelectionHelperEventArgs> PathsSelected;
        public event EventHandler MultipleWindowsOpen;

        public ExplorerSelectionHelper(double waitMilliseconds = 500)
        {
            _timer = new Timer(waitMilliseconds) { AutoReset = false };
            _timer.Elapsed += Timer_Elapsed;
        }

        public void AddPath(string path)
        {
            lock (_paths)
            {
                if (!string.IsNullOrEmpty(path) && !_paths.Contains(path))
                    _paths.Add(path);
                _timer.Stop();
                _timer.Start();
            }
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            string[] paths;
            lock (_paths)
            {
                paths = _paths.ToArray();
                _paths.Clear();
            }

            if (paths.Length == 0)
                return;
            if (paths.Select(path => Path.GetDirectoryName(path.TrimEnd('\\', '/'))).Distinct().Count() > 1)
                MultipleWindowsOpen?.Invoke(this, EventArgs.Empty);
            else
                PathsSelected?.Invoke(this, new ExplorerSelectionHelperEventArgs { Paths = paths });
        }
    }
}

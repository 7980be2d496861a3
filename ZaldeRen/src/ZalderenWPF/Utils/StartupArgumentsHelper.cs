/*
 * Expects StartupArguments to be assigned before ProcessStartupArguments runs; a path that
 * qualifies is wrapped in a one-element array and handed to the report engine's DropItem.
 */
using BusinessLogic;
using System.Reflection;
using Utilities.FileSystem;

namespace ZalderenWPF.Utils
{
    public class StartupArgumentsHelper
    {
        public static string StartupArguments;
        private static readonly log4net.ILog m_Logger = log4net.LogManager.GetLogger (MethodBase.GetCurrentMethod () .DeclaringType);
        public static void ProcessStartupArguments()
        {
            if (!string.IsNullOrWhiteSpace(StartupArguments))
            {
                // A value that is not a file, folder or disk root is ignored without logging.
                if (FileFolderHelper.IsFile(StartupArguments) || FileFolderHelper.IsFolder(StartupArguments) || FileFolderHelper.IsDiskRoot(StartupArguments))
                {
                    var droppedItems = new[] { StartupArguments };
                    ReportEngineProvider.Instance.IReportEngine.DropItem(droppedItems);
                }
            }
        }
    }
}

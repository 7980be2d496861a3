/*
 * Holds the raw startup argument string in a static field. ProcessStartupArguments hands it to the
 * report engine's DropItem as a one-element array, and does so only when the string is not blank
 * and names an existing file, folder or disk root. The whole string is treated as a single path,
 * so StartupArguments must be set before the call.
 */
using BusinessLogic;
using ZaldeRen.UiUtils;
using ZaldeRen.ViewModels;
using log4net;
using Localization;
using FenleNex.Win.SharedDependencies.Utilities.Collection;
using FenleNex.Win.SharedDependencies.Utilities.FileSystem;
using System.Reflection;

namespace ZaldeRen.UiUtils
{
    public class StartupArgumentsHelper
    {
        public static string StartupArguments;
        private static readonly ILog m_Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public static void ProcessStartupArguments()
        {
            //handle arguments
            if (!string.IsNullOrWhiteSpace(StartupArguments))
            {
                // A string that is none of these three is ignored without any message.
                if(FileFolderHelper.IsFile(StartupArguments) || FileFolderHelper.IsFolder(StartupArguments) || FileFolderHelper.IsDiskRoot(StartupArguments))
                {
                    ReportEngineProvider.Instance.IReportEngine.DropItem(new string[] { StartupArguments });
                }
            }
        }
    }
}

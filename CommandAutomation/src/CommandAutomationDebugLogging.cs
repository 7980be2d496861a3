using System.Linq;
using log4net;
using log4net.Appender;
using log4net.Core;

namespace CommandAutomation
{
    public partial class CommandAutomationProvider
    {
        /// <summary>
        /// Stores DebugLoggingEnabled, which the logger setup reads at the next start, and lifts
        /// the threshold of the running appenders at once.
        /// </summary>
        private void SetDebugLoggingEnabled()
        {
            m_Logger.Info("Enabling debug logging");
            m_CallbackLogger.Info("Enabling debug logging");

            Settings.SettingProvider.Instance.GetSetting("DebugLoggingEnabled").SetValue(true);

            foreach (var appender in LogManager.GetRepository().GetAppenders().OfType<AppenderSkeleton>())
            {
                appender.Threshold = Level.All;
            }
        }
    }
}

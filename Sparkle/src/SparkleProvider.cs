/*
 * Chooses an update feed from the application settings, builds a NetSparkle updater on it, and
 * shares one provider instance for user-requested and quiet update checks. The feed is fixed when
 * the provider is constructed, so settings changed afterwards do not affect the shared instance.
 */
using log4net;
using NetSparkle;
using NetSparkle.Enums;
using Settings;
using Settings.Interfaces;
using Sparkle.Properties;
using Resources;
using System;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Sparkle
{
    public class SparkleProvider : ISparkleProvider
    {
        private static readonly ILog m_Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Creates the provider on first access and returns the same object afterwards.
        /// </summary>
        public static ISparkleProvider Instance
        {
            get
            {
                if (m_Sparkle == null)
                {
                    m_Sparkle = new SparkleProvider();
                }

                return m_Sparkle;
            }
        }

        private static ISparkleProvider m_Sparkle = null;
        private String m_AppCast;
        private NetSparkle.Sparkle m_NetSparkle;

        public SparkleProvider()
        {
            // Later checks override earlier ones. An alpha build with beta updates enabled uses
            // the beta feed, and a non-empty alternative location wins over both.
            m_AppCast = Constants.SPARKLE_APPCAST;

            if (SettingProvider.Instance.AppReleaseType == ReleaseTypeEnum.Alpha)
            {
                m_AppCast = Constants.SPARKLE_APPCAST_ALPHA;
            }

            if (SettingProvider.Instance.GetSetting("BetaUpdatesEnabled").GetValue<bool>())
            {
                m_AppCast = Constants.SPARKLE_APPCAST_BETA;
            }

            if (!string.IsNullOrEmpty(SettingProvider.Instance.GetSetting("AlternativeUpdateLocation").GetValue<string>()))
            {
                m_AppCast = SettingProvider.Instance.GetSetting("AlternativeUpdateLocation").GetValue<string>();
            }

            m_NetSparkle = new NetSparkle.Sparkle(m_AppCast, Properties.Resources.zalderen_icons_max_256, SecurityMode.OnlyVerifySoftwareDownloads, Properties.Resources.SparkleKey);
            // Restricts the updater's connections to TLS 1.2.
            m_NetSparkle.SecurityProtocolType = SecurityProtocolType.Tls12;
        }

        public async void UpdateToLatestVersion(Dispatcher dispatcher, bool resetSkipThisVersion = false)
        {
            if (resetSkipThisVersion)
            {
                // When requested, overwrites the stored version to skip in the registry
                // configuration before the interactive check runs.
                RegistryConfiguration config = new RegistryConfiguration(SettingProvider.Instance.Executable, false);
                config.SetVersionToSkip("0.0.0.0");
            }

            await m_NetSparkle.CheckForUpdatesAtUserRequest();
        }

        public async Task<bool> CheckForUpdates()
        {
            var updateInfo = await m_NetSparkle.CheckForUpdatesQuietly();
            // Any status other than UpdateAvailable yields false.
            return updateInfo.Status == UpdateStatus.UpdateAvailable;
        }
    }
}

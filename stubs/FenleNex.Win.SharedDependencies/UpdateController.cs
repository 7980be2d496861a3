// Stand-in for the maker's updater FenleNex.Win.SharedDependencies.UpdateController (built on the
// unserved NetSparkleUpdater package). It reads the appcast it was given, a local file or a URL on
// this machine, and tells whether it lists a version newer than the running one. It downloads and
// installs nothing.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using FenleNex.Win.SharedDependencies.UpdateController.Types;
using FenleNex.Win.SharedDependencies.UpdateController.UI.WPF;
using FenleNex.Win.SharedDependencies.Utilities.Settings;

namespace NetSparkleUpdater.Enums
{
    public enum SecurityMode { Strict }
}

namespace FenleNex.Win.SharedDependencies.UpdateController.Types
{
    public enum ReleaseTypeEnum { NONE, Alpha, Beta, RC, Gamma }
}

namespace FenleNex.Win.SharedDependencies.UpdateController.UI.WPF
{
    public class WPFUpdateUIFactory
    {
        private readonly string _applicationName;

        public WPFUpdateUIFactory(string applicationName, BitmapImage applicationLogo)
        {
            _applicationName = applicationName;
        }

        public void ShowMessage(string message)
        {
            Application.Current?.Dispatcher.Invoke(() => MessageBox.Show(message, _applicationName));
        }
    }
}

namespace FenleNex.Win.SharedDependencies.UpdateController
{
    public class UpdateController
    {
        private static readonly XNamespace Sparkle = "http://www.andymatuschak.org/xml-namespaces/sparkle";

        private string _applicationName;
        private string _appcastUrl;
        private Version _minimumVersion;
        private WPFUpdateUIFactory _uiFactory;

        public static UpdateController Instance { get; } = new UpdateController();

        public void Initialize(string applicationName, ReleaseTypeEnum releaseType, string appcastUrl, string alternativeAppcastUrl,
            string publicKey, Version minimumVersion, RegistrySettings registrySettings, WPFUpdateUIFactory uiFactory,
            NetSparkleUpdater.Enums.SecurityMode securityMode)
        {
            _applicationName = applicationName;
            _appcastUrl = string.IsNullOrEmpty(alternativeAppcastUrl) ? appcastUrl : alternativeAppcastUrl;
            _minimumVersion = minimumVersion;
            _uiFactory = uiFactory;
        }

        public Version RunningVersion => (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version;

        public async Task<bool> UpdatesAvailable()
        {
            var latest = await GetLatestVersion();
            return latest != null && latest > RunningVersion;
        }

        public async void OpenUpdateDialog()
        {
            var latest = await GetLatestVersion();
            _uiFactory?.ShowMessage(latest == null
                ? $"The update information of {_applicationName} could not be read."
                : latest > RunningVersion
                    ? $"{_applicationName} {latest} is available (running {RunningVersion})."
                    : $"{_applicationName} {RunningVersion} is up to date.");
        }

        /// <summary>Highest sparkle:version of the appcast's items at or above the minimum version; null when unreadable.</summary>
        private async Task<Version> GetLatestVersion()
        {
            try
            {
                string appcast;
                if (Uri.TryCreate(_appcastUrl, UriKind.Absolute, out var uri) && !uri.IsFile)
                {
                    using (var client = new WebClient())
                        appcast = await client.DownloadStringTaskAsync(uri);
                }
                else
                {
                    appcast = File.ReadAllText(uri?.LocalPath ?? _appcastUrl);
                }

                return XDocument.Parse(appcast).Descendants("item")
                    .Select(item => (string)item.Element(Sparkle + "version") ?? (string)item.Element("enclosure")?.Attribute(Sparkle + "version"))
                    .Select(text => Version.TryParse(text, out var version) ? version : null)
                    .Where(version => version != null && (_minimumVersion == null || version >= _minimumVersion))
                    .OrderByDescending(version => version)
                    .FirstOrDefault();
            }
            catch
            {
                return null;
            }
        }
    }
}

/*
 * Fills the about window: the constructor sets the title, version, release type and revision from
 * the shared setting provider. The two button handlers open either a web page or the local
 * acknowledgements file in the default browser.
 */
using System.Windows;
using Settings;
using Localization;
using FenleNex.Win.SharedDependencies.Utilities.FileSystem;
using FenleNex.Win.SharedDependencies.Utilities.Formatting;
using System.IO;

namespace ZaldeRen.Dialogs
{
    public partial class AboutDialog : Window
    {
        public AboutDialog()
        {
            // Must run before the assignments below, because Version, Type and Revision are named
            // elements that InitializeComponent creates.
            this.InitializeComponent();

            Title = string.Format(Zalderen.AboutTitle, "ZaldeRen");
            Version.Text = SettingProvider.Instance.ApplicationVersion.ToFriendlyString(false);
            Type.Text = SettingProvider.Instance.AppReleaseType.ToString();
            Revision.Text = SettingProvider.Instance.ApplicationVersion.Revision.ToString();
        }

        public string AboutDescription
        {
            get
            {
                // The product name is placed into the localized format string as its first
                // placeholder.
                return string.Format(Zalderen.AboutDescription, "ZaldeRen");
            }
        }

        private void ButtonVisitWebStite_Click(object sender, RoutedEventArgs e)
        {
            FileFolderHelper.ShowUrlInWindowsDefaultBrowser("https://www.vendor.example/zalderen");
        }

        private void ButtonAcknowledgments_Click(object sender, RoutedEventArgs e)
        {
            var path = SettingProvider.Instance.CompleteAcknowledgementsPath;
            // If the acknowledgements file is missing, nothing happens and no message is shown.
            if (File.Exists(path))
            {
                // The local file path goes to the same helper that opens the web link.
                FileFolderHelper.ShowUrlInWindowsDefaultBrowser(path);
            }
        }
    }
}

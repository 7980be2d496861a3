/*
 * Base class for settings tab view models: it supplies INotifyPropertyChanged, licence flags read
 * live from SettingProvider, and the owner window for dialogs. Each instance subscribes to the
 * provider's PropertyChanged and re-raises the licence-related names, so bindings on a tab refresh
 * when the licence state changes. ProIconClick opens an upgrade dialog owned by SettingWindow, so
 * SettingWindow should be set before that command runs.
 */
using CommandAutomation;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using EventLogging;
using EventLogging.Interfaces;
using ZaldeRen.Dialogs;
using ZaldeRen.Settings.Scripting;
using Localization;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Dialogs;
using QuickConverter;
using Settings.Interfaces;
using FenleNex.Win.SharedDependencies.LicenseController.License;
using FenleNex.Win.SharedDependencies.Utilities.Browser;
using FenleNex.Win.SharedDependencies.Utilities.Collection;
using FenleNex.Win.SharedDependencies.Utilities.FileSystem;
using FenleNex.Win.SharedDependencies.Utilities.Http;
using FenleNex.Win.SharedDependencies.Utilities.Python;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using WPFLocalizeExtension.Engine;

namespace ZaldeRen.Settings
{
    public class SettingsTabBaseViewModel : INotifyPropertyChanged
    {
        private Window _settingWindow;
        public event PropertyChangedEventHandler PropertyChanged;

        public ICommand ProIconClick { get; set; }

        public SettingsTabBaseViewModel()
        {
            ProIconClick = new RelayCommand(OpenBuyProDialog);
            // Subscribes to the shared provider so that licence changes reach this tab's bindings.
            global::Settings.SettingProvider.Instance.PropertyChanged += SettingProvider_PropertyChanged;
        }

        private void SettingProvider_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these five names are forwarded, under the same name; any other provider change
            // is ignored here.
            if(e.PropertyName.In("IsProLicence", "IsOneGBMode", "InTrial", "Unlicensed", "AllowProOption"))
            {
                OnPropertyChanged(e.PropertyName);
            }
        }

        /// <summary>
        /// With no argument, CallerMemberName fills in the calling member's name, so a call from
        /// inside a property setter notifies that property.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// These properties pass straight through to the provider on each read and hold no state,
        /// so their change events come only from the forwarding handler above.
        /// </summary>
        public bool IsProLicence => global::Settings.SettingProvider.Instance.IsProLicence;
        public bool InTrial => global::Settings.SettingProvider.Instance.InTrial;
        public bool Unlicensed => global::Settings.SettingProvider.Instance.Unlicensed;
        public bool AllowProOption => global::Settings.SettingProvider.Instance.AllowProOption;

        public Window SettingWindow
        {
            get 
            { 
                return _settingWindow; 
            }
            set
            {
                _settingWindow = value;
            }
        }

        /// <summary>
        /// Builds the upgrade URL from the licence's product key and a fixed source tag before the
        /// dialog opens. It then shows three buttons, each given as a caption, a boolean and an
        /// action; OK has a null action, and the other two open pages in the default browser.
        /// </summary>
        public void OpenBuyProDialog()
        {
            string url = VanityRedirectHelper.Instance.UpgradeToProUrl(LicenseController.Instance.LicenseInformation.ProductKey, "dialog-pro-feature-upgrade-to-pro-btn");
            Action learnMore = () =>
            {
                BrowserHelper.OpenInDefaultBrowser("https://www.vendor.example/app/pro");
            };
            Action buyPro = () =>
            {
                BrowserHelper.OpenInDefaultBrowser(url);
            };
            var buttons = new[] {
                Tuple.Create(Zalderen.AlertOk, true, (Action)null),
                Tuple.Create(Zalderen.AlertLearnMore, false, learnMore),
                Tuple.Create(Zalderen.AlertBuyPro, true, buyPro)
            };
            AlertDialog.Show(SettingWindow, Zalderen.AlertProTitle, Zalderen.AlertProInfo, buttons);
        }
    }
}

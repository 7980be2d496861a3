/*
 * Connects the desktop window to a shared report engine, an alert provider, a settings provider
 * and a licence controller, and turns their events into dialogs, menu actions and ribbon state.
 * The constructor subscribes to all of them and builds the ribbon view model. Window_Loaded then
 * checks the licence, copies its type and state into settings, installs the command automation
 * delegates, processes startup arguments and registers or removes the Explorer folder command. A
 * settings PropertyChanged for LicenseState reruns CheckAllowedToRun and rebuilds the ribbon.
 * Every close request goes through CloseApplication, and only one settings dialog is kept alive at
 * a time in a field.
 */
using BusinessLogic;
using ZaldeRen.Dialogs;
using Localization;
using QuickConverter;
using Settings;
using FenleNex.Win.SharedDependencies.LicenseController.License;
using FenleNex.Win.SharedDependencies.LicenseController.License.Types;
using FenleNex.Win.SharedDependencies.UIComponents.Components.Ribbon;
using FenleNex.Win.SharedDependencies.UIComponents.Components.Ribbon.ViewModels;
using FenleNex.Win.SharedDependencies.Utilities;
using FenleNex.Win.SharedDependencies.Utilities.Browser;
using FenleNex.Win.SharedDependencies.Utilities.Collection;
using FenleNex.Win.SharedDependencies.Utilities.ExplorerExtension;
using FenleNex.Win.SharedDependencies.Utilities.FileSystem;
using FenleNex.Win.SharedDependencies.Utilities.Formatting;
using FenleNex.Win.SharedDependencies.Utilities.Http;
using FenleNex.Win.SharedDependencies.Utilities.SentryHelper;
using FenleNex.Win.SharedDependencies.UpdateController;
using FenleNex.Win.SharedDependencies.UpdateController.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace ZaldeRen
{
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Logger named after the declaring type, found through reflection; in this window it is
        /// used only when saving the session log fails.
        /// </summary>
        private static readonly log4net.ILog m_Logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Joins the window to the report engine, the alerts, the settings, the licence and the
        /// ribbon; the licence itself is checked once the window has loaded.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            // Bindings in the markup resolve against the window itself, which is why it implements
            // INotifyPropertyChanged for RibbonVM.
            DataContext = this;

            ReportEngineProvider.Instance.IReportEngine.PropertyChanged += ReportEngine_PropertyChanged;
            ReportEngineProvider.Instance.IReportEngine.UserAlertEvent += ReportEngine_UserAlertEvent;
            // The drop zone's items come straight from the engine's SourceNodes collection, so the
            // window keeps no copy of the node list.
            DropZoneSource.NodeItemsControl.ItemsSource = ReportEngineProvider.Instance.IReportEngine.SourceNodes;

            BusinessLogic.Alert.AlertProvider.Instance.AlertEvent += BusinessLogic_AlertEvent;
            BusinessLogic.Alert.AlertProvider.Instance.ActionEvent += BusinessLogic_ActionEvent;
            SettingProvider.Instance.PropertyChanged += SettingProvider_PropertyChanged;
            // A licence change reruns the same mapping into settings that Window_Loaded performs
            // after the first licence check.
            LicenseController.Instance.LicenseChangedEvent += LicenseController_LicenseChangedEvent;

            // RibbonVM has to exist before InitializeRibbon runs, because InitializeRibbon ends by
            // calling RibbonVM.Initialize. The setter also raises PropertyChanged, so the binding
            // picks up the new instance.
            RibbonVM = new RibbonViewModel();
            RibbonVM.ButtonClicked += Ribbon_ButtonClicked;
            // The returned Task is not awaited. If the update check inside InitializeRibbonInfo
            // has to wait, the ribbon is filled in after the constructor has returned.
            InitializeRibbon();
        }

        #region ControlKeyPressed
        /// <summary>
        /// Registered as an attached property with a default of false. Its change callback mirrors
        /// the new value onto the instance wrapper below.
        /// </summary>
        public static readonly DependencyProperty ControlKeyPressedProperty = DependencyProperty.RegisterAttached("ControlKeyPressed", typeof(bool), typeof(MainWindow), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, OnControlKeyPressedChanged));
        /// <summary>
        /// Casts the target with 'as', so this callback expects to be set only on a MainWindow. WPF
        /// calls it only when the effective value changes, so writing the same value back through
        /// the wrapper does not call it again.
        /// </summary>
        private static void OnControlKeyPressedChanged(DependencyObject mainWindow, DependencyPropertyChangedEventArgs eventArgs)
        {
            (mainWindow as MainWindow).ControlKeyPressed = (bool)eventArgs.NewValue;
        }
        /// <summary>
        /// Set from every KeyDown and KeyUp, and forced to false when the window loses activation.
        /// </summary>
        public bool ControlKeyPressed
        {
            get => (bool)GetValue(ControlKeyPressedProperty);
            set => SetValue(ControlKeyPressedProperty, value);
        }
        #endregion

        #region Settings

        /// <summary>
        /// The one open settings dialog, or null when none is open. ShowSettingDialog creates it
        /// and SettingsDialog_Closed clears it again.
        /// </summary>
        private SettingsDialog m_SettingsDialog;

        #endregion

        #region Event Handling

        private void LicenseController_LicenseChangedEvent(object sender, EventArgs e)
        {
            SetInternalLicenseStateOnLicenseChange();
        }

        /// <summary>
        /// Maps the controller's licence onto settings. Pro becomes PRO and anything else becomes
        /// STANDARD. A Valid state is copied as is, and every other state is stored as Trial, so a
        /// licence in an error state counts as Trial in settings.
        /// </summary>
        private void SetInternalLicenseStateOnLicenseChange()
        {
            if (LicenseController.Instance.LicenseInformation.Pro)
            {
                SettingProvider.Instance.LicenseType = LicenseType.PRO;
            }
            else
            {
                SettingProvider.Instance.LicenseType = LicenseType.STANDARD;
            }

            if (LicenseController.Instance.LicenseInformation.LicenseState.In(LicenseState.Valid))
            {
                SettingProvider.Instance.LicenseState = LicenseController.Instance.LicenseInformation.LicenseState;
            }
            else
            {
                SettingProvider.Instance.LicenseState = LicenseState.Trial;
            }

            // When settings report that pro options are not allowed, the stored LutFile and
            // Rec709ColorConversionEnabled values are deleted from the "Settings" store. Those
            // pro-only choices therefore do not survive a downgrade.
            if(!SettingProvider.Instance.AllowProOption)
            {
                SettingProvider.Instance.GetSetting("Settings").DeleteValue("LutFile");
                SettingProvider.Instance.GetSetting("Settings").DeleteValue("Rec709ColorConversionEnabled");
            }
        }

        /// <summary>
        /// Only the "ShowSettings" action is handled, matched case-insensitively; any other action
        /// is ignored. args[0] names the tab and args[1] the dialog action, and either one falls
        /// back to an empty string when it is absent.
        /// </summary>
        private void BusinessLogic_ActionEvent(string action, params object[] args)
        {
            if (action.Equals("ShowSettings", StringComparison.InvariantCultureIgnoreCase))
            {
                ShowSettingDialog(args.Length > 0 ? args[0].ToString() : string.Empty,
                                                    args.Length > 1 ? args[1].ToString() : string.Empty);
            }
        }

        /// <summary>
        /// Without custom buttons, an OK alert is shown modal or modeless depending on
        /// showAsDialog. With custom buttons the alert is always modeless, and showAsDialog is not
        /// consulted.
        /// </summary>
        private void BusinessLogic_AlertEvent(string title, string description, bool showAsDialog, Tuple<string, bool, Action>[] buttons)
        {
            if (buttons == null)
            {
                if (showAsDialog)
                {
                    AlertDialog.ShowDialog(this, title, description, MessageBoxButton.OK, null);
                }
                else
                {
                    AlertDialog.Show(this, title, description, MessageBoxButton.OK, null);
                }
            }
            else
            {
                AlertDialog.Show(this, title, description, buttons, null);
            }
        }

        public void CloseApplication(bool restart = false)
        {
            // The user is asked only while the engine is INDEXING or PROCESSING_MEDIA; in any other
            // state the app quits at once. Any answer other than Yes leaves everything running.
            if (BusinessLogic.ReportEngineProvider.Instance.IReportEngine.State.In(BusinessLogic.Interfaces.ProcessingState.INDEXING, BusinessLogic.Interfaces.ProcessingState.PROCESSING_MEDIA))
            {
                // Both the title and the description are format strings that take the application
                // name as their single argument.
                var messageBoxResult = AlertDialog.ShowDialog(this, string.Format(Zalderen.AlertQuitTitle, "ZaldeRen"),
                    string.Format(Zalderen.AlertQuitDescription, "ZaldeRen"), MessageBoxButton.YesNo, null);
                if (messageBoxResult == MessageBoxResult.Yes)
                {
                    CancelAllJobsAndQuit(restart);
                }
            }
            else
            {
                CancelAllJobsAndQuit(restart);
            }
        }

        /// <summary>
        /// Used as the automation delegate for opening preferences. It opens the requested tab and
        /// performs no action.
        /// </summary>
        public void OpenPreferences(string tab)
        {
            ShowSettingDialog(tab, "");
        }

        /// <summary>
        /// Wraps the single source in a one-item array and queues the job on the window's
        /// dispatcher thread, because automation calls can arrive on another thread. The method is
        /// async void, so callers cannot observe when it finishes or whether it fails.
        /// </summary>
        public async void CreateReport(string source, string destination, string name, string description)
        {
            await Dispatcher.Invoke(async () =>
            {
                ReportEngineProvider.Instance.IReportEngine.AddReportCreationJob(new[] { source }, destination, name, description);
            });
        }

        /// <summary>
        /// Same path as CreateReport, but it takes the multiple sources passed in from Explorer.
        /// </summary>
        public async void CreateReportFromExplorer(string[] sources, string destination, string name, string description)
        {
            await Dispatcher.Invoke(async () =>
            {
                ReportEngineProvider.Instance.IReportEngine.AddReportCreationJob(sources, destination, name, description);
            });
        }

        public void CancelAllJobsAndQuit(bool restart)
        {
            // Cancel is called on every job whose status is neither FAILED nor CANCELED, which
            // includes jobs in any other status the enum defines.
            foreach (var job in ReportEngineProvider.Instance.IReportEngine.JobList.Where(job => !job.Status.In(BusinessLogic.Interfaces.JobStatus.FAILED, BusinessLogic.Interfaces.JobStatus.CANCELED)))
            {
                job.Cancel();
            }

            // After cancelling, wait at most 5000 ms for the engine to leave INDEXING/PROCESSING_MEDIA,
            // checking every 100 ms (about 50 checks). When time runs out the quit goes ahead
            // anyway.
            var stopwatch = Stopwatch.StartNew();
            while (stopwatch.ElapsedMilliseconds < 5000 && ReportEngineProvider.Instance.IReportEngine.State.In(BusinessLogic.Interfaces.ProcessingState.INDEXING, BusinessLogic.Interfaces.ProcessingState.PROCESSING_MEDIA))
            {
                // Nothing ever signals this event, so WaitOne only acts as a 100 ms pause, and the
                // calling thread is blocked for the whole wait. Each pass disposes its event.
                using var pause = new ManualResetEvent(false);
                pause.WaitOne(100);
            }

            // Unhooking first lets the window close that Shutdown causes go through. Otherwise
            // Window_Closing would cancel that close and call CloseApplication again.
            Closing -= Window_Closing;
            // For a restart, a new instance of the same executable is started with the argument
            // "restart" before this one shuts down, so the two processes run side by side for a
            // short time.
            if (restart)
            {
                Process process = new Process();
                process.StartInfo.FileName = Process.GetCurrentProcess().MainModule.FileName;
                process.StartInfo.Arguments = "restart";
                process.Start();
            }

            // Shutdown is invoked on the application's dispatcher, and the null-conditional skips
            // it when no Application exists.
            Application.Current?.Dispatcher.Invoke(Application.Current.Shutdown);
        }

        #region Notify Property Changed

        /// <summary>
        /// Notify property changed.
        /// </summary>
        /// <param name="propertyName">Property name</param>
        private void NotifyPropertyChanged([CallerMemberName]string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Property changed event handler.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        #endregion

        #region IBusinessLogic Callbacks 
        /// <summary>
        /// Engine alerts may be raised from a worker thread. The alert is marshalled synchronously
        /// onto the window's dispatcher and shown as a modeless OK alert.
        /// </summary>
        void ReportEngine_UserAlertEvent(object sender, string alertTitle, string alertDescription)
        {
            Dispatcher.Invoke(() =>
            {
                AlertDialog.Show(this, alertTitle, alertDescription, MessageBoxButton.OK, null);
            });
        }

        void ReportEngine_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }
        #endregion
        /// <summary>
        /// Installed as the licence controller's error callback in Window_Loaded. The dialog work
        /// is only queued with BeginInvoke, so the method returns true at once, before anything is
        /// shown and whether or not an error exists.
        /// </summary>
        private bool ShowLicenseError(DependencyObject owner, string productKey)
        {
            System.Windows.Application.Current?.Dispatcher.BeginInvoke((Action)(() =>
            {
                // Nothing is shown when the error has already been cleared by the time the queued
                // work runs.
                if (LicenseController.Instance.LicenseInformation.Error != LicenseError.NoError)
                {
                    var title = Zalderen.ActivationErrorTitle;
                    var description = LicenseController.Instance.LicenseInformation.ErrorDescription;

                    if (LicenseController.Instance.LicenseInformation.Error == LicenseError.PerpetualUpdatesExpired)
                    {
                        // The error is reset before the modal dialog opens, so another call made
                        // while the dialog is up finds NoError and shows nothing twice.
                        LicenseController.Instance.LicenseInformation.Error = LicenseError.NoError;

                        // The int in each tuple is the value returned when that button is chosen.
                        // A result of 1 (More info) opens the documentation page in the default
                        // browser, and 0 (OK) does nothing more.
                        var result = AlertDialog.ShowCustomDialog(owner, title, description,
                            new[]
                            {
                        new Tuple<string, bool, int>(Zalderen.AlertMoreInfo, false, 1),
                        new Tuple<string, bool, int>(Zalderen.AlertOk, true, 0),
                            });

                        if (result == 1)
                        {
                            FileFolderHelper.ShowUrlInWindowsDefaultBrowser("https://docs.vendor.example/general/miscellaneous");
                        }
                    }
                    else
                    {
                        LicenseController.Instance.LicenseInformation.Error = LicenseError.NoError;

                        AlertDialog.ShowDialog(owner, title, description, MessageBoxButton.OK, null);
                    }
                }
            }), DispatcherPriority.Normal);


            return true;
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // CheckingLicense stays true while the asynchronous check runs, so anything watching
            // settings can tell that a check is in progress.
            SettingProvider.Instance.CheckingLicense = true;
            await LicenseController.Instance.CheckLicense();

            SetInternalLicenseStateOnLicenseChange();

            SettingProvider.Instance.CheckingLicense = false;
            // The error callback is installed only after the first check. An error from that check
            // is therefore shown explicitly further down, once the window is fully set up.
            LicenseController.Instance.ShowLicenseError = ShowLicenseError;

            // bring the window in front
            Topmost = true;
            Topmost = false;

            // On primary screens shorter than 800 units, the window becomes 100 units shorter than
            // the screen. It is centred horizontally, and dividing the vertical gap by 2.8 instead
            // of 2 places it above centre. For example, a 768-high screen gives Height 668, and a
            // 740-high work area then gives Top (740 - 668) / 2.8 ≈ 25.7.
            if (SystemParameters.PrimaryScreenHeight < 800)
            {
                Height = SystemParameters.PrimaryScreenHeight - 100;
                Left = (SystemParameters.MaximizedPrimaryScreenWidth - Width) / 2;
                Top = (SystemParameters.MaximizedPrimaryScreenHeight - Height) / 2.8;
            }

            // The delegates must be in place before ProcessCommands, so that pending commands can
            // call back into this window. Startup arguments are handled after that.
            AddDelegatesToCommandAutomationProvider();
            CommandAutomation.CommandAutomationProvider.Instance.ProcessCommands();
            UiUtils.StartupArgumentsHelper.ProcessStartupArguments();

            if (LicenseController.Instance.LicenseInformation.Error != LicenseError.NoError)
            {
                // Goes through the callback installed above, so the dialog is queued rather than
                // shown inside this handler.
                LicenseController.Instance.ShowLicenseError(this, string.Empty);
            }

            // Saved crash reports in the crash folder are sent, and logging attachments in the
            // application data folder are removed.
            SentryHelper.SendSavedCrashReports(SettingProvider.Instance.CrashReportsFolder);
            SentryHelper.RemoveLoggingAttachments(SettingProvider.Instance.ApplicationDataFolder);

            // Runs last, so registry work on a worker thread never delays the licence and startup
            // steps above.
            await SetupExplorerExtensionAsync();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Every close request is cancelled here and sent through CloseApplication, which may
            // ask the user first. CancelAllJobsAndQuit removes this handler so that the final
            // close is allowed.
            e.Cancel = true;
            CloseApplication(false);
        }

        private void Window_Activated(object sender, EventArgs e)
        {
        }

        private void Window_Deactivated(object sender, EventArgs e)
        {
            // When Ctrl is released while another window has focus, this window gets no KeyUp, so
            // the flag is cleared on deactivation instead.
            ControlKeyPressed = false;
        }

        private void MenuItemAbout_Click(object sender, RoutedEventArgs e)
        {
            var aboutDialog = new AboutDialog
            {
                Owner = this
            };

            aboutDialog.ShowDialog();
        }

        private void MenuSettings_Click(object sender, RoutedEventArgs e)
        {
            ShowSettingDialog("Report", "");
        }

        private void MenuItemLicense_Click(object sender, RoutedEventArgs e)
        {
            ShowSettingDialog("License", "");
        }

        private void MenuItemCloseApplication_Click(object sender, RoutedEventArgs e)
        {
            CloseApplication(false);
        }

        /// <summary>
        /// Ctrl+Return asks the engine for a report directly, without checking the processing
        /// state.
        /// </summary>
        private void CommandBinding_CtrlReturn(object sender, ExecutedRoutedEventArgs e)
        {
            BusinessLogic.ReportEngineProvider.Instance.IReportEngine.CreateReport();
        }

        private void MenuNewReport_Click(object sender, RoutedEventArgs e)
        {
            // A new report only clears the source nodes while the engine is IDLE; in any other
            // state the menu item does nothing. Ctrl+N below follows the same rule.
            if (BusinessLogic.ReportEngineProvider.Instance.IReportEngine.State == BusinessLogic.Interfaces.ProcessingState.IDLE)
            {
                BusinessLogic.ReportEngineProvider.Instance.IReportEngine.ClearNodes();
            }
        }

        private void CommandBinding_CtrlN(object sender, ExecutedRoutedEventArgs e)
        {
            if (BusinessLogic.ReportEngineProvider.Instance.IReportEngine.State == BusinessLogic.Interfaces.ProcessingState.IDLE)
            {
                BusinessLogic.ReportEngineProvider.Instance.IReportEngine.ClearNodes();
            }
        }

        /// <summary>
        /// Returns the single settings dialog and creates it only when none is open. The tab is
        /// chosen only on creation: for an open dialog a different tab is ignored and the dialog is
        /// just activated. The action is applied in both cases. For example, a fresh call with
        /// ("license", "x") upper-cases the tab, selects LicenseTab and calls PerformAction("x").
        /// </summary>
        public SettingsDialog ShowSettingDialog(string selectedTab = "", string action = "")
        {
            if (m_SettingsDialog == null)
            {
                // The dialog receives CloseApplication, so it can quit or restart the application
                // through the same path as the menu.
                m_SettingsDialog = new SettingsDialog(CloseApplication);
                m_SettingsDialog.Closed += SettingsDialog_Closed;
                m_SettingsDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // With an empty or whitespace tab, no tab is selected here and the dialog's own
                // default stays. An unknown name falls back to the Report tab.
                if (!string.IsNullOrWhiteSpace(selectedTab))
                {
                    switch (selectedTab.ToUpperInvariant())
                    {
                        case "REPORT":
                            m_SettingsDialog.ReportTab.IsSelected = true;
                            break;
                        case "GENERAL":
                            m_SettingsDialog.GeneralTab.IsSelected = true;
                            break;
                        case "LICENSE":
                            m_SettingsDialog.LicenseTab.IsSelected = true;
                            break;
                        default:
                            m_SettingsDialog.ReportTab.IsSelected = true;
                            break;
                    }
                }

                // Shown modeless, so the main window stays usable while settings are open.
                m_SettingsDialog.Show();
            }
            else
            {
                m_SettingsDialog.Activate();
            }

            if (!string.IsNullOrWhiteSpace(action))
            {
                m_SettingsDialog.PerformAction(action);
            }

            return m_SettingsDialog;
        }

        private void SettingsDialog_Closed(object sender, EventArgs e)
        {
            // Clearing the field makes the next ShowSettingDialog call build a new dialog rather
            // than activate a closed one.
            m_SettingsDialog = null;
        }

        private void AddDelegatesToCommandAutomationProvider()
        {
            // The pipe hands a second launch's quit or restart over on its own thread.
            CommandAutomation.CommandAutomationProvider.Instance.CloseApplicationDelegate = restart => Dispatcher.Invoke(() => CloseApplication(restart));
            // Preferences and report requests go to the methods above, which handle their own
            // dispatching.
            CommandAutomation.CommandAutomationProvider.Instance.OpenPreferencesDelegate = OpenPreferences;
            CommandAutomation.CommandAutomationProvider.Instance.CreateReportDelegate = CreateReport;
            CommandAutomation.CommandAutomationProvider.Instance.CreateReportFromExplorerDelegate = CreateReportFromExplorer;
        }

        private void MenuItemCheckUpdates_Click(object sender, RoutedEventArgs e)
        {
            CheckForUpdates();
        }

        private void CommandBinding_CtrlR(object sender, ExecutedRoutedEventArgs e)
        {
            // Ctrl+R opens the configured ReportLocation in the system file browser.
            FileFolderHelper.ShowItemsInNativeFileBrowser(new[] { SettingProvider.Instance.GetSetting("Settings").GetValue<string>("ReportLocation") });
        }

        private void CommandBindingAltF4(object sender, ExecutedRoutedEventArgs e)
        {
            CloseApplication(false);
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Reads Keyboard.Modifiers rather than e.Key, so after any key event the flag shows
            // whether Ctrl is still held. KeyUp uses the same test.
            ControlKeyPressed = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
        }

        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            ControlKeyPressed = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
        }

        private void MenuHelpOpenDocumentation_Click(object sender, RoutedEventArgs e)
        {
            FileFolderHelper.ShowUrlInWindowsDefaultBrowser("https://vendor.example/app/zalderen/documentation");
        }

        /// <summary>
        /// Builds a mailto URI for the support address. The subject holds the product, the version
        /// and the given label, and the body holds a short greeting.
        /// </summary>
        private void MailToSupport(string subject)
        {
            var mailAddress = "zalderen@vendor.example";

            var product = "ZaldeRen for Windows";
            // The version is the friendly version string, the revision in parentheses, then " - α"
            // for Alpha or " - β" for Beta releases. For example, a friendly string of 2.1 with
            // revision 57 in a Beta gives "2.1 (57) - β".
            var version = $"{SettingProvider.Instance.ApplicationVersion.ToFriendlyString(false)} ({(SettingProvider.Instance.ApplicationVersion.Revision)}){(SettingProvider.Instance.AppReleaseType == ReleaseTypeEnum.Alpha ? " - α" : (SettingProvider.Instance.AppReleaseType == ReleaseTypeEnum.Beta ? " - β" : string.Empty))}";

            // Each %0D%0A is a URI-encoded CR LF pair, so the greeting is followed by a blank line
            // in the mail body.
            var intro = "Hi ZaldeRen team!%0D%0A%0D%0A";

            FileFolderHelper.ShowUrlInWindowsDefaultBrowser($"mailto:{mailAddress}?subject={product} {version} {subject}&body={intro}");
        }

        private void MenuItemAskHelp_Click(object sender, RoutedEventArgs e)
        {
            MailToSupport("question");
        }

        private void MenuItemSendFeedback_Click(object sender, RoutedEventArgs e)
        {
            MailToSupport("feedback");
        }
        private void MenuItemReportBug_Click(object sender, RoutedEventArgs e)
        {
            MailToSupport("bug report");
        }

        private void MenuItemSaveSessionLogging_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Looks up the log4net appender named "MemoryAppender". When there is no such
                // appender, or it is not a MemoryAppender, the menu item does nothing.
                var memoryAppender = log4net.LogManager.GetRepository().GetAppenders().Where((appender) => appender.Name.Equals("MemoryAppender")).FirstOrDefault() as log4net.Appender.MemoryAppender;
                if (memoryAppender != null)
                {
                    // The save dialog starts on the desktop with a default name built from today's
                    // date in yyyyMMdd form. A null result means the user cancelled.
                    var fileName = WpfDialogs.SaveFileDialog(Zalderen.SaveSessionloggingDialogTitle, Environment.GetFolderPath(Environment.SpecialFolder.Desktop), Application.Current?.Dispatcher, $"Zalderen_{DateTime.Now:yyyyMMdd}.log");
                    if (fileName != null)
                    {
                        var loggingEvents = memoryAppender.GetEvents();
                        // FileMode.Create overwrites an existing file. Each buffered event is
                        // written with the appender's own layout, and the writer is disposed
                        // before the stream.
                        using (FileStream stream = new FileStream(fileName, FileMode.Create))
                        {
                            using (TextWriter writer = new StreamWriter(stream))
                            {
                                foreach (var loggingEvent in loggingEvents)
                                {
                                    memoryAppender.Layout.Format(writer, loggingEvent);
                                }
                            }
                        }
                        FileFolderHelper.ShowItemsInNativeFileBrowser(new[] { fileName });
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged with its message only, and nothing is shown to the user.
                m_Logger.Error("Exception saving session logging: " + ex.Message);
            }
        }

        private void CheckAllowedToRun()
        {
            // Only a Valid licence is checked. LicenseInvalid leads to the quit dialog,
            // VersionTooNew leads to the extend or rollback choice, and any other paid-updates
            // state does nothing.
            if (LicenseController.Instance.LicenseInformation.LicenseState == LicenseState.Valid)
            {
                if (LicenseController.Instance.LicenseInformation.PaidUpdatesState.In(PaidUpdatesState.LicenseInvalid))
                {
                    ShowInvalidOrOutdated(LicenseController.Instance.LicenseInformation.PaidUpdatesState);
                }
                else if (LicenseController.Instance.LicenseInformation.PaidUpdatesState.In(PaidUpdatesState.VersionTooNew))
                {
                    ShowExtendOrRollback();
                }
            }
        }

        private void ShowInvalidOrOutdated(PaidUpdatesState paidUpdatesState)
        {
            // The title, description and button text all switch between the invalid texts and the
            // outdated texts on the same LicenseInvalid test.
            var dialogTitle = paidUpdatesState == PaidUpdatesState.LicenseInvalid ? Zalderen.InvalidLicenseDialogTitle : Zalderen.OutdatedLicenseDialogTitle;

            var dialogDescription = paidUpdatesState == PaidUpdatesState.LicenseInvalid ? Zalderen.InvalidLicenseDialogDescription : Zalderen.OutdatedLicenseDialogDescription;
            var dialogButton = paidUpdatesState == PaidUpdatesState.LicenseInvalid ? Zalderen.InvalidLicenseDialogQuitButton : Zalderen.OutdatedLicenseDialogQuitButton;

            // Runs synchronously on the application dispatcher. The only button quits without a
            // restart, and CloseApplication may still ask for confirmation if jobs are running.
            Application.Current?.Dispatcher.Invoke(
                new Action(() =>
                {
                    AlertDialog.ShowCustomDialog(Application.Current.MainWindow, dialogTitle, dialogDescription, new[] {
                        new Tuple<string, bool, Action>(dialogButton, true, () =>
                        {
                            CloseApplication();
                        }), });
                })
            );
        }

        private void ShowExtendOrRollback()
        {
            var dialogTitle = Zalderen.ExtendOrRollbackDialogTitle;

            // The description takes the application name and the friendly rollback version. The
            // rollback button's label uses the same version text.
            string dialogDescription = string.Format(Zalderen.ExtendOrRollbackDialogDescription, "ZaldeRen",
                LicenseController.Instance.AllowedVersion.RollbackVersion.Version.ToFriendlyString(false));

            Application.Current?.Dispatcher.Invoke(
                new Action(() =>
                {
                    // Three choices are offered: extend the licence, download the rollback
                    // version, or quit. Extend is the only button whose flag is true.
                    AlertDialog.ShowCustomDialog(Application.Current.MainWindow, dialogTitle, dialogDescription, new[] {
                        new Tuple<string, bool, Action>(Zalderen.ExtendOrRollbackDialogExtendButton, true, () =>
                        {
                            ExtendLicense("dialog-version-too-new-extend-btn");
                        }),
                        new Tuple<string, bool, Action>(string.Format(Zalderen.ExtendOrRollbackDialogRollbackButton,
                                                            LicenseController.Instance.AllowedVersion.RollbackVersion.Version.ToFriendlyString(false)), false, () =>
                        {
                            DownloadRollbackVersion();
                        }),
                        new Tuple<string, bool, Action>(Zalderen.ExtendOrRollbackDialogQuitButton, false, () =>
                        {
                            CloseApplication();
                        })}, null, true);
                })
            );
        }

        private void ExtendLicense(string utmContent = null)
        {
            // The extend URL is built from the licence's product key plus a tag naming the button
            // that was pressed. A null tag becomes an empty string.
            var extendUrl = VanityRedirectHelper.Instance.ExtendUrl(LicenseController.Instance.LicenseInformation.ProductKey, utmContent ?? string.Empty);

            BrowserHelper.OpenInDefaultBrowser(extendUrl);
        }

        private void DownloadRollbackVersion()
        {
            BrowserHelper.OpenInDefaultBrowser(LicenseController.Instance.AllowedVersion.RollbackVersion.DownloadUrl);
        }

        private void SettingProvider_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only LicenseState changes are acted on: they rerun the run-permission check and
            // rebuild the ribbon. Other setting changes are ignored.
            if (e.PropertyName == "LicenseState")
            {
                CheckAllowedToRun();
                InitializeRibbon();
            }
        }

        private RibbonViewModel _ribbonVM;
        public RibbonViewModel RibbonVM
        {
            get => _ribbonVM;
            set
            {
                // Raising PropertyChanged here lets a replaced view model reach the ribbon binding
                // through DataContext.
                _ribbonVM = value;
                NotifyPropertyChanged(nameof(RibbonVM));
            }
        }

        private async Task InitializeRibbon()
        {
            // Awaiting the info first means the view model is initialised once, with the final
            // state, which may include the result of the update check.
            RibbonInfo ribbonInfo = await InitializeRibbonInfo();
            RibbonVM.Initialize(ribbonInfo);
        }

        private void Ribbon_ButtonClicked(RibbonState ribbonState)
        {
            // The Settings button opens the License tab and the UpdatesAvailable button runs the
            // update check. Other ribbon states do nothing, and the update Task is not awaited.
            switch (ribbonState)
            {
                case RibbonState.Settings:
                    ShowSettingDialog("License");
                    break;
                case RibbonState.UpdatesAvailable:
                    CheckForUpdates();
                    break;
            }
        }

        private async Task<RibbonInfo> InitializeRibbonInfo()
        {
            var result = new RibbonInfo
            {
                State = RibbonState.UpToDate
            };

            // Starts as UpToDate. Trial is read from the licence controller, while the licensed
            // case is read from the state mirrored in settings.
            if (LicenseController.Instance.LicenseInformation.LicenseState == LicenseState.Trial)
            {
                result.State = RibbonState.TryMode;
            }
            else if (SettingProvider.Instance.LicenseState == LicenseState.Valid)
            {
                result.State = RibbonState.LicensedUser;
                string accountHolderLastname = string.Empty;

                // Names are URL-decoded and trimmed before display. For example, a stored last
                // name of "%20%20" decodes to two spaces and trims to empty, so SecondLine stays
                // unset.
                if (!string.IsNullOrEmpty(LicenseController.Instance.LicenseInformation.AccountHolderFirstname))
                {
                    result.FirstLine = System.Web.HttpUtility
                        .UrlDecode(LicenseController.Instance.LicenseInformation.AccountHolderFirstname).Trim();
                }

                if (!string.IsNullOrEmpty(LicenseController.Instance.LicenseInformation.AccountHolderLastname))
                {
                    accountHolderLastname = System.Web.HttpUtility
                        .UrlDecode(LicenseController.Instance.LicenseInformation.AccountHolderLastname).Trim();
                }

                if (!string.IsNullOrWhiteSpace(accountHolderLastname))
                {
                    result.SecondLine = accountHolderLastname;
                }

                // The update service is asked only when paid updates are allowed, and a positive
                // answer replaces LicensedUser with UpdatesAvailable.
                if (LicenseController.Instance.LicenseInformation.PaidUpdatesState == PaidUpdatesState.UpdatesAllowed)
                {
                    var updateAvailable = await UpdateController.Instance.UpdatesAvailable();
                    if (updateAvailable)
                    {
                        result.State = RibbonState.UpdatesAvailable;
                    }
                }
            }

            return result;
        }

        private async Task CheckForUpdates()
        {
            // A paid-update offer needs a Valid licence, the AllowedVersionsAvailable state and a
            // positive answer from the update service. Every other combination opens the standard
            // update dialog.
            if (LicenseController.Instance.LicenseInformation.LicenseState == LicenseState.Valid)
            {
                bool paidUpdatesAvailable = LicenseController.Instance.LicenseInformation.PaidUpdatesState ==
                                            PaidUpdatesState.AllowedVersionsAvailable;
                if (paidUpdatesAvailable)
                {
                    paidUpdatesAvailable = await UpdateController.Instance.UpdatesAvailable();
                }

                if (paidUpdatesAvailable)
                {
                    ShowPaidUpdateDialog();
                }
                else
                {
                    UpdateController.Instance.OpenUpdateDialog();
                }
            }
            else
            {
                UpdateController.Instance.OpenUpdateDialog();
            }
        }


        private void ShowPaidUpdateDialog()
        {
            var dialogTitle = Zalderen.PaidUpdateDialogTitle;
            var dialogDescription = string.Format(Zalderen.PaidUpdateDialogDescription, "ZaldeRen",
                LicenseController.Instance.AllowedVersion.LatestVersion.Version.ToFriendlyString(false));
            // The rollback button is offered only when the rollback version is newer than the
            // running version.
            var showRollbackVersionButton = LicenseController.Instance.AllowedVersion.RollbackVersion.Version > LicenseController.Instance.AllowedVersion.RunningVersion;

            Application.Current?.Dispatcher.Invoke(
                new Action(() =>
                {
                    if (showRollbackVersionButton)
                    {
                        AlertDialog.ShowCustomDialog(Application.Current.MainWindow, dialogTitle, dialogDescription, new[] {
                            new Tuple<string, bool, Action>(Zalderen.PaidUpdateDialogExtendButton, true, () =>
                            {
                                ExtendLicense("dialog-paid-update-extend-btn");
                            }),
                            new Tuple<string, bool, Action>(string.Format(Zalderen.PaidUpdateDialogRollbackButton,
                                LicenseController.Instance.AllowedVersion.RollbackVersion.Version.ToFriendlyString(false)), false, () =>
                            {
                                DownloadRollbackVersion();
                            }),
                            new Tuple<string, bool, Action>(Zalderen.PaidUpdateDialogKeepUsingThisVersionButton, false, null), });
                    }
                    else
                    {
                        AlertDialog.ShowCustomDialog(Application.Current.MainWindow, dialogTitle, dialogDescription, new[] {
                            new Tuple<string, bool, Action>(Zalderen.PaidUpdateDialogExtendButton, true, () =>
                            {
                                ExtendLicense("dialog-paid-update-extend-btn");
                            }),
                            new Tuple<string, bool, Action>(Zalderen.PaidUpdateDialogKeepUsingThisVersionButton, false, null), });
                    }
                })
            );
        }

        /// <summary>
        /// The setting is read and the registry work done on a worker thread. The directory command
        /// is added or removed under "ZaldeRen", and Explorer replaces %V with the clicked folder's
        /// path.
        /// </summary>
        private async Task SetupExplorerExtensionAsync()
        {
            // A single command is registered, for directories only. The quotes around %V keep a
            // folder path that contains spaces together as one argument after -sources.
            var commands = new List<ExplorerCommand>
            {
                new ExplorerCommand {
                    Name = "Zalderen Rename And Move",
                    Args = "-sources \"%V\"",
                    Type = ExplorerCommandType.Directory
                }
            };

            await Task.Run(() =>
            {
                // The ExplorerExtensionEnabled setting is read on the worker thread. When it is
                // true the command is added, and when it is false everything under the
                // application's name is removed.
                if (SettingProvider.Instance.GetSetting("ExplorerExtensionEnabled").GetValue<bool>())
                {
                    ExplorerExtensionManager.AddCommands(commands, "ZaldeRen", "ZaldeRen.exe", "zalderen://");
                }
                else
                {
                    ExplorerExtensionManager.RemoveCommands("ZaldeRen");
                }
            });
        }
    }
}

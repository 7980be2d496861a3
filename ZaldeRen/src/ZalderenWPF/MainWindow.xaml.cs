/*
 * The main window subscribes to the report engine and alert provider singletons and turns their
 * events into alerts or the settings dialog on this window. It routes menu clicks and keyboard
 * commands to the report engine, settings dialog, update checker and licensing. Shutdown always
 * passes through CloseApplication, which asks for confirmation while encoding or uploading and
 * then calls CancelAllJobsAndQuit to cancel jobs, wait, quit the media engine, optionally relaunch
 * and shut down. Only one settings dialog is kept at a time, stored in a field until it closes.
 * window_Closing cancels the close and goes through CloseApplication; CancelAllJobsAndQuit
 * detaches that handler before the real shutdown.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using BusinessLogic.Alert;
using BusinessLogic.Engine.MediaEngine;
using CommandAutomation;
using ZalderenWPF.Dialogs;
using BusinessLogic;
using BusinessLogic.Interfaces;
using LimeLM;
using log4net;
using Settings;
using Settings.Interfaces;
using Sparkle;
using System.Windows.Input;
using Utilities.Enums;
using Keyboard = System.Windows.Input.Keyboard;
using Process = System.Diagnostics.Process;

#endregion

namespace ZalderenWPF
{
    public partial class MainWindow : Window
    {
        #region Member Variables

        /// <summary>
        /// Logger named after the declaring type, MainWindow.
        /// </summary>
        private static readonly ILog m_Logger =
            LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The open settings dialog, or null when none is open; cleared by SettingsDialog_Closed so
        /// ShowSettingDialog knows to create a new one.
        /// </summary>
        private SettingsDialog m_SettingsDialog;
        /// <summary>
        /// Tracks whether Control is held, defaulting to false; set from the key handlers and
        /// readable by bindings.
        /// </summary>
        public static readonly DependencyProperty ControlKeyPressedProperty = DependencyProperty.RegisterAttached(
            nameof(ControlKeyPressed),
            typeof(bool),
            typeof(MainWindow),
            new FrameworkPropertyMetadata(default(bool), FrameworkPropertyMetadataOptions.None,
                OnControlKeyPressedChanged));

        #endregion

        #region Constructors

        /// <summary>
        /// Binding ItemsSource to the engine's SourceNodes lets the drop zone show that collection
        /// directly.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            
            //Set Up status bar Bindings
            ReportEngineProvider.Instance.IReportEngine.PropertyChanged += ReportEngine_PropertyChanged;
            ReportEngineProvider.Instance.IReportEngine.UserAlertEvent += ReportEngine_UserAlertEvent;
            DropZoneSource.NodeItemsControl.ItemsSource = ReportEngineProvider.Instance.IReportEngine.SourceNodes;
            

            //Set up logging provider
            AlertProvider.Instance.AlertEvent += BusinessLogic_AlertEvent;
            AlertProvider.Instance.ActionEvent += BusinessLogic_ActionEvent;
            
        }

        #endregion

        #region Action Events

        /// <summary>
        /// Handles only "ShowSettings", matched case-insensitively; args[0] is the tab name and
        /// args[1] an action, and either becomes an empty string when absent.
        /// </summary>
        private void BusinessLogic_ActionEvent(string action, params object[] args)
        {
            if (action.Equals("ShowSettings", StringComparison.InvariantCultureIgnoreCase))
            {
                ShowSettingDialog(args.Length > 0 ? args[0].ToString() : string.Empty,
                    args.Length > 1 ? args[1].ToString() : string.Empty);
            }
        }

        #endregion

        #region Alert Events

        /// <summary>
        /// When buttons is null, showAsDialog chooses a modal OK dialog or a non-modal alert; when
        /// buttons are given, they are shown non-modally and showAsDialog is ignored.
        /// </summary>
        private void BusinessLogic_AlertEvent(string title, string description, bool showAsDialog, Tuple<string, bool, Action>[] buttons)
        {
           if (buttons == null)
                if (showAsDialog)
                    AlertDialog.ShowDialog(this, title, description, MessageBoxButton.OK);
                else
                    AlertDialog.Show(this, title, description);
            else
                AlertDialog.Show(this, title, description, buttons);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Quits at once when idle; during encoding or uploading it quits only if the user answers
        /// Yes, and restart is passed on unchanged.
        /// </summary>
        public void CloseApplication(bool restart = false)
        {
            //Alert if we're currently encoding
            if (ReportEngineProvider.Instance.IReportEngine.State.In(ProcessingState.Encoding, ProcessingState.Uploading))
            {
                var result =
                    AlertDialog.ShowDialog(this, @"Quit Zalderen", "Do you want to quit Zalderen? This will stop the current process. Are you sure? ", MessageBoxButton.YesNo);

                //Leave if the user doesn't want to shut things down
                if (result == MessageBoxResult.Yes)
                    CancelAllJobsAndQuit(restart);

                // Returning here keeps a No answer from falling through to the unconditional quit
                // below.
                return;
            }
            CancelAllJobsAndQuit(restart);
        }

        /// <summary>
        /// Jobs already Completed or Canceled are skipped; all others get Cancel before the wait.
        /// </summary>
        public void CancelAllJobsAndQuit(bool restart)
        {
            //Trigger cancelation for all
            foreach (var job in ReportEngineProvider.Instance.IReportEngine.JobList.Where(job => !job.Status.In(JobStatus.Completed, JobStatus.Canceled)))
            {
                job.Cancel();
            }

            // Polls in 100 ms steps for at most 5000 ms; for example, if the engine leaves
            // Encoding after 250 ms, the loop ends after about three waits.
            var stopWatch = Stopwatch.StartNew();
            while (stopWatch.ElapsedMilliseconds < 5000 && ReportEngineProvider.Instance.IReportEngine.State.In(ProcessingState.Encoding, ProcessingState.Uploading))
            {
                // The event is never set, so WaitOne simply blocks for the 100 ms timeout.
                using (var wait = new ManualResetEvent(false))
                    wait.WaitOne(100);
            }

            //Completely shut down Media Engine
            MediaEngineProvider.Instance.IMediaEngine.QuitMediaEngine();
            // window_Closing sets e.Cancel, so it must be removed or the final Shutdown could not
            // close this window.
            Closing -= window_Closing;

            if (restart)
            {
                // Starts the entry assembly again with the argument "restart" before this instance
                // shuts down.
                new Process
                {
                    StartInfo =
                    {
                        FileName = Assembly.GetEntryAssembly().Location,
                        Arguments = "restart"
                    }
                }.Start();
            }

            // Shutdown is invoked on the application's dispatcher; when Application.Current is
            // null nothing is shut down.
            Application.Current?.Dispatcher.Invoke(Application.Current.Shutdown);
        }

        #endregion

        #region Notify Property Changed

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name when none is passed.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region ReportEngine Events

        /// <summary>
        /// Dispatcher.Invoke runs the alert on this window's dispatcher thread, whichever thread
        /// raised the event.
        /// </summary>
        private void ReportEngine_UserAlertEvent(object sender, string alertTitle, string alertDescription)
        {
            Dispatcher.Invoke(() =>
            {
                AlertDialog.Show(this, alertTitle, alertDescription);
            });
        }

        private void ReportEngine_PropertyChanged(object sender,
            PropertyChangedEventArgs e)
        {
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Setting Topmost true then false brings the window to the front without keeping it on
        /// top.
        /// </summary>
        private async void window_Loaded(object sender, RoutedEventArgs e)
        {
            Topmost = true;
            Topmost = false;

            //Fix window not fitting on screen
            if (SystemParameters.PrimaryScreenHeight < 800)
            {
                // On a 768-pixel-high screen the window becomes 668 high; dividing the spare
                // height by 2.8 instead of 2 places it above center.
                Height = SystemParameters.PrimaryScreenHeight - 100;
                Left = (SystemParameters.MaximizedPrimaryScreenWidth-Width)/2;
                Top = (SystemParameters.MaximizedPrimaryScreenHeight-Height)/2.8;
            }
            
            //Add delegates to CommandAutomationProvider
            AddDelegatesToCommandAutomationProvider();

            //Check Job queue on load
            CommandAutomationProvider.Instance.ProcessCommands();
            
            // The licence check runs only after the update check completes.
            if (await SparkleProvider.Instance.CheckForUpdates())
                SparkleProvider.Instance.UpdateToLatestVersion(Application.Current?.Dispatcher);
            

            if (LimeLMProvider.Instance.LicenseInformation.Error != LimeError.None)
                LimeLMProvider.Instance.ShowActivationError(this);
        }

        /// <summary>
        /// Closing is cancelled so every close goes through CloseApplication and its confirmation.
        /// </summary>
        private void window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;

            CloseApplication();
        }

        private void window_Activated(object sender, EventArgs e)
        {
        }

        private void window_Deactivated(object sender, EventArgs e)
        {
        }


        private void MenuItemAbout_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new Dialogs.AboutDialog {Owner = this};
            dialog.ShowDialog();
        }

        private void MenuSettings_Click(object sender, RoutedEventArgs e)
        {
            ShowSettingDialog("Report");
        }

        private void MenuItemLicense_Click(object sender, RoutedEventArgs e)
        {
            ShowSettingDialog("License");
        }

        private void MenuItemCloseApplication_Click(object sender, RoutedEventArgs e)
        {
            CloseApplication(false);
        }

        private void CommandBinding_CtrlReturn(object sender, ExecutedRoutedEventArgs e)
        {
            ReportEngineProvider.Instance.IReportEngine.CreateReport();
        }

        private void MenuNewReport_Click(object sender, RoutedEventArgs e)
        {
            // Clearing nodes only happens when the engine is Stopped; otherwise the click does
            // nothing.
            if (ReportEngineProvider.Instance.IReportEngine.State == ProcessingState.Stopped)
                ReportEngineProvider.Instance.IReportEngine.ClearNodes();
        }

        private void CommandBinding_CtrlN(object sender, ExecutedRoutedEventArgs e)
        {
            // Same rule as the New Report menu: ignored unless the engine is Stopped.
            if (ReportEngineProvider.Instance.IReportEngine.State == ProcessingState.Stopped)
                ReportEngineProvider.Instance.IReportEngine.ClearNodes();
        }

        /// <summary>
        /// The tab is chosen only when the dialog is first created, so an already open dialog is
        /// just activated with its tab unchanged. Tab names match case-insensitively through
        /// ToUpper, and unknown names fall back to the Report tab. The action runs in both cases.
        /// </summary>
        private SettingsDialog ShowSettingDialog(string selectedTab = "", string action = "")
        {
            if (m_SettingsDialog == null)
            {
                m_SettingsDialog = new SettingsDialog(CloseApplication);
                m_SettingsDialog.Closed += SettingsDialog_Closed;
                m_SettingsDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;

                //Select the proper tab
                if (!string.IsNullOrWhiteSpace(selectedTab))
                    switch (selectedTab.ToUpper())
                    {
                        case "REPORT":
                            m_SettingsDialog.ReportTab.IsSelected = true;
                            break;
                        case "SETTINGS":
                            m_SettingsDialog.SettingsTab.IsSelected = true;
                            break;
                        case "LICENSE":
                            m_SettingsDialog.LicenseTab.IsSelected = true;
                            break;
                        default:
                            m_SettingsDialog.ReportTab.IsSelected = true;
                            break;
                    }

                m_SettingsDialog.Show();
            }
            else
            {
                m_SettingsDialog.Activate();
            }

            if (!string.IsNullOrWhiteSpace(action))
                m_SettingsDialog.PerformAction(action);

            return m_SettingsDialog;
        }

        /// <summary>
        /// Dropping the reference makes the next ShowSettingDialog build a fresh dialog.
        /// </summary>
        private void SettingsDialog_Closed(object sender, EventArgs e)
        {
            m_SettingsDialog = null;
        }

        #endregion
        
        #region Helper Methods

        /// <summary>
        /// Lets command automation close the app through the same confirmation path as the UI.
        /// </summary>
        private void AddDelegatesToCommandAutomationProvider()
        {
            CommandAutomationProvider.Instance.CloseApplicationDelegate = CloseApplication;
        }

        #endregion

        private void MenuItemCheckUpdates_Click(object sender, RoutedEventArgs e)
        {
            SparkleProvider.Instance.UpdateToLatestVersion(Application.Current?.Dispatcher, true);
        }

        private void Ribbon_Click(object sender, RoutedEventArgs e)
        {
            // Clicking the ribbon opens the License tab only while the state is Unlicensed.
            if (SettingProvider.Instance.LicenseState == LicenseState.Unlicensed)
                ShowSettingDialog("License");
        }

        private void CommandBinding_CtrlR(object sender, ExecutedRoutedEventArgs e)
        {
            // Opens the folder stored as "ReportLocation" in the "Settings" group.
            global::Utilities.FileSystem.FileFolderHelper.ShowFileOrFolderInExplorer(SettingProvider.Instance.GetSetting("Settings").GetValue<string>("ReportLocation"));
        }

        private void CommandBindingAltF4(object sender, ExecutedRoutedEventArgs e)
        {
            CloseApplication();
        }

        public bool ControlKeyPressed
        {
            get => (bool)GetValue(ControlKeyPressedProperty);
            set => SetValue(ControlKeyPressedProperty, value);
        }

        private static void OnControlKeyPressedChanged(DependencyObject mainWindow, DependencyPropertyChangedEventArgs eventArgs)
        {
            ((MainWindow)mainWindow).ControlKeyPressed = (bool)eventArgs.NewValue;

        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Reading Keyboard.Modifiers on both KeyDown and KeyUp means releasing Control, or any
            // other key afterwards, sets the flag back to false.
            ControlKeyPressed = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
        }

        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            ControlKeyPressed = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
        }

    }
}

/*
 * Runs the WPF application as a single instance, with crash reporting through Sentry. Main starts
 * the Sentry SDK with a before-send hook, then builds and runs App, whose constructor configures
 * log4net before the Startup handler runs. On startup the command-line arguments are joined and a
 * system-wide named mutex is taken, with up to ten one-second retries when launched with
 * "restart". The process then either opens the main window, or focuses the instance already
 * running, forwards its arguments and shuts down. OnExit frees the mutex only when this process
 * owned it, and RestartApp relaunches the executable with "restart".
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using CommandAutomation;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using EventLogging;
using QuickConverter;
using Sentry;
using Settings;
using FenleNex.Win.SharedDependencies.LicenseController.License;
using FenleNex.Win.SharedDependencies.UIComponents.Components.Sentry;
using FenleNex.Win.SharedDependencies.Utilities.Formatting;
using FenleNex.Win.SharedDependencies.Utilities.SentryHelper;
using FenleNex.Win.SharedDependencies.Utilities.UserInterface;
using FenleNexStyles;
using Resources;

namespace ZaldeRen
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Captured once, so the logger name, the process-name lookup and the own-id check all
        /// refer to the same process.
        /// </summary>
        private static readonly Process m_Current = Process.GetCurrentProcess();
        /// <summary>
        /// The logger name includes the process id, so lines from an old instance and a restarted
        /// one that share the log file can be told apart.
        /// </summary>
        private static readonly ILog m_Logger = LogManager.GetLogger($"{MethodInfo.GetCurrentMethod().DeclaringType} {m_Current.Id}");

        /// <summary>
        /// Kept in a static field for the whole process lifetime and released in OnExit.
        /// </summary>
        private static Mutex? m_ApplicationMutex;

        /// <summary>
        /// True only when this process created the mutex with initial ownership. OnExit checks it
        /// before releasing the mutex.
        /// </summary>
        private static bool m_OwnsApplicationMutex = false;

        #region public methods

        [STAThread]
        public static void Main()
        {
            // Release carries the application version, so crash events are grouped per version.
            SentryOptions options = new()
            {
                Dsn = Constants.SENTRY_URL,
                StackTraceMode = StackTraceMode.Original,
                AutoSessionTracking = true,
                Release = SettingProvider.Instance.ApplicationVersion.ToFriendlyString(false)
            };
            // Every event passes through ShowSentryCrashDialog before it is sent, and what that
            // method returns is what Sentry sends.
            options.SetBeforeSend(ShowSentryCrashDialog);
            // Disposing the SDK handle after Run returns flushes pending events before the process
            // exits.
            using (SentrySdk.Init(options))
            {
                App app = new();
                // Must come before Run, so the XAML-declared resources and handlers exist when the
                // dispatcher loop starts.
                app.InitializeComponent();
                app.Run();
            }
        }

        #endregion
        #region constructors

        public App()
        {
            // Registers types with QuickConverter's tokenizer so that XAML binding expressions can
            // refer to Visibility and System types by name.
            EquationTokenizer.AddNamespace(typeof(Visibility));
            EquationTokenizer.AddNamespace(typeof(object));
            // Runs in the constructor, so logging is ready before the Startup event fires.
            SetupLoggers();
        }

        #endregion
        #region private methods

        private void SetupLoggers()
        {
            // Configures log4net in code rather than from a config file. Configured is set at the
            // end to mark the repository as set up.
            Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository();
            hierarchy.Root.Level = Level.All;
            PatternLayout patternLayout = new()
            {
                ConversionPattern = "%date %level %logger - %message%newline",
            };
            patternLayout.ActivateOptions();
            PatternLayout callbackPatternLayout = new()
            {
                ConversionPattern = "%date - %message%newline",
            };
            callbackPatternLayout.ActivateOptions();
            // Rolls by size: past 5MB the file is rolled once and one backup is kept, so disk use
            // stays near 10MB. With MinimalLock the file is opened only for each write, so two
            // instances can both log to it.
            RollingFileAppender rollingFileAppender = new()
            {
                Name = "RollingFileAppender",
                Encoding = Encoding.UTF8,
                File = Path.Combine(SettingProvider.Instance.ApplicationDataFolder, SettingProvider.ZALDERENLOG),
                Layout = patternLayout,
                Threshold = SettingProvider.Instance.AppReleaseType == FenleNex.Win.SharedDependencies.UpdateController.Types.ReleaseTypeEnum.Gamma ? Level.Info : Level.All,
                MaxSizeRollBackups = 1,
                MaximumFileSize = "5MB",
                RollingStyle = RollingFileAppender.RollingMode.Size,
                StaticLogFileName = true,
                LockingModel = new FileAppender.MinimalLock()
            };
            // When the DebugLoggingEnabled setting is on, it overrides the Info threshold that
            // Gamma release builds would otherwise get.
            if (SettingProvider.Instance.GetSetting("DebugLoggingEnabled").GetValue<bool>())
            {
                rollingFileAppender.Threshold = Level.All;
            }
            rollingFileAppender.ActivateOptions();
            hierarchy.Root.AddAppender(rollingFileAppender);

            // Keeps every event in memory, whatever threshold the file appender has.
            MemoryAppender memoryAppender = new()
            {
                Name = "MemoryAppender",
                Layout = patternLayout,
                Threshold = Level.All
            };
            memoryAppender.ActivateOptions();
            hierarchy.Root.AddAppender(memoryAppender);

            hierarchy.Configured = true;
        }

        private async void Application_Startup(object sender, StartupEventArgs e)
        {
            // Joins the arguments with single spaces, e.g. ["open", "x.txt"] becomes "open x.txt".
            string arguments = string.Empty;
            for (int i = 0; i < e.Args.Length; ++i)
            {
                arguments += e.Args[i] + " ";
            }
            arguments = arguments.Trim();

            m_Logger.Info("Zalderen instanciated " + DateTime.Now.ToString() + " " + (arguments.Length == 0 ? "without arguments" : "with arguments: " + arguments));

            bool restartFailed = false;
            // Only an exact "restart" takes this path. "restart" combined with other arguments
            // goes to the normal single attempt.
            if (arguments == "restart")
            {
                TimeSpan sleepTime = TimeSpan.FromSeconds(1d);
                // Up to ten tries one second apart, so a restarted process waits about ten seconds
                // for the old instance to let go of the mutex.
                for (int i = 0; i < 10 && !m_OwnsApplicationMutex; ++i)
                {
                    // A named mutex works system-wide: whichever process gets initial ownership
                    // first is the single running instance, and the rest see the out flag come
                    // back false. A failed try closes its handle, which would otherwise keep the
                    // mutex alive after the old instance exits.
                    m_ApplicationMutex = new Mutex(true, "7914de6d-5b8d-499e-97d5-1a7b3d14445d", out m_OwnsApplicationMutex);
                    if (!m_OwnsApplicationMutex)
                    {
                        m_ApplicationMutex.Dispose();
                        await Task.Delay(sleepTime);
                    }
                    m_Logger.Info("Waiting for Zalderen instance to shut down");
                }
                // After ten failed tries this process neither opens a window nor forwards
                // arguments. It falls to the last branch and shuts down.
                if (!m_OwnsApplicationMutex)
                {
                    restartFailed = true;
                    m_Logger.Info("Restart Zalderen failed");
                    LogManager.GetLogger("CallbackLogger").Info("Restart Zalderen failed");
                }
                else
                {
                    // Cleared so that "restart" is not queued as a command or passed on as a
                    // startup path.
                    arguments = string.Empty;
                    LogManager.GetLogger("CallbackLogger").Info("Restart Zalderen");
                }
            }
            else
            {
                // A normal launch tries only once. A false out flag means another instance already
                // holds the mutex.
                m_ApplicationMutex = new Mutex(true, "7914de6d-5b8d-499e-97d5-1a7b3d14445d", out m_OwnsApplicationMutex);
            }

            if (m_OwnsApplicationMutex)
            {
                // no running instance, start new instance

                m_Logger.Info("Starting new Zalderen instance " + (e.Args.Length == 0 ? "without arguments" : "with arguments: " + arguments));

                // Commands are queued first. ProcessCommands then decides whether the window
                // opens, and when it returns false no window is shown.
                CommandAutomationProvider.Instance.AddCommands(arguments);
                // A path given on the command line is dropped once the window has loaded.
                UiUtils.StartupArgumentsHelper.StartupArguments = arguments;
                if (CommandAutomationProvider.Instance.ProcessCommands())
                {
                    SettingProvider.Instance.SetupUpdateController(UIDefines.ZalderenLogo);
                    MainWindow mainWindow = new();
                    CommandAutomationProvider.Instance.Owner = mainWindow;
                    mainWindow.Show();
                    EventLogsProvider.Instance.AppStarted();
                }
            }
            else if (!restartFailed)
            {
                // there is already a running instance, search for application process and send arguments to it

                Process[] processes = Process.GetProcessesByName(m_Current.ProcessName);
                // Only the first other process with the same name is focused. The loop breaks
                // whether focusing succeeds or throws.
                foreach (Process process in processes)
                {
                    if (process.Id != m_Current.Id)
                    {
                        m_Logger.Info("Activating running Zalderen instance " + (arguments.Length == 0 ? "without arguments" : "with arguments: " + arguments));
                        try
                        {
                            WindowFocus.FocusWindow(process.MainWindowHandle);
                            break;
                        }
                        catch (Exception ex)
                        {
                            SentrySdk.CaptureException(ex);
                            m_Logger.Error("Exception occured while activating running Zalderen instance. Error: " + ex.Message);
                            break;
                        }
                    }
                }

                // Arguments are forwarded only when they are not blank. A bare second launch just
                // brings the existing window forward.
                if (!string.IsNullOrWhiteSpace(arguments))
                {
                    // notify running instance not to shut down
                    CommandAutomationProvider.SendArgumentsToRunningInstance(arguments);
                }

                // Shutdown goes through the dispatcher. This process never owned the mutex, so
                // OnExit skips freeing it.
                Current?.Dispatcher.Invoke(Current.Shutdown);
            }
            else
            {
                // Restarting Zalderen has failed. Shut down this instance.
                Current?.Dispatcher.Invoke(Current.Shutdown);
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // A second instance reaches OnExit too. This guard keeps it from closing a mutex it
            // was never granted.
            if (m_OwnsApplicationMutex)
            {
                m_Logger.Info("Free Zalderen mutex");
                m_ApplicationMutex?.Close();
                m_ApplicationMutex?.Dispose();
            }
            m_Logger.Info("Shutdown Zalderen instance");
        }

        /// <summary>
        /// Starts a fresh copy of the same executable with "restart", and the new process polls for
        /// the mutex until this one has exited.
        /// </summary>
        private static void RestartApp()
        {
            ProcessStartInfo startInfo = new()
            {
                FileName = Process.GetCurrentProcess().MainModule.FileName,
                Arguments = "restart"
            };
            new Process() { StartInfo = startInfo }.Start();
        }

        /// <summary>
        /// Shows the crash dialog filled in with the license email. The returned strings are handed
        /// back to the Sentry helper.
        /// </summary>
        private static List<string> ShowSentryFeedbackDialog(bool storedSentryEvent)
        {
            return SentryCrashDialog.Show(UIDefines.ZalderenLogo, "ZaldeRen", LicenseController.Instance.LicenseInformation.Email, storedSentryEvent);
        }

        /// <summary>
        /// Exceptions may come from background threads, so the helper is given an invoker that
        /// marshals the feedback dialog onto the UI thread. It also gets the crash report folder,
        /// RestartApp as the relaunch action, and the release type.
        /// </summary>
        private static SentryEvent ShowSentryCrashDialog(SentryEvent sentryEvent)
        {
            // The thrown exception occured from background thread, call function on app's UI thread
            Func<Func<List<string>>, List<string>> dispatcherInvoke = func =>
            {
                // When no Application instance exists, the dialog function runs directly on the
                // calling thread.
                return Current?.Dispatcher.Invoke(func) ?? func();
            };
            return SentryHelper.ShowDialog<SentryZalderenAttachment>(
                sentryEvent,
                ShowSentryFeedbackDialog,
                dispatcherInvoke,
                SettingProvider.Instance.CrashReportsFolder,
                RestartApp,
                LicenseController.Instance.LicenseInformation.Email,
                SettingProvider.Instance.AppReleaseType.ToString()
            );
        }

        #endregion
    }
}

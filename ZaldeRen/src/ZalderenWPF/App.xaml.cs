/*
 * Starts the WPF program as a single instance guarded by a named mutex. Main sets up Sentry with a
 * consent prompt and builds App, whose constructor configures log4net and initializes CefSharp
 * before Run. On startup, a lone "restart" argument makes the process poll for the mutex;
 * otherwise it tries once to take it. The owning process checks the license, installs the
 * activation-error dialog and passes the arguments to command automation, which decides whether
 * the main window opens. A process without the mutex focuses the running instance, forwards its
 * arguments and shuts down, and OnExit releases the mutex only if this process owned it.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using CefSharp.OffScreen;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using LimeLM;
using LongPath;
using Microsoft.WindowsAPICodePack.Shell;
using Sentry;
using Settings;
using Settings.Interfaces;
using Utilities;
using Utilities.UserInterface;
using LimeLM.Helpers;
using CefSharp;
using CommandAutomation;
using System.IO.Compression;
using BusinessLogic;
using ZalderenWPF.Dialogs;
using System.Diagnostics;
using ZalderenWPF.Interfaces;

namespace ZalderenWPF
{
        /// <summary>
        /// Interaction logic for App.xaml
        /// </summary>
        public partial class App : Application
        {
            /// <summary>
            /// Read once; it supplies the id in the logger name and the process name used to find
            /// other running instances.
            /// </summary>
            static Process m_Current = Process.GetCurrentProcess();
            /// <summary>
            /// Adding the process id to the logger name lets entries from two processes, such as
            /// one that is restarting and one that is closing, be told apart in the same log file.
            /// </summary>
            private static log4net.ILog m_Logger = log4net.LogManager.GetLogger(string.Format("{0} {1}", MethodBase.GetCurrentMethod().DeclaringType, m_Current.Id));
            /// <summary>
            /// Set only in Application_Startup. OnExit reads it so that a process that merely
            /// opened an existing mutex never closes it as if it were the owner.
            /// </summary>
            static bool m_OwnsApplicationMutex = false;
            static Mutex m_ApplicationMutex;

            /// <summary>
            /// Main calls this before InitializeComponent and Run, so logging and CEF are ready
            /// before any startup code runs.
            /// </summary>
            public App()
            {
                // Registers the namespaces of Visibility and Object with QuickConverter's
                // tokenizer so that converter expressions can name types from them.
                QuickConverter.EquationTokenizer.AddNamespace(typeof(Visibility));
                QuickConverter.EquationTokenizer.AddNamespace(typeof(System.Object));
                SetupLoggers();
                LoadCefsharp();
            }

            /// <summary>
            /// CEF is initialized once per process, before any browser exists. The subprocess,
            /// locales and resources are all taken from the lib\cef folder beside the executable,
            /// and ShutdownOnExit makes CefSharp shut CEF down when the application exits.
            /// </summary>
            private static void LoadCefsharp()
            {
                //CEF settings
                CefSharpSettings.ShutdownOnExit = true;
                var settings = new CefSettings();
                settings.BrowserSubprocessPath = LongPath.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"lib\cef\CefSharp.BrowserSubprocess.exe");
                settings.LocalesDirPath = LongPath.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"lib\cef\locales\");
                settings.ResourcesDirPath = LongPath.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"lib\cef\");
                CefSharp.Cef.Initialize(settings);
            }

            /// <summary>
            /// Configures log4net in code rather than from a config file: the root logger accepts
            /// every level, and the appenders below filter with their own thresholds.
            /// </summary>
            private void SetupLoggers()
            {
                Hierarchy hierarchy = (Hierarchy)log4net.LogManager.GetRepository();
                hierarchy.Root.Level = Level.All;

                PatternLayout patternLayoutDetailed = new PatternLayout();
                patternLayoutDetailed.ConversionPattern = "%date %level %logger - %message%newline";
                // A layout only takes its ConversionPattern after ActivateOptions is called.
                patternLayoutDetailed.ActivateOptions();

                PatternLayout patternLayoutSimple = new PatternLayout();
                patternLayoutSimple.ConversionPattern = "%date - %message%newline";
                patternLayoutSimple.ActivateOptions();

                RollingFileAppender roller = new RollingFileAppender();
                roller.Name = "RollingFileAppender";
                roller.Encoding = System.Text.Encoding.UTF8;
                // The log file sits in the application data folder supplied by SettingProvider.
                roller.File = LongPath.Path.Combine(SettingProvider.Instance.ApplicationDataFolder, "ZalderenUI.log");
                roller.Layout = patternLayoutDetailed;
                // Release builds log Info and above, and every other release type logs all levels.
                roller.Threshold = SettingProvider.Instance.AppReleaseType == ReleaseTypeEnum.RELEASE ? Level.Info : Level.All;

                // The DebugLoggingEnabled setting overrides the release threshold, so a release
                // build can also log everything.
                if (SettingProvider.Instance.GetSetting("DebugLoggingEnabled").GetValue<bool>())
                {
                    roller.Threshold = Level.All;
                }

                // With size rolling and one backup, the file is moved to a single backup at 5MB
                // and a new file is started, so at most about 10MB stays on disk.
                // StaticLogFileName keeps the active name fixed, and MinimalLock opens the file
                // only for each write so that another process can write to it too.
                roller.MaxSizeRollBackups = 1;
                roller.MaximumFileSize = "5MB";
                roller.RollingStyle = RollingFileAppender.RollingMode.Size;
                roller.StaticLogFileName = true;
                roller.LockingModel = new FileAppender.MinimalLock();
                roller.ActivateOptions();
                hierarchy.Root.AddAppender(roller);

                // Keeps every event at every level in memory for the life of the process. Its name
                // lets other code find it.
                MemoryAppender memory = new MemoryAppender();
                memory.Name = "MemoryAppender";
                memory.Layout = patternLayoutDetailed;
                memory.Threshold = Level.All;
                memory.ActivateOptions();
                hierarchy.Root.AddAppender(memory);

                // Marks the repository as configured so log4net treats this code setup as
                // complete.
                hierarchy.Configured = true;
            }

            /// <summary>
            /// An async void event handler; the await in the restart loop hands control back to the
            /// dispatcher between tries instead of blocking the UI thread.
            /// </summary>
            private async void Application_Startup(object sender, StartupEventArgs e)
            {
                string arguments = string.Empty;
                // Joins the arguments with single spaces, so ["open", "a.txt"] becomes "open
                // a.txt" and no arguments give an empty string.
                for (int i = 0; i < e.Args.Length; i++)
                {
                    arguments += e.Args[i] + " ";
                }
                arguments = arguments.Trim();

                m_Logger.Info($@"Zalderen instanciated { DateTime.Now.ToString()} { (arguments.Length == 0 ? @"without arguments" : @"with arguments: " + arguments) }");

                bool timeOutOnRestart = false;
                // Matches only when "restart" is the sole argument.
                if (arguments == "restart")
                {
                    TimeSpan iterationDelay = TimeSpan.FromSeconds(1);
                    var attempts = 0;

                    // Wait until log in app shuts down
                    while (m_OwnsApplicationMutex == false && attempts < 10)
                    {
                        // Each failed try makes a new unowned Mutex object and closes it again;
                        // the loop makes up to 10 tries with a one-second wait after each failure,
                        // so a restart waits about ten seconds at most.
                        m_ApplicationMutex = new Mutex(true, @"7914de6d-5b8d-499e-97d5-1a7b3d14445d", out bool applicationMutexResult);
                        // The out flag is true only when this call created the mutex and so owns
                        // it.
                        m_OwnsApplicationMutex = applicationMutexResult;
                        if (m_OwnsApplicationMutex == false)
                        {
                            m_ApplicationMutex.Dispose();
                            await Task.Delay(iterationDelay);
                        }
                        // The count also rises on the try that succeeds, and the loop then ends
                        // because the mutex is owned.
                        attempts++;
                        // Logged on every pass, including the one that succeeds.
                        m_Logger.Info($@"Waiting for Zalderen instance to shut down");
                    }

                    // Reached still unowned only after all ten tries have failed.
                    if (m_OwnsApplicationMutex == false)
                    {
                        timeOutOnRestart = true;
                        m_Logger.Info($@"Restart Zalderen failed");
                        // A separately named logger, so restart outcomes can be filtered by logger
                        // name apart from this process's own logger.
                        log4net.LogManager.GetLogger(@"CallbackLogger").Info($@"Restart Zalderen failed");
                    }
                    else
                    {
                        arguments = string.Empty; //Restart but without any arguments
                        log4net.LogManager.GetLogger(@"CallbackLogger").Info($@"Restart Zalderen");
                    }
                }
                else
                {
                    // A normal launch tries only once; if another process already holds the mutex,
                    // this one becomes the secondary instance.
                    m_ApplicationMutex = new Mutex(true, @"7914de6d-5b8d-499e-97d5-1a7b3d14445d", out bool applicationMutexResult);
                    m_OwnsApplicationMutex = applicationMutexResult;
                }

                if (m_OwnsApplicationMutex)
                {
                    m_Logger.Info($@"Starting new Zalderen instance { (e.Args.Length == 0 ? @"without arguments" : @"with arguments: " + arguments) }");
                    LimeLMProvider.Instance.CheckLicense();

                    // The callback queues its work with BeginInvoke and returns true at once,
                    // without waiting for a dialog. The error is checked again when the dispatcher
                    // runs the work, and it is reset to None before the dialog appears so the same
                    // error is not shown twice.
                    LimeLMProvider.Instance.ShowActivationError = owner =>
                    {
                        Current?.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (LimeLMProvider.Instance.LicenseInformation.Error != LimeError.None)
                            {
                                string title = LimeLMProvider.Instance.LimeErrorTitle;
                                string description = LimeLMProvider.Instance.LimeErrorDescription;
                                // A serialization error gets a two-button dialog. Choosing the
                                // first button, mapped to CANCEL, opens the activation help page
                                // in the default browser.
                                if (LimeLMProvider.Instance.LicenseInformation.Error == LimeError.SerializationError)
                                {
                                    LimeLMProvider.Instance.LicenseInformation.Error = LimeError.None;
                                    if (AlertDialog.ShowCustomDialog(owner, title, description, new[] { new Tuple<string, bool, int>(Localization.Zalderen.AlertMoreInfo, false, (int)AlertDialog.AlertDialogResult.CANCEL),
                                                                                                new Tuple<string, bool, int>(Localization.Zalderen.AlertOk, true, (int)AlertDialog.AlertDialogResult.OK) }) == (int)AlertDialog.AlertDialogResult.CANCEL)
                                    {
                                        Process.Start("https://docs.example/app/zalderen/docs/activation");
                                    }
                                }
                                else
                                {
                                    LimeLMProvider.Instance.LicenseInformation.Error = LimeError.None;
                                    AlertDialog.ShowDialog(owner, title, description, MessageBoxButton.OK);
                                }
                            }
                        }), DispatcherPriority.Normal);
                        return true;
                    };

                    // The joined arguments go to command automation, and the window opens only
                    // when ProcessCommands returns true.
                    CommandAutomation.CommandAutomationProvider.Instance.AddCommands(arguments);
                    if (CommandAutomation.CommandAutomationProvider.Instance.ProcessCommands())
                    {
                        var mainWindow = new MainWindow();
                        // The owner is set before Show so command automation has the window as
                        // soon as it appears.
                        CommandAutomation.CommandAutomationProvider.Instance.Owner = mainWindow;
                        mainWindow.Show();
                    }
                }
                else if (!timeOutOnRestart)
                {
                    // Focuses the first process with the same name that is not this one, then
                    // stops searching.
                    foreach (var process in Process.GetProcessesByName(m_Current.ProcessName))
                    {
                        if (process.Id != m_Current.Id)
                        {
                            m_Logger.Info($@"Activating running Zalderen instance {(arguments.Length == 0 ? @"without arguments" : @"with arguments: " + arguments)}");
                            try
                            {
                                WindowFocus.FocusWindow(process.MainWindowHandle);
                            }
                            catch (Exception error)
                            {
                                // Goes through the BeforeSend hook in Main, so the user is asked
                                // before the report is sent.
                                SentrySdk.CaptureException(error);
                                m_Logger.Error($@"Exception occured while activating running Zalderen instance. Error: { error.Message }");
                            }
                            break;
                        }
                    }
                    // Blank arguments are not forwarded, so a plain second launch only brings the
                    // running window forward.
                    if (string.IsNullOrWhiteSpace(arguments) == false)
                    {
                        CommandAutomationProvider.SendArgumentsToRunningInstance(arguments);
                    }

                    // The secondary process shuts itself down; OnExit then skips the release
                    // because it never owned the mutex.
                    Current?.Dispatcher.Invoke(new Action(Current.Shutdown));
                }
                else
                {
                    // After a restart timeout the process exits without focusing or forwarding
                    // anything, since the other instance still holds the mutex.
                    Current?.Dispatcher.Invoke(new Action(Current.Shutdown));
                }
            }

            protected override void OnExit(ExitEventArgs e)
            {
                // Closing the owned handle on exit lets a later launch or a waiting restart create
                // the mutex again.
                if (m_OwnsApplicationMutex)
                {
                    m_Logger.Info(@"Free Zalderen mutex");
                    m_ApplicationMutex?.Close();
                    m_ApplicationMutex?.Dispose();
                }

                m_Logger.Info(@"Shutdown Zalderen instance"); 
            }


            /// <summary>
            /// WPF needs its UI thread to be single-threaded apartment, and this hand-written Main
            /// is the entry point.
            /// </summary>
            [STAThread]
            public static void Main()
            {
                // BeforeSend runs for each event before upload; returning null drops the event,
                // and returning it sends it.
                var options = new SentryOptions
                {
                    Dsn = new Dsn(global::Resources.Constants.SENTRY_URL),
                    BeforeSend = sentryEvent =>
                    {
                        try
                        {
                            // The second button, Send, maps to 1. Passing a null owner shows the
                            // dialog without a parent window.
                            if (1 == AlertDialog.ShowCustomDialog(null, Localization.Zalderen.UnexpectedErrorTitle, Localization.Zalderen.UnexpectedErrorDescription,
                                                                                               new[] { new Tuple<string, bool, int>(Localization.Zalderen.AlertDontSend, false, 0),
                                                                                               new Tuple<string, bool, int>(Localization.Zalderen.AlertSend, true, 1) }))
                            {
                                try
                                {
                                    // Attaches the licensee's email. Any failure here is ignored,
                                    // so the event is still sent without user details.
                                    sentryEvent.User = new Sentry.Protocol.User() { Email = LimeLMProvider.Instance.LicenseInformation.Email };
                                }
                                catch
                                {

                                }
                                return sentryEvent;
                            }
                            return null;
                        }
                        catch
                        {
                            // If the consent dialog itself throws, the event is sent without
                            // asking.
                            return sentryEvent;
                        }
                    }
                };

                // The SDK stays active for the whole of Run, and disposing it flushes pending
                // events before the process exits.
                using (var sdk = SentrySdk.Init(options))
                {
                    var app = new App();
                    // Loads the App.xaml markup after the constructor has set up logging and CEF.
                    app.InitializeComponent();
                    app.Run();
                }
            }
        }


    namespace Properties
    {
        /// <summary>
        /// Strongly typed access to the ZalderenWPF.Properties.Resources resource set, found in
        /// this assembly.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        internal class Resources
        {

            private static global::System.Resources.ResourceManager resourceMan;

            private static global::System.Globalization.CultureInfo resourceCulture;

            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            internal Resources()
            {
            }

            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
            internal static global::System.Resources.ResourceManager ResourceManager
            {
                get
                {
                    // The manager is created on the first read and reused on every later read.
                    if ((resourceMan == null))
                    {
                        global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZalderenWPF.Properties.Resources", typeof(Resources).Assembly);
                        resourceMan = temp;
                    }
                    return resourceMan;
                }
            }

            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
            internal static global::System.Globalization.CultureInfo Culture
            {
                // Null by default; the value is kept for resource lookups that take a culture.
                get
                {
                    return resourceCulture;
                }
                set
                {
                    resourceCulture = value;
                }
            }
        }
    }
}

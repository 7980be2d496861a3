using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Windows;
using log4net;
using Newtonsoft.Json.Linq;
using FenleNex.Win.SharedDependencies.LicenseController.License;
using FenleNex.Win.SharedDependencies.LicenseController.License.Types;
using FenleNex.Win.SharedDependencies.Utilities.Collection;
using FenleNex.Win.SharedDependencies.Utilities.ExplorerExtension;
using FenleNex.Win.SharedDependencies.Utilities.FileSystem;
using FenleNex.Win.SharedDependencies.Utilities.ProcessCommunication;

namespace CommandAutomation
{
    ////////////////////////////////////////////////////////////////////////////////
    /// class <summary>Command</summary>
    ////////////////////////////////////////////////////////////////////////////////
    public class Command
    {
        /// <summary>
        /// Set by ProcessCommands after a command ran without throwing. A command left false stays
        /// queued for the next ProcessCommands call, either because it threw or because the loop
        /// stopped before reaching it.
        /// </summary>
        public bool Processed { get; set; }

        public bool token { get; set; }
    }

    public class Restart : Command
    {
    }

    public class Quit : Command
    {
    }

    public class SentryCrash : Command
    {
    }

    public class SentryException : Command
    {
    }

    public class CreateReport : Command
    {
        /// <summary>
        /// Any of these four left null is filled from settings when the report is created. The
        /// parameterless constructor lets Newtonsoft build a CreateReport from an ACTIONS JSON
        /// object; the other constructor reads the URL query.
        /// </summary>
        public string source { get; set; }

        public string destination { get; set; }

        public string name { get; set; }

        public string description { get; set; }

        public CreateReport()
        {
        }

        public CreateReport(NameValueCollection parameters)
        {
            source = parameters?.Get("source");
            destination = parameters?.Get("destination");
            name = parameters?.Get("name");
            description = parameters?.Get("description");
        }
    }

    public class CreateReportFromExplorer : Command
    {
        /// <summary>
        /// Holds one Explorer path. The report itself is made only when the selection helper
        /// reports its paths.
        /// </summary>
        public string source { get; set; }
        public CreateReportFromExplorer(NameValueCollection parameters)
        {
            source = parameters?.Get("source");
        }
    }

    public class ActivateLicense : Command
    {
        public string key { get; set; }

        public ActivateLicense()
        {
        }

        public ActivateLicense(NameValueCollection parameters)
        {
            // With no query, key stays null and is still passed to the license controller.
            key = parameters?.Get("key");
        }
    }

    public class DeactivateLicense : Command
    {
    }

    public class EnableDebugLogging : Command
    {
    }

    public class OpenPreferences : Command
    {
        public string tab { get; set; }

        public OpenPreferences(NameValueCollection parameters)
        {
            // tab stays null when there is no query or no tab value, and the preferences delegate
            // then receives null.
            if (parameters != null)
            {
                tab = parameters.Get("tab");
            }
        }
    }

    public partial class CommandAutomationProvider
    {
        /// <summary>
        /// Every event below is written twice: to this class logger and to the logger named
        /// CallbackLogger.
        /// </summary>
        private static readonly ILog m_Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog m_CallbackLogger  = LogManager.GetLogger("CallbackLogger");

        /// <summary>
        /// Backs Instance and is created on first access.
        /// </summary>
        private static CommandAutomationProvider m_CommandAutomation = null;

        /// <summary>
        /// Static, so the listening pipe belongs to the type; each constructed provider replaces it
        /// with a new, started pipe.
        /// </summary>
        private static NamedPipe<string> m_ArgumentsPipe;

        /// <summary>
        /// Only checked for null. While it is null, ProcessCommands stops at the first report,
        /// preferences or Explorer command and leaves that command and everything after it queued.
        /// </summary>
        public DependencyObject Owner;

        /// <summary>
        /// Called with false to quit and with true to restart. When it is unset, the provider shuts
        /// the WPF application down itself.
        /// </summary>
        public Action<bool> CloseApplicationDelegate;

        public Action<string> OpenPreferencesDelegate;

        public Action CrashApplicationDelegate;

        public Action<string, string, string, string> CreateReportDelegate;

        /// <summary>
        /// Receives the Explorer paths plus destination, name and description taken from settings.
        /// </summary>
        public Action<string[], string, string, string> CreateReportFromExplorerDelegate;
        /// <summary>
        /// Collects paths from CREATE-FROM-EXPLORER commands and raises PathsSelected or
        /// MultipleWindowsOpen, both handled below.
        /// </summary>
        private ExplorerSelectionHelper _setSourceExplorerSelection;
        /// <summary>
        /// The queue shared by pipe requests and callers; after construction, every access to it
        /// takes a lock on this list.
        /// </summary>
        private List<Command> m_Commands;

        /// <summary>
        /// Required prefix, compared case-insensitively; any string without it is logged and
        /// ignored.
        /// </summary>
        private const string ZALDEREN_URL = "ZALDEREN://";
        private const string ACTIONS = "ACTIONS";
        private const string JSON = "JSON";
        /// <summary>
        /// A first JSON property with this name makes ConvertToCommand return no command.
        /// </summary>
        private const string TOKEN = "TOKEN";

        /// <summary>
        /// Command names are matched against the upper-cased URL command; CREATE maps to
        /// CreateReport.
        /// </summary>
        private const string QUIT = "QUIT";
        private const string RESTART = "RESTART";
        private const string CRASH = "CRASH";
        private const string EXCEPTION = "EXCEPTION";
        private const string CREATEREPORT = "CREATE";
        private const string ACTIVATE = "ACTIVATE";
        private const string DEACTIVATE = "DEACTIVATE";
        private const string DEBUG = "DEBUG";
        private const string PREFERENCES = "PREFERENCES";
        private const string CREATE_REPORT_FROM_EXPLORER = "CREATE-FROM-EXPLORER";



        /// <summary>
        /// The first access builds the provider, which starts the pipe listener and hooks the
        /// Explorer helper; later accesses return the same object.
        /// </summary>
        public static CommandAutomationProvider Instance
        {
            get
            {
                if (m_CommandAutomation == null)
                {
                    m_CommandAutomation = new CommandAutomationProvider();
                }

                return m_CommandAutomation;
            }
        }

        /// <summary>
        /// Fires once, one second after CrashApplication starts it, because its handler stops it
        /// first.
        /// </summary>
        private System.Timers.Timer m_CrashTimer = new System.Timers.Timer(1000);
        /// <summary>
        /// Wires the crash timer, starts listening on the pipe named ZaldeRen (the name
        /// SendArgumentsToRunningInstance writes to) and hooks the Explorer helper events.
        /// </summary>
        public CommandAutomationProvider()
        {
            m_Commands = new List<Command>();
            m_CrashTimer.Elapsed += CrashTimer_Elapsed;
            m_ArgumentsPipe      = new NamedPipe<string>("ZaldeRen");
            m_ArgumentsPipe.OnRequest += ArgumentsPipe_OnRequest;
            m_ArgumentsPipe.Start();
            _setSourceExplorerSelection                     =  new ExplorerSelectionHelper();
            _setSourceExplorerSelection.PathsSelected       += ExplorerSelectionHelper_PathsSelected;
            _setSourceExplorerSelection.MultipleWindowsOpen += OnMultipleWindowsOpen;
        }

        private void CrashTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Stopped first because a System.Timers.Timer repeats by default; otherwise a new
            // crash thread would start every second.
            m_CrashTimer.Stop();
            // The timer swallows what its handler throws, so the crash is thrown on a thread of
            // its own, where it is not caught.
            new System.Threading.Thread(() => throw new Exception("Test Crash")).Start();
        }

        public void AddCommands(string arguments, bool addToStart = false)
        {
            lock (m_Commands)
            {
                if (!string.IsNullOrWhiteSpace(arguments))
                {
                    // Only Process commands sent internally
                    if (!arguments.StartsWith(ZALDEREN_URL, StringComparison.InvariantCultureIgnoreCase))
                    {
                        m_Logger.Error($"Arguments '{arguments}' not supported.");
                        m_CallbackLogger.Error($"Arguments '{arguments}' not supported.");
                        return;
                    }

                    m_Logger.Info($"Arguments passed: {arguments}");
                    m_CallbackLogger.Info($"Arguments passed: {arguments}");

                    // Format:  ZALDEREN://command[/?query=value&query=value...]
                    arguments = arguments.Substring(ZALDEREN_URL.Length);

                    string           command    = arguments.TrimEnd('/');
                    NameValueCollection parameters = null;

                    // Check for command with query
                    if (arguments.IndexOf("/?", StringComparison.Ordinal) > 0)
                    {
                        // In the /? form, the command is the text before /?, and the query text
                        // passed on starts at the ? itself.
                        command    = arguments.Substring(0, arguments.IndexOf("/?", StringComparison.Ordinal));
                        parameters = HttpUtility.ParseQueryString(arguments.Substring(arguments.IndexOf('?'), arguments.Length - arguments.IndexOf('?')));
                    }
                    // Check for query without command
                    else if (arguments.IndexOf('?') > 0)
                    {
                        // In the form without a slash, quit?x=1 gives quit. Both tests need an
                        // index above 0, so a string starting with ? keeps the whole string as its
                        // command and ends up unknown.
                        command    = arguments.Substring(0, arguments.IndexOf('?'));
                        parameters = HttpUtility.ParseQueryString(arguments.Substring(arguments.IndexOf('?'), arguments.Length - arguments.IndexOf('?')));
                    }

                    // Runs inside the lock taken above, so queuing happens together with the
                    // parse.
                    AddCommands(command, parameters);
                }
            }
        }

        private void AddCommands(string command, NameValueCollection parameters)
        {
            // Upper-casing makes the match case-insensitive. ACTIONS inserts its batch at the
            // front in JSON order, ahead of anything already queued; every other command is
            // appended. Unknown names are only logged.
            switch (command.ToUpperInvariant())
            {
                // Actions
                case ACTIONS:
                    m_Commands.InsertRange(0, GetCommandsFromActionsJson(parameters));
                    break;

                case QUIT:
                    m_Commands.Add(new Quit());
                    break;

                case RESTART:
                    m_Commands.Add(new Restart());
                    break;

                case CRASH:
                    m_Commands.Add(new SentryCrash());
                    break;

                case EXCEPTION:
                    m_Commands.Add(new SentryException());
                    break;

                case CREATEREPORT:
                    m_Commands.Add(new CreateReport(parameters));
                    break;

                case ACTIVATE:
                    m_Commands.Add(new ActivateLicense(parameters));
                    break;

                case DEACTIVATE:
                    m_Commands.Add(new DeactivateLicense());
                    break;

                case DEBUG:
                    m_Commands.Add(new EnableDebugLogging());
                    break;

                case PREFERENCES:
                    m_Commands.Add(new OpenPreferences(parameters));
                    break;
                case CREATE_REPORT_FROM_EXPLORER:
                    m_Commands.Add(new CreateReportFromExplorer(parameters));
                    break;
                default:
                    m_Logger.Error($"Unable to process unknown command: '{command}'");
                    m_CallbackLogger.Error($"Unable to process unknown command: '{command}'");
                    break;
            }
        }

        /// <summary>
        /// No error leaves this method. A null collection, a missing JSON value or bad JSON is
        /// logged and gives an empty list, so nothing from the batch is queued.
        /// </summary>
        private List<Command> GetCommandsFromActionsJson(NameValueCollection parameters)
        {
            string actions = string.Empty;
            try
            {
                // ParseQueryString has already decoded the value.
                actions = parameters.Get(JSON);
                return GetCommandsFromJson(actions);
            }
            catch (Exception ex)
            {
                m_Logger.Error($"Error adding commands from actions json: '{actions}'. Error: {ex.Message}");
            }

            return new List<Command>();
        }

        /// <summary>
        /// Runs each queued command in order under the lock. It returns false after a quit,
        /// restart, crash or exception command, and a debug logging command sets the result back to
        /// true. A command that throws is logged and sent to Sentry but stays queued, so the next
        /// call tries it again.
        /// </summary>
        public bool ProcessCommands()
        {
            var shouldKeepRunning = true;
            lock (m_Commands)
            {
                foreach (var command in m_Commands)
                {
                    try
                    {
                        if (command is Quit)
                        {
                            QuitApplication();
                            shouldKeepRunning = false;
                        }
                        else if (command is Restart)
                        {
                            RestartApplication();
                            shouldKeepRunning = false;
                        }
                        else if (command is SentryCrash)
                        {
                            CrashApplication();
                            shouldKeepRunning = false;
                        }
                        else if (command is SentryException)
                        {
                            ThrowException();
                            shouldKeepRunning = false;
                        }
                        else if (command is EnableDebugLogging)
                        {
                            SetDebugLoggingEnabled();
                            shouldKeepRunning = true;
                        }
                        else if (command is ActivateLicense)
                        {
                            ActivateLicense(command as ActivateLicense);
                        }
                        else if (command is DeactivateLicense)
                        {
                            DeactivateLicense();
                        }
                        else
                        {
                            // Report, preferences and Explorer commands need a host. Without Owner
                            // the loop ends here, leaving this command and all later ones queued,
                            // including ones that don't need Owner.
                            if (Owner == null)
                            {
                                break;
                            }

                            if (command is CreateReport)
                            {
                                CreateReport(command as CreateReport);
                            }
                            else if (command is OpenPreferences)
                            {
                                OpenPreferences(command as OpenPreferences);
                            }
                            else if (command is CreateReportFromExplorer)
                            {
                                CreateReportFromExplorer((command as CreateReportFromExplorer));
                            }
                        }

                        // Reached only when nothing threw; a later command's failure doesn't undo
                        // this.
                        command.Processed = true;
                    }
                    catch (Exception ex)
                    {
                        m_Logger.Error($"Exception occurred while processing commands. Error: {ex.Message}");
                        m_CallbackLogger.Error($"Exception occurred while processing commands. Error: {ex.Message}");
                        Sentry.SentrySdk.CaptureException(ex);
                    }
                }

                // Drops handled entries and any nulls; unhandled entries stay for the next call.
                m_Commands.RemoveAll(command => { return command == null || command.Processed; });
            }

            return shouldKeepRunning;
        }

        private void OpenPreferences(OpenPreferences openPreferences)
        {
            m_Logger.Info("Opening preferences");
            m_CallbackLogger.Info("Opening preferences");
            if (OpenPreferencesDelegate != null)
            {
                // Queued on the UI dispatcher without waiting, so ProcessCommands marks the
                // command done before the delegate runs. With no current Application nothing
                // happens.
                Application.Current?.Dispatcher.BeginInvoke(new Action(() => OpenPreferencesDelegate(openPreferences.tab)));
            }
        }
        /// <summary>
        /// Each message is queued and the whole queue is run right away; the keep-running result is
        /// not used.
        /// </summary>
        private void ArgumentsPipe_OnRequest(string arguments)
        {
            m_Logger.Info($"Received '{arguments}' on ArgumentsPipe");
            AddCommands(arguments);
            ProcessCommands();
        }

        /// <summary>
        /// Lets a second process hand its arguments to the instance already listening on the pipe;
        /// send failures are only logged.
        /// </summary>
        public static void SendArgumentsToRunningInstance(string arguments)
        {
            m_Logger.Info($"Passing '{arguments}' on ArgumentsPipe to running instance");

            try
            {
                NamedPipe<string>.Send("ZaldeRen", arguments);
            }
            catch (Exception ex)
            {
                m_Logger.Error($"Exception occurred while sending arguments to running Zalderen instance. Error: {ex.Message}");
            }
        }

        /// <summary>
        /// Uses the host delegate when it is set. Otherwise it shuts down synchronously through the
        /// dispatcher, which does nothing if there is no current Application.
        /// </summary>
        private void QuitApplication()
        {
            m_Logger.Info("Shutdown Zalderen");
            m_CallbackLogger.Info("Shutdown Zalderen");

            if (CloseApplicationDelegate != null)
            {
                CloseApplicationDelegate(false);
            }
            else
            {
                Application.Current?.Dispatcher.Invoke(() => Application.Current.Shutdown());
            }
        }

        private void RestartApplication()
        {
            m_Logger.Info("Restart Zalderen");
            m_CallbackLogger.Info("Restart Zalderen");

            if (CloseApplicationDelegate != null)
            {
                CloseApplicationDelegate(true);
            }
            else
            {
                // Without a host delegate, the same executable is launched with the argument
                // restart before this process shuts down.
                new System.Diagnostics.Process
                {
                    StartInfo =
                    {
                        FileName = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName,
                        Arguments = "restart"
                    }
                }.Start();

                Application.Current?.Dispatcher.Invoke(() => Application.Current.Shutdown());
            }
        }

        /// <summary>
        /// Only starts the timer. The crash comes one second later on another thread, so
        /// ProcessCommands finishes and removes the command first.
        /// </summary>
        private void CrashApplication()
        {
            m_Logger.Info("Zalderen Test Crash");
            m_CallbackLogger.Info("Zalderen Test Crash");
            m_CrashTimer.Start();
        }

        /// <summary>
        /// Nothing is thrown here; a new exception is sent straight to Sentry.
        /// </summary>
        private void ThrowException()
        {
            m_Logger.Info("Zalderen Test Exception");
            m_CallbackLogger.Info("Zalderen Test Exception");
            Sentry.SentrySdk.CaptureException(new Exception("Test Exception"));
        }

        private void CreateReport(CreateReport createReport)
        {
            // A null source or a missing delegate ends the method quietly, yet the command still
            // counts as processed and is dropped.
            if (createReport.source == null)
            {
                return;
            }

            if (CreateReportDelegate == null)
            {
                return;
            }

            m_Logger.Info($"Creating report {createReport.name} from {createReport.source}");
            m_CallbackLogger.Info($"Creating report {createReport.name} from {createReport.source}");

            // For example, a query with only a source gets its destination from the Settings
            // ReportLocation value and its name and description from the Report setting.
            var destination = createReport.destination ?? Settings.SettingProvider.Instance.GetSetting("Settings").GetValue<string>("ReportLocation");
            var name        = createReport.name ?? Settings.SettingProvider.Instance.GetSetting("Report").GetValue<string>("Name");
            var description = createReport.description ?? Settings.SettingProvider.Instance.GetSetting("Report").GetValue<string>("Description");

            CreateReportDelegate(createReport.source, destination, name, description);
        }

        private void CreateReportFromExplorer(CreateReportFromExplorer createReportFromExplorer)
        {
            // Without the delegate, the path is ignored.
            if (CreateReportFromExplorerDelegate == null)
                return;

            // Only adds the path to the helper. The report is made in
            // ExplorerSelectionHelper_PathsSelected when the helper raises that event.
            _setSourceExplorerSelection.AddPath(createReportFromExplorer.source);

        }

        private void ExplorerSelectionHelper_PathsSelected(object? sender, ExplorerSelectionHelperEventArgs e)
        {
            string[] paths = e.Paths;
            if (paths.Length == 1)
            {
                m_Logger.Info($"Setting source with path {paths[0]}");
                m_CallbackLogger.Info($"Setting source with path {paths[0]}");
            }
            else
            {
                m_Logger.Info($"Setting source with {paths.Length} paths");
                m_CallbackLogger.Info($"Setting source with {paths.Length} paths");
            }

            // Paths that don't exist are only logged, not removed; the delegate still receives
            // every path.
            foreach (var path in paths.Where(path => !FileFolderHelper.FileOrFolderExists(path)))
            {
                m_Logger.Info($"Unable to set source path '{path}', it does not exist");
                m_CallbackLogger.Info($"Unable to set source path '{path}', it does not exist");
            }


            // Destination, name and description always come from settings here, because
            // CreateReportFromExplorer carries only a source.
            var destination = Settings.SettingProvider.Instance.GetSetting("Settings").GetValue<string>("ReportLocation");
            var name        = Settings.SettingProvider.Instance.GetSetting("Report").GetValue<string>("Name");
            var description = Settings.SettingProvider.Instance.GetSetting("Report").GetValue<string>("Description");

            CreateReportFromExplorerDelegate(paths, destination, name, description);

        }

        private void OnMultipleWindowsOpen(object? sender, EventArgs e)
        {
            // Shown when the helper reports several Explorer windows: one alert with a single OK
            // button that runs no action.
            Tuple<string, bool, Action>[] actions =
                [
                    new Tuple<string, bool, Action>(Localization.Zalderen.AlertOk, false, null)
                ];

            BusinessLogic.Alert.AlertProvider.Instance.ShowAlert(Localization.Zalderen.ExplorerExtensionMultipleWindowAlertTitle, Localization.Zalderen.ExplorerExtensionMultipleWindowAlertDescription, actions);
        }

        /// <summary>
        /// Being async void, this method returns to ProcessCommands at the first await. The command
        /// is therefore marked processed before activation finishes, and anything thrown after that
        /// point does not reach ProcessCommands' catch. A failed activation shows the license error
        /// together with the key.
        /// </summary>
        private async void ActivateLicense(ActivateLicense activateLicense)
        {
            m_Logger.Info("Activating License");
            m_CallbackLogger.Info("Activating License");
            await LicenseController.Instance.ActivateLicense(activateLicense.key, true);

            if (LicenseController.Instance.LicenseInformation.Error != LicenseError.NoError)
            {
                LicenseController.Instance.ShowLicenseError(null, activateLicense.key);
            }
        }

        private async void DeactivateLicense()
        {
            m_Logger.Info("Deactivating License");
            m_CallbackLogger.Info("Deactivating License");
            // The settings state becomes Demo only when deactivation returns true and the
            // controller now reports Demo. This method has the same async void timing as
            // ActivateLicense.
            if (await LicenseController.Instance.DeactivateLicense(isUserDeactivation: true) && LicenseController.Instance.LicenseInformation.LicenseState.In(LicenseState.Demo))
            {
                Settings.SettingProvider.Instance.LicenseState = LicenseState.Demo;
            }

            if (LicenseController.Instance.LicenseInformation.Error != LicenseError.NoError)
            {
                // Any license error is shown with an empty key.
                LicenseController.Instance.ShowLicenseError(null, string.Empty);
            }
        }

        /// <summary>
        /// Parses a JSON array and keeps one command for each object whose first property names a
        /// known action; non-object items are skipped. Input that isn't an array, or an empty
        /// object, throws to the caller. Example: [{"quit":true},{"foo":1}] gives one Quit.
        /// </summary>
        public static List<Command> GetCommandsFromJson(string json)
        {
            var commands = new List<Command>();

            JArray actions = JArray.Parse(json);
            foreach (JObject action in actions.Children<JObject>())
            {
                var command = ConvertToCommand(action);
                if (command != null)
                {
                    commands.Add(command);
                }
            }

            return commands;
        }

        private static Command ConvertToCommand(JObject action)
        {
            // Only the first property is used, since it holds the action's name and value
            var name = action.Properties().ToList()[0].Name.ToLowerInvariant();
            // Mapping looks only at the first property's name, case-insensitively. A name of
            // token, or any unknown name, gives null; only restart, quit, crash, exception and
            // create map to commands.
            if (name.Equals(TOKEN, StringComparison.InvariantCultureIgnoreCase))
            {
                return null;
            }

            if (name.Equals(RESTART, StringComparison.InvariantCultureIgnoreCase))
            {
                return new Restart();
            }

            if (name.Equals(QUIT, StringComparison.InvariantCultureIgnoreCase))
            {
                return new Quit();
            }

            if (name.Equals(CRASH, StringComparison.InvariantCultureIgnoreCase))
            {
                return new SentryCrash();
            }

            if (name.Equals(EXCEPTION, StringComparison.InvariantCultureIgnoreCase))
            {
                return new SentryException();
            }

            if (name.Equals(CREATEREPORT, StringComparison.InvariantCultureIgnoreCase))
            {
                // First is the first property and its First is that property's value, deserialized
                // into CreateReport through the parameterless constructor. For example,
                // {"create":{"source":"C:\\a"}} sets source.
                return action.First.First.ToObject<CreateReport>();
            }

            return null;
        }
    }
}

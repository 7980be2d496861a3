using BusinessLogic;
using LimeLM;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sentry;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows;
using System.Windows.Threading;
using Utilities.ProcessCommunication;

namespace CommandAutomation
{
    public partial class CommandAutomationProvider
    {
        private static readonly ILog m_Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog m_CallbackLogger = LogManager.GetLogger("CallbackLogger");
        private static CommandAutomationProvider m_CommandAutomation = null;

        public DependencyObject Owner = null;

        public Action<bool> CloseApplicationDelegate = null;

        public Action CrashApplicationDelegate = null;

        private static NamedPipe<string> m_ArgumentsPipe = null;

        /// <summary>
        /// The first access creates the instance, and its constructor opens and starts the
        /// "Zalderen" pipe. Reading Instance is therefore what makes this process listen for
        /// arguments from other instances.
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

        private List<Command> m_Commands = null;

        private const string ZALDEREN_URL = "ZALDEREN://";

        private const string ACTIONS = "ACTIONS";
        private const string JSON = "JSON";
        private const string TOKEN = "TOKEN";
        private const string QUIT = "QUIT";
        private const string RESTART = "RESTART";
        private const string CRASH = "CRASH";
        private const string EXCEPTION = "EXCEPTION";
        private const string CREATEREPORT = "CREATE";
        private const string ACTIVATE = "ACTIVATE";
        private const string DEBUG = "DEBUG";

        /// <summary>
        /// Gives a 1000 ms delay between handling a CRASH command and the crash itself, so the
        /// processing pass and its log lines finish first.
        /// </summary>
        System.Timers.Timer m_CrashTimer = new System.Timers.Timer(1000);

        public CommandAutomationProvider()
        {
            m_Commands = new List<Command>();

            m_CrashTimer.Elapsed += CrashTimer_Elapsed;

            // Create the pipe to receive arguments to this running instance
            m_ArgumentsPipe = new NamedPipe<string>("Zalderen");
            m_ArgumentsPipe.OnRequest += ArgumentsPipe_OnRequest;
            m_ArgumentsPipe.Start();
        }

        private void CrashTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            m_CrashTimer.Stop();
            // The timer swallows what its handler throws, so the crash is thrown on a thread of
            // its own, where it is not caught.
            new System.Threading.Thread(() => throw new Exception("Test Crash")).Start();
        }

        private static string MaskSecrets(string arguments)
        {
            if (string.IsNullOrEmpty(arguments))
            {
                return arguments;
            }

            return Regex.Replace(arguments, "(key=)[^&]*", "$1***", RegexOptions.IgnoreCase);
        }

        public void AddCommands(string arguments, bool addToStart = false)
        {
            lock (m_Commands)
            {
                if (!string.IsNullOrWhiteSpace(arguments))
                {
                    if (!arguments.StartsWith(ZALDEREN_URL, StringComparison.InvariantCultureIgnoreCase))
                    {
                        m_Logger.Error("Arguments '" + MaskSecrets(arguments) + "' not supported.");
                        m_CallbackLogger.Error("Arguments '" + MaskSecrets(arguments) + "' not supported.");
                        return;
                    }

                    m_Logger.Info("Arguments passed: " + MaskSecrets(arguments));
                    m_CallbackLogger.Info("Arguments passed: " + MaskSecrets(arguments));

                    arguments = arguments.Substring(ZALDEREN_URL.Length);

                    string action = arguments.TrimEnd('/');
                    NameValueCollection parameters = null;

                    // The "/?" form is tested first so the slash is not left on the action. A
                    // match at index 0 counts as no query, and the whole remainder becomes the
                    // action.
                    if (arguments.IndexOf("/?") > 0)
                    {
                        action = arguments.Substring(0, arguments.IndexOf("/?"));
                        // The substring begins at the '?' itself; ParseQueryString skips a leading
                        // '?' and decodes the values.
                        parameters = HttpUtility.ParseQueryString(arguments.Substring(arguments.IndexOf('?'), arguments.Length - arguments.IndexOf('?')));
                    }
                    else if (arguments.IndexOf('?') > 0)
                    {
                        action = arguments.Substring(0, arguments.IndexOf('?'));
                        parameters = HttpUtility.ParseQueryString(arguments.Substring(arguments.IndexOf('?'), arguments.Length - arguments.IndexOf('?')));
                    }

                    AddCommands(action, parameters);
                }
            }
        }

        private void AddCommands(string command, NameValueCollection parameters)
        {
            switch (command.ToUpperInvariant())
            {
                case ACTIONS:
                    // ACTIONS commands go to the front of the queue, in their JSON order, so they
                    // run ahead of anything already waiting; every other command is appended.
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
                case DEBUG:
                    m_Commands.Add(new EnableDebugLogging());
                    break;
                default:
                    m_Logger.Error("Unable to process unknown command: '" + command + "'");
                    m_CallbackLogger.Error("Unable to process unknown command: '" + command + "'");
                    break;
            }
        }

        /// <summary>
        /// Any failure is logged and yields an empty list, so a bad ACTIONS request adds nothing.
        /// Failures include a null parameter collection, a missing JSON parameter, and text that is
        /// not a JSON array.
        /// </summary>
        private List<Command> GetCommandsFromActionsJson(NameValueCollection parameters)
        {
            string json = string.Empty;
            try
            {
                // ParseQueryString has already decoded the value.
                json = parameters.Get(JSON);
                return GetCommandsFromJson(json);
            }
            catch (Exception e)
            {
                m_Logger.Error("Error adding commands from actions json: '" + json + "'. Error: " + e.Message);
            }

            return new List<Command>();
        }

        /// <summary>
        /// Runs queued commands in order and returns false once a quit, restart, crash or test
        /// exception has been handled. A later debug command sets the result back to true, so the
        /// last of these decides. A command that throws is logged and sent to Sentry but is not
        /// marked processed, so it stays queued for the next call. Processed commands and null
        /// entries are removed at the end of the pass.
        /// </summary>
        public bool ProcessCommands()
        {
            bool automationRunning = true;

            lock (m_Commands)
            {
                foreach (Command command in m_Commands)
                {
                    try
                    {
                        if (command is Quit)
                        {
                            QuitApplication();
                            automationRunning = false;
                        }
                        else if (command is Restart)
                        {
                            RestartApplication();
                            automationRunning = false;
                        }
                        else if (command is SentryCrash)
                        {
                            CrashApplication();
                            automationRunning = false;
                        }
                        else if (command is SentryException)
                        {
                            ThrowException();
                            automationRunning = false;
                        }
                        else if(command is EnableDebugLogging)
                        {
                            SetDebugLoggingEnabled();
                            automationRunning = true;
                        }
                        else if(command is ActivateLicense)
                        {
                            // ActivateLicense is async void and returns at its first await, so
                            // this command is marked processed before activation ends. Failures
                            // raised after that point do not reach the catch below.
                            this.ActivateLicense((command as ActivateLicense));
                        }
                        else
                        {
                            // Commands not matched above need Owner. Without it, the loop stops
                            // here and leaves this command and all later ones in the list for a
                            // later pass.
                            if (Owner == null)
                            {
                                break;
                            }

                            if (command is CreateReport)
                            {
                                CreateReport((command as CreateReport));
                            }
                        }

                        command.Processed = true;
                    }
                    catch (Exception e)
                    {
                        m_Logger.Error("Exception occured while processing commands. Error: " + e.Message);
                        m_CallbackLogger.Error("Exception occured while processing commands. Error: " + e.Message);
                        SentrySdk.CaptureException(e);
                    }
                }

                m_Commands.RemoveAll(new Predicate<Command>((Command command) =>
                {
                    return (command == null) || command.Processed;
                }));
            }

            return automationRunning;
        }

        /// <summary>
        /// Runs on the pipe's request callback and processes the arguments straight away, so
        /// another instance's request takes effect without waiting for the host to call
        /// ProcessCommands.
        /// </summary>
        private void ArgumentsPipe_OnRequest(string arguments)
        {
            m_Logger.Info("Received '" + MaskSecrets(arguments) + "' on ArgumentsPipe");
            AddCommands(arguments, false);
            ProcessCommands();
        }

        /// <summary>
        /// Lets a second process hand its arguments to the instance listening on "Zalderen". A send
        /// failure is only logged, so the caller cannot tell whether the arguments arrived.
        /// </summary>
        public static void SendArgumentsToRunningInstance(string arguments)
        {
            m_Logger.Info("Passing '" + MaskSecrets(arguments) + "' on ArgumentsPipe to running instance");
            try
            {
                NamedPipe<string>.Send("Zalderen", arguments);
            }
            catch (Exception e)
            {
                m_Logger.Error("Exception occured while sending arguments to running Zalderen instance. Error: " + e.Message);
            }
        }

        private void QuitApplication()
        {
            m_Logger.Info("Shutdown Zalderen");
            m_CallbackLogger.Info("Shutdown Zalderen");

            // The host can supply its own shutdown through CloseApplicationDelegate, which is
            // passed false here and true for restart. Without it, the WPF application is shut down
            // on its dispatcher thread, and nothing happens when there is no current Application.
            if (CloseApplicationDelegate != null)
            {
                CloseApplicationDelegate(false);
            }
            else
            {
                System.Windows.Application.Current?.Dispatcher.Invoke(new Action(System.Windows.Application.Current.Shutdown));
            }
        }

        private void RestartApplication()
        {
            m_Logger.Info("Restart Zalderen");
            m_CallbackLogger.Info("Restart Zalderen");
            if (CloseApplicationDelegate != null)
            {
                CloseApplicationDelegate(true);
                return;
            }

            // Without a delegate, a new copy of the entry assembly is started with the argument
            // "restart" before this one shuts down.
            var process = new System.Diagnostics.Process();
            process.StartInfo.FileName = Assembly.GetEntryAssembly().Location;
            process.StartInfo.Arguments = "restart";
            process.Start();
            System.Windows.Application.Current?.Dispatcher.Invoke(new Action(System.Windows.Application.Current.Shutdown));
        }

        private void CrashApplication()
        {
            m_Logger.Info("Zalderen Test Crash");
            m_CallbackLogger.Info("Zalderen Test Crash");
            // The crash is left to the timer rather than thrown here, where the catch in
            // ProcessCommands would handle it.
            m_CrashTimer.Start();
        }

        private void ThrowException()
        {
            m_Logger.Info("Zalderen Test Exception");
            m_CallbackLogger.Info("Zalderen Test Exception");
            // The exception is created and reported to Sentry but never thrown, so the application
            // keeps running.
            var exception = new System.Exception("Test Exception");
            SentrySdk.CaptureException(exception);
        }

        private void CreateReport(CreateReport createReport)
        {
            // Hands the four report fields to the report engine as a creation job. Any of them may
            // be null when the query or the JSON left it out.
            ReportEngineProvider.Instance.IReportEngine.AddReportCreationJob(createReport.source,
                                                                              createReport.destination,
                                                                              createReport.name,
                                                                              createReport.description);
        }

        private async void ActivateLicense(ActivateLicense activateLicense)
        {
            await LimeLMProvider.Instance.ActivateLicense(activateLicense.key);

            if (LimeLMProvider.Instance.LicenseInformation.Error != LimeError.None)
            {
                LimeLMProvider.Instance.ShowActivationError(null);
            }
        }

        /// <summary>
        /// Expects a JSON array of objects, each naming its command by its first property; entries
        /// that are not objects or that map to no command are skipped. For
        /// [{"token":"x"},{"restart":{}},{"create":{"source":"a"}}] the result is a Restart
        /// followed by a CreateReport with source "a". Text that is not an array makes JArray.Parse
        /// throw to the caller.
        /// </summary>
        public static List<Command> GetCommandsFromJson(string json)
        {
            List<Command> commands = new List<Command>();
            foreach (var action in JArray.Parse(json).Children<JObject>())
            {
                Command command = ConvertToCommand(action);
                if(command != null)
                {
                    commands.Add(command);
                }
            }
            return commands;
        }

        private static Command ConvertToCommand(JObject action)
        {
            // An object with no properties makes this index throw. The name is lowercased, but
            // every comparison below ignores case anyway.
            string commandType = action.Properties().ToList()[0].Name.ToLowerInvariant();

            // Token entries give null, as does any name not listed here, such as activate or
            // debug; the caller drops these.
            if (commandType.Equals(TOKEN, StringComparison.InvariantCultureIgnoreCase))
            {
                return null;
            }
            else if (commandType.Equals(RESTART, StringComparison.InvariantCultureIgnoreCase))
            {
                return new Restart();
            }
            else if (commandType.Equals(QUIT, StringComparison.InvariantCultureIgnoreCase))
            {
                return new Quit();
            }
            else if (commandType.Equals(CRASH, StringComparison.InvariantCultureIgnoreCase))
            {
                return new SentryCrash();
            }
            else if (commandType.Equals(EXCEPTION, StringComparison.InvariantCultureIgnoreCase))
            {
                return new SentryException();
            }
            else if (commandType.Equals(CREATEREPORT, StringComparison.InvariantCultureIgnoreCase))
            {
                // action.First is the first property, and its First is that property's value. That
                // value is deserialized into CreateReport by matching its source, destination,
                // name and description fields.
                return action.First.First.ToObject<CreateReport>();
            }

            return null;
        }
    }
}

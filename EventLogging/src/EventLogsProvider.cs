/*
 * Turns application events into optional Python script runs through one shared instance.
 * AppStarted and ReportCreated each read a script from the "EventScript" setting under their own
 * key, build an event object and pass it to RunScript. RunScript checks that scripting is
 * approved, serializes the event to one-line JSON and runs the script on a background task,
 * logging its output or failure. GetSupportedEvents lists the events that can have a script, with
 * display text and the setting key each event reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using log4net;
using Localization;
using Newtonsoft.Json;
using Settings;
using FenleNex.Win.SharedDependencies.Utilities.Python;
using EventLogging.Interfaces;
using EventLogging.Interfaces.ScriptEventMessages;

namespace EventLogging
{
    public class EventLogsProvider : Interfaces.IEventLogs
    {
        private static readonly ILog _logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Only instance; the private constructor leaves Instance as the only way to get one.
        /// </summary>
        private static EventLogsProvider _eventLogsProvider = null;
        private EventLogsProvider()
        { }

        public static Interfaces.IEventLogs Instance
        {
            get
            {
                // Created on first access; later calls return the same object.
                if (_eventLogsProvider == null)
                    _eventLogsProvider = new EventLogsProvider();
                return _eventLogsProvider;
            }
        }

        public void AppStarted()
        {
            var script = SettingProvider.Instance.GetSetting("EventScript").GetValue<string>("AppStarted");
            // A null or empty setting means no script is set for this event, so nothing is built
            // or run.
            if (!string.IsNullOrEmpty(script))
            {
                var scriptEvent = new AppStartedEvent();
                RunScript(script, scriptEvent);
            }
        }

        public void ReportCreated(bool result, string[] sourcePaths, string htmlPath, string pdfPath, string error = null)
        {
            var script = SettingProvider.Instance.GetSetting("EventScript").GetValue<string>("ReportCreated");
            if (!string.IsNullOrEmpty(script))
            {
                // For example, result false with a null error gives Status "Failed" and Error
                // "none".
                var scriptEvent = new ReportCreatedEvent()
                {
                    SourcePaths = sourcePaths,
                    HtmlPath = htmlPath,
                    PdfPath = pdfPath,
                    Status = result ? "Success" : "Failed",
                    Error = string.IsNullOrEmpty(error)? "none": error
                };
                RunScript(script, scriptEvent);
            }
        }

        private void RunScript(string script, EventBase scriptEvent)
        {
            var allowScripting = SettingProvider.Instance.GetSetting("EventScript").GetValue<bool>("AllowScripting");
            // Both the AllowScripting flag and the pro option must be true, or only an info
            // message is logged.
            if (allowScripting && SettingProvider.Instance.AllowProOption)
            {
                // The caller returns at once and nothing awaits this task, so failures are caught
                // and logged inside it.
                Task.Run(() =>
                {
                    try
                    {
                        // The JSON is flattened to one line and its double quotes are
                        // backslash-escaped, so {"A":"b"} becomes {\"A\":\"b\"} before it reaches
                        // PythonHelper with the script.
                        var pythonMessage = PythonHelper.RunScript(script,
                            JsonConvert.SerializeObject(
                                scriptEvent)
                                .Replace("\r", "")
                                .Replace("\n", " ")
                                .Replace("\"", "\\\""));

                        // Empty script output is not logged.
                        if (!string.IsNullOrEmpty(pythonMessage))
                        {
                            _logger.Info($"Python Script returned: {pythonMessage}");
                        }

                    }
                    catch (Exception ex)
                    {
                        _logger.Error($"Failed to run script {script}. Message: {ex.Message}");
                    }
                });
            }
            else
                _logger.Info($"Running scripts was not approved");
        }

        /// <summary>
        /// Each Setting value matches the key that AppStarted or ReportCreated reads from the
        /// "EventScript" setting.
        /// </summary>
        public List<EventScriptInformation> GetSupportedEvents()
        {
            var events = new List<EventScriptInformation>()
            {
                new EventScriptInformation()
                {
                    Name = Zalderen.SettingsScriptingEventsListReportCreatedName,
                    Description = Zalderen.SettingsScriptingEventsListReportCreatedDescription,
                    Setting = "ReportCreated"
                },
                new EventScriptInformation()
                {
                    Name = string.Format(Zalderen.SettingsScriptingEventsListAppStartedName,"ZaldeRen"),
                    Description = string.Format(Zalderen.SettingsScriptingEventsListAppStartedDescription,"ZaldeRen"),
                    Setting = "AppStarted"
                }
            };

            return events.Where(item => item != null).ToList();
        }
    }
}

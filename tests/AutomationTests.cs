using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using System.Windows;
using CommandAutomation;
using EventLogging;
using FenleNex.Win.SharedDependencies.LicenseController.License;
using FenleNex.Win.SharedDependencies.LicenseController.License.Types;
using Newtonsoft.Json.Linq;
using Settings;
using Xunit;

namespace ZaldeRen.Tests
{
    /// <summary>
    /// The delegates can run off the test thread (the pipe and explorer tests wait for them), so
    /// adds to m_Created take its lock.
    /// </summary>
    public class AutomationTests : IClassFixture<MediaFixture>, IDisposable
    {
        private readonly MediaFixture m_Media;
        private readonly string m_Reports;
        private readonly List<string[]> m_Created = new List<string[]>();
        private CommandAutomationProvider Automation => CommandAutomationProvider.Instance;

        /// <summary>The delegates are set the way MainWindow sets them.</summary>
        public AutomationTests(MediaFixture media)
        {
            m_Media = media;
            // The returned folder is the destination a create command gets when its URL names
            // none.
            m_Reports = media.ResetSettings();
            // A create command without a description takes this value.
            SettingProvider.Instance.GetSetting("Report").SetValue("From settings", "Description");
            Automation.Owner = new DependencyObject();
            Automation.CreateReportDelegate = (source, destination, name, description) => { lock (m_Created) m_Created.Add(new[] { source, destination, name, description }); };
            Automation.CreateReportFromExplorerDelegate = (sources, destination, name, description) => { lock (m_Created) m_Created.Add(sources); };
        }

        public void Dispose()
        {
            // The provider is one instance for all tests, so commands a test left queued are run
            // here rather than in the next test. The licence state set by the scripting test is
            // reset too.
            Automation.ProcessCommands();
            SettingProvider.Instance.LicenseState = LicenseState.NO_VALID_LICENSE;
        }


        [Fact]
        public void CreateCommandFillsWhatTheUrlLeavesOutFromSettingsAndWaitsForTheWindow()
        {
            // Without an Owner, ProcessCommands still returns true but runs nothing, and the
            // command stays queued until an Owner is set.
            Automation.Owner = null;
            // %20 decodes to a space, giving "Day 2". Destination and description come from
            // m_Reports and the "Report" setting.
            Automation.AddCommands("zalderen://create?source=/media/card&name=Day%202");
            Assert.True(Automation.ProcessCommands());
            Assert.Empty(m_Created);

            Automation.Owner = new DependencyObject();
            Assert.True(Automation.ProcessCommands());
            Assert.Equal(new[] { "/media/card", m_Reports, "Day 2", "From settings" }, m_Created.Single());
        }

        [Fact]
        public void ActionsQueueInOrderAndOtherUrlsAreRefused()
        {
            // Of the three entries, only the two create entries reach the delegate, in list order.
            // The second has no name and takes m_Reports as its destination only when none is
            // given, so it keeps "/out".
            var json = HttpUtility.UrlEncode("[{\"create\":{\"source\":\"/a\",\"name\":\"first\"}},{\"token\":\"x\"},{\"create\":{\"source\":\"/b\",\"destination\":\"/out\"}}]");
            Automation.AddCommands("zalderen://actions?json=" + json);
            // A malformed actions list adds nothing and keeps what is already queued.
            Automation.AddCommands("zalderen://actions?json=" + HttpUtility.UrlEncode("[{\"create\":"));
            // A non-zalderen scheme and an unknown command both add nothing.
            Automation.AddCommands("http://create?source=/c");
            Automation.AddCommands("zalderen://nosuchcommand");
            Assert.True(Automation.ProcessCommands());

            Assert.Equal(new[] { "/a", "/b" }, m_Created.Select(created => created[0]));
            Assert.Equal(new[] { m_Reports, "/out" }, m_Created.Select(created => created[1]));
            Assert.Equal("first", m_Created[0][2]);
        }

        /// <summary>
        /// quit and restart are not run here: their handler also names System.Windows.Application,
        /// which Mono does not have.
        /// </summary>
        [Fact]
        public void DebugCommandStoresTheSettingAndLiftsTheRunningLoggersThreshold()
        {
            // The appender starts at Info so the test can see the debug command lift it to All.
            var appender = new log4net.Appender.MemoryAppender { Name = "Test", Threshold = log4net.Core.Level.Info };
            ((log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository()).Root.AddAppender(appender);

            Automation.AddCommands("zalderen://debug");
            Assert.True(Automation.ProcessCommands());

            Assert.True(SettingProvider.Instance.GetSetting("DebugLoggingEnabled").GetValue<bool>());
            Assert.Equal(log4net.Core.Level.All, appender.Threshold);
        }

        [Fact]
        public void ActivationIsRefusedAndTheErrorIsShown()
        {
            string shownFor = null;
            // This replaces the licence error dialog and records which key it was shown for.
            LicenseController.Instance.ShowLicenseError = (owner, productKey) => { shownFor = productKey; return true; };

            Automation.AddCommands("zalderen://activate?key=ABCD-EFGH-IJKL");
            Automation.ProcessCommands();

            // The error is reported off the test thread, so the test waits for it.
            MediaFixture.WaitFor(() => shownFor != null);
            Assert.Equal("ABCD-EFGH-IJKL", shownFor);
            Assert.NotEqual(LicenseError.NoError, LicenseController.Instance.LicenseInformation.Error);
            Assert.Equal(LicenseState.NO_VALID_LICENSE, LicenseController.Instance.LicenseInformation.LicenseState);
            Assert.False(SettingProvider.Instance.IsProLicence);
        }

        [Fact]
        public void ASecondInstanceHandsItsArgumentsToTheFirstOverThePipe()
        {
            // Reading Automation first makes sure the instance exists before the second-instance
            // call sends to it.
            Assert.NotNull(Automation);
            CommandAutomationProvider.SendArgumentsToRunningInstance("zalderen://create?source=/from/second&name=Piped");
            MediaFixture.WaitFor(() => m_Created.Count == 1);
            Assert.Equal("Piped", m_Created.Single()[2]);
        }

        [Fact]
        public void ExplorerLaunchesThatArriveTogetherMakeOneReport()
        {
            Automation.AddCommands("zalderen://create-from-explorer?source=/card/A001");
            Automation.ProcessCommands();
            Automation.AddCommands("zalderen://create-from-explorer?source=/card/A002");
            Automation.ProcessCommands();

            MediaFixture.WaitFor(() => m_Created.Count == 1);
            // The pause lets a second report arrive if the launches were not joined, and Single
            // would then fail.
            Thread.Sleep(700);
            Assert.Equal(new[] { "/card/A001", "/card/A002" }, m_Created.Single());
        }

        [Fact]
        public void EventScriptsRunWithTheEventsJsonOnlyWhenAllowed()
        {
            var folder = m_Media.NewFolder("scripts");
            var script = Path.Combine(folder, "on_report.py");
            // Each run appends argv[1], the event's JSON, to "<script>.out" as one line.
            File.WriteAllText(script, "import sys\nwith open(sys.argv[0] + '.out', 'a') as f:\n    f.write(sys.argv[1] + '\\n')\n");
            SettingProvider.Instance.GetSetting("EventScript").SetValue(script, "ReportCreated");
            // As MainWindow stores it after the licence check that the licence server refused.
            SettingProvider.Instance.LicenseState = LicenseState.Trial;

            // The first event runs with scripting off. Single() on the output lines below proves
            // it wrote nothing.
            SettingProvider.Instance.GetSetting("EventScript").SetValue(false, "AllowScripting");
            EventLogsProvider.Instance.ReportCreated(true, new[] { "/not/allowed" }, "a.html", "a.pdf");
            SettingProvider.Instance.GetSetting("EventScript").SetValue(true, "AllowScripting");
            EventLogsProvider.Instance.ReportCreated(true, new[] { "/card" }, "/r/report.html", "/r/report.pdf");

            MediaFixture.WaitFor(() => File.Exists(script + ".out"));
            var received = JObject.Parse(File.ReadAllLines(script + ".out").Single());
            Assert.Equal("/card", (string)received["ReportCreated_sourcePaths"].Single());
            Assert.Equal("/r/report.html", (string)received["ReportCreated_htmlPath"]);
            Assert.Equal("Success", (string)received["ReportCreated_status"]);
            Assert.Equal("none", (string)received["ReportCreated_error"]);

            Assert.Equal(new[] { "ReportCreated", "AppStarted" }, EventLogsProvider.Instance.GetSupportedEvents().Select(e => e.Setting));
            // This clears the script so reports made by later tests do not run it.
            SettingProvider.Instance.GetSetting("EventScript").SetValue(string.Empty, "ReportCreated");
        }
    }
}

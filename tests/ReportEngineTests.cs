/*
 * Integration tests that drive the shared report engine end to end: they reset settings, build
 * sample media through the fixture, start drops or report jobs, and poll with WaitFor until the
 * engine reaches a given ProcessingState. They then check the data.json, still images and output
 * folders it writes. Because the engine is a singleton reached through ReportEngineProvider, every
 * test depends on the constructor cancelling leftover work first, and on the tests not running in
 * parallel.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using BusinessLogic;
using BusinessLogic.Interfaces;
using Newtonsoft.Json.Linq;
using Settings;
using Xunit;

namespace ZaldeRen.Tests
{
    public class ReportEngineTests : IClassFixture<MediaFixture>
    {
        /// <summary>
        /// Shared by every test in this class; it creates folders and clips, and its ResetSettings
        /// returns the folder that reports are written to.
        /// </summary>
        private readonly MediaFixture m_Media;
        /// <summary>
        /// Read from the singleton on each use, so every test and every WaitFor poll sees the same
        /// engine instance.
        /// </summary>
        private IReportEngine Engine => ReportEngineProvider.Instance.IReportEngine;

        public ReportEngineTests(MediaFixture media)
        {
            m_Media = media;
            // xUnit builds a new instance for each test, so this cancels any job or indexing left
            // running by the previous test on the shared engine.
            Engine.Cancel();
        }


        [Fact]
        public void CreateReportWritesDataJsonStillsAndHtml()
        {
            var reports = m_Media.ResetSettings();
            // The two stills set here are what the later check of exactly two stills per clip and
            // their files relies on.
            SettingProvider.Instance.GetSetting("Settings").SetValue(2, "NumberOfStills");
            SettingProvider.Instance.GetSetting("Project").SetValue("Night shoot", "Name");
            var card = m_Media.NewFolder("card");
            m_Media.MakeClip(card, "A001.mov");
            m_Media.MakeClip(card, "A002.mov");

            Engine.AddReportCreationJob(new[] { card }, reports, "Day 1", "First day");
            MediaFixture.WaitFor(() => Engine.State == ProcessingState.FINISHED, 120);

            // Single() requires exactly one report subfolder, so any leftover from an earlier run
            // would fail here before the content checks.
            var reportFolder = Directory.GetDirectories(Path.Combine(reports, "Reports - HTML", "Report Data")).Single();
            Assert.True(Directory.Exists(Path.Combine(reports, "Reports - PDF")));
            var data = JObject.Parse(File.ReadAllText(Path.Combine(reportFolder, "Report Data", "data.json")));
            Assert.Equal("Day 1", (string)data["reportName"]);
            Assert.Equal("Night shoot", (string)data["projectInformation"]["projectName"]);
            // Both clips sit directly in one card folder, so exactly one folder entry is expected,
            // with its media listed in file name order.
            var clips = data["folders"].Single()["media"].ToList();
            Assert.Equal(new[] { "A001", "A002" }, clips.Select(clip => (string)clip["clipName"]));
            foreach (var clip in clips)
            {
                // These codec, size, rate and duration values are the properties the fixture's
                // default clip must report once it has been read.
                Assert.Equal("MPEG4", (string)clip["codec"]);
                Assert.Equal(320, (long)clip["horizontalResolution"]);
                Assert.Equal(240, (long)clip["verticalResolution"]);
                Assert.Equal(25, (double)clip["fps"]);
                Assert.Equal(2, (double)clip["duration"]);
                Assert.Equal(2, clip["stills"].Count());
                foreach (var still in clip["stills"])
                    Assert.True(File.Exists(Path.Combine(reportFolder, Uri.UnescapeDataString(((string)still).Substring(2)))));
            }
            Assert.Single(Directory.GetFiles(reportFolder, "*.html"));
        }
    
        [Fact]
        public void ClipsOfTheSameNameKeepTheirOwnStillsAndAFileReachedTwiceCountsOnce()
        {
            var reports = m_Media.ResetSettings();
            // Turning grouping off is what lets this test expect exactly one data.json anywhere
            // under the reports folder.
            SettingProvider.Instance.GetSetting("Settings").SetValue(false, "GroupReports");
            var cards = m_Media.NewFolder("cards");
            var cardA = m_Media.MakeClip(Directory.CreateDirectory(Path.Combine(cards, "A")).FullName, "C0001.mov", 1);
            var cardB = m_Media.MakeClip(Directory.CreateDirectory(Path.Combine(cards, "B")).FullName, "C0001.mov", 1);

            // Folder B is passed both through its parent and directly, so it is reached twice; the
            // clip count of 2 and the summed size show it was counted once.
            Engine.AddReportCreationJob(new[] { cards, Path.GetDirectoryName(cardB) }, reports, "Two cards", "");
            MediaFixture.WaitFor(() => Engine.State == ProcessingState.FINISHED, 120);

            var dataJson = Directory.GetFiles(reports, "data.json", SearchOption.AllDirectories).Single();
            var data = JObject.Parse(File.ReadAllText(dataJson));
            Assert.Equal(2, (long)data["summary"]["clipCount"]);
            Assert.Equal(new FileInfo(cardA).Length + new FileInfo(cardB).Length, (long)data["summary"]["size"]);
            var clips = data["folders"].SelectMany(folder => folder["media"]).ToList();
            Assert.Equal(new[] { "C0001", "C0001" }, clips.Select(clip => (string)clip["clipName"]));
            var stills = clips.SelectMany(clip => clip["stills"]).Select(still => (string)still).ToList();
            // Two clips with three stills each must give 6 distinct references; a lower count
            // would mean the same-named clips shared or overwrote their stills.
            Assert.Equal(6, stills.Distinct().Count());
            // data.json sits one level below the report folder, so the ".." steps back up to where
            // the still references are rooted.
            Assert.All(stills, still => Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(dataJson), "..", Uri.UnescapeDataString(still.Substring(2))))));
        }

        [Fact]
        public void DropIndexesFoldersAndRefusesFilesOutsideTheWhitelist()
        {
            m_Media.ResetSettings();
            var card = m_Media.NewFolder("card");
            m_Media.MakeClip(card, "A001.mov");
            m_Media.MakeClip(Directory.CreateDirectory(Path.Combine(card, "sub")).FullName, "A002.MP4");
            File.WriteAllText(Path.Combine(card, "notes.txt"), "not media");
            var empty = m_Media.NewFolder("empty");

            Assert.True(Engine.IsDropAllowed(new[] { card }));
            // A .txt file on its own is refused, while the card folder holding it is allowed
            // because it also contains clips.
            Assert.False(Engine.IsDropAllowed(new[] { Path.Combine(card, "notes.txt") }));

            Engine.DropItem(new[] { card });
            MediaFixture.WaitFor(() => Engine.State == ProcessingState.INDEXED_MEDIAFOUND);
            var node = Engine.SourceNodes.Single();
            Assert.Equal(2, node.Report.Folders.Sum(folder => folder.Media.Count));
            // The clip in the sub folder gives a second folder entry, and notes.txt is left out of
            // the media count.
            Assert.Equal(2, node.Report.Folders.Count);

            // Each drop replaces the previous source, which is why SourceNodes.Single() holds
            // after each one.
            Engine.DropItem(new[] { empty });
            MediaFixture.WaitFor(() => Engine.State == ProcessingState.INDEXED_NOMEDIAFOUND);

            // This drop is refused, leaving no source node and returning the engine to IDLE
            // without waiting.
            Engine.DropItem(new[] { Path.Combine(card, "notes.txt") });
            Assert.Empty(Engine.SourceNodes);
            Assert.Equal(ProcessingState.IDLE, Engine.State);
        }

        /// <summary>The context of a UI thread that is waiting: what is posted to it does not run.</summary>
        private class WaitingThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback callback, object state)
            {
            }
        }

        [Fact]
        public void IndexingReachesIndexedWhileTheThreadThatStartedItWaits()
        {
            m_Media.ResetSettings();
            var card = m_Media.NewFolder("card");
            m_Media.MakeClip(card, "E001.mov", 0.2);
            var node = new BusinessLogic.Nodes.FolderNode(card);

            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new WaitingThreadContext());
            // The waiting context is installed only while indexing starts and is restored at once,
            // so reaching INDEXED shows that completion does not depend on callbacks posted to the
            // thread that began it.
            node.IndexPaths(-1);
            SynchronizationContext.SetSynchronizationContext(previous);

            MediaFixture.WaitFor(() => node.ProcessingState == NodeProcessingState.INDEXED, 30);
            Assert.Equal(1, node.Report.Summary.ClipCount);
        }

        [Fact]
        public void IndexingStopsAtTheClipLimitAndJoinsTheNumberedPartsOfATake()
        {
            m_Media.ResetSettings();
            var card = m_Media.NewFolder("card");
            for (var i = 1; i <= 6; i++)
                m_Media.MakeClip(card, $"B00{i}.mov", 0.2);
            var red = m_Media.NewFolder("red");
            File.WriteAllText(Path.Combine(red, "A001_C001_0101AB_001.R3D"), "part 1");
            // Two numbered parts of one take, each 6 bytes long, must become a single clip with
            // the part suffix removed and a size of 6 + 6 = 12.
            File.WriteAllText(Path.Combine(red, "A001_C001_0101AB_002.R3D"), "part 2");

            Engine.DropItem(new[] { card });
            MediaFixture.WaitFor(() => Engine.State == ProcessingState.INDEXED_MEDIAFOUND);
            Assert.Equal(5, Engine.SourceNodes.Single().Report.Summary.ClipCount);

            Engine.DropItem(new[] { red });
            MediaFixture.WaitFor(() => Engine.State == ProcessingState.INDEXED_MEDIAFOUND);
            var clip = Engine.SourceNodes.Single().Report.Folders.Single().Media.Single();
            Assert.Equal("A001_C001_0101AB", clip.ClipName);
            Assert.Equal(12, clip.Size);
        }

        [Fact]
        public void RawClipsGetNoStillsAndTheirMetadataIsFilteredWithoutProOption()
        {
            var reports = m_Media.ResetSettings();
            SettingProvider.Instance.GetSetting("Settings").SetValue(false, "GroupReports");
            var red = m_Media.NewFolder("red");
            File.WriteAllText(Path.Combine(red, "A001_C002_0101AB_001.R3D"), "not decodable here");
            // The checks below assume the pro option is off; otherwise the raw clip's metadata
            // would not be filtered.
            Assert.False(SettingProvider.Instance.AllowProOption);

            Engine.AddReportCreationJob(new[] { red }, reports, "Raw", "");
            MediaFixture.WaitFor(() => Engine.State == ProcessingState.FINISHED, 120);

            Assert.True(Engine.ReportContainsFilteredRawClips);
            var data = JObject.Parse(File.ReadAllText(Directory.GetFiles(reports, "data.json", SearchOption.AllDirectories).Single()));
            var clip = data["folders"].Single()["media"].Single();
            Assert.Equal("REDCODE", (string)clip["kind"]);
            // Without the pro option the stills are placeholder entries, not images, and the
            // extended metadata comes out empty.
            Assert.Equal(new[] { "fc-placeholder-pro", "fc-placeholder-pro", "fc-placeholder-pro" }, clip["stills"].Select(still => (string)still));
            Assert.Empty(clip["extendedMetadata"]);
            // No "Reports - " folder is expected at all for this report, although data.json was
            // still written.
            Assert.Empty(Directory.GetDirectories(reports, "Reports - *"));
        }

        [Fact]
        public void CancelRemovesThePartialReportAndClearNodesEmptiesTheSources()
        {
            var reports = m_Media.ResetSettings();
            // Thirty stills per clip make the job long enough to be caught in PROCESSING_MEDIA
            // once its report folder exists.
            SettingProvider.Instance.GetSetting("Settings").SetValue(30, "NumberOfStills");
            var card = m_Media.NewFolder("card");
            for (var i = 1; i <= 3; i++)
                m_Media.MakeClip(card, $"C00{i}.mov");

            Engine.AddReportCreationJob(new[] { card }, reports, "Canceled", "");
            MediaFixture.WaitFor(() => Engine.State == ProcessingState.PROCESSING_MEDIA && Directory.GetDirectories(Path.Combine(reports, "Reports - HTML", "Report Data")).Any());
            Engine.Cancel();

            // Cancel returns at once to IDLE with no jobs queued, but the partial folder is
            // removed afterwards, hence the wait that follows.
            Assert.Equal(ProcessingState.IDLE, Engine.State);
            Assert.Empty(Engine.JobList);
            MediaFixture.WaitFor(() => !Directory.GetDirectories(Path.Combine(reports, "Reports - HTML", "Report Data")).Any());

            Engine.DropItem(new[] { card });
            Assert.Single(Engine.SourceNodes);
            Engine.ClearNodes();
            Assert.Empty(Engine.SourceNodes);
        }

        [Fact]
        public void AReportLocationThatCannotBeCreatedRaisesAnAlertAndRunsNoJob()
        {
            m_Media.ResetSettings();
            var card = m_Media.NewFolder("card");
            m_Media.MakeClip(card, "D001.mov", 0.2);
            var blocker = Path.Combine(m_Media.NewFolder("blocked"), "a-file");
            File.WriteAllText(blocker, "a file where the report folder should be");
            // The report location runs through an existing file, so the folder cannot be created
            // there.
            SettingProvider.Instance.GetSetting("Settings").SetValue(Path.Combine(blocker, "reports"), "ReportLocation");

            string alertTitle = null;
            AlertEventHandler handler = (title, description, dialog, buttons) => alertTitle = title;
            BusinessLogic.Alert.AlertProvider.Instance.AlertEvent += handler;
            try
            {
                // A null output folder makes the job use the ReportLocation setting made above.
                Engine.AddReportCreationJob(new[] { card }, null, "Nowhere", "");
                MediaFixture.WaitFor(() => alertTitle != null);
            }
            finally
            {
                // The handler is removed in finally so the singleton alert provider keeps no
                // reference to it after this test, even if the wait fails.
                BusinessLogic.Alert.AlertProvider.Instance.AlertEvent -= handler;
            }

            Assert.Equal(Localization.Zalderen.ErrorReportLocationTitle, alertTitle);
            // After the alert no job is queued and no media processing has started.
            Assert.Empty(Engine.JobList);
            Assert.NotEqual(ProcessingState.PROCESSING_MEDIA, Engine.State);
        }
    }
}

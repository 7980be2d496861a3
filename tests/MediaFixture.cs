using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Settings;

namespace ZaldeRen.Tests
{
    /// <summary>
    /// A temporary folder with media made by ffmpeg, settings reset to their defaults, and the
    /// report generator placed in lib/ beside the running executable, where the program looks.
    /// </summary>
    public class MediaFixture : IDisposable
    {
        public string Root { get; } = Path.Combine(Path.GetTempPath(), "zalderen-tests-" + Guid.NewGuid().ToString("N"));

        public MediaFixture()
        {
            Directory.CreateDirectory(Root);
            var cli = SettingProvider.Instance.ReportCliPath;
            Directory.CreateDirectory(Path.GetDirectoryName(cli));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "zalderen-cli.exe"), cli, true);
        }

        /// <summary>Settings back to their defaults, with reports going to a fresh folder.</summary>
        public string ResetSettings()
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\ZaldeRen", false);
            var reports = NewFolder("reports");
            SettingProvider.Instance.GetSetting("Settings").SetValue(reports, "ReportLocation");
            return reports;
        }

        public string NewFolder(string name)
        {
            var folder = Path.Combine(Root, name + "-" + Guid.NewGuid().ToString("N").Substring(0, 6));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>A 2 second 320x240 25 fps clip with a sound track and a timecode.</summary>
        public string MakeClip(string folder, string fileName, double seconds = 2)
        {
            var path = Path.Combine(folder, fileName);
            var duration = seconds.ToString(System.Globalization.CultureInfo.InvariantCulture);
            using (var ffmpeg = Process.Start(new ProcessStartInfo("ffmpeg",
                       $"-v error -y -f lavfi -i testsrc=duration={duration}:size=320x240:rate=25 -f lavfi -i sine=duration={duration} " +
                       $"-c:v mpeg4 -c:a aac -metadata timecode=01:00:00:00 -shortest \"{path}\"") { UseShellExecute = false }))
            {
                ffmpeg.WaitForExit();
            }
            return path;
        }

        /// <summary>Waits until the condition holds, failing the test after the timeout.</summary>
        public static void WaitFor(Func<bool> condition, int seconds = 60)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(seconds))
                System.Threading.Thread.Sleep(50);
            Xunit.Assert.True(condition(), "timed out");
        }

        public void Dispose()
        {
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}

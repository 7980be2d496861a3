// Stand-in for the maker's media engine FenleNex.Win.SharedDependencies.HermesController, built on
// ffprobe and ffmpeg (found on PATH): the parser groups media files into clips, ProcessClip reads a
// clip's metadata and writes its stills. RAW camera files get no stills.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using FenleNex.Win.SharedDependencies.HermesController.DirectoryParser;
using FenleNex.Win.SharedDependencies.HermesController.Metadata;
using FenleNex.Win.SharedDependencies.Utilities.CLI;

namespace FenleNex.Win.SharedDependencies.HermesController.DirectoryParser
{
    /// <summary>One clip: its files in order, the first being the one to read.</summary>
    public class HermesParsedClip
    {
        public string Name { get; set; }
        public List<string> Files { get; set; } = new List<string>();
        public string Path => Files.FirstOrDefault();
        public long Size => Files.Sum(file => new FileInfo(file).Length);
        public DateTime CreationDate => File.GetCreationTimeUtc(Path);
    }

    public static class HermesDirectoryParser
    {
        /// <summary>RED cameras split one take into numbered files: A001_C001_0101AB_001.R3D, _002.R3D...</summary>
        private static readonly Regex SpannedPart = new Regex(@"^(?<take>.+)_(?<part>\d{3})\.R3D$", RegexOptions.IgnoreCase);

        /// <summary>Every file is a clip of its own, except the numbered parts of one take, which are one clip.</summary>
        public static List<HermesParsedClip> ParseFiles(IEnumerable<string> mediaFiles)
        {
            return mediaFiles
                .OrderBy(file => file, StringComparer.OrdinalIgnoreCase)
                .GroupBy(file =>
                {
                    var match = SpannedPart.Match(Path.GetFileName(file));
                    return Path.Combine(Path.GetDirectoryName(file), match.Success ? match.Groups["take"].Value : Path.GetFileNameWithoutExtension(file)) +
                           (match.Success ? ".R3D" : Path.GetExtension(file));
                }, StringComparer.OrdinalIgnoreCase)
                .Select(take => new HermesParsedClip { Name = Path.GetFileNameWithoutExtension(take.Key), Files = take.ToList() })
                .ToList();
        }
    }
}

namespace FenleNex.Win.SharedDependencies.HermesController.Metadata
{
    public class HermesVideoTrack
    {
        public string Codec { get; set; }
        public long Width { get; set; }
        public long Height { get; set; }
        public double SampleAspectRatio { get; set; } = 1;
        public double FrameRate { get; set; }
        public double Duration { get; set; }
        public bool IsRAW { get; set; }
    }

    /// <summary>One audio stream of the clip; the report counts them.</summary>
    public class HermesAudioTrack
    {
    }

    public class HermesClipMetadata
    {
        /// <summary>Container, e.g. MOV, MP4, MXF, or the RAW format (REDCODE, ARRIRAW, BRAW...).</summary>
        public string Format { get; set; }
        public double Duration { get; set; }
        public long BitRate { get; set; }
        public string Timecode { get; set; }
        public List<HermesVideoTrack> VideoTracks { get; set; } = new List<HermesVideoTrack>();
        public List<HermesAudioTrack> AudioTracks { get; set; } = new List<HermesAudioTrack>();
        /// <summary>The container's and video track's tags, such as timecode and camera keys.</summary>
        public Dictionary<string, object> AdditionalMetadata { get; set; } = new Dictionary<string, object>();
    }
}

namespace FenleNex.Win.SharedDependencies.HermesController
{
    public class HermesClipSettings
    {
        public bool ExtractMetadata { get; set; }
        public string DestinationFolderPath { get; set; }
        public int ThumbCount { get; set; }
        /// <summary>Seconds kept free at the start and the end of the clip.</summary>
        public int ThumbOffset { get; set; }
        /// <summary>Width of the stills in pixels.</summary>
        public int ThumbSize { get; set; }
        public bool Rec709ColorConversion { get; set; }
        public string LutFilePath { get; set; }
    }

    public class HermesProgress
    {
        public bool ClipCompleted { get; set; }
        public string ClipPath { get; set; }
    }

    public class HermesProcessedClip
    {
        public HermesClipMetadata Metadata { get; set; }
        /// <summary>file:// URIs of the stills.</summary>
        public List<string> Stills { get; set; } = new List<string>();
    }

    public class HermesController
    {
        /// <summary>Format and codec names of the RAW files, by extension.</summary>
        private static readonly Dictionary<string, (string format, string codec)> RawFormats = new Dictionary<string, (string, string)>(StringComparer.OrdinalIgnoreCase)
        {
            { ".R3D", ("REDCODE", "R3D") }, { ".ari", ("ARRIRAW", "ARRIRAW") }, { ".arx", ("ARRIRAW", "ARRIRAW") },
            { ".braw", ("BRAW", "BRAW") }, { ".cine", ("CINE", "CINE") }, { ".crm", ("CRM", "CRM") }, { ".nev", ("NEV", "NEV") }
        };

        private static readonly TimeSpan ProcessTimeout = TimeSpan.FromMinutes(2);

        public static HermesController Instance { get; } = new HermesController();

        public async Task<HermesProcessedClip> ProcessClip(HermesParsedClip clip, HermesClipSettings settings, IProgress<HermesProgress> progress, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // The destination is made on every call, also when no stills go into it.
            if (!string.IsNullOrEmpty(settings.DestinationFolderPath))
                Directory.CreateDirectory(settings.DestinationFolderPath);
            var isRaw = RawFormats.ContainsKey(Path.GetExtension(clip.Path));
            var processed = new HermesProcessedClip();

            if (settings.ExtractMetadata || (settings.ThumbCount > 0 && !isRaw))
                processed.Metadata = await ReadMetadata(clip.Path, cancellationToken);

            if (settings.ThumbCount > 0 && !isRaw)
            {
                processed.Stills = await WriteStills(clip, processed.Metadata, settings, progress, cancellationToken);
                // A clip without stills is counted by the caller.
                if (processed.Stills.Count > 0)
                    progress?.Report(new HermesProgress { ClipCompleted = true, ClipPath = clip.Path });
            }

            if (!settings.ExtractMetadata)
                processed.Metadata = null;
            return processed;
        }

        private static async Task<HermesClipMetadata> ReadMetadata(string path, CancellationToken cancellationToken)
        {
            var output = new StringBuilder();
            var read = await CliHelper.StartProcessAsync("ffprobe", $"-v error -print_format json -show_format -show_streams \"{path}\"",
                Path.GetDirectoryName(path), ProcessTimeout, line => output.AppendLine(line), null, cancellationToken);

            var metadata = new HermesClipMetadata();
            var probe = read ? JObject.Parse(output.ToString()) : new JObject();
            var format = probe["format"];
            var extension = Path.GetExtension(path).TrimStart('.');
            var formatNames = ((string)format?["format_name"] ?? string.Empty).Split(',');
            metadata.Format = (formatNames.FirstOrDefault(name => name.Equals(extension, StringComparison.OrdinalIgnoreCase)) ?? formatNames[0]).ToUpperInvariant();
            metadata.Duration = ToDouble(format?["duration"]);
            metadata.BitRate = (long)ToDouble(format?["bit_rate"]);
            AddTags(metadata, format?["tags"]);

            foreach (var stream in probe["streams"] ?? new JArray())
            {
                if ((string)stream["codec_type"] == "video")
                {
                    metadata.VideoTracks.Add(new HermesVideoTrack
                    {
                        Codec = ((string)stream["codec_name"])?.ToUpperInvariant(),
                        Width = (long?)stream["width"] ?? 0,
                        Height = (long?)stream["height"] ?? 0,
                        SampleAspectRatio = ToRatio(stream["sample_aspect_ratio"]) is var sar && sar > 0 ? sar : 1,
                        FrameRate = ToRatio(stream["avg_frame_rate"]) is var fps && fps > 0 ? fps : ToRatio(stream["r_frame_rate"]),
                        Duration = stream["duration"] != null ? ToDouble(stream["duration"]) : metadata.Duration
                    });
                    AddTags(metadata, stream["tags"]);
                }
                else if ((string)stream["codec_type"] == "audio")
                {
                    metadata.AudioTracks.Add(new HermesAudioTrack());
                }
            }

            if (RawFormats.TryGetValue(Path.GetExtension(path), out var raw))
            {
                metadata.Format = raw.format;
                if (metadata.VideoTracks.Count == 0)
                    metadata.VideoTracks.Add(new HermesVideoTrack());
                metadata.VideoTracks.ForEach(track => { track.Codec = raw.codec; track.IsRAW = true; });
            }

            return metadata;
        }

        private static void AddTags(HermesClipMetadata metadata, JToken tags)
        {
            foreach (var tag in tags?.Children<JProperty>() ?? Enumerable.Empty<JProperty>())
            {
                metadata.AdditionalMetadata[tag.Name] = (string)tag.Value;
                if (tag.Name.Equals("timecode", StringComparison.OrdinalIgnoreCase) && metadata.Timecode == null)
                    metadata.Timecode = (string)tag.Value;
            }
        }

        /// <summary>ThumbCount stills evenly spaced between ThumbOffset seconds from the start and from the end.</summary>
        private static async Task<List<string>> WriteStills(HermesParsedClip clip, HermesClipMetadata metadata, HermesClipSettings settings,
            IProgress<HermesProgress> progress, CancellationToken cancellationToken)
        {
            var duration = metadata.VideoTracks.FirstOrDefault()?.Duration is double d && d > 0 ? d : metadata.Duration;
            var offset = 2 * settings.ThumbOffset < duration ? settings.ThumbOffset : 0;
            // Each still starts an equal part of the clip, so none falls on its very end.
            var step = (duration - 2 * offset) / settings.ThumbCount;

            var filter = $"scale={settings.ThumbSize}:-2";
            if (settings.Rec709ColorConversion)
                filter += ":out_color_matrix=bt709";
            if (!string.IsNullOrEmpty(settings.LutFilePath) && File.Exists(settings.LutFilePath) && Path.GetExtension(settings.LutFilePath).Equals(".cube", StringComparison.OrdinalIgnoreCase))
                filter += $",lut3d=file='{settings.LutFilePath.Replace("\\", "/").Replace(":", "\\:").Replace("'", "\\'")}'";

            // Cards repeat clip names, so the names of the stills also carry a hash of the clip's path.
            var pathHash = StringComparer.OrdinalIgnoreCase.GetHashCode(clip.Path).ToString("X8");
            var stills = new List<string>();
            for (var i = 0; i < settings.ThumbCount; i++)
            {
                var still = Path.Combine(settings.DestinationFolderPath, $"{clip.Name}_{pathHash}_{i + 1:00}.jpg");
                var position = (offset + i * step).ToString("0.###", CultureInfo.InvariantCulture);
                if (await CliHelper.StartProcessAsync("ffmpeg", $"-v error -y -ss {position} -i \"{clip.Path}\" -frames:v 1 -vf \"{filter}\" \"{still}\"",
                        settings.DestinationFolderPath, ProcessTimeout, null, null, cancellationToken) && File.Exists(still))
                {
                    stills.Add(new Uri(Path.GetFullPath(still)).AbsoluteUri);
                }
                progress?.Report(new HermesProgress { ClipCompleted = false, ClipPath = clip.Path });
            }

            return stills;
        }

        private static double ToDouble(JToken token) =>
            double.TryParse((string)token, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : 0;

        /// <summary>"25/1" or "16:9" as a number; 0 when it is not one.</summary>
        private static double ToRatio(JToken token)
        {
            var parts = ((string)token ?? string.Empty).Split('/', ':');
            return parts.Length == 2 && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var a) &&
                   double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var b) && b != 0 ? a / b : 0;
        }
    }
}

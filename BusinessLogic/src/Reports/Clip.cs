using BusinessLogic.Interfaces;
using Newtonsoft.Json;
using FenleNex.Win.SharedDependencies.HermesController.DirectoryParser;

namespace BusinessLogic.Reports
{
    /// <summary>
    /// One clip of a report, filled from the parser when indexing and from the engine's metadata
    /// when the report is created.
    /// </summary>
    public class Clip : IClip
    {
        [JsonProperty("identifier")]
        public Guid Identifier { get; set; } = Guid.NewGuid();
        [JsonProperty("clipName")]
        public string ClipName { get; set; }
        [JsonProperty("fileName")]
        public string FileName { get; set; }
        [JsonProperty("size")]
        public long Size { get; set; }
        [JsonProperty("creationDate")]
        public DateTime CreationDate { get; set; }
        [JsonProperty("kind")]
        public string Kind { get; set; }
        [JsonProperty("codec")]
        public string Codec { get; set; }
        [JsonProperty("bitRate")]
        public long BitRate { get; set; }
        [JsonProperty("horizontalResolution")]
        public long HorizontalResolution { get; set; }
        [JsonProperty("verticalResolution")]
        public long VerticalResolution { get; set; }
        [JsonProperty("aspectRatio")]
        public string AspectRatio { get; set; }
        [JsonProperty("fps")]
        public double FPS { get; set; }
        [JsonProperty("frameCount")]
        public long FrameCount { get; set; }
        [JsonProperty("duration")]
        public double Duration { get; set; }
        [JsonProperty("audioStreamCount")]
        public long AudioStreamCount { get; set; }
        [JsonProperty("audioFileName")]
        public string AudioFileName { get; set; }
        [JsonProperty("extendedMetadata")]
        public Dictionary<string, object> ExtendedMetadata { get; set; } = new Dictionary<string, object>();
        [JsonProperty("stills")]
        public List<string> Stills { get; set; } = new List<string>();
        [JsonProperty("cameraMetadata")]
        public ICameraMetadata CameraMetadata { get; set; } = new CameraMetadata();
        [JsonIgnore]
        public string PathToProcess { get; set; }
        [JsonIgnore]
        public HermesParsedClip HermesParsedClip { get; }

        public Clip(HermesParsedClip parsedClip)
        {
            HermesParsedClip = parsedClip;
            ClipName = parsedClip.Name;
            FileName = Path.GetFileName(parsedClip.Path);
            PathToProcess = parsedClip.Path;
            Size = parsedClip.Size;
            CreationDate = parsedClip.CreationDate;
        }
    }
}

/*
 * Serializable totals shown in a report's summary. Each ShouldSerialize method that returns true
 * makes Json.NET write its value in every case, even a default value that serializer settings
 * might otherwise skip.
 */
using BusinessLogic.Interfaces;
using Newtonsoft.Json;

namespace BusinessLogic.Reports
{
    [Serializable]
    public class ReportSummary : IReportSummary
    {
        [JsonProperty("clipCount")]
        public long ClipCount { get; set; }
        public bool ShouldSerializeClipCount() { return true; }
        
        [JsonProperty("clipTypes")]
        public HashSet<string> ClipTypes { get; set; }
        
        [JsonProperty("frames")]
        public long Frames { get; set; }
        
        public bool ShouldSerializeFrames() { return true; }
        
        [JsonProperty("duration")]
        public double Duration { get; set; }
        public bool ShouldSerializeDuration() { return true; }
        
        [JsonProperty("size")]
        public long Size { get; set; }
        public bool ShouldSerializeSize() { return true; }
        
        [JsonProperty("conversion")]
        public string ColorConversion { get; set; }
        public bool  ShouldSerializeColorConversion() { return true; }

        /// <summary>
        /// ClipTypes starts empty, so callers can Add without a null check, and the set keeps each
        /// kind only once.
        /// </summary>
        public ReportSummary()
        {
            ClipTypes = new HashSet<string>();
        }
    }
}

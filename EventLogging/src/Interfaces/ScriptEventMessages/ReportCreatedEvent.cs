/*
 * Payload for the report-created script event, with each property serialized under a JSON key
 * prefixed "ReportCreated_".
 */
using Newtonsoft.Json;

namespace EventLogging.Interfaces.ScriptEventMessages
{
    internal class ReportCreatedEvent: EventBase
    {
        [JsonProperty(PropertyName = "ReportCreated_sourcePaths")]
        public string[] SourcePaths { get; set; }
        [JsonProperty(PropertyName = "ReportCreated_htmlPath")]
        public string HtmlPath { get; set; }
        [JsonProperty(PropertyName = "ReportCreated_pdfPath")]
        public string PdfPath { get; set; }
        /// <summary>
        /// Holds "Success" or "Failed", as set by ReportCreated in EventLogsProvider.
        /// </summary>
        [JsonProperty(PropertyName = "ReportCreated_status")]
        public string Status { get; set; }
        /// <summary>
        /// Set to "none" when no error text was given.
        /// </summary>
        [JsonProperty(PropertyName = "ReportCreated_error")]
        public string Error { get; set; }
    }
}

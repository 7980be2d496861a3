using BusinessLogic.Interfaces;
using Newtonsoft.Json;

namespace BusinessLogic.Reports
{
    /// <summary>
    /// The report of one source node; indexing fills its folders and summary, the report job its
    /// names and project details. Written to data.json as it is.
    /// </summary>
    public class Report : IReport
    {
        [JsonProperty("reportName")]
        public string ReportName { get; set; }
        [JsonProperty("reportDescription")]
        public string ReportDescription { get; set; }
        [JsonProperty("projectInformation")]
        public IProjectInformation ProjectInformation { get; set; } = new ProjectInformation();
        [JsonProperty("summary")]
        public IReportSummary Summary { get; } = new ReportSummary();
        [JsonProperty("folders")]
        public List<IFolder> Folders { get; set; } = new List<IFolder>();
    }
}

using BusinessLogic.Interfaces;
using Newtonsoft.Json;

namespace BusinessLogic.Reports
{
    public class ProjectInformation : IProjectInformation
    {
        [JsonProperty("projectName")]
        public string ProjectName { get; set; }
        [JsonProperty("projectLogo")]
        public string ProjectLogo { get; set; }
        [JsonProperty("director")]
        public string Director { get; set; }
        [JsonProperty("dop")]
        public string DOP { get; set; }
        [JsonProperty("dit")]
        public string DIT { get; set; }
        [JsonProperty("notes")]
        public string Notes { get; set; }
    }
}

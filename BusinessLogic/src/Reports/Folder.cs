using BusinessLogic.Interfaces;
using Newtonsoft.Json;

namespace BusinessLogic.Reports
{
    /// <summary>
    /// A folder that holds media, with its clips.
    /// </summary>
    public class Folder : IFolder
    {
        [JsonProperty("path")]
        public string Path { get; set; }
        [JsonProperty("media")]
        public List<IClip> Media { get; set; } = new List<IClip>();

        public Folder(string path)
        {
            Path = path;
        }
    }
}

using Newtonsoft.Json;
using FenleNex.Win.SharedDependencies.HermesController;
using FenleNex.Win.SharedDependencies.Utilities.FileSystem;

namespace BusinessLogic.Progress
{
	/// <summary>
	/// Model to describe the progress of the Hermes engine.
	/// </summary>
	public class EngineProgress
	{
		/// <summary>
		/// Each property maps to a camelCase JSON key.
		/// </summary>
		[JsonProperty("lineIndex")]
		public int LineIndex { get; set; }
		[JsonProperty("stillIndex")]
		public int StillIndex { get; set; }
		[JsonProperty("still")]
		public string Still { get; set; }
		[JsonProperty("report")]
		public string Report { get; set; }
	}
}

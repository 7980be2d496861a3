using BusinessLogic.Engine.MediaEngine;
using BusinessLogic.Reports;
using System.Collections.Generic;
using System.IO;

namespace BusinessLogic.Interfaces
{
	/// <summary>
	/// One implementation for each family of camera files, covering folder scanning and metadata
	/// mapping.
	/// </summary>
	public interface ICodec
    {
        /// <summary>
        /// Processes all files in the passed directory and adds all valid Media-files to mediaFiles and all supported 
        /// underlying metadata to the report.
        /// </summary>
        /// <param name="directory">The directory to investigate</param>
        /// <param name="mediaFiles">Bucket for all media Files</param>
        /// <param name="report"></param>
        void ProcessMediaInFolder(string directory, ref List<string> mediaFiles, ref IReport report);

        /// <summary>
        /// Casts the given mediafile to a valid Clip with Metadata
        /// </summary>
        /// <param name="metaData">MetaData retreived from Medai File</param>
        /// <param name="clip">Clip to map it to</param>
        /// <returns></returns>
        Clip MapMetaData(MediaEngineMetaData metaData, Clip clip);

        /// <summary>
        /// This is to get the path to process.
        /// To support the scenario to create a playlist on drop a file/path.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
		string GetPathToProcess(string path);

        /// <summary>
        /// Read-only, so callers cannot change which files a codec accepts.
        /// </summary>
        IReadOnlyList<IWhiteList> WhiteListFilters { get; }
    }
}

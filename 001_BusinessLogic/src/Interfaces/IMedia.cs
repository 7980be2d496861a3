/*
 * Describes the shape of a report as a tree. A report holds project information, a summary and a
 * list of folders, and each folder holds its clips. Each clip carries file details, technical
 * video and audio values, a free-form metadata dictionary and its camera metadata. MediaType
 * classifies media protocols.
 */
using BusinessLogic.Engine.MediaEngine;
using BusinessLogic.Reports;
using System;
using System.Collections.Generic;

namespace BusinessLogic.Interfaces
{
    public interface IReport
    {
        string ReportName {get;set;}

        string ReportDescription { get; set; }

        IProjectInformation ProjectInformation { get; set; }

        IReportSummary Summary { get; }
        
        List<IFolder> Folders { get; set; }
    }

    public interface IProjectInformation
    {
        string ProjectName { get; set; }

        string ProjectLogo { get; set; }

        string Director { get; set; }

        string DOP { get; set; }
        
        string DIT { get; set; }

        string Notes { get; set; }
    }

    public interface IReportSummary
    {
        long ClipCount { get; set; }

		/// <summary>
		/// Has a getter only, so types are added to the existing set rather than the set being
		/// replaced, and a type added twice is stored once.
		/// </summary>
		HashSet<string> ClipTypes { get; }


		long Frames { get; set; }

        double Duration { get; set; }

        long Size { get; set; }
    }

    public interface IFolder
    {
        string Path { get; set; }

        List<IClip> Media { get; set; }
    }

    public interface IClip
    {
        Guid Identifier { get;set; }

        string ClipName { get; set; }
		
		string FileName { get; set; }
		
		long Size { get; set; }
		
		DateTime CreationDate { get; set; }
		
		ICodec IndexedCodec { get; set; }

        string Kind { get; set; }
		
		string Codec { get; set; }
		
		long BitRate { get; set; }
		
		long HorizontalResolution { get; set; }
		
		long VerticalResolution { get; set; }
		
		string AspectRatio { get; set; }
		
		double FPS { get; set; }
		
		long FrameCount { get; set; }
		
		double Duration { get; set; }

		long AudioStreamCount { get; set; }

		string AudioFileName { get; set; }

        /// <summary>
        /// Open key-value store; the mapping classes assign the whole additional-metadata
        /// dictionary here after reading their known keys from it.
        /// </summary>
        Dictionary<string, object> ExtendedMetadata { get; set; }

		List<string> Stills { get; set; }

        ICameraMetaData CameraMetaData { get; set; }
    }

    /// <summary>
    /// Used as the MediaType of an IMediaProtocol.
    /// </summary>
    public enum MediaType
    {
        SingleClip,
        MultiClip,
        Frame
    }
}

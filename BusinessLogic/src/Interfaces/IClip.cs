/*
 * Describes a media clip and the camera data attached to it as plain read/write property bags.
 * ICameraMetadata uses nullable numbers, so a reading that is absent can stay null instead of
 * becoming zero. IClip's own technical fields are non-nullable and carry default values when
 * unset. A clip links to its camera metadata, an open dictionary of extended metadata and a list
 * of still paths. It also exposes a HermesParsedClip that callers can only read.
 */
using FenleNex.Win.SharedDependencies.HermesController.DirectoryParser;
using System;
using System.Collections.Generic;

namespace BusinessLogic.Interfaces
{

    public interface ICameraMetadata
    {
        string Model { get; set; }
        string CameraSerialNumber { get; set; }
        string FirmwareVersion { get; set; }
        string FirmwareRevision { get; set; }
        string LensModel { get; set; }
        string LensSerialNumber { get; set; }
        string Timecode { get; set; }
        double? SensorFPS { get; set; }
        double? ShutterFractions { get; set; }
        double? ShutterAngle { get; set; }
        long? WhiteBalance { get; set; }
        long? ISO { get; set; }
        double? Tint { get; set; }
        long? Scene { get; set; }
        long? Take { get; set; }
    }

    public interface IClip
    {
        Guid Identifier { get; set; }
        string ClipName { get; set; }
        string FileName { get; set; }
        long Size { get; set; }
        DateTime CreationDate { get; set; }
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
        /// Keys and value types are unconstrained here, so readers must check each value's type
        /// before casting it.
        /// </summary>
        Dictionary<string, object> ExtendedMetadata { get; set; }
        List<string> Stills { get; set; }
        ICameraMetadata CameraMetadata { get; set; }
        string PathToProcess { get; set; }
        /// <summary>
        /// This is the only member without a setter, so an implementation has to populate it
        /// itself.
        /// </summary>
        HermesParsedClip HermesParsedClip { get; }
    }
}

/*
 * Camera settings stored per clip: text fields for camera, firmware, lens and timecode, and
 * numeric fields for shutter, white balance, ISO, tint, scene and take.
 */
namespace BusinessLogic.Interfaces
{
    public interface ICameraMetaData
    {
        string CameraName {get;set;}
        string CameraSerialNumber { get; set; }
        string FirmwareVersion { get; set; }
        string FirmwareRevision { get; set; }
        string LensInformation { get; set; }
        string LensSerialNumber { get; set; }
        string TimeCodeStart { get; set; }
        double SensorFPS { get; set; }
        double ShutterSpeed { get; set; }
        double ShutterAngle { get; set; }
        long WhiteBalance { get; set; }
        long ISO { get; set; }
        double Tint { get; set; }
        long Scene { get; set; }
        long Take { get; set; }
    }
}

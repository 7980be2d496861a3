using BusinessLogic.Engine.MediaEngine;
using BusinessLogic.Reports;

namespace BusinessLogic.Codecs.MetaDataMapping
{
    /// <summary>
    /// MetaData mapping for R3D codec files.
    /// </summary>
    public class Red_RedCode_MetaDataMapping : MetaDataMappingBase
    {
        /// <summary>
        /// A null metaData leaves the clip untouched and returns it as passed.
        /// </summary>
        public override Clip MapMetaData(MediaEngineMetaData metaData, Clip clip)
        {
            if (metaData != null)
            {
                // The dictionary is passed by ref to every lookup below, so any change a lookup
                // makes to it is what ends up in ExtendedMetadata.
                var additionalMetaData = metaData.additionalMetaData;
                clip.CameraMetaData.CameraName                  = MapParameter<string>(GetValueFromAdditionalMetaData(ref additionalMetaData, "camera_model"));
                clip.CameraMetaData.CameraSerialNumber          = MapParameter<string>(GetValueFromAdditionalMetaData(ref additionalMetaData, "camera_pin"));
                clip.CameraMetaData.FirmwareVersion             = MapParameter<string>(GetValueFromAdditionalMetaData(ref additionalMetaData, "camera_firmware_version"));
                clip.CameraMetaData.FirmwareRevision            = MapParameter<string>(GetValueFromAdditionalMetaData(ref additionalMetaData, "camera_firmware_revision"));
                clip.CameraMetaData.LensInformation             = MapParameter<string>(GetValueFromAdditionalMetaData(ref additionalMetaData, "lens_name"));
                clip.CameraMetaData.TimeCodeStart               = MapParameter<string>(GetValueFromAdditionalMetaData(ref additionalMetaData, "start_absolute_timecode"));
                clip.CameraMetaData.ShutterSpeed                = MapParameter<double>(GetValueFromAdditionalMetaData(ref additionalMetaData, "shutter_fractions"));
                // double.MinValue is passed as the fallback here rather than the default, so a
                // missing angle can be told apart from a real zero-degree reading.
                clip.CameraMetaData.ShutterAngle                = MapParameter<double>(GetValueFromAdditionalMetaData(ref additionalMetaData, "shutter_degrees"), double.MinValue);
                clip.CameraMetaData.WhiteBalance                = MapParameter<long>(GetValueFromAdditionalMetaData(ref additionalMetaData, "white_balance_kelvin"));
                clip.CameraMetaData.ISO                         = MapParameter<long>(GetValueFromAdditionalMetaData(ref additionalMetaData, "iso"));
                // Tint can legitimately be zero or negative, so the same double.MinValue fallback
                // marks it as absent.
                clip.CameraMetaData.Tint                        = MapParameter<double>(GetValueFromAdditionalMetaData(ref additionalMetaData, "white_balance_tint"), double.MinValue);
                // Assigned last so it holds the dictionary after every lookup above has run.
                clip.ExtendedMetadata                           = additionalMetaData;
            }
            return clip;
        }
    }
}

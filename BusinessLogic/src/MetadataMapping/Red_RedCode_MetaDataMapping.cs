/*
 * Maps metadata from R3D files, read under plain lower-case keys, onto a clip's camera fields. It
 * then stores the full dictionary as extended metadata, in the same way as the .mov mapping but
 * with its own key names.
 */
using FenleNex.Win.SharedDependencies.HermesController.Metadata;
using BusinessLogic.Interfaces;

namespace BusinessLogic.MetadataMapping
{
    /// <summary>
    /// MetaData mapping for R3D codec files.
    /// </summary>
    public class Red_RedCode_MetaDataMapping : MetaDataMappingBase
    {
        /// <summary>
        /// Writes into the clip passed in and returns it; null metadata leaves it unchanged.
        /// </summary>
        public override IClip MapMetaData(HermesClipMetadata metaData, IClip clip)
        {
            if (metaData != null)
            {
                // Local copy is passed by ref to every lookup, and its final reference is what
                // ends up in ExtendedMetadata.
                var additionalMetaData = metaData.AdditionalMetadata;
                clip.CameraMetadata.Model                  = MapParameter<string>(GetValueFromAdditionalMetaData(ref additionalMetaData, "camera_model"));
                clip.CameraMetadata.CameraSerialNumber          = MapParameter<string>(GetValueFromAdditionalMetaData(ref additionalMetaData, "camera_pin"));
                clip.CameraMetadata.FirmwareVersion             = MapParameter<string>(GetValueFromAdditionalMetaData(ref additionalMetaData, "camera_firmware_version"));
                // This mapping also fills FirmwareRevision and ShutterAngle, which the .mov
                // mapping does not set.
                clip.CameraMetadata.FirmwareRevision            = MapParameter<string>(GetValueFromAdditionalMetaData(ref additionalMetaData, "camera_firmware_revision"));
                clip.CameraMetadata.LensModel             = MapParameter<string>(GetValueFromAdditionalMetaData(ref additionalMetaData, "lens_name"));
                clip.CameraMetadata.Timecode               = MapParameter<string>(GetValueFromAdditionalMetaData(ref additionalMetaData, "start_absolute_timecode"));
                clip.CameraMetadata.ShutterFractions                = MapParameter<double>(GetValueFromAdditionalMetaData(ref additionalMetaData, "shutter_fractions"));
                // Like white_balance_tint below, this lookup passes double.MinValue as
                // MapParameter's second argument.
                clip.CameraMetadata.ShutterAngle                = MapParameter<double>(GetValueFromAdditionalMetaData(ref additionalMetaData, "shutter_degrees"), double.MinValue);
                clip.CameraMetadata.WhiteBalance                = MapParameter<long>(GetValueFromAdditionalMetaData(ref additionalMetaData, "white_balance_kelvin"));
                clip.CameraMetadata.ISO                         = MapParameter<long>(GetValueFromAdditionalMetaData(ref additionalMetaData, "iso"));
                clip.CameraMetadata.Tint                        = MapParameter<double>(GetValueFromAdditionalMetaData(ref additionalMetaData, "white_balance_tint"), double.MinValue);
                // Assigned last, after every typed field has been read from the dictionary.
                clip.ExtendedMetadata                           = additionalMetaData;
            }
            return clip;
        }
    }
}

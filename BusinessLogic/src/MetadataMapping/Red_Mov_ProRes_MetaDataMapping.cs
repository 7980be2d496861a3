/*
 * Maps camera metadata found under com.red.camera keys (used for .mov and ProRes files) onto a
 * clip. MatchesOnAdditionalMetadata decides whether the mapping applies by checking for any of the
 * same nine keys that MapMetaData reads. MapMetaData copies each key into a typed camera field
 * through MapParameter and then stores the whole dictionary as the clip's extended metadata.
 */
using FenleNex.Win.SharedDependencies.HermesController.Metadata;
using BusinessLogic.Interfaces;
using System.Linq;

namespace BusinessLogic.MetadataMapping
{
    /// <summary>
    /// MetaData mapping for .Mov files.
    /// </summary>
    public class Red_Mov_ProRes_MetaDataMapping : MetaDataMappingBase
    {
        /// <summary>
        /// Fills the existing clip's camera metadata and returns that same clip; with null metadata
        /// the clip comes back untouched.
        /// </summary>
        public override IClip MapMetaData(HermesClipMetadata metaData, IClip clip)
        {
            if (metaData != null)
            {
                // The dictionary is held in a local so that it can be passed by ref to each
                // lookup. Whatever reference it holds after the last lookup is the one stored on
                // the clip.
                var additionalMetaData = metaData.AdditionalMetadata;
                // Each field is set from its own key, converted to the field's type by
                // MapParameter.
                clip.CameraMetadata.Model              = MapParameter<string>(GetValueFromAdditionalMetaData(ref additionalMetaData, "com.red.camera.CameraModelName"));
                clip.CameraMetadata.CameraSerialNumber      = MapParameter<string>(GetValueFromAdditionalMetaData(ref additionalMetaData, "com.red.camera.CameraSerialNumber"));
                clip.CameraMetadata.FirmwareVersion         = MapParameter<string>(GetValueFromAdditionalMetaData(ref additionalMetaData, "com.red.camera.FirmwareReleaseName"));
                clip.CameraMetadata.LensModel         = MapParameter<string>(GetValueFromAdditionalMetaData(ref additionalMetaData, "com.red.camera.LensName"));
                clip.CameraMetadata.Timecode           = MapParameter<string>(GetValueFromAdditionalMetaData(ref additionalMetaData, "com.red.camera.AbsoluteTimecode"));
                clip.CameraMetadata.ShutterFractions            = MapParameter<double>(GetValueFromAdditionalMetaData(ref additionalMetaData, "com.red.camera.ShutterSpeed"));
                clip.CameraMetadata.WhiteBalance            = MapParameter<long>(GetValueFromAdditionalMetaData(ref additionalMetaData, "com.red.camera.Kelvin"));
                clip.CameraMetadata.ISO                     = MapParameter<long>(GetValueFromAdditionalMetaData(ref additionalMetaData, "com.red.camera.ISO"));
                // Only Tint gets a second argument, double.MinValue, in this mapping.
                clip.CameraMetadata.Tint                    = MapParameter<double>(GetValueFromAdditionalMetaData(ref additionalMetaData, "com.red.camera.Tint"), double.MinValue);

                // Stores the full dictionary, so keys with no typed field stay available on the
                // clip.
                clip.ExtendedMetadata                       = additionalMetaData;
            }
            // Returning the clip lets callers chain the call.
            return clip;
        }

        /// <summary>
        /// True only when the dictionary is non-null, has entries and contains at least one of the
        /// nine keys. With a dictionary holding only com.red.camera.ISO the result is true. With an
        /// empty dictionary, Count &gt; 0 is false and the key check never runs. With null metadata
        /// or a null dictionary, the lifted comparison null &gt; 0 gives false. Any stops at the
        /// first key found.
        /// </summary>
        public override bool MatchesOnAdditionalMetadata(HermesClipMetadata metaData)
        {
            // check if data has red key
            return metaData?.AdditionalMetadata?.Count > 0 && new[]
                {
                    "com.red.camera.CameraModelName",
                    "com.red.camera.CameraSerialNumber",
                    "com.red.camera.FirmwareReleaseName",
                    "com.red.camera.ShutterSpeed",
                    "com.red.camera.Kelvin",
                    "com.red.camera.ISO",
                    "com.red.camera.Tint",
                    "com.red.camera.LensName",
                    "com.red.camera.AbsoluteTimecode"
                }.Any(metaDataField => metaData.AdditionalMetadata.ContainsKey(metaDataField));
        }
    }
}

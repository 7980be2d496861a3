/*
 * Fills five camera fields of a clip from Blackmagic RAW metadata keys, removing each key as it is
 * read, and keeps the rest as ExtendedMetadata. A null metaData leaves the clip unchanged. A
 * missing string key gives null.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessLogic.Interfaces;
using FenleNex.Win.SharedDependencies.HermesController.Metadata;

namespace BusinessLogic.MetadataMapping
{
    public class BlackMagicRaw_MetaDataMapping: MetaDataMappingBase
    {
        public override IClip MapMetaData(HermesClipMetadata metaData, IClip clip)
        {
            // Dictionary of metadata extracted from the file
            if (metaData != null)
            {
                Dictionary<string, object> remainingMetadata = metaData.AdditionalMetadata;

                clip.CameraMetadata.Model = MapParameter<string>(GetValueFromAdditionalMetaData(ref remainingMetadata, "camera_type"));
                clip.CameraMetadata.CameraSerialNumber = MapParameter<string>(GetValueFromAdditionalMetaData(ref remainingMetadata, "camera_id"));
                clip.CameraMetadata.FirmwareVersion = MapParameter<string>(GetValueFromAdditionalMetaData(ref remainingMetadata, "firmware_version"));
                // Converted to long, so a scene or take that is not a plain number becomes 0.
                clip.CameraMetadata.Scene = MapParameter<long>(GetValueFromAdditionalMetaData(ref remainingMetadata, "scene"));
                clip.CameraMetadata.Take = MapParameter<long>(GetValueFromAdditionalMetaData(ref remainingMetadata, "take"));
                // Contains every key except the five read above.
                clip.ExtendedMetadata = remainingMetadata;
            }

            return clip;
        }
    }
}

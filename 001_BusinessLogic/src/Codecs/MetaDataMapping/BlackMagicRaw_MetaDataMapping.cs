using System.Collections.Generic;
using System.Linq;
using BusinessLogic.Reports;
using BusinessLogic.Engine.MediaEngine;

namespace BusinessLogic.Codecs.MetaDataMapping
{
    public class BlackMagicRaw_MetaDataMapping: MetaDataMappingBase
    {
        public override Clip MapMetaData(MediaEngineMetaData metaData, Clip clip)
        {
            // Dictionary of metadata extracted from the file
            if (metaData != null)
            {
                // This is the metadata's own dictionary and not a copy, so each read removes the
                // field from metaData as well.
                Dictionary<string, object> remainingMetadata = metaData.additionalMetaData;

                clip.CameraMetaData.CameraName = MapParameter<string>(GetValueFromAdditionalMetaData(ref remainingMetadata, "camera_type"));
                clip.CameraMetaData.CameraSerialNumber = MapParameter<string>(GetValueFromAdditionalMetaData(ref remainingMetadata, "camera_id"));
                clip.CameraMetaData.FirmwareVersion = MapParameter<string>(GetValueFromAdditionalMetaData(ref remainingMetadata, "firmware_version"));
                // Scene and take map to long, so a non-numeric value becomes 0.
                clip.CameraMetaData.Scene = MapParameter<long>(GetValueFromAdditionalMetaData(ref remainingMetadata, "scene"));
                clip.CameraMetaData.Take = MapParameter<long>(GetValueFromAdditionalMetaData(ref remainingMetadata, "take"));
                // Only fields not read above are kept as extended metadata.
                clip.ExtendedMetadata = remainingMetadata;
            }

            return clip;
        }
    }
}

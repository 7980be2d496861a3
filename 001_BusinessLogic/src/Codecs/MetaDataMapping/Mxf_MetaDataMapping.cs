using System;
using System.Collections.Generic;
using System.Linq;
using BusinessLogic.Reports;
using BusinessLogic.Engine.MediaEngine;

namespace BusinessLogic.Codecs.MetaDataMapping
{
    public class Mxf_MetaDataMapping: MetaDataMappingBase
    {
        public override Clip MapMetaData(MediaEngineMetaData metaData, Clip clip)
        {
            // Dictionary of metadata extracted from the file
            if (metaData != null)
            {
                Dictionary<string, object> remainingMetadata = metaData.additionalMetaData;

                // Company and product are joined with a space and trimmed, so a missing part
                // leaves no stray space.
                clip.CameraMetaData.CameraName = MapParameter<string>($"{GetValueFromAdditionalMetaData(ref remainingMetadata, "company_name")} {GetValueFromAdditionalMetaData(ref remainingMetadata, "product_name")}".Trim());
                clip.CameraMetaData.CameraSerialNumber = MapParameter<string>(GetValueFromAdditionalMetaData(ref remainingMetadata, "product_uid"));
                clip.CameraMetaData.FirmwareVersion = MapParameter<string>(GetValueFromAdditionalMetaData(ref remainingMetadata, "product_version"));
                clip.CameraMetaData.TimeCodeStart = MapParameter<string>(GetValueFromAdditionalMetaData(ref remainingMetadata, "timecode"));
                clip.ExtendedMetadata = remainingMetadata;
            }

            return clip;
        }
    }
}

/*
 * Copies MXF camera fields from the clip's additional metadata into its camera metadata, then
 * keeps the unread fields as extended metadata. It does not call the base mapping, so only these
 * camera fields and ExtendedMetadata are set here. A null metaData leaves the clip unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessLogic.Interfaces;
using FenleNex.Win.SharedDependencies.HermesController.Metadata;

namespace BusinessLogic.MetadataMapping
{
    public class Mxf_MetaDataMapping: MetaDataMappingBase
    {
        public override IClip MapMetaData(HermesClipMetadata metaData, IClip clip)
        {
            // Dictionary of metadata extracted from the file
            if (metaData != null)
            {
                Dictionary<string, object> remainingMetadata = metaData.AdditionalMetadata;

                // Company and product are joined with a space and trimmed, so a missing part
                // leaves no stray space.
                clip.CameraMetadata.Model = MapParameter<string>($"{GetValueFromAdditionalMetaData(ref remainingMetadata, "company_name")} {GetValueFromAdditionalMetaData(ref remainingMetadata, "product_name")}".Trim());
                // A missing field gives null, and Convert.ChangeType returns null for string
                // without throwing, so this serial, the version and the timecode can be null
                // rather than "".
                clip.CameraMetadata.CameraSerialNumber = MapParameter<string>(GetValueFromAdditionalMetaData(ref remainingMetadata, "product_uid"));
                clip.CameraMetadata.FirmwareVersion = MapParameter<string>(GetValueFromAdditionalMetaData(ref remainingMetadata, "product_version"));
                clip.CameraMetadata.Timecode = MapParameter<string>(GetValueFromAdditionalMetaData(ref remainingMetadata, "timecode"));
                // Each read above removed its key, so only the fields other than these five
                // remain.
                clip.ExtendedMetadata = remainingMetadata;
            }

            return clip;
        }
    }
}

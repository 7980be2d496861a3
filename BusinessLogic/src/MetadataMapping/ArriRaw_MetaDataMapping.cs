/*
 * Fills a clip's camera fields from ARRI RAW metadata keys and keeps the unmapped keys as
 * ExtendedMetadata. Each key is taken out of remainingMetadata as it is read, so only the unmapped
 * ones are left at the end. A null metaData returns the clip unchanged. Conversion failures fall
 * back to MapParameter's defaults.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessLogic.Interfaces;
using FenleNex.Win.SharedDependencies.HermesController.Metadata;

namespace BusinessLogic.MetadataMapping
{
    public class ArriRaw_MetaDataMapping: MetaDataMappingBase
    {
        public override IClip MapMetaData(HermesClipMetadata metaData, IClip clip)
        {
            // Dictionary of metadata extracted from the file
            if (metaData != null)
            {
                Dictionary<string, object> remainingMetadata = metaData.AdditionalMetadata;

                // A missing string key leaves null in the field, because converting null to string
                // does not throw.
                clip.CameraMetadata.Model = MapParameter<string>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.CameraModel"));
                clip.CameraMetadata.CameraSerialNumber = MapParameter<string>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.CameraSerialNumber"));
                clip.CameraMetadata.FirmwareVersion = MapParameter<string>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.SupVersion"));
                clip.CameraMetadata.LensModel = MapParameter<string>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.LensType"));
                clip.CameraMetadata.LensSerialNumber = MapParameter<string>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.LensSerialNumber"));
                // Timecode comes from the metadata's own property rather than from the dictionary,
                // so it is not removed from it.
                clip.CameraMetadata.Timecode = MapParameter<string>(metaData.Timecode);
                clip.CameraMetadata.SensorFPS = MapParameter<double>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.SensorFPS"));
                // A missing or unconvertible angle becomes double.MinValue rather than 0.
                clip.CameraMetadata.ShutterAngle = MapParameter<double>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.ShutterAngle"), double.MinValue);
                clip.CameraMetadata.WhiteBalance = MapParameter<long>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.WhiteBalanceKelvin"));
                clip.CameraMetadata.ISO = MapParameter<long>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.TempSensor"));
                clip.CameraMetadata.Tint = MapParameter<double>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.WhiteBalanceTintCc"), double.MinValue);
                // Scene and Take are converted to long, so a non-numeric name such as "12A"
                // becomes 0.
                clip.CameraMetadata.Scene = MapParameter<long>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.SceneName"));
                clip.CameraMetadata.Take = MapParameter<long>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.TakeName"));
                // Holds only the keys not consumed by the lookups above.
                clip.ExtendedMetadata = remainingMetadata;
            }

            return clip;
        }
    }
}

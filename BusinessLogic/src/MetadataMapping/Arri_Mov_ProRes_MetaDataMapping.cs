/*
 * Maps ARRI metadata from ProRes MOV clips in the same way as the RAW mapper, but cleans several
 * values. The model prefix is cut from the firmware text, and a trailing serial number is cut from
 * the lens text. SensorFps and ShutterAngle are rescaled from integer units.
 * MatchesOnAdditionalMetadata reports whether any known ARRI key is present, so a caller can pick
 * this mapper. The field order matters: Model is set before FirmwareVersion and LensSerialNumber
 * before LensModel, because the lambdas read those fields.
 */
using System;
using System.Collections.Generic;
using BusinessLogic.Interfaces;
using System.Linq;
using FenleNex.Win.SharedDependencies.HermesController.Metadata;

namespace BusinessLogic.MetadataMapping
{
    public class Arri_Mov_ProRes_MetaDataMapping : MetaDataMappingBase
    {
        public override IClip MapMetaData(HermesClipMetadata metaData, IClip clip)
        {
            // Dictionary of metadata extracted from the file
            if (metaData != null)
            {
                Dictionary<string, object> remainingMetadata = metaData.AdditionalMetadata;

                clip.CameraMetadata.Model = MapParameter<string>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.CameraModel"));
                clip.CameraMetadata.CameraSerialNumber = MapParameter<string>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.CameraSerialNumber"));
                // The lambda runs inside MapParameter's try, so a missing SupVersion throws on
                // ToString and the field becomes an empty string.
                clip.CameraMetadata.FirmwareVersion = MapParameter<string>(null, null, () =>
                {
                    string version = GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.SupVersion").ToString();
                    // E.g. model "ALEXA", version "ALEXA_ SUP 7.0": the prefix is cut and the
                    // underscore and space are trimmed, giving "SUP 7.0".
                    if (!string.IsNullOrEmpty(clip.CameraMetadata.Model) && version.StartsWith(clip.CameraMetadata.Model))
                    {
                        version = version.Substring(clip.CameraMetadata.Model.Length).TrimStart('_').TrimStart(' ');
                    }
                    return version;
                });
                // This must be set before LensModel, whose lambda reads it.
                clip.CameraMetadata.LensSerialNumber = MapParameter<string>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.LensSerialNumber"));
                clip.CameraMetadata.LensModel = MapParameter<string>(null, null, () =>
                {
                    string lensInformation = GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.LensType").ToString();
                    // E.g. "Prime 35 12345" with serial "12345" becomes "Prime 35".
                    if (!string.IsNullOrEmpty(clip.CameraMetadata.LensSerialNumber) && lensInformation.EndsWith(clip.CameraMetadata.LensSerialNumber))
                    {
                        // The text is cut where its ending serial starts.
                        lensInformation = lensInformation.Remove(lensInformation.Length - clip.CameraMetadata.LensSerialNumber.Length).Trim();
                    }
                    return lensInformation;
                });
                clip.CameraMetadata.Timecode = MapParameter<string>(GetValueFromAdditionalMetaData(ref remainingMetadata, ""));
                // SensorFps is in thousandths of a frame, so 25000 gives 25 and 23976 gives 23.976.
                clip.CameraMetadata.SensorFPS = MapParameter<double>(Convert.ToInt64(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.SensorFps")) / 1000d);
                // The angle is in tenths of a degree, so 1725 gives 172.5. A missing field makes
                // ToString throw inside func, and MapParameter then returns double.MinValue.
                clip.CameraMetadata.ShutterAngle = MapParameter<double>(null, double.MinValue, () => Convert.ToInt64(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.ShutterAngle").ToString()) / 10d);
                // Like the RAW mapper, the remaining fields take MapParameter's defaults when a
                // key is missing.
                clip.CameraMetadata.WhiteBalance = MapParameter<long>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.WhiteBalanceKelvin"));
                clip.CameraMetadata.ISO = MapParameter<long>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.TempSensor"));
                clip.CameraMetadata.Tint = MapParameter<double>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.WhiteBalanceTintCc"), double.MinValue);
                clip.CameraMetadata.Scene = MapParameter<long>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.SceneName"));
                clip.CameraMetadata.Take = MapParameter<long>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.TakeName"));
                // Holds only the keys not consumed by the lookups above.
                clip.ExtendedMetadata = remainingMetadata;
            }

            return clip;
        }

        /// <summary>
        /// Returns false for null metadata, a null dictionary or an empty one, because a null
        /// comparison with 0 is false. Otherwise it returns true if any listed key is present.
        /// </summary>
        public override bool MatchesOnAdditionalMetadata(HermesClipMetadata metaData)
        {
            if (metaData?.AdditionalMetadata?.Count > 0 && 
                (new string[]
                    {
                        "com.arri.camera.CameraModel",
                        "com.arri.camera.CameraModel",
                        "com.arri.camera.CameraSerialNumber",
                        "com.arri.camera.SupVersion",
                        "com.arri.camera.SensorFps",
                        "com.arri.camera.ShutterAngle",
                        "com.arri.camera.WhiteBalanceKelvin",
                        "com.arri.camera.TempSensor",
                        "com.arri.camera.WhiteBalanceTintCc",
                        "com.arri.camera.LensType",
                        "com.arri.camera.SceneName",
                        "com.arri.camera.TakeName",
                    }).Any(metaDataField => metaData.AdditionalMetadata.ContainsKey(metaDataField)))
            {
                return true;
            }
            return false;
        }
    }
}

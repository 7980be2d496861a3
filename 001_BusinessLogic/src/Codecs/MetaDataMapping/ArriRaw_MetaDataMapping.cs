using System.Collections.Generic;
using System.Linq;
using BusinessLogic.Reports;
using BusinessLogic.Engine.MediaEngine;

namespace BusinessLogic.Codecs.MetaDataMapping
{
    public class ArriRaw_MetaDataMapping: MetaDataMappingBase
    {
        public override Clip MapMetaData(MediaEngineMetaData metaData, Clip clip)
        {
            // Dictionary of metadata extracted from the file
            if (metaData != null)
            {
                Dictionary<string, object> remainingMetadata = metaData.additionalMetaData;

                clip.CameraMetaData.CameraName = MapParameter<string>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.CameraModel"));
                clip.CameraMetaData.CameraSerialNumber = MapParameter<string>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.CameraSerialNumber"));
                clip.CameraMetaData.FirmwareVersion = MapParameter<string>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.SupVersion"));
                clip.CameraMetaData.LensInformation = MapParameter<string>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.LensType"));
                clip.CameraMetaData.LensSerialNumber = MapParameter<string>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.LensSerialNumber"));
                // The timecode comes from the metadata itself and not from the dictionary, so it
                // is not removed from it.
                clip.CameraMetaData.TimeCodeStart = MapParameter<string>(metaData.Timecode?.value);
                clip.CameraMetaData.SensorFPS = MapParameter<double>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.SensorFPS"));
                // With double.MinValue as the default, a missing or unreadable shutter angle can
                // be told apart from a real 0.
                clip.CameraMetaData.ShutterAngle = MapParameter<double>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.ShutterAngle"), double.MinValue);
                clip.CameraMetaData.WhiteBalance = MapParameter<long>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.WhiteBalanceKelvin"));
                // ISO is read from the TempSensor field.
                clip.CameraMetaData.ISO = MapParameter<long>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.TempSensor"));
                clip.CameraMetaData.Tint = MapParameter<double>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.WhiteBalanceTintCc"), double.MinValue);
                // SceneName and TakeName map to long, so a name that is not a number becomes 0.
                clip.CameraMetaData.Scene = MapParameter<long>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.SceneName"));
                clip.CameraMetaData.Take = MapParameter<long>(GetValueFromAdditionalMetaData(ref remainingMetadata, "com.arri.camera.TakeName"));
                clip.ExtendedMetadata = remainingMetadata;
            }

            return clip;
        }
    }
}

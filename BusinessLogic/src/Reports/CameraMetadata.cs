/*
 * Holds per-clip camera, lens and shot metadata and controls its JSON shape. Each property is
 * written under a fixed camelCase key, and Json.NET calls the matching ShouldSerialize method to
 * leave out values that are missing or unset. Strings are left out when null or empty, and most
 * numbers when null or not positive. ShutterAngle and Tint start at Double.MinValue, which their
 * checks treat as unset, so zero still counts as a real value for them.
 */
using System;
using BusinessLogic.Interfaces;
using Newtonsoft.Json;

namespace BusinessLogic.Reports
{
    public class CameraMetadata : ICameraMetadata
    {
        [JsonProperty("cameraName")]
        public string Model { get; set; }
        /// <summary>
        /// Json.NET looks for a method named ShouldSerialize plus the property name; returning
        /// false omits the key, so an empty model string is dropped as well as null.
        /// </summary>
        public bool ShouldSerializeModel()
        {
            if (!string.IsNullOrEmpty(Model))
                return true;

            return false;
        }

        [JsonProperty("cameraSerial")]
        public string CameraSerialNumber { get; set; }
        public bool ShouldSerializeCameraSerialNumber()
        {
            if (!string.IsNullOrEmpty(CameraSerialNumber))
                return true;

            return false;
        }

        [JsonProperty("cameraFirmwareVersion")]
        public string FirmwareVersion { get; set; }
        public bool ShouldSerializeFirmwareVersion()
        {
            if (!string.IsNullOrEmpty(FirmwareVersion))
                return true;

            return false;
        }

        [JsonProperty("cameraFirmwareRevision")]
        public string FirmwareRevision { get; set; }
        public bool ShouldSerializeFirmwareRevision()
        {
            if (!string.IsNullOrEmpty(FirmwareRevision))
                return true;

            return false;
        }

        [JsonProperty("lensInfo")]
        public string LensModel { get; set; }
        public bool ShouldSerializeLensModel()
        {
            if (!string.IsNullOrEmpty(LensModel))
                return true;

            return false;
        }

        [JsonProperty("lensSerial")]
        public string LensSerialNumber { get; set; }
        public bool ShouldSerializeLensSerialNumber()
        {
            if (!string.IsNullOrEmpty(LensSerialNumber))
                return true;

            return false;
        }

        [JsonProperty("timecodeStart")]
        public string Timecode { get; set; }
        public bool ShouldSerializeTimecode()
        {
            if (!string.IsNullOrEmpty(Timecode))
                return true;

            return false;
        }

        [JsonProperty("sensorFPS")]
        public Double? SensorFPS { get; set; }
        public bool ShouldSerializeSensorFPS()
        {
            // Zero and negative frame rates are omitted along with null.
            if (SensorFPS != null && SensorFPS > 0)
                return true;

            return false;
        }

        [JsonProperty("shutterSpeed")]
        public Double? ShutterFractions { get; set; }
        public bool ShouldSerializeShutterFractions()
        {
            if (ShutterFractions != null && ShutterFractions > 0)
                return true;

            return false;
        }

        [JsonProperty("shutterAngle")]
        public Double? ShutterAngle { get; set; }
        public bool ShouldSerializeShutterAngle()
        {
            // Unlike the other numbers, an angle of 0 is written; only null, negative values and
            // the Double.MinValue default are left out.
            if (ShutterAngle != null && ShutterAngle >= 0)
                return true;

            return false;
        }

        [JsonProperty("whiteBalance")]
        public Int64? WhiteBalance { get; set; }
        public bool ShouldSerializeWhiteBalance()
        {
            if (WhiteBalance != null && WhiteBalance > 0)
                return true;

            return false;
        }

        [JsonProperty("iso")]
        public Int64? ISO { get; set; }
        public bool ShouldSerializeISO()
        {
            if (ISO != null && ISO > 0)
                return true;

            return false;
        }

        [JsonProperty("tint")]
        public Double? Tint { get; set; }
        public bool ShouldSerializeTint()
        {
            // Zero and negative tints are written; only null and the Double.MinValue default are
            // left out.
            if (Tint != null && Tint > Double.MinValue)
                return true;

            return false;
        }

        [JsonProperty("scene")]
        public Int64? Scene { get; set; }
        public bool ShouldSerializeScene()
        {
            if (Scene != null && Scene > 0)
                return true;

            return false;
        }

        [JsonProperty("take")]
        public Int64? Take { get; set; }
        public bool ShouldSerializeTake()
        {
            if (Take != null && Take > 0)
                return true;

            return false;
        }

        /// <summary>
        /// These defaults make a new object omit both keys. Because Json.NET uses this constructor
        /// when reading, a JSON object without these keys also keeps the defaults.
        /// </summary>
        public CameraMetadata()
        {
            ShutterAngle = Double.MinValue;
            Tint = Double.MinValue;
        }
    }
}

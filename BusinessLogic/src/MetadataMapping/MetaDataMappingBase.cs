/*
 * Maps the format-level fields of the engine's clip metadata into a clip and supplies the helpers
 * the vendor mappers use. MapParameter converts a value, or the result of a supplied function, to
 * the wanted type and falls back to a default when that fails. GetValueFromAdditionalMetaData
 * takes a key out of the dictionary, so the caller can keep the remainder as extended metadata.
 * The video fields are read only from the first video track.
 */
using System;
using System.Collections.Generic;
using FenleNex.Win.SharedDependencies.HermesController.Metadata;
using BusinessLogic.Interfaces;

namespace BusinessLogic.MetadataMapping
{
    public class MetaDataMappingBase
    {
        public virtual IClip MapMetaData(HermesClipMetadata metaData, IClip clip)
        {
            if (metaData != null)
            {
                clip.Kind = MapParameter<string>(metaData.Format);
                clip.Duration = MapParameter<long>(metaData.Duration);
                // The bit rate is divided by 8, e.g. 80000 becomes 10000.
                clip.BitRate = MapParameter<long>(metaData.BitRate / 8);
                if (metaData.VideoTracks != null && metaData.VideoTracks.Count > 0)
                {
                    clip.Codec = MapParameter<string>(metaData.VideoTracks[0].Codec);
                    clip.HorizontalResolution = MapParameter<long>(metaData.VideoTracks[0].Width);
                    clip.VerticalResolution = MapParameter<long>(metaData.VideoTracks[0].Height);
                    // Two decimals with the dot replaced by a comma, e.g. 1.0 gives "1,00:1".
                    clip.AspectRatio = MapParameter<string>(metaData.VideoTracks[0].SampleAspectRatio.ToString("0.00").Replace('.', ',') + ":1");
                    clip.FPS = MapParameter<double>(metaData.VideoTracks[0].FrameRate);
                    // The track's duration times its frame rate, e.g. 10 × 25 = 250.
                    clip.FrameCount = MapParameter<long>(metaData.VideoTracks[0].Duration*
                                                   metaData.VideoTracks[0].FrameRate);
                }
                if(metaData.AudioTracks != null)
                {
                    // When AudioTracks is null, AudioStreamCount keeps its previous value.
                    clip.AudioStreamCount = MapParameter<long>(metaData.AudioTracks.Count);
                }
            }
            return clip;
        }

        public virtual bool MatchesOnAdditionalMetadata(HermesClipMetadata metaData)
        {
            return false; // The specific implementations should implement matching logic.
        }

        /// <summary>
        /// A func, when given, is used instead of obj. On any exception it returns defaultValue, or
        /// otherwise "" for string, 0 for double and long, and default(T) for other types. A null
        /// obj for string does not throw and yields null, while null for double or long throws and
        /// yields 0. defaultValue is unboxed directly, so it must be a boxed T, such as
        /// double.MinValue for double.
        /// </summary>
        protected T MapParameter<T>(object obj, object defaultValue = null, Func<T> func = null)
        {
            try
            {
                if (func != null)
                {
                    return (T)Convert.ChangeType(func(), 
                        typeof(T));
                }
                return (T)Convert.ChangeType(obj, 
                    typeof(T));
            }
            catch
            {
                if (defaultValue != null)
                {
                    return (T)defaultValue;
                }
                if (typeof(T) == typeof(string))
                {
                    return (T) Convert.ChangeType(string.Empty,
                        typeof(T));
                }
                if (typeof(T) == typeof(double))
                {
                    return (T) Convert.ChangeType(0,
                        typeof(T));
                }
                if (typeof(T) == typeof(long))
                {
                    return (T)Convert.ChangeType(0,
                        typeof(T));
                }
                return default(T);
            }
        }

        /// <summary>
        /// Returns null when the key is absent. A key that is found is also removed, so a second
        /// lookup of it returns null.
        /// </summary>
        protected object GetValueFromAdditionalMetaData(ref Dictionary<string, object> metaData, string metaDataField)
        {
            object result = null;
            if (metaData.TryGetValue(metaDataField, out result)) 
            {
                // Remove value from dictionary tro be used in extended metadata
                metaData.Remove(metaDataField);
            }
            return result;
        }
    }
}

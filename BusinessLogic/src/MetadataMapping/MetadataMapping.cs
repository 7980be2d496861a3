/*
 * Applies the base format mapping to a clip, then chooses a vendor mapper from the clip's Kind and
 * Codec, with both compared ignoring case. For MOV with ProRes, the Red mapper is tried first and
 * the ARRI mapper only if Red's key check fails. If neither matches, the camera fields stay as
 * they are. At the end, ExtendedMetadata is replaced by the engine's whole AdditionalMetadata,
 * whatever a vendor mapper left there. MapMetadata wraps all this and can empty the camera and
 * extended data afterwards.
 */
using System;
using System.Collections.Generic;
using FenleNex.Win.SharedDependencies.HermesController.Metadata;
using BusinessLogic.Interfaces;
using BusinessLogic.Reports;

namespace BusinessLogic.MetadataMapping
{
    public class MetadataMapping : MetaDataMappingBase
    {
        /// <summary>
        /// Maps the engine's metadata into the clip itself and returns it. With filterRaw the
        /// camera and extended metadata of a RAW clip the licence does not cover are left empty.
        /// </summary>
        public IClip MapMetadata(HermesClipMetadata metaData, IClip clip, bool filterRaw)
        {
            clip = MapMetaData(metaData, clip);
            if (filterRaw)
            {
                // This runs after the full mapping, so it discards everything the vendor mappers
                // wrote.
                clip.CameraMetadata = new CameraMetadata();
                clip.ExtendedMetadata = new Dictionary<string, object>();
            }
            return clip;
        }

        public override IClip MapMetaData(HermesClipMetadata metaData, IClip clip)
        {
            clip = base.MapMetaData(metaData, clip);
            // When the format or codec is null, no vendor mapper runs.
            if (clip.Kind != null && clip.Codec != null)
            {
                if (clip.Kind.Equals("REDCODE", StringComparison.InvariantCultureIgnoreCase) &&
                    clip.Codec.Equals("R3D", StringComparison.InvariantCultureIgnoreCase))
                {
                    clip = new Red_RedCode_MetaDataMapping().MapMetaData(metaData, clip);
                }

                else if (clip.Kind.Equals("ARRIRAW", StringComparison.InvariantCultureIgnoreCase) &&
                         clip.Codec.Equals("ARRIRAW", StringComparison.InvariantCultureIgnoreCase))
                {
                    clip = new ArriRaw_MetaDataMapping().MapMetaData(metaData, clip);
                }
                else if (clip.Kind.Equals("BRAW", StringComparison.InvariantCultureIgnoreCase) &&
                         clip.Codec.Equals("BRAW", StringComparison.InvariantCultureIgnoreCase))
                {
                    clip = new BlackMagicRaw_MetaDataMapping().MapMetaData(metaData, clip);
                }
                else if (clip.Kind.Equals("MOV", StringComparison.InvariantCultureIgnoreCase) &&
                         clip.Codec.Equals("PRORES", StringComparison.InvariantCultureIgnoreCase))
                {
                    // If both Red and ARRI keys are present, the Red mapper wins.
                    MetaDataMappingBase metaDataMapping = new Red_Mov_ProRes_MetaDataMapping();
                    if (metaDataMapping.MatchesOnAdditionalMetadata(metaData))
                    {
                        clip = metaDataMapping.MapMetaData(metaData, clip);
                    }
                    else
                    {
                        metaDataMapping = new Arri_Mov_ProRes_MetaDataMapping();
                        if (metaDataMapping.MatchesOnAdditionalMetadata(metaData))
                        {
                            clip = metaDataMapping.MapMetaData(metaData, clip);
                        }
                    }
                }
                else if (clip.Kind.Equals("MXF", StringComparison.InvariantCultureIgnoreCase))
                {
                    clip = new Mxf_MetaDataMapping().MapMetaData(metaData, clip);
                }
            }

            if (metaData != null)
            {
                // This overwrites the remainder a vendor mapper stored and restores the full
                // dictionary from the metadata.
                clip.ExtendedMetadata = metaData.AdditionalMetadata;
            }
            return clip;
        }
    }
}

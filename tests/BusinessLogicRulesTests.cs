using System.Collections.Generic;
using BusinessLogic.BlackWhiteList;
using BusinessLogic.Interfaces;
using BusinessLogic.Logic;
using BusinessLogic.Reports;
using FenleNex.Win.SharedDependencies.HermesController.DirectoryParser;
using FenleNex.Win.SharedDependencies.HermesController.Metadata;
using Xunit;

namespace ZaldeRen.Tests
{
    public class BusinessLogicRulesTests
    {
        /// <summary>
        /// Clip needs an existing file. GetTempFileName creates an empty one.
        /// </summary>
        private static Clip NewClip() => new Clip(new HermesParsedClip { Name = "clip", Files = { System.IO.Path.GetTempFileName() } });

        /// <summary>
        /// Worked numbers: 10 s at 25 fps gives FrameCount 250, and a BitRate of 80,000,000 is
        /// stored as 10,000,000, one eighth of it.
        /// </summary>
        private static HermesClipMetadata Metadata(string format, string codec, Dictionary<string, object> tags) => new HermesClipMetadata
        {
            Format = format,
            Duration = 10,
            BitRate = 80000000,
            VideoTracks = { new HermesVideoTrack { Codec = codec, Width = 3840, Height = 2160, FrameRate = 25, Duration = 10 } },
            AdditionalMetadata = tags
        };

        [Fact]
        public void WhiteListMatchesExtensionsWithoutCaseAndWildCardsAtTheirEnd()
        {
            var filters = IndexingLogic.GetWhiteListFilters();
            Assert.True(IndexingLogic.PassesWhiteListFilter("/card/A001.MOV", true, filters));
            Assert.True(IndexingLogic.PassesWhiteListFilter("/card/A001.r3d", true, filters));
            Assert.False(IndexingLogic.PassesWhiteListFilter("/card/A001.MOV", false, new IWhiteList[] { new Extension(".mov") }));
            Assert.False(IndexingLogic.PassesWhiteListFilter("/card/notes.txt", true, filters));
            // No two built-in whitelist entries are equal under WhiteListComparer.
            Assert.Equal(filters.Count, new HashSet<IWhiteList>(filters, new WhiteListComparer()).Count);

            // WildCardStart matches the start of the file name and WildCardEnd its end. "B002.mov"
            // matches neither.
            var wildCards = new IWhiteList[] { new WildCardStart("A001*"), new WildCardEnd("*_proxy.mov") };
            Assert.True(IndexingLogic.PassesWhiteListFilter("/card/A001_C002.mxf", true, wildCards));
            Assert.True(IndexingLogic.PassesWhiteListFilter("/card/B002_proxy.mov", true, wildCards));
            Assert.False(IndexingLogic.PassesWhiteListFilter("/card/B002.mov", true, wildCards));
        }

        [Fact]
        public void VendorKeysMapToCameraMetadataAndTheRestStaysExtended()
        {
            var mapping = new BusinessLogic.MetadataMapping.MetadataMapping();

            var arri = mapping.MapMetadata(Metadata("MOV", "PRORES", new Dictionary<string, object>
            {
                { "com.arri.camera.CameraModel", "ALEXA Mini" },
                { "com.arri.camera.SupVersion", "ALEXA Mini_7.1.2" },
                { "com.arri.camera.LensType", "Signature Prime 35 SP35-1234" },
                { "com.arri.camera.LensSerialNumber", "SP35-1234" },
                { "com.arri.camera.SensorFps", "23976" },
                { "com.arri.camera.ShutterAngle", "1725" },
                { "encoder", "ProRes" }
            }), NewClip(), false);
            Assert.Equal("ALEXA Mini", arri.CameraMetadata.Model);
            Assert.Equal("7.1.2", arri.CameraMetadata.FirmwareVersion);
            Assert.Equal("Signature Prime 35", arri.CameraMetadata.LensModel);
            Assert.Equal(23.976, arri.CameraMetadata.SensorFPS);
            Assert.Equal(172.5, arri.CameraMetadata.ShutterAngle);
            // Only keys with no camera mapping stay in ExtendedMetadata.
            Assert.Equal(new[] { "encoder" }, arri.ExtendedMetadata.Keys);
            Assert.Equal("MOV", arri.Kind);
            Assert.Equal(10000000, arri.BitRate);
            Assert.Equal(250, arri.FrameCount);
            Assert.Equal("1,00:1", arri.AspectRatio);

            var mxf = mapping.MapMetadata(Metadata("MXF", "H264", new Dictionary<string, object>
            {
                { "company_name", "Sony" }, { "product_name", "FX6" }, { "timecode", "10:00:00:00" }
            }), NewClip(), false);
            // company_name and product_name are joined with a space.
            Assert.Equal("Sony FX6", mxf.CameraMetadata.Model);
            Assert.Equal("10:00:00:00", mxf.CameraMetadata.Timecode);

            var plain = mapping.MapMetadata(Metadata("MOV", "PRORES", new Dictionary<string, object> { { "encoder", "x" } }), NewClip(), false);
            Assert.Null(plain.CameraMetadata.Model);

            // With the last argument true, camera and extended metadata are dropped, but the codec
            // is still set.
            var filtered = mapping.MapMetadata(Metadata("REDCODE", "R3D", new Dictionary<string, object> { { "camera_model", "V-RAPTOR" } }), NewClip(), true);
            Assert.Null(filtered.CameraMetadata.Model);
            Assert.Empty(filtered.ExtendedMetadata);
            Assert.Equal("R3D", filtered.Codec);
        }
    }
}

/*
 * Holds one release's publish date, download location, version, release type and display version,
 * with Version read from and written to JSON as a string.
 */
using System;
using Newtonsoft.Json;
using Settings.Interfaces;
using Utilities.Json;

namespace Sparkle
{
    public class VersionInformation
    {
        public DateTime PublishDate { get; set; }

        public string DownloadUrl { get; set; }

        [JsonConverter(typeof(VersionToStringConverter))] public Version Version { get; set; }

        public ReleaseTypeEnum ReleaseType { get; set; }

        public string PublicVersion { get; set; }
    }
}

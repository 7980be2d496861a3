/*
 * Describes a media protocol by name, file extension, patterns, media type, supported metadata
 * keys and whitelist filter, plus a base contract for list entries that carry a single value.
 */
using BusinessLogic.Codecs.MetaDataMapping;

namespace BusinessLogic.Interfaces
{
    public interface IMediaProtocol
    {
        string Name { get; }
        string Extension { get; }
        string IncrementRegEx { get; }
        string RelativeBlackListPath { get; }
        MediaType MediaType { get; }

        string[] SupportedMetadataKeys { get; }

        IWhiteList WhiteListFilter { get; }
    }

    /// <summary>
    /// List entries carry only their string Value.
    /// </summary>
    public interface IBlackWhiteList
    {
        string Value { get; }
    }
}

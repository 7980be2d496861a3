/*
 * Describes a media format protocol and, for a media entry, the name of the protocol it matched. A
 * protocol carries its name, extension, metadata keys, media type and a white-list filter.
 */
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

    public interface IMediaEntry
    {
        string MatchedMediaProtocol { get; }
    }
}

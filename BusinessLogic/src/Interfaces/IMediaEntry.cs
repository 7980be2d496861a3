/*
 * A media entry exposes the name of the media protocol it matched.
 */
namespace BusinessLogic.Interfaces
{
    public interface IMediaEntry
    {
        string MatchedMediaProtocol { get; }
    }
}

using BusinessLogic.Codecs;
using Localization;
namespace BusinessLogic.Interfaces
{
    /// <summary>
    /// This is base object of all the timebases supported. Each Timebase is formatted in their own standard.
    /// Interface ensures consistency when making any call.
    /// </summary>
    public interface ITimeBase
    {
        string ToString();
    }
}

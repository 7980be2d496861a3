/*
 * Contract for the media engine that is started and stopped explicitly, reports its start-up
 * progress through InitializationState with change notifications, and extracts metadata and still
 * images from files asynchronously.
 */
using BusinessLogic.Engine.MediaEngine;
using System.ComponentModel;
using System.Threading.Tasks;

namespace BusinessLogic.Interfaces
{
	public interface IMediaEngine : INotifyPropertyChanged
    {
        InitializationState InitializationState { get; }
        
        bool DebugLoggingEnabled { get; set; }

        void InitializeMediaEngine();

        void QuitMediaEngine();

        Task<bool> IsMediaEngineRunning();

        Task<MediaEngineMetaData> ExtractMetaData(string fileName);

        Task<MediaEngineStills> ExtractStills(string fileName, string clipName, int size, string format, string destination, ITimeBase timeBase);
    }

    /// <summary>
    /// ERROR is separate from IDLE, so a failed start-up can be told apart from one that never
    /// began.
    /// </summary>
    public enum InitializationState
    {
        IDLE,
        INITIALIZING,
        INITIALIZED,
        ERROR
    }
}

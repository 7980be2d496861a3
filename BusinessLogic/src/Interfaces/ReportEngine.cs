/*
 * Contract for the report engine that gathers source nodes from dropped items, runs
 * report-creation jobs, and tracks overall progress and state. Users are told about problems
 * through UserAlertEvent, and the state and progress changes come through INotifyPropertyChanged.
 */
using System.ComponentModel;
using Utilities.ExtendedClasses;

namespace BusinessLogic.Interfaces
{
    public interface IReportEngine : INotifyPropertyChanged
    {
        event UserAlertEventHandler UserAlertEvent;

		/// <summary>
		/// Both collections are AsyncObservableCollection, the type the engine uses for lists that
		/// observers watch as they change.
		/// </summary>
		AsyncObservableCollection<INode> SourceNodes { get; }

        AsyncObservableCollection<IReportCreationJob> JobList { get; }

        int Progress {get;}

        ProcessingState State { get; set; }

		bool IsDropAllowed(string[] draggedItems);
		
		void DropItem(string[] droppedItems);
		
		void CreateReport();

        void AddReportCreationJob(string source, string destination, string name, string description);

        void ClearNodes();

        void OpenLastCreatedReport();

        void OpenLastCreatedPdf();

        void Cancel();
    }

    /// <summary>
    /// Indexing ends in one of two states, depending on whether any media was found.
    /// </summary>
    public enum ProcessingState
    {
        IDLE,
        INDEXING,
        INDEXED_MEDIAFOUND,
        INDEXED_NOMEDIAFOUND,
        PROCESSING_MEDIA,
        PDF_CREATION,
        FINISHED
    }

    /// <summary>
    /// Carries a title and description for a user-facing alert, together with the sender.
    /// </summary>
    public delegate void UserAlertEventHandler(object sender, string alertTitle, string alertDescription);
}

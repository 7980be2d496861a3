/*
 * Contract for a report-creation job that reports its status and progress through change
 * notifications and an execution event, and can be run, cancelled, exported and shown.
 */
using System.ComponentModel;

namespace BusinessLogic.Interfaces
{
    public interface IReportCreationJob : INotifyPropertyChanged
    {
        event JobExecutionEventHandler ExecutionEvent;

        JobStatus Status { get; }

        int Progress { get; }

        int ClipProgress { get; }

        int ClipCount { get; }

        string ShortcutPath { get; }

        string ReportPathWithParameters { get; }

        string PdfPath { get; }

        string ErrorMessage { get; }

        void Execute();

        void Cancel();

        void Export();

        void Show();
    }

    /// <summary>
    /// Job progress is tracked in stages: media processing comes before PDF creation, and a job
    /// ends as CANCELED, FINISHED or FAILED.
    /// </summary>
    public enum JobStatus
    {
        NEW,
        PROCESSING_MEDIA,
        PDF_CREATION,
        CANCELED,
        FINISHED,
        FAILED
    }

    /// <summary>
    /// Kinds of execution event sent through ExecutionEvent.
    /// </summary>
    public enum JobExecutionEventType
    {
        STARTED,
        PAUSED,
        CANCELED,
        FINISHED,
        DELETED
    }

    /// <summary>
    /// The sender is the object that raised the event.
    /// </summary>
    public delegate void JobExecutionEventHandler(object sender, JobExecutionEventArgs eventArgs);
}

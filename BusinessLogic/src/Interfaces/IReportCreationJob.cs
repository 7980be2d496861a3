/*
 * Defines a report creation job that callers start with Execute and stop with Cancel. Its Status,
 * progress counters and property change notifications let callers follow it. Lifecycle steps are
 * also announced through ExecutionEvent, whose arguments carry one JobExecutionEventType.
 */
using System;
using System.ComponentModel;

namespace BusinessLogic.Interfaces
{
    public delegate void JobExecutionEventHandler(object sender, JobExecutionEventArgs eventArgs);

    public enum JobExecutionEventType { STARTED, PAUSED, CANCELED, FINISHED, DELETED }

    public class JobExecutionEventArgs : EventArgs
    {
        /// <summary>
        /// A public field rather than a property: the constructor sets it, but it stays writable
        /// afterwards.
        /// </summary>
        public JobExecutionEventType EventType;

        public JobExecutionEventArgs(JobExecutionEventType eventType)
        {
            EventType = eventType;
        }
    }

    public interface IReportCreationJob : INotifyPropertyChanged
    {
        event JobExecutionEventHandler ExecutionEvent;
        JobStatus Status { get; }
        int Progress { get; }
        int ClipProgress { get; }
        string CurrentClip { get; }
        int ClipCount { get; }
        string[] SourcePaths { get; }
        string ShortcutPath { get; }
        string ReportPath { get; }
        string ReportPathWithParameters { get; }
        string PdfPath { get; }
        string HtmlPath { get; }
        string ErrorMessage { get; }
        bool ReportContainsFilteredRawClips { get; }
        void Execute();
        void Cancel();
        void Export();
        void Show();
    }
}

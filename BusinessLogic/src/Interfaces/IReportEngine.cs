/*
 * Declares the engine that callers drive: dropped paths become source nodes, and CreateReport and
 * AddReportCreationJob start report creation. Progress, state and alerts come back through async
 * observable collections, property change notifications and UserAlertEvent. The file also defines
 * the state enums used by nodes, jobs and the engine, and IFormat, which maps Hermes clip metadata
 * onto a Clip.
 */
using BusinessLogic.BlackWhiteList;
using BusinessLogic.Reports;
using Newtonsoft.Json;
using FenleNex.Win.SharedDependencies.HermesController.DirectoryParser;
using FenleNex.Win.SharedDependencies.HermesController.Metadata;
using FenleNex.Win.SharedDependencies.Utilities.ExtendedClasses;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace BusinessLogic.Interfaces
{
    public delegate void UserAlertEventHandler(object sender, string alertTitle, string alertDescription);
    /// <summary>
    /// Engine-wide states, listed from IDLE through the indexing outcomes and media processing to
    /// FINISHED.
    /// </summary>
    public enum ProcessingState { IDLE, INDEXING, INDEXED_MEDIAFOUND, INDEXED_NOMEDIAFOUND, PROCESSING_MEDIA, PDF_CREATION, FINISHED }
    /// <summary>
    /// Unlike ProcessingState, job status has the end values CANCELED and FAILED.
    /// </summary>
    public enum JobStatus { NEW, PROCESSING_MEDIA, PDF_CREATION, CANCELED, FINISHED, FAILED }
    public enum MediaType { SingleClip, MultiClip, Frame }
    public enum NodeProcessingState { IDLE, INDEXING, INDEXED }

    public interface IReportEngine : INotifyPropertyChanged
    {
        event UserAlertEventHandler UserAlertEvent;
        AsyncObservableCollection<INode> SourceNodes { get; }
        AsyncObservableCollection<IReportCreationJob> JobList { get; }
        int Progress { get; }
        string CurrentClip { get; }
        ProcessingState State { get; set; }
        bool ReportContainsFilteredRawClips { get; }
        /// <summary>
        /// Lets a caller test dragged paths before DropItem receives them.
        /// </summary>
        bool IsDropAllowed(string[] draggedItems);
        void DropItem(string[] droppedItems);
        void CreateReport();

        void AddReportCreationJob(string[] sources, string destination, string name, string description);
        void ClearNodes();
        void OpenLastCreatedReport();
        void OpenLastCreatedPdf();
        void Cancel();
    }

    public interface IFormat
    {
        IReadOnlyList<IWhiteList> WhiteListFilters { get; }
        /// <summary>
        /// Takes the target clip and returns a Clip, so an implementation may fill the passed clip
        /// in place or return another object.
        /// </summary>
        Clip MapMetadata(HermesClipMetadata metaData, Clip clip);
    }
}

/*
 * Turns file and folder paths into indexed media nodes and queues report jobs over them, exposing
 * State, Progress and CurrentClip for binding. ReportEngineProvider keeps one ReportEngine behind
 * the IReportEngine interface. DropItem classifies dropped paths into a node, starts indexing it,
 * and lets Node_PropertyChanged move State through the indexing states. CreateReport or
 * AddReportCreationJob then read preferences from settings, make sure the report folder exists,
 * wait for indexing and add a ReportCreationJob to JobList. Jobs run one after another:
 * ProcessJobQueue starts the first NEW job, and each job's FINISHED event either starts the next
 * one or clears JobList and sets State to FINISHED.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using BusinessLogic.Alert;
using BusinessLogic.Interfaces;
using BusinessLogic.Logic;
using BusinessLogic.Nodes;
using BusinessLogic.Preferences;
using BusinessLogic.Reports;
using EventLogging;
using Localization;
using log4net;
using Settings;
using Settings.Interfaces;
using FenleNex.Win.SharedDependencies.LicenseController.License.Types;
using FenleNex.Win.SharedDependencies.Utilities.Collection;
using FenleNex.Win.SharedDependencies.Utilities.ExtendedClasses;
using FenleNex.Win.SharedDependencies.Utilities.FileSystem;

namespace BusinessLogic
{
    /// <summary>
    /// Hands out one shared engine: Instance creates it on first read and returns the same object
    /// on every later read.
    /// </summary>
    public class ReportEngineProvider
    {
        private static ReportEngineProvider m_ReportEngineProvider;
        public static ReportEngineProvider Instance
        {
            get
            {
                if (m_ReportEngineProvider == null)
                {
                    m_ReportEngineProvider = new ReportEngineProvider();
                }
                return m_ReportEngineProvider;
            }
        }

        /// <summary>
        /// Set once in the constructor; callers reach the engine through this interface.
        /// </summary>
        public IReportEngine IReportEngine { get; private set; }

        public ReportEngineProvider()
        {
            IReportEngine = new ReportEngine();
        }
    }

    /// <summary>
    /// SourceNodes holds the node built from the last drop, and JobList holds the current batch of
    /// queued, running and finished report jobs. JobList is locked around every clear and add.
    /// </summary>
    public class ReportEngine : IReportEngine, INotifyPropertyChanged
    {
        private static readonly ILog m_Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public event UserAlertEventHandler UserAlertEvent;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Stay null until a job finishes; they are then filled from that job so that
        /// OpenLastCreatedReport and OpenLastCreatedPdf can open its output.
        /// </summary>
        private string m_LastCreatedReportPath;
        private string m_LastCreatedPdfPath;

        private ProcessingState m_State;
        private int m_Progress;
        private string m_CurrentClip;
        private bool m_ReportContainsFilteredRawClips;

        public AsyncObservableCollection<INode> SourceNodes { get; private set; }
        public AsyncObservableCollection<IReportCreationJob> JobList { get; private set; }

        /// <summary>
        /// Each setter here raises PropertyChanged on every assignment, even when the value has not
        /// changed.
        /// </summary>
        public ProcessingState State
        {
            get
            {
                return m_State;
            }
            set
            {
                m_State = value;
                NotifyPropertyChanged(nameof(State));
            }
        }
        /// <summary>
        /// Whole percent from 0 to 100, written by CalculateTotalProgress.
        /// </summary>
        public int Progress
        {
            get
            {
                return m_Progress;
            }
            set
            {
                m_Progress = value;
                NotifyPropertyChanged(nameof(Progress));
            }
        }
        public string CurrentClip
        {
            get
            {
                return m_CurrentClip;
            }
            set
            {
                m_CurrentClip = value;
                NotifyPropertyChanged(nameof(CurrentClip));
            }
        }
        public bool ReportContainsFilteredRawClips
        {
            get { return m_ReportContainsFilteredRawClips; }
            set 
            { 
                m_ReportContainsFilteredRawClips = value;
                NotifyPropertyChanged(nameof(ReportContainsFilteredRawClips));
            }
        }

        public ReportEngine()
        {
            SourceNodes = new AsyncObservableCollection<INode>();
            JobList = new AsyncObservableCollection<IReportCreationJob>();
            State = ProcessingState.IDLE;
        }
        /// <summary>
        /// Builds a fresh preferences object from the Settings, PDF, Report and Project setting
        /// groups on each call. A name or description that is not null overrides the stored Report
        /// value. ReportPath always comes from the stored ReportLocation; reportLocation only
        /// decides whether the report is also saved at a second place.
        /// </summary>
        private ProjectPreferences GetProjectPreferences(string reportName = null, string reportLocation = null, string description = null)
        {
            ProjectPreferences projectPrefs = new ProjectPreferences();
            projectPrefs.NumberOfStills = SettingProvider.Instance.GetSetting("Settings").GetValue<int>(nameof(projectPrefs.NumberOfStills));
            projectPrefs.OffsetFirstStill = SettingProvider.Instance.GetSetting("Settings").GetValue<int>(nameof(projectPrefs.OffsetFirstStill));
            // The stored key is named differently from the property, so it is given as a literal.
            projectPrefs.Rec709ColorConversion = SettingProvider.Instance.GetSetting("Settings").GetValue<bool>("Rec709ColorConversionEnabled");
            projectPrefs.LUTFile = SettingProvider.Instance.GetSetting("Settings").GetValue<string>(nameof(projectPrefs.LUTFile));
            projectPrefs.PDFTheme = SettingProvider.Instance.GetSetting("PDF").GetValue<PDFTheme>("Theme");
            projectPrefs.PDFOrientation = SettingProvider.Instance.GetSetting("PDF").GetValue<PDFOrientation>("Orientation");
            projectPrefs.StillResolution = SettingProvider.Instance.GetSetting("Settings").GetValue<int>(nameof(projectPrefs.StillResolution));
            projectPrefs.StillFormat = SettingProvider.Instance.GetSetting("Settings").GetValue<string>(nameof(projectPrefs.StillFormat));
            projectPrefs.ReportName = reportName ?? SettingProvider.Instance.GetSetting("Report").GetValue<string>("Name");
            projectPrefs.ReportDescription = description ?? SettingProvider.Instance.GetSetting("Report").GetValue<string>("Description");
            projectPrefs.ReportPath = SettingProvider.Instance.GetSetting("Settings").GetValue<string>("ReportLocation");
            projectPrefs.GroupReports = SettingProvider.Instance.GetSetting("Settings").GetValue<bool>(nameof(projectPrefs.GroupReports));
            projectPrefs.SaveReportOnSource = SettingProvider.Instance.GetSetting("Settings").GetValue<bool>(nameof(projectPrefs.SaveReportOnSource));

            // A null or empty reportLocation keeps the stored SaveReportOnSource flag. For
            // example, with ReportLocation "D:\Reports", the value "d:\reports" turns the flag off
            // and clears the path, while "E:\Card01" turns it on and stores that path.
            if(!string.IsNullOrEmpty(reportLocation))
            {
                if(reportLocation.Equals(projectPrefs.ReportPath, StringComparison.InvariantCultureIgnoreCase))
                {
                    projectPrefs.SaveReportOnSource = false;
                    projectPrefs.SaveReportOnSourcePath = null;
                }
                else
                {
                    projectPrefs.SaveReportOnSource = true;
                    projectPrefs.SaveReportOnSourcePath = reportLocation;
                }
            }
            
            projectPrefs.ProjectLogo = SettingProvider.Instance.GetSetting("Project").GetValue<string>("Logo");
            projectPrefs.ProjectName = SettingProvider.Instance.GetSetting("Project").GetValue<string>("Name");
            projectPrefs.Director =SettingProvider.Instance.GetSetting("Project").GetValue<string>(nameof(projectPrefs.Director));
            projectPrefs.DOP = SettingProvider.Instance.GetSetting("Project").GetValue<string>(nameof(projectPrefs.DOP));
            projectPrefs.DIT = SettingProvider.Instance.GetSetting("Project").GetValue<string>(nameof(projectPrefs.DIT));
            projectPrefs.Notes = SettingProvider.Instance.GetSetting("Project").GetValue<string>(nameof(projectPrefs.Notes));
            return projectPrefs;
        }
        /// <summary>
        /// Reports on the dropped node with stored preferences and no overrides, and does nothing
        /// when nothing was dropped. The call blocks until that node is indexed.
        /// </summary>
        public void CreateReport()
        {
            if (SourceNodes.Count > 0)
            {
                CreateReportCreationJobAndProcessQueue(SourceNodes[0], GetProjectPreferences());
            }
        }
        /// <summary>
        /// Classifies the paths the same way DropItem does, indexes the node, then queues a job
        /// whose name, destination and description override the stored ones. The node is never
        /// added to SourceNodes.
        /// </summary>
        public async void AddReportCreationJob(string[] sources, string destination, string name, string description)
        {
            // determine initial node of every entry
            NodeBase node = null;
            // A single file counts only if it passes the whitelist. A path passing both the
            // disk-root and folder tests gets a DiskNode. Anything else leaves node null and
            // nothing happens.
            if (sources.Length == 1)
            {
                if (FileFolderHelper.IsFile(sources[0]) && IndexingLogic.PassesWhiteListFilter(sources[0], true, IndexingLogic.GetWhiteListFilters()))
                {
                    node = new FileNode(sources[0]);
                }
                else if (FileFolderHelper.IsDiskRoot(sources[0]))
                {
                    node = new DiskNode(sources[0]);
                }
                else if (FileFolderHelper.IsFolder(sources[0]))
                {
                    node = new FolderNode(sources[0]);
                }
            }
            else if (sources.All(item => FileFolderHelper.IsFile(item)))
            {
                // Files that fail the whitelist are removed; if all of them fail, the node gets an
                // empty array.
                node = new FileCollectionNode(sources.Where(item => IndexingLogic.PassesWhiteListFilter(item, true, IndexingLogic.GetWhiteListFilters())).ToArray());
            }
            else if (sources.All(item => FileFolderHelper.IsFolder(item)))
            {
                // Folders are passed on without filtering.
                node = new FolderCollectionNode(sources);
            }
            else
            {
                // Keeps every folder and only the whitelisted files; paths that are neither are
                // removed.
                node = new MixedCollectionNode(sources.Where(item => FileFolderHelper.IsFolder(item) || (FileFolderHelper.IsFile(item) && IndexingLogic.PassesWhiteListFilter(item, true, IndexingLogic.GetWhiteListFilters()))).ToArray());
            }
            
            // execute newly added node
            if (node != null)
            {
                // Awaited so that indexing has run before the job is built; the wait loop in
                // CreateReportCreationJobAndProcessQueue still checks ProcessingState.
                await IndexNode(node);
                CreateReportCreationJobAndProcessQueue(node, GetProjectPreferences(name, destination, description));

                // No media means no job was made. When nothing is queued or running (also true for
                // an empty JobList), the engine resets and hands the sources to DropItem. Its node
                // is tracked by Node_PropertyChanged, unlike this one, so State can follow the
                // indexing.
                if (node.Report.Folders.Sum(f => f.Media.Count) == 0)
                {
                    if (JobList.All(job => job.Status == JobStatus.FINISHED))
                    {
                        lock (JobList)
                        {
                            JobList.Clear();
                        }
                        ClearNodes();
                        DropItem(sources);
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns false only when the report folder is still missing after the attempt to create
        /// it. With grouping on, for example, "D:\Reports" also receives "D:\Reports\Reports -
        /// HTML\Report Data" and "D:\Reports\Reports - PDF".
        /// </summary>
        private bool EnsureReportLocation(string reportPath, bool groupReports)
        {
            FileFolderHelper.CreateFolderIfNotExists(reportPath);

            if(Directory.Exists(reportPath))
            {
                if(groupReports)
                {
                    if (!Directory.Exists(Path.Combine(reportPath, "Reports - HTML", "Report Data")))
                    {
                        // CreateDirectory also creates the intermediate "Reports - HTML" folder.
                        Directory.CreateDirectory(Path.Combine(reportPath, "Reports - HTML", "Report Data"));
                    }

                    if (!Directory.Exists(Path.Combine(reportPath, "Reports - PDF")))
                    {
                        Directory.CreateDirectory(Path.Combine(reportPath, "Reports - PDF"));
                    }
                }

                return true;
            }

            return false;
        }
        /// <summary>
        /// Without a usable report folder it logs a failed report and shows an alert instead of
        /// queuing. Otherwise it blocks the calling thread and polls every 100 ms until the node
        /// reports INDEXED, so a node that never reaches that state keeps the loop running. Nodes
        /// without media produce no job.
        /// </summary>
        private void CreateReportCreationJobAndProcessQueue(INode node, ProjectPreferences preferences)
        {
            if (EnsureReportLocation(preferences.ReportPath, preferences.GroupReports))
            {
                // wait for indexing to finish
                while (node.ProcessingState != NodeProcessingState.INDEXED)
                {
                    // wait for indexing
                    new ManualResetEvent(false).WaitOne(100);
                }

                // check if there is media
                if (node.Report.Folders.Sum(f => f.Media.Count) > 0)
                {
                    // create report creation job
                    IReportCreationJob reportCreationJob = new ReportCreationJob(node, preferences);
                    // The execution handler drives the queue; the property handler feeds Progress,
                    // PDF_CREATION and CurrentClip.
                    reportCreationJob.ExecutionEvent += ReportCreationJob_ExecutionEvent;
                    reportCreationJob.PropertyChanged += ReportCreationJob_PropertyChanged;
                    lock (JobList)
                    {
                        // A list holding only finished jobs is emptied first, so the progress sums
                        // count only the new batch.
                        if (JobList.All(job => job.Status == JobStatus.FINISHED))
                        {
                            JobList.Clear();
                        }
                        JobList.Add(reportCreationJob);
                    }

                    // process queue if necessary
                    if (JobList.All(job => job.Status == JobStatus.NEW))
                    {
                        this.ProcessJobQueue();
                    }
                }
            }
            else
            {
                // The failure entry carries no HTML or PDF path, only the location error text.
                EventLogsProvider.Instance.ReportCreated(false, node.Paths, null, null, string.Format(Zalderen.ErrorReportLocationDescription, preferences.ReportPath));
                // Only the first alert button carries an action; it raises the ShowSettings action
                // aimed at the report location setting.
                Action callback = () => {
                    AlertProvider.Instance.InvokeActionEvent("ShowSettings", "Settings", "SetReportLocation");
                };
                AlertProvider.Instance.ShowAlertDialog(Zalderen.ErrorReportLocationTitle, string.Format(Zalderen.ErrorReportLocationDescription, preferences.ReportPath), new Tuple<string, bool, Action>[] { new Tuple<string, bool, Action>(Zalderen.ErrorReportLocationSetOther, true, callback), new Tuple<string, bool, Action>(Zalderen.AlertCancel, false, null) });
            }
        }
        /// <summary>
        /// Sets PROCESSING_MEDIA when any job is NEW, then calls Execute on the first NEW job in
        /// list order without awaiting it.
        /// </summary>
        private async void ProcessJobQueue()
        {
            if (JobList.Where(job => job.Status == JobStatus.NEW).Count() > 0)
            {
                State = ProcessingState.PROCESSING_MEDIA;
            }

            foreach (IReportCreationJob reportCreationJob in JobList.Where(job => job.Status == JobStatus.NEW))
            {
                reportCreationJob.Execute();

                // process only next job, inner execution of node starts processing of next job
                return;
            }
        }
        /// <summary>
        /// Reacts only to FINISHED. It stores the job's report path, PDF path and filtered-raw flag
        /// for later use, unsubscribes from the job, advances the queue, and then logs a successful
        /// report.
        /// </summary>
        private void ReportCreationJob_ExecutionEvent(object sender, JobExecutionEventArgs eventArgs)
        {
            IReportCreationJob job = sender as IReportCreationJob;
            if (eventArgs.EventType == JobExecutionEventType.FINISHED)
            {
                m_LastCreatedReportPath = job.ReportPathWithParameters;
                m_LastCreatedPdfPath = job.PdfPath;
                this.ReportContainsFilteredRawClips = job.ReportContainsFilteredRawClips;

                job.ExecutionEvent -= ReportCreationJob_ExecutionEvent;
                // When another NEW job is waiting it is started; otherwise the batch is over.
                if (JobList.Where(job => job.Status == JobStatus.NEW).Count() > 0)
                {
                    ProcessJobQueue();
                }
                else
                {
                    lock (JobList)
                    {
                        // Clearing here restarts the progress sums from the next batch.
                        JobList.Clear();
                    }
                    State = ProcessingState.FINISHED;
                }

                EventLogsProvider.Instance.ReportCreated(true, job.SourcePaths, job.HtmlPath, m_LastCreatedPdfPath, null);
            }
        }
        /// <summary>
        /// Maps job property changes onto engine properties. A ClipProgress change recalculates
        /// Progress, a Status change to PDF_CREATION sets State, and CurrentClip is copied across.
        /// </summary>
        private void ReportCreationJob_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(nameof(IReportCreationJob.ClipProgress)))
            {
                this.CalculateTotalProgress();
            }
            else if (e.PropertyName.Equals(nameof(IReportCreationJob.Status)) && (sender as ReportCreationJob).Status == JobStatus.PDF_CREATION)
            {
                State = ProcessingState.PDF_CREATION;
            }
            else if(e.PropertyName.Equals(nameof(IReportCreationJob.CurrentClip)))
            {
                IReportCreationJob job = sender as IReportCreationJob;
                this.CurrentClip = job.CurrentClip;
            }
        }
        /// <summary>
        /// Sums processed clips and total clips over every job in JobList and rounds the ratio to a
        /// whole percent. For example, jobs with 10 and 30 clips and progress 10 and 5 give 15/40 =
        /// 37.5, which Math.Round turns into 38 because a midpoint rounds to the even number; 12.5
        /// would become 12. With no clips at all, Progress is set to 0 rather than dividing by
        /// zero.
        /// </summary>
        private void CalculateTotalProgress()
        {
            lock(JobList)
            {
                int totalProgress =  JobList.Sum(job => job.ClipCount);
                int sumCurrentProgress =  JobList.Sum(job => job.ClipProgress);
                if (totalProgress > 0)
                {
                    Progress = Convert.ToInt32(Math.Round(((double)sumCurrentProgress / totalProgress) * 100, 0));
                }
                else
                {
                    Progress = 0;
                }
            }
        }
        public void DropItem(string[] droppedItems)
        {
            // Drops are ignored during media processing, during PDF creation and after FINISHED,
            // until ClearNodes or Cancel returns the engine to IDLE. Null or empty input is also
            // ignored.
            if (State.In(ProcessingState.IDLE, ProcessingState.INDEXING, ProcessingState.INDEXED_MEDIAFOUND, ProcessingState.INDEXED_NOMEDIAFOUND) && droppedItems != null && droppedItems.Length > 0)
            {
                // Replaces any earlier node and cancels its indexing, so SourceNodes holds at most
                // this drop's node.
                ClearNodes();

                NodeBase node = null;
                if (droppedItems.Length == 1)
                {
                    if (FileFolderHelper.IsFile(droppedItems[0]) && IndexingLogic.PassesWhiteListFilter(droppedItems[0], true, IndexingLogic.GetWhiteListFilters()))
                    {
                        node = new FileNode(droppedItems[0]);
                    }
                    else if (FileFolderHelper.IsDiskRoot(droppedItems[0]))
                    {
                        node = new DiskNode(droppedItems[0]);
                    }
                    else if (FileFolderHelper.IsFolder(droppedItems[0]))
                    {
                        node = new FolderNode(droppedItems[0]);
                    }
                }
                else if (droppedItems.All(item => FileFolderHelper.IsFile(item)))
                {
                    node = new FileCollectionNode(droppedItems.Where(item => IndexingLogic.PassesWhiteListFilter(item, true, IndexingLogic.GetWhiteListFilters())).ToArray());
                }
                else if (droppedItems.All(item => FileFolderHelper.IsFolder(item)))
                {
                    node = new FolderCollectionNode(droppedItems);
                }
                else
                {
                    node = new MixedCollectionNode(droppedItems.Where(item => FileFolderHelper.IsFolder(item) || (FileFolderHelper.IsFile(item) && IndexingLogic.PassesWhiteListFilter(item, true, IndexingLogic.GetWhiteListFilters()))).ToArray());
                }

                if (node != null)
                {
                    node.PropertyChanged += Node_PropertyChanged;
                    SourceNodes.Add(node);
                    // Not awaited: indexing continues in the background while Node_PropertyChanged
                    // updates State.
                    this.IndexNode(node);
                }
            }
        }
        /// <summary>
        /// Cancels and unsubscribes only the first node, the one DropItem keeps. State returns to
        /// IDLE even when there was no node.
        /// </summary>
        public void ClearNodes()
        {
            if (SourceNodes.Count > 0)
            {
                SourceNodes[0].CancelIndexing();
                SourceNodes[0].PropertyChanged -= Node_PropertyChanged;
                SourceNodes.Clear();
            }
            State = ProcessingState.IDLE;
        }
        /// <summary>
        /// Opens the HTML report path, including its parameters, of the last job that finished.
        /// </summary>
        public void OpenLastCreatedReport()
        {
            FileFolderHelper.ShowFileInWindowsDefaultBrowser(m_LastCreatedReportPath);
        }
        public void OpenLastCreatedPdf()
        {
            FileFolderHelper.ShowFileInWindowsDefaultApplication(m_LastCreatedPdfPath);
        }
        /// <summary>
        /// Only jobs in PROCESSING_MEDIA get Cancel called; NEW jobs and jobs in any other state
        /// are just removed from the list.
        /// </summary>
        public void Cancel()
        {
            lock (JobList)
            {
                JobList.Where(job => job.Status == JobStatus.PROCESSING_MEDIA).ToList().ForEach(job => job.Cancel());
                JobList.Clear();
            }
            ClearNodes();
            State = ProcessingState.IDLE;
        }
        /// <summary>
        /// The indexing argument depends only on whether the license state is TrialExpired.
        /// </summary>
        private async Task IndexNode(NodeBase nodeBase)
        {
            await nodeBase.IndexPaths(SettingProvider.Instance.LicenseState == LicenseState.TrialExpired ? -1 : 5); //-1 all parts, 5 parts
        }
        /// <summary>
        /// Ignores events while SourceNodes is empty. Any property change re-reads ProcessingState:
        /// INDEXING maps to INDEXING, and INDEXED maps to INDEXED_MEDIAFOUND or
        /// INDEXED_NOMEDIAFOUND depending on the media count summed over all folders. Other node
        /// states leave State unchanged.
        /// </summary>
        private void Node_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.SourceNodes.Count > 0)
            {
                if ((sender as INode).ProcessingState == NodeProcessingState.INDEXING)
                {
                    State = ProcessingState.INDEXING;
                }
                else if ((sender as INode).ProcessingState == NodeProcessingState.INDEXED)
                {
                    if ((sender as INode).Report.Folders.Sum(f => f.Media.Count) > 0)
                    {
                        State = ProcessingState.INDEXED_MEDIAFOUND;
                    }
                    else
                    {
                        State = ProcessingState.INDEXED_NOMEDIAFOUND;
                    }
                }
            }
        }
        /// <summary>
        /// Looks only at the first dragged path: any folder passes, and a file passes only if it is
        /// whitelisted. Later paths are not checked here, so DropItem may still filter them out.
        /// </summary>
        public bool IsDropAllowed(string[] draggedItems)
        {
            if (draggedItems == null || draggedItems.Length == 0)
            {
                return false;
            }
            else 
            {
                if (FileFolderHelper.IsFolder(draggedItems[0]))
                {
                    return true;
                }
                else if (FileFolderHelper.IsFile(draggedItems[0]))
                {
                    if (IndexingLogic.PassesWhiteListFilter(draggedItems[0], true, IndexingLogic.GetWhiteListFilters()))
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
        }
        /// <summary>
        /// The setters pass the name explicitly; when no argument is given, the calling member's
        /// name is filled in.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName]string propertyName = "")
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Raises UserAlertEvent with this engine as sender, but only when there is a subscriber.
        /// </summary>
        private void OnUserAlertEvent(string alertTitle, string alertDescription)
        {
            if (this.UserAlertEvent != null)
            {
                this.UserAlertEvent(this, alertTitle, alertDescription);
            }
        }
    }
}

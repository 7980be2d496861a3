/*
 * Shows how report generation is going by listening to the shared report engine and turning its
 * changes into two bindable strings: a localized progress description and the file name of the
 * clip being processed. Progress and State changes rebuild the description from the engine's job
 * list, whose size picks single-job wording or a "position of count" wording. CurrentClip changes
 * update the shown name and keep the full path so a click can reveal that file. The click handlers
 * hand off to the engine (open the last report or PDF, clear nodes, cancel) or open an upgrade
 * page in the browser.
 */
using BusinessLogic;
using BusinessLogic.Interfaces;
using FenleNex.Win.SharedDependencies.LicenseController.License;
using FenleNex.Win.SharedDependencies.Utilities.FileSystem;
using FenleNex.Win.SharedDependencies.Utilities.Http;
using FenleNex.Win.SharedDependencies.Utilities.Browser;
using FenleNex.Win.SharedDependencies.Utilities.Collection;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.Runtime.CompilerServices;

namespace FenleNex.Controls
{
    /// <summary>
    /// Interaction logic for ProgressView.xaml
    /// </summary>
    public partial class ProgressView : UserControl, INotifyPropertyChanged
    {
        private string m_ProgressDescription;

        /// <summary>
        /// Full path of the current clip as reported by the engine, kept only for revealing the
        /// file in the file browser; CurrentClip holds just its file name for display.
        /// </summary>
        private string m_CurrentClipPath;
        private string m_CurrentClip;

        public event PropertyChangedEventHandler PropertyChanged;

        public ProgressView()
        {
            InitializeComponent();

            // Subscribes to the engine singleton so the description and clip name follow it from
            // construction on.
            ReportEngineProvider.Instance.IReportEngine.PropertyChanged += IReportEngine_PropertyChanged;
        }

        private void IReportEngine_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Both Progress and State feed the text, so a change to either rebuilds it.
            if (e.PropertyName.Equals("Progress") || e.PropertyName.Equals("State"))
            {
                SetProgressDescription();
            }

            if (e.PropertyName.Equals("CurrentClip"))
            {
                // Only the file name is shown; for example a clip path ending in a folder and
                // "clip01.mov" shows "clip01.mov".
                CurrentClip = Path.GetFileName(ReportEngineProvider.Instance.IReportEngine.CurrentClip);
                m_CurrentClipPath = ReportEngineProvider.Instance.IReportEngine.CurrentClip;
            }
        }

        private void SetProgressDescription()
        {
            // A single job gets the plain wording, and the PDF creation state replaces the
            // percentage text. With an empty job list neither branch runs and the last description
            // stays on screen.
            if (ReportEngineProvider.Instance.IReportEngine.JobList.Count == 1)
            {
                ProgressDescription = ReportEngineProvider.Instance.IReportEngine.State == ProcessingState.PDF_CREATION
                    ? Localization.Zalderen.ReportPDFCreation
                    : String.Format(Localization.Zalderen.SingleReportProgress, 
                        ReportEngineProvider.Instance.IReportEngine.Progress);
            }
            else if (ReportEngineProvider.Instance.IReportEngine.JobList.Count > 1)
            {
                // Position is the first job still processing, making its PDF or waiting, counted
                // from one: for jobs Done, Processing, Waiting it reads 2 of 3.
                ProgressDescription =
                    String.Format
                    (
                        Localization.Zalderen.MultipleReportsProgress,
                        ReportEngineProvider.Instance.IReportEngine.JobList.IndexOf(
                            ReportEngineProvider.Instance.IReportEngine.JobList.FirstOrDefault(job => 
                                job.Status.In(JobStatus.PROCESSING_MEDIA, JobStatus.PDF_CREATION, JobStatus.NEW))) + 
                        1,
                        ReportEngineProvider.Instance.IReportEngine.JobList.Count,
                        ReportEngineProvider.Instance.IReportEngine.State == ProcessingState.PDF_CREATION
                            ? Localization.Zalderen.ReportPDFCreation
                            : String.Format(Localization.Zalderen.ReportProgress, 
                                ReportEngineProvider.Instance.IReportEngine.Progress)
                    );
            }
        }

        public string ProgressDescription
        {
            get { return m_ProgressDescription; }
            set
            {
                // Raising the event only when the text actually differs keeps bindings from
                // refreshing on repeated engine updates that produce the same string.
                if (m_ProgressDescription != value)
                {
                    m_ProgressDescription = value;
                    NotifyPropertyChanged("ProgressDescription");
                }
            }
        }

        public string CurrentClip
        {
            get { return m_CurrentClip; }
            set
            {
                if (m_CurrentClip != value)
                {
                    m_CurrentClip = value;
                    NotifyPropertyChanged("CurrentClip");
                }
            }
        }

        /// <summary>
        /// Callers pass the property name explicitly, so CallerMemberName only fills in the name
        /// when it is left out.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void ButtonOpenReport_Click(object sender, RoutedEventArgs e)
        {
            // Holding Ctrl while clicking opens the last PDF instead of the last report; the nodes
            // are cleared afterwards in either case.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                ReportEngineProvider.Instance.IReportEngine.OpenLastCreatedPdf();
            }
            else
            {
                ReportEngineProvider.Instance.IReportEngine.OpenLastCreatedReport();
            }
            ReportEngineProvider.Instance.IReportEngine.ClearNodes();
        }

        private void Progress_CancelClick(object sender, EventArgs e)
        {
            ReportEngineProvider.Instance.IReportEngine.Cancel();
        }

        private void CurrentClip_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Uses the stored full path rather than the displayed file name, which alone could not
            // locate the file.
            FileFolderHelper.ShowItemsInNativeFileBrowser(new string[] { m_CurrentClipPath });
        }

        private void GeneralSettingsLink_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Open Upgrade To Pro from the License window
            BrowserHelper.OpenInDefaultBrowser
                            (
                                VanityRedirectHelper.Instance.UpgradeToProUrl
                                (
                                    LicenseController.Instance.LicenseInformation.ProductKey, "report-contains-raw-clips-warning-upgrade-to-pro-btn"
                                )
                            );
        }
    }
}

/*
 * Holds the state of a report job and sets it up from a source node: the report model, the
 * preferences, the cancellation token, the progress reporter and the output paths. Each public
 * setter notifies only on a real change, and the ErrorMessage setter also shows an alert. All
 * output paths come from one report name whose timestamp is taken on first use and then kept. This
 * keeps the folder, HTML, PDF and shortcut names matching for the life of the job. The constructor
 * copies the header data from the preferences into the report, which is later written to
 * data.json.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Timers;
using BusinessLogic.Interfaces;
using System.ComponentModel;
using BusinessLogic.Alert;
using Localization;
using log4net;
using Newtonsoft.Json;
using Settings;
using FenleNex.Win.SharedDependencies.HermesController;
using FenleNex.Win.SharedDependencies.HermesController.Metadata;
using FenleNex.Win.SharedDependencies.Utilities.CLI;
using FenleNex.Win.SharedDependencies.Utilities.FileSystem;
using FenleNex.Win.SharedDependencies.Utilities.Formatting;
using FenleNex.Win.SharedDependencies.Utilities.Json;
using BusinessLogic.MetadataMapping;
using BusinessLogic.Preferences;
using EventLogging;
using Sentry;

namespace BusinessLogic.Reports
{
	public partial class ReportCreationJob : IReportCreationJob, INotifyPropertyChanged
	{
        private static readonly ILog m_Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		public event JobExecutionEventHandler ExecutionEvent;
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Set by Cancel and by any canceled engine or CLI call. Execute checks it between steps
		/// and at the end to decide on clean-up.
		/// </summary>
		private bool m_Canceled = false;
		private CancellationTokenSource m_CancellationTokenSource;

		private IReport m_Report;
		private ProjectPreferences m_Preferences;

		private string m_ReportOnSourcePath;

		private IProgress<HermesProgress> m_StillsProgress;
		
		/// <summary>
		/// Share of the 100 percent that each finished clip adds. It is set once in the
		/// constructor.
		/// </summary>
		private		double m_ProgressStep = 0;
		private		int m_Progress = 0;
		public	int Progress
		{
			get => m_Progress;
			set
			{
				if (m_Progress != value)
				{
					m_Progress = value;
					NotifyPropertyChanged(nameof(Progress));
				}
			}
		}
		
		private int m_ClipProgress = 0;
		public	int ClipProgress
		{
			get => m_ClipProgress;
			set
			{
				if (m_ClipProgress != value)
				{
					m_ClipProgress = value;
					NotifyPropertyChanged(nameof(ClipProgress));
				}
			}
		}

		public int ClipCount { get; private set; } = 0;
		
		private string m_CurrentClip;
		public string CurrentClip
		{
			get => m_CurrentClip;
			set
			{
				if (m_CurrentClip != value)
				{
					m_CurrentClip = value;
					NotifyPropertyChanged(nameof(CurrentClip));
				}
			}
		}
		private	JobStatus	m_Status;
		public	JobStatus	Status
		{
			get => m_Status;
			set
			{
				if (value != m_Status)
				{
					m_Status = value;
					NotifyPropertyChanged(nameof(Status));
				}
			}
		}
		
		private string m_ErrorMessage;
		public	string ErrorMessage
		{
			get => m_ErrorMessage;
			set
			{
				if (value != m_ErrorMessage)
				{
					m_ErrorMessage = value;
					NotifyPropertyChanged(nameof(ErrorMessage));
					AlertProvider.Instance.ShowAlertDialog(Zalderen.ErrorDialogTitle, 
						string.Format(Zalderen.GeneralErrorDescription, m_ErrorMessage));
				}
			}
		}
		/// <summary>
		/// Always placed under the shared "Reports - HTML" folder. Execute creates the shortcut
		/// only when grouping, but clean-up tries to delete it in every case.
		/// </summary>
		public string ShortcutPath => System.IO.Path.Combine(m_Preferences.ReportPath, 
			"Reports - HTML",
			m_ReportName.ReplaceForbiddenFileCharacters("_", true) + ".lnk");
		
		private DateTime? m_Now;
		/// <summary>
		/// The format is "Report - &lt;ReportName&gt; - yyyy-MM-dd at HH.mm.ss". Since m_Now is
		/// fixed on first read, every later read returns the same string.
		/// </summary>
		private string m_ReportName
		{
			get
			{
				m_Now ??= DateTime.Now;
				return "Report - " + m_Preferences.ReportName + " - " + m_Now.Value.ToString("yyyy-MM-dd 'at' HH.mm.ss");
			}
		}
        /// <summary>
        /// Grouped reports go to "&lt;ReportPath&gt;/Reports - HTML/Report Data/&lt;name&gt;".
        /// Ungrouped reports go to "&lt;ReportPath&gt;/&lt;name&gt;".
        /// </summary>
        public string ReportPath {
            get
            {
                if (m_Preferences.GroupReports)
                    return System.IO.Path.Combine(m_Preferences.ReportPath, 
						"Reports - HTML",
                        "Report Data",
						m_ReportName.ReplaceForbiddenFolderCharacters("_", true));
				return System.IO.Path.Combine(m_Preferences.ReportPath, 
					m_ReportName.ReplaceForbiddenFolderCharacters("_", true));
            }
        }
        
		/// <summary>
		/// Grouped reports put the PDF in the shared "Reports - PDF" folder. Ungrouped reports put
		/// it inside the report's own folder.
		/// </summary>
		public string PdfPath
		{
			get
			{
				if (m_Preferences.GroupReports)
					return System.IO.Path.Combine(m_Preferences.ReportPath, 
						"Reports - PDF",
						m_ReportName.ReplaceForbiddenFileCharacters("_", true) + ".pdf");
				return System.IO.Path.Combine(m_Preferences.ReportPath, 
					m_ReportName.ReplaceForbiddenFolderCharacters("_", true), 
					m_ReportName.ReplaceForbiddenFileCharacters("_", true) + ".pdf");
			}
		}

		public string HtmlPath => System.IO.Path.Combine(ReportPath, 
			m_ReportName.ReplaceForbiddenFileCharacters("_", true) + ".html");
        
		public string ReportPathWithParameters => System.IO.Path.Combine(ReportPath, 
			m_ReportName.ReplaceForbiddenFileCharacters("_", true) + ".html") ?? "";

		public bool ReportContainsFilteredRawClips { get; set; } = false;
		public string[] SourcePaths { get; private set; }


		public ReportCreationJob(INode sourceNode, ProjectPreferences preferences)
		{
			Status = JobStatus.NEW;
			
			m_Preferences = preferences;
			m_Report = sourceNode.Report;
			SourcePaths = sourceNode.Paths;

			ClipCount = m_Report.Folders.Sum(f => f.Media.Count);
			// Progress<T> captures the current SynchronizationContext when it is created. So
			// HandleStillsProgress runs through the context of the thread that built the job, if
			// that thread has one.
			m_StillsProgress = new Progress<HermesProgress>(HandleStillsProgress);
			// The step is a fraction, e.g. 7 clips give 100 / 7 = 14.29 and 150 clips 0.67, so
			// the clips done count towards 100 whatever their number.
			m_ProgressStep = 100d / ClipCount;
			
			m_CancellationTokenSource = new CancellationTokenSource();
			
			// The node label is the fallback name. It is written back into the preferences object,
			// so the caller's instance changes too.
			m_Preferences.ReportName = string.IsNullOrEmpty(m_Preferences.ReportName)
				? sourceNode.Label
				: m_Preferences.ReportName;
			// Must run after the name fallback above, which PopulateReport copies into the report.
			PopulateReport();
		}

		/// <summary>
		/// A single folder gives a target inside it. All folders, or all files, give a target in
		/// the parent of the first path; for example, files C:\a\x.mov and C:\a\y.mov give
		/// C:\a\&lt;name&gt;. A mix of files and folders returns null.
		/// </summary>
		private string GetReportOnSourcePath(string[] paths, string reportName)
		{
			//  Report on source option added
			if (paths.Length == 1 && FileFolderHelper.IsFolder(paths[0]))
			{
				return System.IO.Path.Combine(paths[0], reportName);
			}
			//  If all paths are folders or all paths are files
			else if (paths.All(path => FileFolderHelper.IsFolder(path)) ||
					 paths.All(path => FileFolderHelper.IsFile(path)))
			{
				return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(paths[0]), reportName);
			}

			return null;
		}

		private void PopulateReport()
		{
			m_Report.ReportName = m_Preferences.ReportName;
			m_Report.ReportDescription = m_Preferences.ReportDescription;
			
			m_Report.ProjectInformation.ProjectName = m_Preferences.ProjectName;
			m_Report.ProjectInformation.Director = m_Preferences.Director;
			m_Report.ProjectInformation.DOP = m_Preferences.DOP;
			m_Report.ProjectInformation.DIT = m_Preferences.DIT;
			m_Report.ProjectInformation.Notes = m_Preferences.Notes;

			if (!string.IsNullOrEmpty(m_Preferences.ProjectLogo))
			{
				m_Report.ProjectInformation.ProjectLogo = "Report Data/images/" + m_Preferences.ProjectLogo;
			}

			// Rec709 takes precedence over a LUT. A LUT counts only when its file exists;
			// otherwise ColorConversion is left unset.
			if (m_Preferences.Rec709ColorConversion)
			{
				m_Report.Summary.ColorConversion = Zalderen.SettingsColorConversionItemRec709Selected;
				return;
			}
			
			// nameof(Settings) yields "Settings", the same setting group that Execute reads.
			var lutFile = SettingProvider.Instance.GetSetting(nameof(Settings)).GetValue<string>("LutFile");
			if (string.IsNullOrEmpty(lutFile) || !File.Exists(lutFile))
				return;
			m_Report.Summary.ColorConversion = Path.GetFileName(lutFile);
		}
	}
}

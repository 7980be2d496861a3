/*
 * Output steps of a report job: creating the report folder, copying the logo, writing data.json,
 * running the external report CLI to make HTML, printing the PDF, copying the result next to the
 * source and creating a shortcut. If folder creation or data saving fails, it sets an error code,
 * FAILED and an event log entry, and returns false, so Execute stops. HTML failures only log and
 * return false. Logo, source-copy and shortcut failures are logged or reported, and the job goes
 * on.
 */
using BusinessLogic.Interfaces;
using log4net;
using Newtonsoft.Json;
using Settings;
using Settings.Interfaces;
using FenleNex.Win.SharedDependencies.HermesController;
using FenleNex.Win.SharedDependencies.Utilities.CLI;
using FenleNex.Win.SharedDependencies.Utilities.FileSystem;
using FenleNex.Win.SharedDependencies.Utilities.Formatting;
using FenleNex.Win.SharedDependencies.Utilities.Json;
using BusinessLogic.MetadataMapping;
using EventLogging;
using Localization;
using Sentry;

namespace BusinessLogic.Reports
{
	public partial class ReportCreationJob
	{
		private bool CreateReportLocation(string reportPath)
		{
			var locationCreated = FileFolderHelper.CreatePath(reportPath);
			if (!locationCreated)
			{
				ErrorMessage = "1";
				Status = JobStatus.FAILED;
				EventLogsProvider.Instance.ReportCreated(false, SourcePaths, null, null, Zalderen.ErrorCreateReportLocation + " (" + reportPath + ")");
				return false;
			}
			return true;
		}

		/// <summary>
		/// The logo comes from the application data folder and goes to the images folder, matching
		/// the "Report Data/images/" prefix that PopulateReport gave the logo path. Any failure
		/// only leaves a log entry.
		/// </summary>
		private void SaveLogo()
		{
			//  Copy logo to report location (project settings > report / company logo)
			try
			{
				System.IO.File.Copy(
					System.IO.Path.Combine(SettingProvider.Instance.ApplicationDataFolder, m_Preferences.ProjectLogo),
					System.IO.Path.Combine(ReportPath, "Report Data/images/", m_Preferences.ProjectLogo));
			}
			catch (Exception ex)
			{
				m_Logger.Error("Exception occured on saving Logo. Message: " + ex.Message);
			}
		}
		
		/// <summary>
		/// Save the data.json file
		/// </summary>
		/// <param name="report">IReport</param>
		private bool SaveReport(IReport report)
		{
			try
			{
				var jsonSettings = new JsonSerializerSettings{ContractResolver = new NullToEmptyStringResolver()};

				var jsonString = JsonConvert.SerializeObject(report, jsonSettings);
				// FileStream does not create folders, so "Report Data" must already exist;
				// otherwise the catch marks the job FAILED. FileMode.Create overwrites an existing
				// data.json.
				var reportFilePath = Path.Combine(ReportPath, "Report Data", "data.json");

				using (var fileStream = new FileStream(reportFilePath, FileMode.Create))
				using (var streamWriter = new StreamWriter(fileStream))
				{
					streamWriter.WriteLine(jsonString);
				}

				return true;
			}
			catch (Exception ex)
			{
				m_Logger.Error("Exception occured on saving report. Message: " + ex.Message);
				ErrorMessage = "3";
				Status = JobStatus.FAILED;
				EventLogsProvider.Instance.ReportCreated(false, SourcePaths, null, null, "Exception occured on saving report. Message: " + ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Generate an html report from the data.json
		/// </summary>
		/// <returns>TRUE if success, otherwise false</returns>
		private async Task<bool> CreateHtml()
		{	
			// For example: --target="<ReportPath>" --theme=dark. The path is quoted because report
			// names contain spaces.
			var arguments = "--target=\"" + ReportPath + "\" " +
			                (m_Preferences.PDFTheme == PDFTheme.DARKMODE ? "--theme=dark" : "--theme=light");
			try
			{
				await CliHelper.StartProcessAsync(
					SettingProvider.Instance.ReportCliPath,
					arguments,
					System.IO.Path.GetDirectoryName(SettingProvider.Instance.ReportCliPath),
					TimeSpan.FromMinutes(5),
					line => { m_Logger.Debug(line); },
					line => { m_Logger.Error(line); },
					m_CancellationTokenSource.Token);
			}
			catch (OperationCanceledException ex)
			{
				m_Canceled = true;
				m_Logger.Info("Report html generation canceled by user. Message: " + ex.Message);
				return false;
			}
			catch (Exception ex)
			{
				m_Logger.Error("Exception in CreateHtml: " + ex.Message);
				return false;
			}

			try
			{
				// The CLI writes index.html. Renaming it to the report name gives the path that
				// HtmlPath, the PDF printer and the shortcut use.
				var oldPath = System.IO.Path.Combine(ReportPath, "index.html");
				var newPath = System.IO.Path.Combine(ReportPath, m_ReportName.ReplaceForbiddenFileCharacters("_", true) + ".html");
				File.Move(oldPath, newPath);
			}
			catch (Exception ex)
			{
				m_Logger.Error("Exception renaming html file in CreateHtml: " + ex.Message);
				return false;
			}

			return true;
		}
		
		/// <summary>
		/// Print the default or selected theme report to a PDF
		/// </summary>
		/// <returns>TRUE if success, otherwise false</returns>
		private async Task<bool> ExportReportAsPdf()
		{
			// The printer reads the orientation from the "PDF" setting group itself.
			return await BusinessLogic.PDF.PdfPrinter.Instance.Print(
				System.IO.Path.Combine(ReportPath, m_ReportName.ReplaceForbiddenFileCharacters("_", true) + ".html"),
				PdfPath);
		}
		
		private void SaveReportOnSource()
		{
			try
			{
				if (m_ReportOnSourcePath != null)
				{
					// Picks a folder name that does not collide with an existing one. The PDF is
					// copied separately only when reports are grouped, because an ungrouped PDF
					// already sits inside ReportPath.
					m_ReportOnSourcePath = FileFolderHelper.GetUniqueFolder(m_ReportOnSourcePath);

					//  Copy all HTML-related files
					FileFolderHelper.CopyFilesRecursively(ReportPath, m_ReportOnSourcePath);
					if (m_Preferences.GroupReports)
						System.IO.File.Copy(PdfPath,
							System.IO.Path.Combine(m_ReportOnSourcePath,  m_ReportName.ReplaceForbiddenFileCharacters("_", true) + ".pdf"));
				}
			}
			catch (Exception ex)
			{
				m_Logger.Error("Exception occured on copying report to source. Message: " + ex.Message);
				// Status is left as it is, so Execute still goes on to FINISHED after this error.
				ErrorMessage = "4";
				EventLogsProvider.Instance.ReportCreated(false, SourcePaths, HtmlPath, PdfPath,
					"Exception occured on copying report to source. Message: " + ex.Message);
			}
		}

		private void CreateShortcut()
		{
			try
			{
				FileFolderHelper.CreateShortcut(
					ShortcutPath,
					Path.Combine(ReportPath, m_ReportName.ReplaceForbiddenFileCharacters("_", true) + ".html"),
					SettingProvider.Instance.CompleteIconPath);
				
			}
			catch (Exception e)
			{
				// Shortcut failures are sent to Sentry with whether the icon and the target exist.
				// The job does not stop.
				var data = new Dictionary<string, string>
				{
					{"IconPath", SettingProvider.Instance.CompleteIconPath},
					{"IconPathExists", File.Exists(SettingProvider.Instance.CompleteIconPath).ToString()},
					{"ShortcutPath", ShortcutPath},
					{"Target", Path.Combine(ReportPath, m_ReportName.ReplaceForbiddenFileCharacters("_", true) + ".html")},
					{"TargetExists", File.Exists(Path.Combine(ReportPath, m_ReportName.ReplaceForbiddenFileCharacters("_", true) + ".html")).ToString()}
				};
				
				SentrySdk.AddBreadcrumb("Exception in CreateShortcut", category: "c", null, data);
				SentrySdk.CaptureException(e);
			}
		}
	}
}

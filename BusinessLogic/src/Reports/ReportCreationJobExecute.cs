/*
 * Runs a report job from start to end. It chooses the report-on-source target, sorts the media and
 * creates the report folder. It then sends each clip through the Hermes engine for metadata and
 * stills, adding both to the report model and its summary. After the loop it writes data.json,
 * copies the logo, builds the HTML with an external CLI, adds a shortcut if reports are grouped,
 * prints the PDF and copies the output next to the source. The m_Canceled flag can be set by
 * Cancel or by a canceled engine or CLI call. It stops the remaining steps and leads to removal of
 * the report folder.
 */
using System.Diagnostics;
using BusinessLogic.Interfaces;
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
using EventLogging;

namespace BusinessLogic.Reports
{
	public partial class ReportCreationJob
	{
		/// <summary>
		/// Each finished clip sets Progress to one more step before ClipProgress counts up. For
		/// example, with 4 clips the step is 25, so the third finished clip gives (2 + 1) * 25 =
		/// 75. This runs from the engine progress reporter and also directly for a clip that yields
		/// no stills.
		/// </summary>
		private void HandleStillsProgress(HermesProgress progress)
		{
			if (progress.ClipCompleted)
			{
				Progress = (int)((ClipProgress + 1) * m_ProgressStep);
				ClipProgress++;
			}
		}

		/// <summary>
		/// Callers cannot await this method. They see its end through Status and through the
		/// FINISHED execution event, which is raised only when the job was not canceled.
		/// </summary>
		public async void Execute()
		{
			Status = JobStatus.PROCESSING_MEDIA;
			
			var stopwatch = Stopwatch.StartNew();
			NotifyPropertyChanged(nameof(ClipProgress));

			// An explicit SaveReportOnSourcePath wins. Otherwise the target is derived from the
			// source paths and may be null, and then SaveReportOnSource copies nothing.
			if (m_Preferences.SaveReportOnSource)
			{
				if (!string.IsNullOrEmpty(m_Preferences.SaveReportOnSourcePath))
				{
					m_ReportOnSourcePath = System.IO.Path.Combine(
						m_Preferences.SaveReportOnSourcePath,
						m_ReportName.ReplaceForbiddenFileCharacters("_", true));
				}
				else
				{
					m_ReportOnSourcePath = GetReportOnSourcePath(SourcePaths, m_ReportName.ReplaceForbiddenFileCharacters("_", true));
				}
			}

			SortMedia();

			// On failure, CreateReportLocation has already set FAILED and the error. No clip is
			// processed, but FINISHED is still raised at the end because the job was not canceled.
			if (CreateReportLocation(ReportPath))
			{
				// Read from the application settings here, not from m_Preferences. The LUT path is
				// read only when Rec709 is off, so the two never go to the engine together.
				var rec709ColorConversion = SettingProvider.Instance.GetSetting("Settings").GetValue<bool>("Rec709ColorConversionEnabled");
				var lutFile = string.Empty;
				if (!rec709ColorConversion)
				{
                    lutFile = SettingProvider.Instance.GetSetting("Settings").GetValue<string>("LutFile");
                }
				// AddStills later cuts each returned path back to a relative path starting at
				// "Report%20Data/images/stills/".
				var stillDestination = System.IO.Path.Combine(ReportPath, "Report Data/images/stills/");
				var reportContainsFilteredRaw = false;
				var clips = m_Report.Folders.SelectMany(f => f.Media);
				
				if (!m_Canceled)
				{
					foreach (IClip clip in clips)
					{
						// Stays null when the combined Pro pass runs, so filterRawFormat is false
						// for that clip.
						bool? rawFormat = null;
						
						if (m_Canceled)
							break;

						CurrentClip = clip.PathToProcess;
						HermesProcessedClip processedClip = null;
						
						try
						{
							var settings = new HermesClipSettings
							{
								ExtractMetadata = true,
								DestinationFolderPath = stillDestination,
								ThumbCount = m_Preferences.NumberOfStills,
								ThumbOffset = m_Preferences.OffsetFirstStill,
								ThumbSize = m_Preferences.StillResolution,
								Rec709ColorConversion = rec709ColorConversion,
								LutFilePath = lutFile
							};
							
							// Proceed with still generation if stills are to be generated and clip is not raw, or the fct version is Pro  
							if (SettingProvider.Instance.AllowProOption && m_Preferences.NumberOfStills > 0)
							{
								// One engine call gives both metadata and stills.
								processedClip = await HermesController.Instance.ProcessClip(clip.HermesParsedClip, settings, m_StillsProgress, m_CancellationTokenSource.Token);
							}
							else
							{
								// With ThumbCount at zero, this pass yields metadata only. This
								// branch also runs for Pro when NumberOfStills is zero.
								settings.ThumbCount = 0;
								//  First check if clip has raw format, in that case still generation will be skipped for this clip
								processedClip = await HermesController.Instance.ProcessClip(clip.HermesParsedClip, settings, m_StillsProgress, m_CancellationTokenSource.Token);
								// Null when there is no metadata or it has no video tracks; then no
								// second pass runs and no stills are made.
								rawFormat = processedClip.Metadata?.VideoTracks?.Any(track => track.IsRAW);
								// The second pass runs only for clips known to be non-raw when
								// stills are wanted. It skips metadata and copies just the stills
								// onto the first result. Raw clips, or clips whose raw state is
								// unknown, get placeholders instead.
								if (rawFormat != null && rawFormat == false && m_Preferences.NumberOfStills > 0)
								{
									settings.ExtractMetadata = false;
									settings.ThumbCount = m_Preferences.NumberOfStills;
									var processedVideoClip = await HermesController.Instance.ProcessClip(clip.HermesParsedClip, settings, m_StillsProgress, m_CancellationTokenSource.Token);
									processedClip.Stills = processedVideoClip.Stills;
								}
							}

							// Only a raw clip in a non-Pro run is filtered. The flag clears the
							// mapped metadata and picks the pro placeholder. Once any clip sets
							// reportContainsFilteredRaw, it stays set.
							var filterRawFormat = !SettingProvider.Instance.AllowProOption && rawFormat is true;
							reportContainsFilteredRaw |= filterRawFormat;

							// Only clips whose metadata came back add to the summary totals.
							if (processedClip?.Metadata != null)
							{
								ConvertMetaData(processedClip.Metadata, clip, filterRawFormat);
								UpdateSummary(clip);
							}

							var stills = processedClip?.Stills ?? [];

							//  Go to next clip if it's missing stills
							if (!stills.Any())
							{
								// A clip without stills is counted as finished here, so the
								// progress bar still moves for it.
								HandleStillsProgress(
									new HermesProgress
									{
										ClipCompleted = true,
										ClipPath = clip.PathToProcess
									});
							}

							AddStills(stills, clip, filterRawFormat);
						}
						catch (OperationCanceledException ex)
						{
							m_Canceled = true;
							m_Logger.Info("Report creation canceled by user. Message: " + ex.Message);
							break;
						}
						catch (Exception ex)
						{
							m_Logger.Error("Exception occured on processing clip " + clip.PathToProcess + ". Message: " + ex.Message);
							// The setter shows an alert only when the value changes, so a second
							// failing clip with the same code raises no second alert. The loop
							// goes on with the next clip.
							ErrorMessage = "5";
						}
						finally
						{
							processedClip = null;
						}
					} //  for each clip

					// Each step gates the next: data.json, then the HTML. If CreateHtml fails,
					// Status keeps its earlier value and FINISHED is not set.
					if (!m_Canceled && SaveReport(m_Report))
					{
						// The logo must be in place before the CLI builds the HTML from the report
						// folder.
						SaveLogo();
						if (await CreateHtml())
						{
							if (m_Preferences.GroupReports)
								CreateShortcut();
							
							Status = JobStatus.PDF_CREATION;
							// The PDF result is not checked. Progress 100 and FINISHED follow
							// either way.
							await ExportReportAsPdf();

							if (!m_Canceled)
							{
								if (m_Preferences.SaveReportOnSource)
								{
									SaveReportOnSource();
								}
							}
							Progress = 100;
							Status = JobStatus.FINISHED;
						}
					}
				}
				// Set from the clips seen so far, even when the loop was canceled.
				ReportContainsFilteredRawClips = reportContainsFilteredRaw;
			}

			m_Logger.Debug("Execute completed in " + stopwatch.Elapsed.ToString(@"hh\:mm\:ss\.fff"));
			
			// A canceled job leaves no report folder behind. Deleting the shortcut may fail
			// because it might never have been created, so any error is ignored. No FINISHED event
			// is raised in this case.
			if (m_Canceled)
			{
				//  Clean up
				FileFolderHelper.RemovePath(ReportPath, true);
				try
				{
					File.Delete(ShortcutPath);
				}
				catch
				{ }
			}
			else
			{
				InvokeExecutionEvent(JobExecutionEventType.FINISHED);
			}
		}

		/// <summary>
		/// Folders are ordered by path, then the clips in each folder by file name. This fixes the
		/// order in which clips are processed and written to data.json.
		/// </summary>
		private void SortMedia()
		{
			m_Report.Folders = m_Report.Folders.OrderBy(folder => folder.Path).ToList();
			m_Report.Folders.ForEach(folder => folder.Media = folder.Media.OrderBy(clip => clip.FileName).ToList());
		}

		private void UpdateSummary(IClip clip)
		{
			if (clip.Kind != null)
				m_Report.Summary.ClipTypes.Add(clip.Kind);
			m_Report.Summary.Frames += clip.FrameCount;
			m_Report.Summary.Duration += clip.Duration;
		}

		private void ConvertMetaData(HermesClipMetadata metaData, IClip clip, bool clearMetaData = false)
		{
			var metadataMapper = new MetadataMapping.MetadataMapping();
			clip = metadataMapper.MapMetadata(metaData, clip, clearMetaData);
		}

		/// <summary>
		/// Each path is cut to start at the stills part and gets a "./" prefix. For example,
		/// ".../Report%20Data/images/stills/a.jpg" becomes "./Report%20Data/images/stills/a.jpg".
		/// </summary>
		private void AddStills(List<string> stills, IClip clip, bool filterRawFormat = false)
		{
			if (stills.Any())
			{
				clip.Stills.AddRange(stills.Select(still => "./" + still[still.IndexOf("Report%20Data/images/stills/")..]));
				return;
			}
			
			// if no stills were generated create empty placeholder entries
			for (var i = 0; i < m_Preferences.NumberOfStills; i++)
			{
				// One placeholder is added per configured still. Raw clips filtered in a non-Pro
				// run get the pro variant.
				clip.Stills.Add(filterRawFormat ? "fc-placeholder-pro" : "fc-placeholder");
			}
		}
	}
}

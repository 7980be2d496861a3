/*
 * User actions on a report job: show its folder, cancel it, print its PDF again, and raise its
 * property-changed and execution events. Cancel on a job that is already canceled or finished only
 * raises DELETED. Otherwise it sets the flag and the token that Execute and the CLI call check,
 * then sets Status and raises CANCELED.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using BusinessLogic.Interfaces;
using log4net;
using FenleNex.Win.SharedDependencies.Utilities.FileSystem;

namespace BusinessLogic.Reports
{
	public partial class ReportCreationJob
	{
		private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
		
		public void Show()
		{
			FileFolderHelper.ShowItemsInNativeFileBrowser( new string[]{ReportPath} );
		}
		public void Cancel()
		{
			if (Status is JobStatus.CANCELED or JobStatus.FINISHED)
			{
				InvokeExecutionEvent( JobExecutionEventType.DELETED );
				return;
			}

			m_Canceled = true;
            m_CancellationTokenSource.Cancel();
            Status = JobStatus.CANCELED;
            InvokeExecutionEvent( JobExecutionEventType.CANCELED );
		}
		
		/// <summary>
		/// Prints the report's PDF again.
		/// </summary>
		public async void Export()
		{
			await ExportReportAsPdf();
		}

		private void InvokeExecutionEvent(JobExecutionEventType eventType)
		{
			ExecutionEvent?.Invoke(this, new JobExecutionEventArgs(eventType));
		}
	}
}

using System.Windows;
using System.Windows.Controls;
using BusinessLogic;

namespace FenleNex.Controls
{
    /// <summary>
    /// The drop target of the main window: accepts the files and folders the report engine allows
    /// and shows its source nodes in NodeItemsControl.
    /// </summary>
    public partial class DropZone : UserControl
    {
        public DropZone()
        {
            InitializeComponent();
        }

        private static string[] DroppedPaths(DragEventArgs e) => e.Data.GetDataPresent(DataFormats.FileDrop) ? e.Data.GetData(DataFormats.FileDrop) as string[] : null;

        private void DropZone_DragOver(object sender, DragEventArgs e)
        {
            e.Effects = ReportEngineProvider.Instance.IReportEngine.IsDropAllowed(DroppedPaths(e)) ? DragDropEffects.Copy : DragDropEffects.None;
            e.Handled = true;
        }

        private void DropZone_Drop(object sender, DragEventArgs e)
        {
            ReportEngineProvider.Instance.IReportEngine.DropItem(DroppedPaths(e));
            e.Handled = true;
        }
    }
}

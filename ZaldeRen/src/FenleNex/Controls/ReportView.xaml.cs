/*
 * Code-behind for a report view that makes the control its own DataContext, so bindings in its
 * markup resolve against members of this class.
 */
using FenleNex.Win.SharedDependencies.Utilities.Extensions;
using FenleNex.Win.SharedDependencies.Utilities.ExtendedClasses;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using log4net;
using System.Reflection;

namespace FenleNex.Controls
{
    /// <summary>
    /// Interaction logic for ReportView.xaml
    /// </summary>
    public partial class ReportView : UserControl
    {
        /// <summary>
        /// One logger shared by all instances, named after the declaring type found through
        /// reflection.
        /// </summary>
        private static readonly ILog m_Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private AsyncObservableCollection<BitmapImage> m_StillsCollection;
        private string m_HTMLdocument;

        public ReportView()
        {
            InitializeComponent();
            // Set after InitializeComponent so bindings declared in the markup pick up this
            // control as their source.
            DataContext = this;
        }

        private void BtnExportToPDF_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}

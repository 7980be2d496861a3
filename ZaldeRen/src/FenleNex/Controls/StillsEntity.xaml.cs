/*
 * Exposes whatever image the control is bound to through its Still property, refreshed each time
 * the DataContext changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace FenleNex.Controls
{
    /// <summary>
    /// Interaction logic for StillsEntity.xaml
    /// </summary>
    public partial class StillsEntity : UserControl
    {
        public BitmapImage Still { get; private set; }

        public StillsEntity()
        {
            InitializeComponent();
            DataContextChanged += StillsEntity_DataContextChanged;
        }

        private void StillsEntity_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The as-cast makes Still null when the DataContext is missing or is not a
            // BitmapImage, instead of throwing.
            Still = DataContext as BitmapImage;
        }

    }
}

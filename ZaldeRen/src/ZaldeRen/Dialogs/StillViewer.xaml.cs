/*
 * Window that lists a collection of still images; it is opened through the static Show, which
 * sizes the window to the configured still count and resolution.
 */
using Settings;
using FenleNex.Win.SharedDependencies.Utilities.ExtendedClasses;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace ZaldeRen.Dialogs
{
    public partial class StillViewer : Window
    {
        public StillViewer(Window owner, AsyncObservableCollection<BitmapImage> stillsCollection) : this()
        {
            this.Owner = owner;
            this.StillsItemsControl.ItemsSource = stillsCollection;
        }

        /// <summary>
        /// Holds the most recently opened viewer; each Show call creates a new window.
        /// </summary>
        private static StillViewer m_StillViewer;

        private StillViewer()
        {
            InitializeComponent();
        }
        public static void Show(DependencyObject owner, AsyncObservableCollection<BitmapImage> stillsCollection)
        {
            // BeginInvoke queues the work on the UI thread and returns at once, so the window
            // appears after Show returns; if there is no Application.Current, nothing happens.
            Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
            {
                m_StillViewer = new StillViewer(Window.GetWindow(owner), stillsCollection);

                int numStills = SettingProvider.Instance.GetSetting("Settings").GetValue<int>("NumberOfStills");
                int stillResolution = SettingProvider.Instance.GetSetting("Settings").GetValue<int>("StillResolution");

                // 17 and 30 are the margins and scrollbar named in the comment below; if a row of
                // all the stills fits under the current width, the window shrinks to that row.
                if (numStills * stillResolution + 17 + 30 < m_StillViewer.Width)
                {
                    m_StillViewer.Width = (numStills * stillResolution) + 17 + 30; //Width*Number of stills + margins + scrollbar
                }
                else if (numStills * stillResolution + 17 < m_StillViewer.MaxWidth)
                {
                    m_StillViewer.Width = numStills * stillResolution + 17 + 30;
                }
                else
                {
                    // Otherwise the loop finds how many stills fit per row. Example: resolution
                    // 200 and MaxWidth 1000 give 247, 447, 647, 847 and then 1047, which stops the
                    // loop at 5; the decrement leaves 4 and a width of 847.
                    int numStillsPerRow = 1;
                    while (numStillsPerRow * stillResolution + 17 + 30 < m_StillViewer.MaxWidth)
                    {
                        numStillsPerRow++;
                    }
                    numStillsPerRow--;
                    m_StillViewer.Width = (numStillsPerRow * stillResolution) + 17 + 30; //Width*Number of stills + margins + scrollbar
                }

                m_StillViewer.Show();
            }), System.Windows.Threading.DispatcherPriority.Normal);
        }

        public new event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

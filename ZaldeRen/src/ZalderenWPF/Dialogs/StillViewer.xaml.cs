/*
 * Non-modal window that shows a collection of bitmap stills, with its width set so whole stills
 * fit across each row. The static Show queues construction on the application dispatcher and
 * returns at once; if there is no current application, nothing is shown. The width is derived from
 * the NumberOfStills and StillResolution settings and is capped by the window's MaxWidth.
 */
namespace ZalderenWPF.Dialogs {
    using System;
    using System.Windows;
    using Settings;
    using Utilities.ExtendedClasses;   
    using System.Windows.Media.Imaging;
    using System.Windows.Controls;
    
    
    /// <summary>
    /// Interaction logic for StillViewer.xaml
    /// </summary>
    public partial class StillViewer : System.Windows.Window {
        
        /// <summary>
        /// The most recently opened viewer; each Show call replaces it.
        /// </summary>
        static private StillViewer m_StillViewer;
        
        public StillViewer(
                    Window owner, 
                    AsyncObservableCollection<BitmapImage> stillsCollection) : 
                this() {
            this.Owner = owner;
            this.StillsItemsControl.ItemsSource = stillsCollection;
        }
        
        private StillViewer() {
            this.InitializeComponent();
        }
        
        static public void Show(DependencyObject owner, AsyncObservableCollection<BitmapImage> stillsCollection) {
            System.Windows.Application.Current?.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => {
                    StillViewer.m_StillViewer = new StillViewer(Window.GetWindow(owner), stillsCollection);
                    int numberOfStills = SettingProvider.Instance.GetSetting("Settings").GetValue<int>("NumberOfStills");
                    int stillResolution = SettingProvider.Instance.GetSetting("Settings").GetValue<int>("StillResolution");
                    // The width is stills × resolution plus a fixed 47. It is used directly
                    // whenever it stays under MaxWidth, whether that shrinks or grows the window.
                    if (numberOfStills * stillResolution + 17 + 30 < StillViewer.m_StillViewer.Width) {
                        StillViewer.m_StillViewer.Width = numberOfStills * stillResolution + 17 + 30;
                    }
                    else if (numberOfStills * stillResolution + 17 + 30 < StillViewer.m_StillViewer.MaxWidth) {
                        StillViewer.m_StillViewer.Width = numberOfStills * stillResolution + 17 + 30;
                    }
                    else {
                        // When one row is too wide, the count rises until a row reaches MaxWidth
                        // and then steps back one. Example: with resolution 100 and MaxWidth 800,
                        // 8 stills give 847, which fails, so 7 stills and a width of 747 are used.
                        int stillsPerRow = 1;
                        while (stillsPerRow * stillResolution + 17 + 30 < StillViewer.m_StillViewer.MaxWidth) {
                            stillsPerRow++;
                        }
                        stillsPerRow--;
                        StillViewer.m_StillViewer.Width = stillsPerRow * stillResolution + 17 + 30;
                    }
                    StillViewer.m_StillViewer.Show();
                }));
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged and names the calling member unless a name is passed.
        /// </summary>
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "") {
            if (PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}

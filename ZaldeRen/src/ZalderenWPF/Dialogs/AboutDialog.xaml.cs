/*
 * Code-behind for the About window: one button opens a fixed web address through the shell, and
 * the other opens the acknowledgements file whose path the settings provider supplies.
 */
namespace ZalderenWPF.Dialogs {
    using System.Diagnostics;
    using System.Windows;
    using Settings;
    using System.Windows.Controls;
    
    
    /// <summary>
    /// Interaction logic for AboutDialog.xaml
    /// </summary>
    public partial class AboutDialog : Window {
        
        public AboutDialog() {
            this.InitializeComponent();
        }
        
        private void ButtonVisitWebStite_Click(object sender, RoutedEventArgs e) {
            Process.Start("https://software-vendor.example/viewer");
        }
        
        private void ButtonAcknowledgments_Click(object sender, RoutedEventArgs e) {
            // Nothing happens when the file is missing, so the button does not fail silently with
            // an error from Process.Start.
            if (LongPath.File.Exists(SettingProvider.Instance.CompleteAcknowledgementsPath)) Process.Start(SettingProvider.Instance.CompleteAcknowledgementsPath);
        }
    }
}

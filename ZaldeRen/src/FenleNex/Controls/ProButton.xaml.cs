/*
 * User control that exposes one bindable flag, IsProLicence, for its XAML to react to.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenleNex.Controls
{
    /// <summary>
    /// Interaction logic for ProButton.xaml
    /// </summary>
    public partial class ProButton : UserControl
    {
        /// <summary>
        /// Registered with a default of false, so the flag reads false until it is set or bound.
        /// </summary>
        public static readonly DependencyProperty IsProLicenceProperty =
                DependencyProperty.Register("IsProLicence", typeof(bool), typeof(ProButton), new FrameworkPropertyMetadata(false));

        public ProButton()
        {
            InitializeComponent();           
        }

        public bool IsProLicence
        {
            get { return (bool)GetValue(IsProLicenceProperty); }
            set { SetValue(IsProLicenceProperty, value); }
        }


    }
}

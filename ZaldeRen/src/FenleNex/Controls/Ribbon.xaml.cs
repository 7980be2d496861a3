using System.Windows.Controls;

namespace FenleNex.Controls
{
    /// <summary>
    /// Interaction logic for Ribbon.xaml
    /// </summary>
    public partial class Ribbon : Button
    {
        /// <summary>
        /// Derives from Button, so it keeps click and command behaviour.
        /// </summary>
        public Ribbon()
        {
            InitializeComponent();
        }
    }
}

/*
 * Extends TextBox with a plain CueBanner string property and loads the control's XAML part in its
 * constructor.
 */
using System.Windows.Controls;

namespace ZaldeRen.Controls
{
    public partial class CueBannerTextBox : TextBox
    {
        public string CueBanner { get; set; }

        public CueBannerTextBox()
        {
            InitializeComponent();
        }
    }
}

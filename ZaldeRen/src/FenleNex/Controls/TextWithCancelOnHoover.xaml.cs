/*
 * A control that shows a text and a cancel button, forwarding the button's click to subscribers as
 * its own CancelClick event.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenleNex.Controls
{
    /// <summary>
    /// Interaction logic for TextWithCancelOnHoover.xaml
    /// </summary>
    public partial class TextWithCancelOnHoover : UserControl
    {
        /// <summary>
        /// Defaults to an empty string, so the text is never null unless set to null.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.RegisterAttached("Text", typeof(string), typeof(TextWithCancelOnHoover), new PropertyMetadata(string.Empty));

        public event System.EventHandler CancelClick;

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public TextWithCancelOnHoover()
        {
            InitializeComponent();
        }

        private void BWCOH_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Raised with this control as sender; with no subscribers the null-conditional call
            // does nothing.
            CancelClick?.Invoke(this, e);
        }
    }
}

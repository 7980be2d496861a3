/*
 * A user control with a content slot and an enabled flag, plus an attached MarginTop property that
 * any FrameworkElement can carry as a string. A change to that string is parsed, rounded up to a
 * whole number and written into the element's top margin, with the left, right and bottom margins
 * kept. Strings that fail to parse or convert are swallowed and the margin is left alone.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenleNex.Controls
{
    /// <summary>
    /// Interaction logic for PushingPanelTop.xaml
    /// </summary>
    public partial class PushingPanelTop : UserControl
    {
        /// <summary>
        /// Typed as object so the panel accepts any content; defaults to null.
        /// </summary>
        public static readonly DependencyProperty PushingContentProperty =
                                                   DependencyProperty.Register
                                                   (
                                                       "PushingContent",
                                                       typeof(object),
                                                       typeof(PushingPanelTop),
                                                       new UIPropertyMetadata(null)
                                                   );

        /// <summary>
        /// Starts as false unless a value is supplied.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty =
                                                   DependencyProperty.Register
                                                   (
                                                       "Enabled",
                                                       typeof(bool),
                                                       typeof(PushingPanelTop),
                                                       new PropertyMetadata(false)
                                                   );
        /// <summary>
        /// Registered as attached with a string type and only a change callback in its metadata, so
        /// it works on any element and reacts solely to actual value changes.
        /// </summary>
        public static readonly DependencyProperty MarginTopProperty =
                                                   DependencyProperty.RegisterAttached
                                                   (
                                                       "MarginTop",
                                                       typeof(string),
                                                       typeof(PushingPanelTop),
                                                       new UIPropertyMetadata(OnMarginTopPropertyChanged)
                                                   );

        public object PushingContent
        {
            get { return GetValue(PushingContentProperty); }
            set { SetValue(PushingContentProperty, value); }
        }

        public bool Enabled
        {
            get { return (bool)GetValue(EnabledProperty); }
            set { SetValue(EnabledProperty, value); }
        }
        /// <summary>
        /// Static accessors used by XAML for the attached property; restricted to FrameworkElement,
        /// the type that owns Margin.
        /// </summary>
        public static string GetMarginTop(FrameworkElement element)
        {
            return (string)element.GetValue(MarginTopProperty);
        }
        public static void SetMarginTop(FrameworkElement element, string value)
        {
            element.SetValue(MarginTopProperty, value);
        }
        private static void OnMarginTopPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Objects without a Margin are skipped silently.
            if (obj is FrameworkElement element)
            {
                try
                {
                    // Convert incoming value to a double.  Value is assumed to be a valid "length" string value.  If this 
                    // cast fails, the outer catch{} block will handle that. 
                    var numberFormat = new System.Globalization.NumberFormatInfo();
                    // The new NumberFormatInfo is independent of the user's culture, so "3.5" is
                    // read with "." as the decimal point everywhere.
                    numberFormat.NegativeSign = "-";

                    // If the new value is null the parse throws and the empty catch keeps the
                    // existing margin.
                    var newMargin = double.Parse((string)args.NewValue, numberFormat);

                    // Get current Margin on the Panel. 
                    Thickness margin = element.Margin;

                    // Set new value for Top element. 
                    margin.Top = System.Convert.ToInt32(System.Math.Ceiling(newMargin));

                    // Assign new Margin back to Panel. 
                    element.Margin = margin;
                }
                catch { }
            }
        }

        public PushingPanelTop()
        {
            InitializeComponent();
        }
    }
}

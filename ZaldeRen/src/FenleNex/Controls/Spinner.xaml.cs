/*
 * A spinner control whose size and color are attached dependency properties with a default of 20
 * by 20 and a transparent brush. Each property is marked AffectsRender, so changing it makes WPF
 * redraw the control, and each has a change callback that writes the new value to the instance
 * property of the same name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using log4net;

namespace FenleNex.Controls
{
    /// <summary>
    /// Interaction logic for Spinner.xaml
    /// </summary>
    public partial class Spinner : UserControl
    {
        /// <summary>
        /// Alpha is zero, so the default spinner brush is fully transparent until a color is set.
        /// </summary>
        private static Color m_DefaultValueColor = Color.FromArgb(0, 0, 0, 0);

        /// <summary>
        /// Typed as Int32, so values supplied in markup must convert to a whole number.
        /// </summary>
        public static readonly DependencyProperty SpinnerWidthProperty =
           DependencyProperty.RegisterAttached
            (
                "SpinnerWidth",
                typeof(Int32),
                typeof(Spinner),
                new FrameworkPropertyMetadata(20, FrameworkPropertyMetadataOptions.AffectsRender, OnSpinnerWidthChanged)
            );

        public static readonly DependencyProperty SpinnerHeightProperty =
            DependencyProperty.RegisterAttached
             (
                 "SpinnerHeight",
                 typeof(Int32),
                 typeof(Spinner),
                 new FrameworkPropertyMetadata(20, FrameworkPropertyMetadataOptions.AffectsRender, OnSpinnerHeightChanged)
             );

        /// <summary>
        /// The default brush is created once in the static metadata and is the same instance for
        /// every Spinner that does not set its own color.
        /// </summary>
        public static readonly DependencyProperty SpinnerColorProperty =
           DependencyProperty.RegisterAttached
            (
                "SpinnerColor",
                typeof(SolidColorBrush),
                typeof(Spinner),
                new FrameworkPropertyMetadata(new SolidColorBrush(m_DefaultValueColor), FrameworkPropertyMetadataOptions.AffectsRender, OnSpinnerColorChanged)
            );

        /// <summary>
        /// Casts the target to Spinner, so the callback expects the property to sit on a Spinner
        /// instance.
        /// </summary>
        private static void OnSpinnerWidthChanged(DependencyObject spinner, DependencyPropertyChangedEventArgs eventArgs)
        {
            ((Spinner)spinner).SpinnerWidth = (Int32)eventArgs.NewValue;
        }

        /// <summary>
        /// Plain wrappers over the dependency property; markup and bindings call GetValue and
        /// SetValue directly rather than going through these.
        /// </summary>
        public Int32 SpinnerWidth
        {
            get { return (Int32)GetValue(SpinnerWidthProperty); }
            set { SetValue(SpinnerWidthProperty, value); }
        }

        private static void OnSpinnerHeightChanged(DependencyObject spinner, DependencyPropertyChangedEventArgs eventArgs)
        {
            ((Spinner)spinner).SpinnerHeight = (Int32)eventArgs.NewValue;
        }

        public Int32 SpinnerHeight
        {
            get { return (Int32)GetValue(SpinnerHeightProperty); }
            set { SetValue(SpinnerHeightProperty, value); }
        }

        private static void OnSpinnerColorChanged(DependencyObject spinner, DependencyPropertyChangedEventArgs eventArgs)
        {
            ((Spinner)spinner).SpinnerColor = (SolidColorBrush)eventArgs.NewValue;
        }

        public SolidColorBrush SpinnerColor
        {
            get { return (SolidColorBrush)GetValue(SpinnerColorProperty); }
            set { SetValue(SpinnerColorProperty, value); }
        }

        public Spinner()
        {
            InitializeComponent();
        }
    }
}

using Sentry;
using System;
using System.Windows;

namespace ZaldeRen.ALVATRO_DependencyProperties
{
    /// <summary>
    /// Attached properties that change one side of an element's Margin, keeping the other three.
    /// </summary>
    public class Margin
    {
        public static readonly DependencyProperty LeftProperty = DependencyProperty.RegisterAttached("Left", typeof(Double), typeof(Margin), new PropertyMetadata(OnLeftPropertyChanged));
        
        /// <summary>
        /// Writes the margin directly without storing the attached value; non-FrameworkElement
        /// targets are ignored.
        /// </summary>
        public static void SetLeft(UIElement element, Double value)
        {
            if (element is FrameworkElement _fwElement)
            {
                Thickness _margin = _fwElement.Margin;
                _fwElement.Margin = new Thickness(value, _margin.Top, _margin.Right, _margin.Bottom);
            }
        }
        /// <summary>
        /// Always returns 0; the real side lives in Margin, not in this property.
        /// </summary>
        public static Double GetLeft(UIElement element)
        {
            return 0;
        }
        /// <summary>
        /// Runs when the value is set by binding or style; Thickness is a struct, so the copy is
        /// edited and written back.
        /// </summary>
        private static void OnLeftPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (obj is FrameworkElement _fwElement)
            {
                try
                {
                    Thickness _margin = _fwElement.Margin;
                    // The cast throws if the new value is not a Double; such failures are ignored
                    // and the margin stays unchanged.
                    _margin.Left = (Double)args.NewValue;
                    _fwElement.Margin = _margin;
                }
                catch
                {
                    // ignored
                } // Seems to be a bug with some ALVATRO controls when binding the Left Property. 
            }
        }

        public static readonly DependencyProperty TopProperty = DependencyProperty.RegisterAttached("Top", typeof(Double), typeof(Margin), new PropertyMetadata(OnTopPropertyChanged));
        /// <summary>
        /// Same rule as SetLeft, for the top side.
        /// </summary>
        public static void SetTop(UIElement element, Double value)
        {
            if (element is FrameworkElement _fwElement)
            {
                Thickness _margin = _fwElement.Margin;
                _fwElement.Margin = new Thickness(_margin.Left, value, _margin.Right, _margin.Bottom);
            }
        }
        public static Double GetTop(UIElement element)
        {
            return 0;
        }
        /// <summary>
        /// Same as the left handler, editing Top.
        /// </summary>
        private static void OnTopPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (obj is FrameworkElement _fwElement)
            {
                try
                {
                    Thickness _margin = _fwElement.Margin;
                    _margin.Top = (Double)args.NewValue;
                    _fwElement.Margin = _margin;
                }
                catch
                {
                    //ignored
                }                
            }
        }

        public static readonly DependencyProperty RightProperty = DependencyProperty.RegisterAttached("Right", typeof(Double), typeof(Margin), new PropertyMetadata(OnRightPropertyChanged));
        /// <summary>
        /// Same rule as SetLeft, for the right side.
        /// </summary>
        public static void SetRight(UIElement element, Double value)
        {
            if (element is FrameworkElement _fwElement)
            {
                Thickness _margin = _fwElement.Margin;
                _fwElement.Margin = new Thickness(_margin.Left, _margin.Top, value, _margin.Bottom);
            }
        }
        public static Double GetRight(UIElement element)
        {
            return 0;
        }
        /// <summary>
        /// Same as the left handler, editing Right.
        /// </summary>
        private static void OnRightPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (obj is FrameworkElement _fwElement)
            {
                try
                {
                    Thickness _margin = _fwElement.Margin;
                    _margin.Right = (Double)args.NewValue;
                    _fwElement.Margin = _margin;
                }
                catch
                {
                    //ignored
                }
            }
        }

        public static readonly DependencyProperty BottomProperty = DependencyProperty.RegisterAttached("Bottom", typeof(Double), typeof(Margin), new PropertyMetadata(OnBottomPropertyChanged));
        /// <summary>
        /// Same rule as SetLeft, for the bottom side.
        /// </summary>
        public static void SetBottom(UIElement element, Double value)
        {
            if (element is FrameworkElement _fwElement)
            {
                Thickness _margin = _fwElement.Margin;
                _fwElement.Margin = new Thickness(_margin.Left, _margin.Top, _margin.Right, value);
            }
        }
        public static Double GetBottom(UIElement element)
        {
            return 0;
        }
        /// <summary>
        /// Same as the left handler, editing Bottom.
        /// </summary>
        private static void OnBottomPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (obj is FrameworkElement _fwElement)
            {
                try
                {
                    Thickness _margin = _fwElement.Margin;
                    _margin.Bottom = (Double)args.NewValue;
                    _fwElement.Margin = _margin;
                }
                catch
                {
                    // ignored
                }
            }
        }
    }
}

/*
 * Attached Left, Top, Right and Bottom properties that each replace one side of a
 * FrameworkElement's Margin and keep the other three. A side can change by two routes. The static
 * Set methods rewrite Margin directly and store no property value. The change callbacks run when
 * the attached property itself is set, for example through a XAML binding. Both routes rebuild the
 * whole Thickness, because Margin is a struct value that cannot be edited in place. Elements that
 * are not FrameworkElements are left unchanged, and the Get methods report 0 for every element.
 */
using Sentry;
using System;
using System.Windows;

namespace ZaldeRen.ALVATRO_DependencyProperties
{
    public class Margin
    {
        /// <summary>
        /// Registered with a change callback so that bindings and SetValue calls on this attached
        /// property reach OnLeftPropertyChanged; the same pattern repeats for the other three
        /// sides.
        /// </summary>
        public static readonly DependencyProperty LeftProperty = DependencyProperty.RegisterAttached("Left", typeof(Double), typeof(Margin), new PropertyMetadata(OnLeftPropertyChanged));
        
        /// <summary>
        /// Writes the margin directly rather than through SetValue, so OnLeftPropertyChanged does
        /// not run for this call. Example: a margin of 5,10,5,10 with value 20 becomes 20,10,5,10.
        /// </summary>
        public static void SetLeft(UIElement element, Double value)
        {
            if (element is FrameworkElement frameworkElement)
            {
                Thickness margin = frameworkElement.Margin;
                frameworkElement.Margin = new Thickness(value, margin.Top, margin.Right, margin.Bottom);
            }
        }
        /// <summary>
        /// Returns 0 for any element; the value stored in LeftProperty is not read here.
        /// </summary>
        public static Double GetLeft(UIElement element)
        {
            return 0;
        }
        private static void OnLeftPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (obj is FrameworkElement frameworkElement)
            {
                try
                {
                    // Thickness is a struct, so the margin is copied, changed and assigned back as
                    // a whole; assigning to frameworkElement.Margin.Left directly would not
                    // compile.
                    Thickness margin = frameworkElement.Margin;
                    // The cast throws if the new value is not a Double; the surrounding catch
                    // drops that and leaves the margin as it was.
                    margin.Left = (Double)args.NewValue;
                    frameworkElement.Margin = margin;
                }
                catch
                {
                    // ignored
                } // Seems to be a bug with some ALVATRO controls when binding the Left Property. 
            }
        }

        public static readonly DependencyProperty TopProperty = DependencyProperty.RegisterAttached("Top", typeof(Double), typeof(Margin), new PropertyMetadata(OnTopPropertyChanged));
        public static void SetTop(UIElement element, Double value)
        {
            if (element is FrameworkElement frameworkElement)
            {
                Thickness margin = frameworkElement.Margin;
                // Same as SetLeft, but only the top side takes the new value.
                frameworkElement.Margin = new Thickness(margin.Left, value, margin.Right, margin.Bottom);
            }
        }
        public static Double GetTop(UIElement element)
        {
            return 0;
        }
        private static void OnTopPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (obj is FrameworkElement frameworkElement)
            {
                try
                {
                    Thickness margin = frameworkElement.Margin;
                    margin.Top = (Double)args.NewValue;
                    frameworkElement.Margin = margin;
                }
                catch
                {
                    //ignored
                }                
            }
        }

        public static readonly DependencyProperty RightProperty = DependencyProperty.RegisterAttached("Right", typeof(Double), typeof(Margin), new PropertyMetadata(OnRightPropertyChanged));
        public static void SetRight(UIElement element, Double value)
        {
            if (element is FrameworkElement frameworkElement)
            {
                Thickness margin = frameworkElement.Margin;
                frameworkElement.Margin = new Thickness(margin.Left, margin.Top, value, margin.Bottom);
            }
        }
        public static Double GetRight(UIElement element)
        {
            return 0;
        }
        private static void OnRightPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (obj is FrameworkElement frameworkElement)
            {
                try
                {
                    Thickness margin = frameworkElement.Margin;
                    margin.Right = (Double)args.NewValue;
                    frameworkElement.Margin = margin;
                }
                catch
                {
                    //ignored
                }
            }
        }

        public static readonly DependencyProperty BottomProperty = DependencyProperty.RegisterAttached("Bottom", typeof(Double), typeof(Margin), new PropertyMetadata(OnBottomPropertyChanged));
        public static void SetBottom(UIElement element, Double value)
        {
            if (element is FrameworkElement frameworkElement)
            {
                Thickness margin = frameworkElement.Margin;
                frameworkElement.Margin = new Thickness(margin.Left, margin.Top, margin.Right, value);
            }
        }
        public static Double GetBottom(UIElement element)
        {
            return 0;
        }
        private static void OnBottomPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (obj is FrameworkElement frameworkElement)
            {
                try
                {
                    Thickness margin = frameworkElement.Margin;
                    margin.Bottom = (Double)args.NewValue;
                    frameworkElement.Margin = margin;
                }
                catch
                {
                    // ignored
                }
            }
        }
    }
}

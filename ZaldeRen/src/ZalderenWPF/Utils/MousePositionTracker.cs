/*
 * Wraps one child element and stores the pointer position, measured against that child, in a
 * registered dependency property that bindings can read. Replacing the child moves the MouseMove
 * subscription from the old element to the new one.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace ZalderenWPF.Utils
{
    public class MousePositionTracker : Decorator
    {
        private static readonly DependencyProperty MousePositionProperty;
        static MousePositionTracker()
        {
            MousePositionProperty = DependencyProperty.Register("MousePosition", typeof(Point), typeof(MousePositionTracker));
        }
        public override UIElement Child
        {
            get
            {
                return base.Child;
            }
            set
            {
                // Unhooking the previous child first stops a replaced element from still updating
                // MousePosition.
                if (base.Child != null)
                    base.Child.MouseMove -= Child_MouseMove;

                base.Child = value;
                if (base.Child != null)
                    base.Child.MouseMove += Child_MouseMove;
            }
        }
        private void Child_MouseMove(object sender, MouseEventArgs e)
        {
            // Coordinates are relative to the child's top-left corner; a pointer 10 px right of it
            // and 5 px below gives (10,5).
            MousePosition = e.GetPosition(base.Child);
        }
        public Point MousePosition
        {
            get
            {
                return (Point)GetValue(MousePositionProperty);
            }
            set
            {
                SetValue(MousePositionProperty, value);
            }
        }
    }
}

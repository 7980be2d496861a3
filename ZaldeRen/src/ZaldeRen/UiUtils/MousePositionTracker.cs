/*
 * A Decorator that keeps the mouse position relative to its child in the MousePosition dependency
 * property, so it can be bound. The Child setter moves the MouseMove handler from the old child to
 * the new one, so only the current child is tracked. The value changes only while the mouse moves
 * over the child and otherwise keeps its last position.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace ZaldeRen.UiUtils
{
    public class MousePositionTracker : Decorator
    {
        public override UIElement Child
        {
            get
            {
                return base.Child;
            }
            set
            {
                if (base.Child != null)
                {
                    // Detaching from the old child first keeps a replaced child from still
                    // updating this position.
                    base.Child.MouseMove -= Child_MouseMove;
                }

                base.Child = value;

                if (base.Child != null)
                {
                    base.Child.MouseMove += Child_MouseMove;
                }
            }
        }

        private void Child_MouseMove(object sender, MouseEventArgs e)
        {
            this.MousePosition = e.GetPosition(base.Child);
        }

        /// <summary>
        /// Registered without metadata, so until the first move the value is default(Point), which
        /// is (0,0).
        /// </summary>
        private static readonly DependencyProperty MousePositionProperty;

        static MousePositionTracker()
        {
            MousePositionProperty = DependencyProperty.Register
                ("MousePosition", typeof(Point), typeof(MousePositionTracker));
        }

        public Point MousePosition
        {
            get => (Point)GetValue(MousePositionProperty);
            set => SetValue(MousePositionProperty, value);
        }
    }
}

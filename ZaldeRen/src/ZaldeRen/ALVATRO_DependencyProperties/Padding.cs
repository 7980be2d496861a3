/*
 * Lets XAML or code change one side of a Control's Padding without restating the other three
 * sides. Each of the four attached double properties maps to one side of the Thickness. The static
 * setters write Control.Padding directly. The change callbacks copy the current Thickness, replace
 * one side and assign it back whenever a value arrives through the property system. Elements that
 * are not a Control are left unchanged.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZaldeRen.ALVATRO_DependencyProperties
{
	public class Padding
	{
		#region Left/Top/Right/Bottom
		/// <summary>
		/// The metadata gives no default, so each attached value starts at 0.0, and a callback runs
		/// only when the new value differs from the stored one.
		/// </summary>
		public static readonly DependencyProperty LeftProperty = DependencyProperty.RegisterAttached("Left", typeof(double), typeof(Padding), new PropertyMetadata(OnLeftPropertyChanged));
		public static readonly DependencyProperty TopProperty = DependencyProperty.RegisterAttached("Top", typeof(double), typeof(Padding), new PropertyMetadata(OnTopPropertyChanged));
		public static readonly DependencyProperty RightProperty = DependencyProperty.RegisterAttached("Right", typeof(double), typeof(Padding), new PropertyMetadata(OnRightPropertyChanged));
		public static readonly DependencyProperty BottomProperty = DependencyProperty.RegisterAttached("Bottom", typeof(double), typeof(Padding), new PropertyMetadata(OnBottomPropertyChanged));

		/// <summary>
		/// Builds a new Thickness from the current Padding with only Left replaced: Padding
		/// (1,2,3,4) with value 10 gives (10,2,3,4). The attached value itself is not stored, so
		/// OnLeftPropertyChanged does not run for this call.
		/// </summary>
		public static void SetLeft(UIElement element, double value)
		{
			Control control = element as Control;
			if (control != null)
			{
				Thickness padding = control.Padding;
                control.Padding = new Thickness(value, padding.Top, padding.Right, padding.Bottom);
			}
		}
		/// <summary>
		/// Returns 0 whatever the element's Padding or attached value is.
		/// </summary>
		public static double GetLeft(UIElement element)
		{
			return 0;
		}
		/// <summary>
		/// Thickness is a struct, so the side is changed on a local copy and the copy is assigned
		/// back; writing control.Padding.Left directly would not compile.
		/// </summary>
		private static void OnLeftPropertyChanged(DependencyObject obj,
                                                  DependencyPropertyChangedEventArgs args)
		{
			Control control = obj as Control;
			if (control != null)
			{
				try
				{
					Thickness padding = control.Padding;
					padding.Left = (double)args.NewValue;
					control.Padding = padding;
				}
				catch { }
			}
		}

		/// <summary>
		/// Follows the same pattern as SetLeft for the Top side: Padding (1,2,3,4) with value 10
		/// gives (1,10,3,4).
		/// </summary>
		public static void SetTop(UIElement element, double value)
		{
			Control control = element as Control;
			if (control != null)
			{
				Thickness padding = control.Padding;
                control.Padding = new Thickness(padding.Left, value, padding.Right, padding.Bottom);
			}
		}
		public static double GetTop(UIElement element)
		{
			return 0;
		}
		private static void OnTopPropertyChanged(DependencyObject obj,
                                                  DependencyPropertyChangedEventArgs args)
		{
			Control control = obj as Control;
			if (control != null)
			{
				try
				{
					Thickness padding = control.Padding;
					padding.Top = (double)args.NewValue;
					control.Padding = padding;
				}
				catch { }
			}
		}

		/// <summary>
		/// Right and Bottom follow the Left pattern, and each changes only its own side of the
		/// Thickness.
		/// </summary>
		public static void SetRight(UIElement element, double value)
		{
			Control control = element as Control;
			if (control != null)
			{
				Thickness padding = control.Padding;
                control.Padding = new Thickness(padding.Left, padding.Top, value, padding.Bottom);
			}
		}
		public static double GetRight(UIElement element)
		{
			return 0;
		}
		private static void OnRightPropertyChanged(DependencyObject obj,
                                                  DependencyPropertyChangedEventArgs args)
		{
			Control control = obj as Control;
			if (control != null)
			{
				try
				{
					Thickness padding = control.Padding;
					padding.Right = (double)args.NewValue;
					control.Padding = padding;
				}
				catch { }
			}
		}

		public static void SetBottom(UIElement element, double value)
		{
			Control control = element as Control;
			if (control != null)
			{
				Thickness padding = control.Padding;
                control.Padding = new Thickness(padding.Left, padding.Top, padding.Right, value);
			}
		}
		public static double GetBottom(UIElement element)
		{
			return 0;
		}
		private static void OnBottomPropertyChanged(DependencyObject obj,
                                                  DependencyPropertyChangedEventArgs args)
		{
			Control control = obj as Control;
			if (control != null)
			{
				try
				{
					Thickness padding = control.Padding;
					padding.Bottom = (double)args.NewValue;
					control.Padding = padding;
				}
				catch { }
			}
		}
		#endregion
	}
}

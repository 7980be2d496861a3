/*
 * Holds one string dependency property on a Freezable. CreateInstanceCore gives Freezable the new
 * instance it uses when cloning, and the change callback stores the incoming value back in its
 * string form.
 */
using System.Windows;

namespace ZaldeRen.ALVATRO_DependencyProperties
{
	public class ValueHolder : Freezable
	{
		public static readonly DependencyProperty ValueProperty = DependencyProperty.RegisterAttached("Value", typeof(string), typeof(ValueHolder), new PropertyMetadata(OnValuePropertyChanged));

		public string Value
		{
			get { return (string)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		private static void OnValuePropertyChanged(DependencyObject obj,
                                                   DependencyPropertyChangedEventArgs args)
		{
			(obj as ValueHolder).Value = args.NewValue?.ToString();
		}

		protected override Freezable CreateInstanceCore()
		{
			return new ValueHolder();
		}
	}
}

using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace WpfApp.Control
{
	public static class ControlExtend
	{
		public static bool IsInDesignMode(this System.Windows.Controls.Control control)
		{
			return true;
		}

		public static DependencyProperty RegisterProperty(string propertyName, Type propertyType, Type controlType, object def)
		{
			return DependencyProperty.Register(propertyName, propertyType, controlType, new PropertyMetadata(def));
		}

		/// <summary>
		/// Registers a property whose default is its type's default value.
		/// </summary>
		public static DependencyProperty RegisterProperty(string propertyName, Type propertyType, Type controlType)
		{
			return RegisterProperty(propertyName, propertyType, controlType, propertyType.IsValueType ? Activator.CreateInstance(propertyType) : null);
		}

		/// <summary>
		/// The colours an item can be marked with, by their index.
		/// </summary>
		public static readonly Brush[] ColorList = { Brushes.Gray, Brushes.Red, Brushes.Orange, Brushes.Yellow, Brushes.Green, Brushes.Cyan, Brushes.Blue, Brushes.Purple };

		/// <summary>
		/// The brushes of a selected [0] and a not selected [1] item.
		/// </summary>
		public static readonly Brush[] SelectList = { Brushes.LimeGreen, Brushes.Transparent };

		/// <summary>
		/// Has bindings and triggers see a property's new value when it changed.
		/// </summary>
		public static void RaisePropertyChanged(DependencyObject obj, object oldValue, object newValue, DependencyProperty property)
		{
			if (!Equals(oldValue, newValue))
				obj.InvalidateProperty(property);
		}

		/// <summary>
		/// Runs the action on the UI thread; an exception it throws is traced, not thrown.
		/// </summary>
		public static void SafeInvoke(Action action)
		{
			try
			{
				var dispatcher = Application.Current?.Dispatcher;
				if (dispatcher == null || dispatcher.CheckAccess())
					action();
				else
					dispatcher.Invoke(action);
			}
			catch (Exception ex)
			{
				Trace.TraceError(ex.Message);
			}
		}

		/// <summary>
		/// True (the key is to be swallowed) unless it can take part in typing a number.
		/// </summary>
		public static bool ValidKey(KeyEventArgs e)
		{
			Key k = e.Key;
			bool number = (k >= Key.D0 && k <= Key.D9) || (k >= Key.NumPad0 && k <= Key.NumPad9) || k == Key.OemMinus || k == Key.Subtract
				|| k == Key.OemPeriod || k == Key.Decimal || k == Key.Back || k == Key.Delete || k == Key.Left || k == Key.Right
				|| k == Key.Tab || k == Key.Enter;
			return !number;
		}

		/// <summary>
		/// Returns null for any T that is not strictly derived from FrameworkElement
		/// (FrameworkElement itself is excluded), when no element has that name, or when the named
		/// element is not a T.
		/// </summary>
		public static T GetControl<T>(this System.Windows.Controls.Control ctrl, string ctrlname, ref T c) where T : class
		{
			// Any exception from the lookup or the cast is swallowed and ends in the null result
			// below.
			try
			{
				if (typeof(T).IsSubclassOf(typeof(FrameworkElement)))
				{
					return (T)(object)ctrl.FindName(ctrlname);
				}
			}
			catch
			{
			}
			return default(T);
		}

		/// <summary>
		/// The nearest element of type T above d (visual tree, else logical tree); null when there is none.
		/// </summary>
		public static T FindParent<T>(this DependencyObject d) where T : DependencyObject
		{
			DependencyObject p = d;
			do
				p = (p is Visual ? VisualTreeHelper.GetParent(p) : null) ?? LogicalTreeHelper.GetParent(p);
			while (p != null && !(p is T));
			return (T)p;
		}

		public static void HideBoundingBox(object root)
		{
		}

		/// <summary>
		/// The slider position of a stored value, by convert; convertBack, the way back, must lead
		/// to the value again, else (e.g. an infinite position) the value is returned unconverted.
		/// </summary>
		public static double SliderConvert(this double value, NewSlider.ValueConvert convert, NewSlider.ValueConvert convertBack)
		{
			double pos = convert(value);
			return Math.Abs(convertBack(pos) - value) <= 1e-9 * Math.Max(1, Math.Abs(value)) ? pos : value;
		}

		/// <summary>
		/// A text element with the text at the font size.
		/// </summary>
		public static System.Windows.Controls.TextBlock TextBlock(string text, double fontSize)
		{
			return new System.Windows.Controls.TextBlock { Text = text, FontSize = fontSize, VerticalAlignment = VerticalAlignment.Center };
		}

		/// <summary>
		/// A text element with the text at the font size, in the style and with the margin.
		/// </summary>
		public static System.Windows.Controls.TextBlock TextBlock(string text, double fontSize, Style style, Thickness margin)
		{
			System.Windows.Controls.TextBlock tb = TextBlock(text, fontSize);
			tb.Style = style;
			tb.Margin = margin;
			return tb;
		}

		/// <summary>
		/// Fills the list box with an item for each row of the table, showing the row's column as
		/// text (the items it had are dropped).
		/// </summary>
		public static void ItemFromColumn(this System.Windows.Controls.ListBox box, System.Data.DataTable table, string column)
		{
			box.Items.Clear();
			foreach (System.Data.DataRow row in table.Rows)
				box.Items.Add(new System.Windows.Controls.ListBoxItem { Content = Convert.ToString(row[column]) });
		}
	}
}

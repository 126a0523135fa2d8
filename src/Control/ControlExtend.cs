using System;
using System.Windows;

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

		public static void HideBoundingBox(object root)
		{
		}
	}
}

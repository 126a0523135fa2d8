/*
 * Declares GainControl as a Button subclass along with its per-instance fields, with max and min
 * defaulting to 80 and -80.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

using AppHelper;
using DevOperate;
using System.Windows.Media.Animation;
using System.Runtime.CompilerServices;
using AppControl.Common;

namespace WpfApp.Control
{
	/// <summary>
	/// GainControl.xaml 的交互逻辑
	/// </summary>
	public partial class GainControl : Button
	{

		#region Proerty Define

		private Dictionary<string, InputTypeStyle> InputTypeStyleMap;

		public bool multiSelect = false;

		private float max = 80.0f;
		private float min = -80.0f;
		private int times = 0;

		private DispatcherSynchronizationContext dsc;

		private TimeSpan delay;

		/// <summary>
		/// Static, so one counter is shared by all instances; the static constructor sets it to 0.
		/// </summary>
		private static int seed;

		private double oldval;

		#endregion
	}
}

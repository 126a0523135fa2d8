/*
 * Two static, parameterless events, one for input and one for output channel changes, shared by
 * every GainControl instance.
 */
using System;
using System.Windows;
using System.Windows.Controls;


namespace WpfApp.Control
{
	public partial class GainControl
	{
		#region Events

		public static event Action InChannelChanged;

		public static event Action OutChannelChanged;
		#endregion
	}
}

/*
 * Declares the dependency property and routed event fields and fills them in the static
 * constructor, which runs once before the type is first used. That constructor also creates the
 * two static dictionaries that the selection methods rely on, so they exist before any instance
 * does.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Threading;


using AppHelper;
using DevOperate;

namespace WpfApp.Control
{
	public partial class GainControl
	{
		#region Dependency Properties

		#region InputType


		public static readonly DependencyProperty InputTypeProperty;
		#endregion
		#region IsSelected

		public static readonly DependencyProperty IsSelectedProperty;
		#endregion
		#region GainControlBG

		public static readonly DependencyProperty GainControlBGProperty;
		#endregion
		#region MainColor

		public static readonly DependencyProperty MainColorProperty;
		#endregion
		#region SelectedMainColor

		public static readonly DependencyProperty SelectedMainColorProperty;
		#endregion
		#region ShadowColor

		public static readonly DependencyProperty ShadowColorProperty;
		#endregion
		#region MaskHeight

		public static readonly DependencyProperty MaskHeightProperty;
		#endregion
		#region VU

		public static readonly DependencyProperty VUProperty;
		#endregion
		#region ChannelType

		public static readonly DependencyProperty ChannelTypeProperty;
		#endregion
		#region Channel

		public static readonly DependencyProperty ChannelProperty;
		#endregion
		#region ChannelName

		public static readonly DependencyProperty ChannelNameProperty;
		#endregion
		#endregion

		#region Routed Events
		/// <summary>
		/// Registered with RoutingStrategy.Direct, so it is raised on this control only and does
		/// not bubble or tunnel.
		/// </summary>
		public static readonly RoutedEvent VUChangedRoutedEvent;

		public event EventHandler VUChanged;
		#endregion

		static GainControl()
		{
			// global old style props defs
			VUChangedRoutedEvent = EventManager.RegisterRoutedEvent("VUChanged", RoutingStrategy.Direct, typeof(RoutedEvent), typeof(GainControl));
			// custom events initial

			InChannelChanged = null;
			OutChannelChanged = null;
			// container
			_selectedGainControl = new Dictionary<string, GainControl>();
			_gainControlMap = new Dictionary<string, GainControl>();
			seed = 0;
//--------------------------Dependency Property----------------------------------------------------------//
			IsSelectedProperty = ControlExtend.RegisterProperty(
			    "IsSelected",
			    typeof(bool),
			    typeof(GainControl),
			    false);
			// Each property is registered through ControlExtend.RegisterProperty with its name,
			// value type, owner type and default value; the brush defaults are Transparent.
			GainControlBGProperty = ControlExtend.RegisterProperty(
				"GainControlBG",
				typeof(System.Windows.Media.Brush),
				typeof(GainControl),
			    System.Windows.Media.Brushes.Transparent);
			MainColorProperty = ControlExtend.RegisterProperty(
				"MainColor",
				typeof(System.Windows.Media.Brush),
				typeof(GainControl),
			    System.Windows.Media.Brushes.Transparent);
			SelectedMainColorProperty = ControlExtend.RegisterProperty(
				"SelectedMainColor",
				typeof(System.Windows.Media.Brush),
				typeof(GainControl),
			    System.Windows.Media.Brushes.Transparent);
			// default(Color) has all four channels at zero, which is fully transparent black.
			ShadowColorProperty = ControlExtend.RegisterProperty(
				"ShadowColor",
				typeof(System.Windows.Media.Color),
				typeof(GainControl),
			    default(System.Windows.Media.Color));
			MaskHeightProperty = ControlExtend.RegisterProperty(
				"MaskHeight",
				typeof(double),
				typeof(GainControl),
				1.0);
			VUProperty = ControlExtend.RegisterProperty(
				"VU",
				typeof(double),
				typeof(GainControl),
				0.0);
			// With these defaults, a control with nothing set filters for channel type "in" and
			// channel "0" in UpdateGain.
			ChannelTypeProperty = ControlExtend.RegisterProperty(
				"ChannelType",
				typeof(string),
				typeof(GainControl),
				"in");
			ChannelProperty = ControlExtend.RegisterProperty(
				"Channel",
				typeof(string),
				typeof(GainControl),
				"0");
			ChannelNameProperty = ControlExtend.RegisterProperty(
				"ChannelName",
				typeof(string),
				typeof(GainControl),
				"0");
			// The default is the four-character string "null", not a null reference. After
			// registration, the default style key is overridden so that WPF looks up an implicit
			// style keyed by the GainControl type instead of using Button's style.
			InputTypeProperty = ControlExtend.RegisterProperty(
				"InputType",
				typeof(string),
				typeof(GainControl),
				"null");
			//--------------------------Dependency Property----------------------------------------------------------//
			DefaultStyleKeyProperty.OverrideMetadata(
				typeof(GainControl),
				new FrameworkPropertyMetadata(typeof(GainControl)));
		}
	}
}

using System;
using System.Windows;
using DevOperate;

namespace WpfApp.Control
{
    /// <summary>Raised by a channel's control with the channel and the slider's change.</summary>
    public delegate void ChannelValueChangedHandler(string channel, RoutedPropertyChangedEventArgs<double> e);

    /// <summary>Raised by a channel's control with the channel and the new switch value (0 or 1).</summary>
    public delegate void ChannelSwitchChangedHandler(string channel, byte value);

    /// <summary>
    /// One output channel's compressor and limiter: their on/off buttons and sliders. Each slider
    /// shows the current device's parameter "&lt;Channel&gt;_&lt;name&gt;" (its ValueCode); the
    /// page writes what the user changes.
    /// </summary>
    public partial class ALLimitControl : System.Windows.Controls.UserControl
    {
        /// <summary>The parameter names the sliders show, after the channel.</summary>
        public const string CompThreshold = "OutCompThreshold", CompRatio = "OutCompRatio", CompKnee = "OutCompKnee",
            CompAttack = "OutCompAttack", CompRelease = "OutCompRelease", Limit = "OutLimit";

        private string _channel;
        private bool _reseting;

        public ALLimitControl()
        {
            InitializeComponent();
        }

        public TextSlider SliderThrd => _sliderThrd;
        public TextSlider SliderRatio => _sliderRatio;
        public TextSlider SliderKnee => _sliderKnee;
        public TextSlider SliderAttack => _sliderAttack;
        public TextSlider SliderRelease => _sliderRelease;
        public TextSlider SliderLimit => _sliderLimit;
        public TextSlider SliderClipRelease => _sliderClipRelease;

        /// <summary>The output channel the control is for; it sets the sliders' parameter keys.</summary>
        public string Channel
        {
            get { return _channel; }
            set
            {
                _channel = value;
                SliderThrd.ValueCode = value + "_" + CompThreshold;
                SliderRatio.ValueCode = value + "_" + CompRatio;
                SliderKnee.ValueCode = value + "_" + CompKnee;
                SliderAttack.ValueCode = value + "_" + CompAttack;
                SliderRelease.ValueCode = value + "_" + CompRelease;
                SliderLimit.ValueCode = value + "_" + Limit;
                SliderClipRelease.ValueCode = value + "_" + ParamsDefine.OutLimitRelease;
            }
        }

        /// <summary>Whether the compressor's switch is on.</summary>
        public bool CompBypassSelect
        {
            get { return _btnCompBypass.IsChecked == true; }
            set { _btnCompBypass.IsChecked = value; }
        }

        /// <summary>Whether the limiter's switch is on.</summary>
        public bool LimitBypassSelect
        {
            get { return _btnLimitBypass.IsChecked == true; }
            set { _btnLimitBypass.IsChecked = value; }
        }

        public event ChannelValueChangedHandler SliderThrdValueChanged;
        public event ChannelValueChangedHandler SliderRatioValueChanged;
        public event ChannelValueChangedHandler SliderKneeValueChanged;
        public event ChannelValueChangedHandler SliderAttackValueChanged;
        public event ChannelValueChangedHandler SliderReleaseValueChanged;
        public event ChannelValueChangedHandler SliderLimitValueChanged;
        public event ChannelValueChangedHandler SliderClipReleaseValueChanged;

        /// <summary>Raised when the user switches the compressor or the limiter.</summary>
        public event ChannelSwitchChangedHandler CompBypassChanged;
        public event ChannelSwitchChangedHandler ClipBypassChanged;

        /// <summary>Raised when any slider's value changes, also when the device's value is shown.</summary>
        public event RoutedPropertyChangedEventHandler<double> ValueChanged;

        /// <summary>Shows the switches as the current device holds them.</summary>
        public void ResetButton()
        {
            DevMess dm = DevMess.CurDevMess;
            if (dm == null || Channel == null)
                return;
            CompBypassSelect = Convert.ToInt32(dm.ValueOrReadLinked(Channel + "_" + ParamsDefine.OutCompBypass) ?? 0) != 0;
            LimitBypassSelect = Convert.ToInt32(dm.ValueOrReadLinked(Channel + "_" + ParamsDefine.OutLimitBypass) ?? 0) != 0;
        }

        /// <summary>Shows the sliders' values as the current device holds them; one it does not hold is left as it is.</summary>
        public void ResetSmallComp()
        {
            DevMess dm = DevMess.CurDevMess;
            if (dm == null || Channel == null)
                return;
            _reseting = true;
            ShowValues(dm, SliderThrd, SliderRatio, SliderKnee, SliderAttack, SliderRelease, SliderLimit, SliderClipRelease);
            _reseting = false;
        }

        /// <summary>
        /// Shows the sliders' values as the device holds them under their keys (ValueCode), read
        /// from it while it answers; one it does not hold is left as it is.
        /// </summary>
        internal static void ShowValues(DevMess dm, params TextSlider[] sliders)
        {
            foreach (TextSlider s in sliders)
            {
                object value = dm.ValueOrReadLinked(s.ValueCode);
                if (value != null)
                    s.Value = Convert.ToDouble(value);
            }
        }

        /// <summary>Makes the switches and sliders read-only (the page is disabled).</summary>
        public void ResetControlReadonly()
        {
            foreach (UIElement e in new UIElement[] { _btnCompBypass, _btnLimitBypass, SliderThrd, SliderRatio, SliderKnee, SliderAttack, SliderRelease, SliderLimit, SliderClipRelease })
                e.IsEnabled = false;
        }

        /// <summary>A click switches the compressor over and tells of it.</summary>
        private void btnCompBypass_Click(object sender, RoutedEventArgs e)
        {
            CompBypassSelect = !CompBypassSelect;
            CompBypassChanged?.Invoke(Channel, (byte)(CompBypassSelect ? 1 : 0));
        }

        private void btnLimitBypass_Click(object sender, RoutedEventArgs e)
        {
            LimitBypassSelect = !LimitBypassSelect;
            ClipBypassChanged?.Invoke(Channel, (byte)(LimitBypassSelect ? 1 : 0));
        }

        /// <summary>Tells of a slider's change; one not made by ResetSmallComp is also told as that slider's own event.</summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ValueChanged?.Invoke(this, e);
            if (_reseting)
                return;
            if (sender == SliderThrd) SliderThrdValueChanged?.Invoke(Channel, e);
            else if (sender == SliderRatio) SliderRatioValueChanged?.Invoke(Channel, e);
            else if (sender == SliderKnee) SliderKneeValueChanged?.Invoke(Channel, e);
            else if (sender == SliderAttack) SliderAttackValueChanged?.Invoke(Channel, e);
            else if (sender == SliderRelease) SliderReleaseValueChanged?.Invoke(Channel, e);
            else if (sender == SliderLimit) SliderLimitValueChanged?.Invoke(Channel, e);
            else if (sender == SliderClipRelease) SliderClipReleaseValueChanged?.Invoke(Channel, e);
        }
    }
}

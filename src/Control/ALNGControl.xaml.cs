using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using DevOperate;

namespace WpfApp.Control
{
    /// <summary>
    /// One noise gate group (Nm, e.g. "G1") of an input channel (Ch): its on switch, threshold and
    /// attack and release times, shown from the current device's parameters
    /// "ALNG_GROUP&lt;group&gt;_…&lt;Ch&gt;".
    /// </summary>
    public partial class ALNGControl : System.Windows.Controls.UserControl
    {
        private bool _reseting, _isSelect;
        private double _horzValue, _vertValue;

        public ALNGControl()
        {
            InitializeComponent();
        }

        /// <summary>The input channel.</summary>
        public string Ch { get; set; } = "0";

        /// <summary>The group's name; its second character is the group's number.</summary>
        public string Nm
        {
            get { return _txtName.Text; }
            set { _txtName.Text = value; }
        }

        /// <summary>The control's place among the page's gates.</summary>
        public int Index { get; set; }

        private string Group
        {
            get { return Nm != null && Nm.Length > 1 ? Nm[1].ToString() : "1"; }
        }

        /// <summary>The keys of the group's threshold (thousandths of a dB), attack and release (ms) for the channel.</summary>
        internal string ThresholdKey => $"ALNG_GROUP{Group}_THRESHOLD_VALUE{Ch}";
        internal string AttackKey => $"ALNG_GROUP{Group}_ATTACK_TIME{Ch}";
        internal string ReleaseKey => $"ALNG_GROUP{Group}_RELEASE_TIME{Ch}";
        private string BypassKey => $"ALNG_GROUP{Group}_BYPASS";

        /// <summary>Whether the gate is on.</summary>
        public bool IsOpened
        {
            get { return _btnOpen.IsChecked == true; }
            set { _btnOpen.IsChecked = value; }
        }

        /// <summary>Whether the control is the page's selected one; it is then framed.</summary>
        public bool IsSelect
        {
            get { return _isSelect; }
            set
            {
                _isSelect = value;
                _bdSelect.BorderBrush = value ? Brushes.Orange : Brushes.Transparent;
            }
        }

        /// <summary>The threshold, as shown across and up (dB).</summary>
        public double HorzValue
        {
            get { return _horzValue; }
            set { _horzValue = value; ShowThreshold(); }
        }

        public double VertValue
        {
            get { return _vertValue; }
            set { _vertValue = value; ShowThreshold(); }
        }

        /// <summary>The attack and release times as text; null shows none.</summary>
        public string TimeValue
        {
            get { return _txtTime.Text; }
            set { _txtTime.Text = value ?? ""; }
        }

        public TextSlider SliderThrd => _sliderThrd;
        public TextSlider SliderAttack => _sliderAttack;
        public TextSlider SliderRelease => _sliderRelease;

        public event ChannelValueChangedHandler SliderThrdValueChanged;
        public event ChannelValueChangedHandler SliderAttackValueChanged;
        public event ChannelValueChangedHandler SliderReleaseValueChanged;

        /// <summary>Raised with the channel and the new bypass (0: on) when the user switches the gate.</summary>
        public event ChannelSwitchChangedHandler BypassChanged;

        /// <summary>Raised by OnValueChanged, when the group's values on the device changed.</summary>
        public event RoutedPropertyChangedEventHandler<double> ValueChanged;

        /// <summary>Shows the group's values as the current device holds them.</summary>
        public void ResetParams()
        {
            DevMess dm = DevMess.CurDevMess;
            if (dm == null)
                return;
            _reseting = true;
            object threshold = dm.ValueOrReadLinked(ThresholdKey), attack = dm.ValueOrReadLinked(AttackKey), release = dm.ValueOrReadLinked(ReleaseKey), bypass = dm.ValueOrReadLinked(BypassKey);
            if (threshold != null)
                SliderThrd.Value = Convert.ToDouble(threshold) / 1000.0;
            if (attack != null)
                SliderAttack.Value = Convert.ToDouble(attack);
            if (release != null)
                SliderRelease.Value = Convert.ToDouble(release);
            if (bypass != null)
                IsOpened = Convert.ToInt32(bypass) == 0;
            _reseting = false;
        }

        /// <summary>The group's values changed on the device: shows them and tells of it.</summary>
        public void OnValueChanged()
        {
            double old = SliderThrd.Value;
            ResetParams();
            ValueChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<double>(old, SliderThrd.Value));
        }

        /// <summary>Reads the group's level values (threshold, attack, release) from the device again, in the background, and shows them.</summary>
        public void UpdateRmsDrc()
        {
            DevMess dm = DevMess.CurDevMess;
            if (dm == null)
                return;
            string[] keys = { ThresholdKey, AttackKey, ReleaseKey, BypassKey };
            Task.Run(() =>
            {
                foreach (string key in keys)
                    dm.Read(key);
                Dispatcher.BeginInvoke(new Action(ResetParams));
            });
        }

        private void ShowThreshold()
        {
            _txtThreshold.Text = HorzValue.ToString("0.0") + " / " + VertValue.ToString("0.0") + " dB";
        }

        /// <summary>Switches the gate over on the current device and tells of it.</summary>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            IsOpened = !IsOpened;
            byte bypass = (byte)(IsOpened ? 0 : 1);
            DevMess.CurDevMess?.Write(BypassKey, bypass);
            BypassChanged?.Invoke(Ch, bypass);
        }

        /// <summary>Tells of a change the user makes to a slider, as that slider's event.</summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (_reseting)
                return;
            if (sender == SliderThrd) SliderThrdValueChanged?.Invoke(Ch, e);
            else if (sender == SliderAttack) SliderAttackValueChanged?.Invoke(Ch, e);
            else if (sender == SliderRelease) SliderReleaseValueChanged?.Invoke(Ch, e);
        }
    }
}

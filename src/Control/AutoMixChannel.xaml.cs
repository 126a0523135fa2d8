using Call;
using DevOperate;
using System;
using System.CodeDom.Compiler;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WpfApp.Control
{
    public partial class AutoMixChannel : UserControl
    {
        /// <summary>
        /// Registered once by the static constructor through ControlExtend; the private setter
        /// keeps other code from replacing it.
        /// </summary>
        public static DependencyProperty ChannelProperty
        {
            get;
            private set;
        }

        private DataRow CurRow
        {
            get
            {
                try
                {
                    // No current device means no row, so callers must handle null rather than an
                    // exception.
                    if (CSysMess.CurDev == null)
                    {
                        return null;
                    }
                    // Takes the first row of the channel query; an empty result throws inside the
                    // try and ends up as null, like a missing device.
                    return UCommon.ProjectChannels(this.Channel.ToLower(), UCommon.GetOption("Device", "DevController")).Rows[0];
                }
                catch
                {
                }
                return null;
            }
        }

        private DevMess CurMess
        {
            get
            {
                // Throws if no device is current, unlike CurRow, so check CSysMess.CurDev before
                // reading this.
                return CSysMess.CurDev.Dev.GetDevMess;
            }
        }

        public string Channel
        {
            get
            {
                // Convert.ToString turns an unset or null value into an empty string, so the
                // getter never returns null.
                return Convert.ToString(base.GetValue(ChannelProperty));
            }
            set
            {
                // Stored lower-cased so lookups match whatever case the caller used; a null value
                // throws here.
                base.SetValue(ChannelProperty, value.ToLower());
            }
        }

        static AutoMixChannel()
        {
            ChannelProperty = ControlExtend.RegisterProperty("Channel", typeof(string), typeof(AutoMixChannel), string.Empty);
        }

        public AutoMixChannel()
        {
            InitializeComponent();
            CSysMess.CurDeviceChanged += CSysMess_CurDeviceChanged;
        }

        /// <summary>The names of the channel's automix parameters ("&lt;channel&gt;_AUTOMIX_&lt;name&gt;" on the device).</summary>
        private const string GainName = "Gain", PRName = "PR", ExName = "Ex", BypassName = "Bypass", MuteName = "Mute", PREnableName = "PR Enable";

        /// <summary>The key of the channel's automix parameter name on the device (e.g. "IN1_AUTOMIX_GAIN").</summary>
        private string ParamKey(string name)
        {
            return DevHelper.ParamKey((string)CurRow["Name"], "AutoMix " + name);
        }

        /// <summary>The value the current device holds for the channel's parameter name (read from it while it answers); null when there is none.</summary>
        private object Held(string name)
        {
            return CurMess.ValueOrReadLinked(ParamKey(name));
        }

        /// <summary>Writes the channel's parameter name to the current device; nothing without a device that has the channel.</summary>
        private void Send(string name, object value)
        {
            if (CurRow != null)
                CurMess.Write(ParamKey(name), value);
        }

        /// <summary>Shows the channel's automix values as the current device holds them; a value it does not hold leaves its control as it is.</summary>
        public void ResetButton()
        {
            // The automix's inputs are on the current device (its key in DevMess.DevMessList).
            AMInModeList.ForEach(m => m.DeviceName = CSysMess.CurDev?.Key);
            if (CurRow == null)
                return;
            object value;
            if ((value = Held(GainName)) != null)
                sliderGain.Value = tbxGain.Value = Convert.ToDouble(value);
            if ((value = Held(PRName)) != null)
                sliderPR.Value = Convert.ToDouble(value);
            if ((value = Held(ExName)) != null)
                sliderEx.Value = Convert.ToDouble(value);
            // The toggles' state, which their next click flips, as well as their look.
            btnBypass.SetState(Held(BypassName) as bool? == true);
            btnMute.SetState(Held(MuteName) as bool? == true);
            btnPR.SetState(Held(PREnableName) as bool? == true);
        }

        private void AutoMixChannel_Loaded(object sender, RoutedEventArgs e)
        {
            ResetButton();
        }

        private void SliderPR_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Send(PRName, e.NewValue);
        }

        private void SliderEx_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Send(ExName, e.NewValue);
        }

        private void SliderGain_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            tbxGain.Value = e.NewValue;
            Send(GainName, e.NewValue);
        }

        private void CSysMess_CurDeviceChanged(string guid, DataRow dr, DevMess dm)
        {
            Dispatcher.BeginInvoke(new Action(ResetButton));
        }

        /// <summary>The buttons toggle (IsToggle), so each click sends the state it leaves the button in.</summary>
        private void btnMute_Click(object sender, RoutedEventArgs e)
        {
            Send(MuteName, btnMute.IsSelected);
        }

        private void btnBypass_Click(object sender, RoutedEventArgs e)
        {
            Send(BypassName, btnBypass.IsSelected);
        }

        /// <summary>A typed gain goes to the slider, which sends it.</summary>
        private void tbxGain_LostFocus(object sender, RoutedEventArgs e)
        {
            sliderGain.Value = tbxGain.Value;
        }

        private void tbxGain_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter && double.TryParse(tbxGain.Text, out _))
                sliderGain.Value = tbxGain.Value;
        }

        private void tbxGain_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void btnPR_Click(object sender, RoutedEventArgs e)
        {
            Send(PREnableName, btnPR.IsSelected);
        }

        public void SetLanguage()
        {
        }

        #region The values the automix page sends (FrmAutoMix)
        /// <summary>The gain the channel's slider shows.</summary>
        public double Gain
        {
            get { return sliderGain.Value; }
        }

        /// <summary>The ratio and the time (ms) the automix page sends with the gain.</summary>
        public double Ratio { get; set; } = 1.2;
        public int Time { get; set; } = 500;

        /// <summary>The automix's 16 inputs: the device each is on, and whether it is left out (selected).</summary>
        public System.Collections.Generic.List<AMInMode> AMInModeList { get; } = NewInModes();

        private static System.Collections.Generic.List<AMInMode> NewInModes()
        {
            System.Collections.Generic.List<AMInMode> list = new System.Collections.Generic.List<AMInMode>();
            for (int i = 0; i < 16; i++)
                list.Add(new AMInMode());
            return list;
        }
        #endregion
    }
}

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
        }

        public void ResetButton()
        {
        }

        private void AutoMixChannel_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void SliderPR_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }

        private void SliderEx_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }

        private void SliderGain_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }

        private void CSysMess_CurDeviceChanged(string guid, DataRow dr, DevMess dm)
        {
        }

        private void btnMute_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnBypass_Click(object sender, RoutedEventArgs e)
        {
        }

        private void tbxGain_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void tbxGain_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void tbxGain_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void btnPR_Click(object sender, RoutedEventArgs e)
        {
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

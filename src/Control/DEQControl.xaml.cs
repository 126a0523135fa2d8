using Call;
using DevOperate;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WpfApp.Control
{
    public partial class DEQControl : UserControl
    {
        /// <summary>
        /// Registered in the static constructor with a default of 0, so XH reads 0 until set.
        /// </summary>
        public static readonly DependencyProperty XHProperty;

        private bool reseting;

        public void SetLanguage()
        {
        }
          
        
        private DataRow CurRow
        {
            get
            {
                try
                {
                    // Returns null without a current device instead of throwing.
                    if (CSysMess.CurDev == null)
                    {
                        return null;
                    }
                    // Only the first matching row is used; an empty table throws and is swallowed,
                    // giving null.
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
                // No null check: reading this with no current device throws.
                return CSysMess.CurDev.Dev.GetDevMess;
            }
        }

        /// <summary>
        /// Plain property, not lower-cased on set; CurRow lower-cases it when querying, and a null
        /// Channel is caught there and yields null.
        /// </summary>
        public string Channel
        {
            get;
            set;
        }

        public int XH
        {
            get
            {
                return Convert.ToInt32(base.GetValue(XHProperty));
            }
            set
            {
                // The old value is captured before SetValue so the change notification carries
                // both old and new.
                int xH = this.XH;
                base.SetValue(XHProperty, value);
                // Raised after the value is stored, so listeners reading XH already see the new
                // value.
                ControlExtend.RaisePropertyChanged(this, xH, value, XHProperty);
            }
        }

        static DEQControl()
        {
            XHProperty = ControlExtend.RegisterProperty("XH", typeof(int), typeof(DEQControl), 0);
        }

        public DEQControl()
        {
            InitializeComponent();
        }

        private void DEQControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void CSysMess_CurDeviceChanged(string guid, DataRow dr, DevMess dm)
        {
        }

        /// <summary>The channel the band is of: Channel, else the current input channel, else the current device's first input.</summary>
        private string CurChannel
        {
            get { return Channel ?? DevMess.Channel ?? CSysMess.CurDev?.DM.GetCurrentRow("In", 0)?["Name"] as string; }
        }

        /// <summary>
        /// The key a control's value of this band (XH) of a channel is kept under on the device:
        /// "channel_DEQn_name", the name being the control's after its prefix (tbxThrd: Thrd).
        /// </summary>
        private string Key(string channel, FrameworkElement c)
        {
            return channel + "_DEQ" + XH + "_" + c.Name.Substring(3);
        }

        /// <summary>The controls that hold the band's values (all but the labels).</summary>
        private IEnumerable<FrameworkElement> ValueControls
        {
            get { return grdDEQ.Children.OfType<FrameworkElement>().Where(c => !(c is TextBlock)); }
        }

        /// <summary>Reads the band of the channel (held, else from the current device) in the background, and shows it.</summary>
        public void LoadDEQ()
        {
            DevMess dm = CSysMess.CurDev;
            string channel = CurChannel;
            if (dm == null || channel == null)
                return;
            List<string> keys = ValueControls.Select(c => Key(channel, c)).ToList();
            Task.Run(() =>
            {
                keys.ForEach(k => dm.ValueOrRead(k));
                Dispatcher.BeginInvoke(new Action(() => ShowDEQ(dm, channel)));
            });
        }

        /// <summary>Shows the values the device holds for the band; a control whose value it has not stays as it is.</summary>
        private void ShowDEQ(DevMess dm, string channel)
        {
            reseting = true;
            foreach (FrameworkElement c in ValueControls)
            {
                object value = dm.Value(Key(channel, c));
                if (value == null)
                    continue;
                if (c is NumberTextBox)
                    ((NumberTextBox)c).Text = value.ToString();
                else if (c is ComboBox)
                    ((ComboBox)c).SelectedIndex = Convert.ToInt32(value);
                else if (c is SelectableButton)
                    ((SelectableButton)c).IsSelected = Convert.ToInt32(value) != 0;
            }
            reseting = false;
        }

        /// <summary>Writes a value of the band under its control's key to the current device, in the background.</summary>
        private void Send(FrameworkElement c, object value)
        {
            DevMess dm = CSysMess.CurDev;
            string channel = CurChannel;
            if (reseting || dm == null || channel == null)
                return;
            string key = Key(channel, c);
            Task.Run(() => dm.Write(key, value));
        }

        private void tbx_LostFocus(object sender, RoutedEventArgs e)
        {
            NumberTextBox box = (NumberTextBox)sender;
            Send(box, (float)box.GetValue());
        }

        private void comMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Send(comMode, comMode.SelectedIndex);
        }

        private void comType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Send(comType, comType.SelectedIndex);
        }

        private void tbx_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void tbx_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void tbx_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        private void btnBypass_Click(object sender, RoutedEventArgs e)
        {
            btnBypass.IsSelected = !btnBypass.IsSelected;
            Send(btnBypass, btnBypass.IsSelected ? 1 : 0);
        }


    }
}

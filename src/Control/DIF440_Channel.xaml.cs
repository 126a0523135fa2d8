using Call;
using DevOperate;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Control
{
    public partial class DIF440_Channel : UserControl
    {
        /// <summary>
        /// System.Timers.Timer fires on a pool thread, so its handler cannot touch UI elements
        /// without going through the dispatcher.
        /// </summary>
        private System.Timers.Timer timerLight;

        public string ChannelType
        {
            get;
            private set;
        }

        /// <summary>
        /// Set only inside this class; ChannelType is read-only from outside the same way.
        /// </summary>
        public string Channel
        {
            get;
            private set;
        }

        public DIF440_Channel()
        {
            _link = new DIF440ChannelLink(this, () => Channel, UpdateButton, SetSignal, false);
            this.InitializeComponent();
        }

        private void TimerLight_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
        }

        private void DIF440_Channel_Loaded(object sender, RoutedEventArgs e)
        {
            // The page has given the strip its channel (SetChannel): it shows that output's state.
            UpdateButton();
        }

        private void CSysMess_CurLanguageChanged()
        {
        }

        /// <summary>The name of an output's mute: the device keeps it under "&lt;channel&gt;_Mute", 1 on and 0 off.</summary>
        public const string MuteName = "Mute";

        /// <summary>btnMute is a toggle: its state is the one the click asks for.</summary>
        private void btnMute_Click(object sender, RoutedEventArgs e)
        {
            CDevOperate.DevMess?.ControlParam(MuteName, btnMute.IsCheck ? 1u : 0u, Channel);
        }

        public void UpdateButton()
        {
            btnMute.SetState(System.Convert.ToInt32(CDevOperate.DevMess?.AccessParamValue(MuteName, Channel) ?? 0) == 1);
        }

        internal void SetChannel(string channel, string chantype)
        {
            this.Channel = channel;
            this.ChannelType = chantype;
            this.txtChannel.Text = channel + chantype;
        }

        /// <summary>The light shows whether the device reports signal on the channel ("&lt;channel&gt;_SignalPresence").</summary>
        internal void SetSignal()
        {
            ellOnline.Fill = Equals(CDevOperate.DevMess?.Value(Channel + DevMess.SignalPresenceName), true) ? ControlExtend.SelectList[0] : ControlExtend.SelectList[1];
        }

        #region For the DIF440 output page

        private readonly DIF440ChannelLink _link;

        /// <summary>The input channels the channel's AFC takes its signal from.</summary>
        public AFCSignals AFC { get; } = new AFCSignals();

        /// <summary>Raised with the control's channel once it has taken it (when it is loaded).</summary>
        public event System.Action<string> ChannalChanged
        {
            add { _link.AddChannalChanged(value); }
            remove { _link.RemoveChannalChanged(value); }
        }

        /// <summary>Sets what is done when the user selects the control (presses on it).</summary>
        public void SetSelectSet(System.Action select)
        {
            _link.SetSelectSet(select);
        }

        /// <summary>Follows a (new) device: enabled only with one, and then showing its output's state.</summary>
        public void Reset(string guid, System.Data.DataRow dr, DevMess mess)
        {
            _link.Reset(mess);
        }

        /// <summary>The device told of a channel's signal: the light is shown again (on the control's thread).</summary>
        public void ReceiveRefreash(string key)
        {
            _link.ReceiveRefreash();
        }

        /// <summary>The device is off line: the control is disabled until the next Reset.</summary>
        internal void SetOffLine()
        {
            _link.SetOffLine();
        }

        #endregion
    }
}

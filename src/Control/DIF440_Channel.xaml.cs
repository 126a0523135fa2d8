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
        }

        private void CSysMess_CurLanguageChanged()
        {
        }

        private void btnMute_Click(object sender, RoutedEventArgs e)
        {
        }

        public void UpdateButton()
        {
        }

        internal void SetChannel(string channel, string chantype)
        {
        }

        internal void SetSignal()
        {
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

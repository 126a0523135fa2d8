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
    }
}

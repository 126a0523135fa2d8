using DevOperate;

namespace WpfApp.Form
{
    public partial class FrmAFC
    {
        /// <summary>The current input channel as this page counts channels: its number (Index) on the current device.</summary>
        private new static int InChannel
        {
            get { return InChannelIndex; }
        }

        /// <summary>Marks the AFC control with the input channel the page shows, so its buttons act on that channel, and shows that channel's AFC state.</summary>
        private void ResetSign(DevMess mess)
        {
            afc.InChannel = DevMess.CurInChannel;
            afc.UpdateClip();
        }

        /// <summary>Each time the page is shown, it shows the current input channel of the current device (none: it stays as it was).</summary>
        private void FrmAFC_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (CurMess != null)
                OnInChannelChanged();
        }
    }
}

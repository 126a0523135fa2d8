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

        /// <summary>Marks the AFC control with the input channel the page shows, so its buttons act on that channel.</summary>
        private void ResetSign(DevMess mess)
        {
            afc.InChannel = DevMess.CurInChannel;
        }
    }
}

namespace WpfApp.Form
{
    public partial class FrmExtender
    {
        /// <summary>The current input channel as this page counts channels: its number (Index) on the current device.</summary>
        private new static int InChannel
        {
            get { return InChannelIndex; }
        }
    }
}

using DevOperate;

namespace WpfApp.Form.DIF440
{
    public partial class FrmInput_DIF440
    {
        /// <summary>The page's device (the current one); null when there is none.</summary>
        private DevMess CSysMess
        {
            get { return CurMess; }
        }

        /// <summary>A channel control took its channel: its values are read from the device again.</summary>
        private void ch_ChannalChanged(string channel)
        {
            GetDataState.StartGetData(channel);
        }
    }
}

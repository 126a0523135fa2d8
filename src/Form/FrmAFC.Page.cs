using System;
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
            ResetHosted();
            if (CurMess != null)
                OnInChannelChanged();
        }

        /// <summary>
        /// Joins the AEC, ANC and echo controls to the current device: the AEC acts on the page's
        /// input and the current output (their numbers) with its buttons and boxes reset, the ANC and
        /// the echo take the device. The page's load and a device change call it.
        /// </summary>
        private void ResetHosted()
        {
            _aec.InChannel = InChannel.ToString();
            _aec.OutChannel = Convert.ToString(CurMess?.DM.GetCurrentRow("Out")?["Index"] ?? 0);
            _aec.ResetButton();
            _anc.ResetButton();
            _anc.CSysMess_CurDeviceChanged(CurMess?.Key, CurRow, CurMess);
            _echo.CSysMess_CurDeviceChanged(CurMess?.Key, CurRow, CurMess);
        }
    }
}

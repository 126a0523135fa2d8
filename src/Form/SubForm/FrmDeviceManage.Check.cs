using System.Windows.Forms;
using DevOperate;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
    public partial class FrmDeviceManage
    {
        /// <summary>
        /// Whether the address in box keeps to its rule (NetCard.IsValidAddress: required 1 when
        /// it may not be 0.0.0.0, kind 4 a host address, 2 a subnet mask); when not, the user is
        /// told message under title.
        /// </summary>
        private bool HexadecimalFormatCheck(IPTextBox box, int required, int kind, string message, string title)
        {
            if (NetCard.IsValidAddress(box.GetIP(), required, kind))
                return true;
            FrmMessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }
    }
}

using System.Windows.Forms;
using WpfApp.Form.SubForm;

namespace WpfApp.BLL
{
    /// <summary>Messages about the devices, told to the user.</summary>
    public static class DevMessage
    {
        /// <summary>Shows message in the program's message box.</summary>
        public static void PopMessageBox(string message)
        {
            FrmMessageBox.Show(message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}

using System.Windows.Forms;
using DevOperate;

namespace WpfApp.View
{
    /// <summary>A device's network settings: which of its networks (cmbNetworkSel) it uses.</summary>
    public class WndDanteNetSettings : System.Windows.Forms.Form
    {
        /// <summary>The parameter the chosen network is written to.</summary>
        public const string NetworkKey = "NETWORK_SEL";

        public WndDanteNetSettings(DevMess dm)
        {
            Text = dm.DevName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new System.Drawing.Size(260, 90);
            ComboBox cmbNetworkSel = new ComboBox { Name = "cmbNetworkSel", DropDownStyle = ComboBoxStyle.DropDownList, Left = 10, Top = 10, Width = 240 };
            cmbNetworkSel.Items.AddRange(new object[] { "Primary", "Secondary" });
            cmbNetworkSel.SelectedIndex = System.Convert.ToInt32(dm.ValueOrReadLinked(NetworkKey) ?? 0);
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 94, Top = 50 };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 175, Top = 50 };
            Controls.AddRange(new System.Windows.Forms.Control[] { cmbNetworkSel, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
            FormClosed += (s, e) =>
            {
                if (DialogResult == DialogResult.OK)
                    System.Threading.Tasks.Task.Run(() => dm.Write(NetworkKey, cmbNetworkSel.SelectedIndex));
            };
        }
    }
}

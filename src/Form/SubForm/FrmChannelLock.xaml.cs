/*
 * Edits a lock that is bound as the DataContext, either a ProEQLock or a ChannelPreset, and on OK
 * writes the edited flags back into the lock's numeric fields. Only the ProEQLock path does any
 * work on OK; with a ChannelPreset the window just closes.
 */
using System.Windows;
using System.Windows.Controls;
using DevOperate;

namespace WpfApp.Form.SubForm
{
    public partial class FrmChannelLock : FrmWinBase
    {
        ProEQLock PresetLock;
        ChannelPreset ChannelPreset;
        public FrmChannelLock()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only the constructors that take a lock wire the Loaded handler and set a DataContext.
        /// </summary>
        public FrmChannelLock(DevMess dm, ProEQLock prelock)
        {
            InitializeComponent();
            PresetLock = prelock;
            this.Loaded += new RoutedEventHandler(FrmWinBase_Loaded);
            this.DataContext = PresetLock;
        }
        public FrmChannelLock(DevMess dm, ChannelPreset prelock)
        {
            InitializeComponent();
            ChannelPreset = prelock;
            this.Loaded += new RoutedEventHandler(FrmWinBase_Loaded);
            this.DataContext = ChannelPreset;
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (PresetLock != null)
            {
                // Lifting a lock asks for its password (FrmSaveUnLock checks it on the device and
                // unlocks); a new lock keeps the password entered twice.
                if (PresetLock.Mode != 0 && !PresetLock.IsLock)
                {
                    // A cancelled or failed unlock keeps this window open and leaves the lock
                    // fields unchanged.
                    if (new FrmSaveUnLock(PresetLock) { Owner = this }.ShowDialog() != true)
                        return;
                }
                else if (PresetLock.Mode == 0 && PresetLock.IsLock)
                {
                    if (tbxPwd.Password != tbxConfirmPwd.Password)
                    {
                        MessageBox.Show(this, (string)GetResourceStr("PasswordMismatch"));
                        return;
                    }
                    PresetLock.Password = tbxPwd.Password;
                }
                // The flags become 1 or 0 only after the password step passes. For example, IsLock
                // true with IsRecall false gives Mode 1 and Recall 0.
                PresetLock.Mode = PresetLock.IsLock ? 1 : 0;
                PresetLock.Store = PresetLock.IsChange ? 1 : 0;
                PresetLock.Recall = PresetLock.IsRecall ? 1 : 0;
            }
            this.Close();
        }
    }
}

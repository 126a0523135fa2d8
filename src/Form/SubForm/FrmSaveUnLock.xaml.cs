/*
 * Asks for a password to lift the lock of a ProPresetLockParam, ProEQLock or ChannelPreset,
 * whichever one the constructor was given. OK and a zero device result both call SetPassW. A
 * nonzero result closes the window with DialogResult false, and FrmChannelLock goes on only when
 * this dialog returns true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevOperate;

namespace WpfApp.Form.SubForm
{
    public partial class FrmSaveUnLock : FrmWinBase
    {
        ProPresetLockParam PresetLock;
        ProEQLock ChannelLock;
        ChannelPreset ChannelPreset;

        public FrmSaveUnLock()
        {
            InitializeComponent();
        }
        public FrmSaveUnLock(ProPresetLockParam PresetLock)
        {
            InitializeComponent();
            this.PresetLock = PresetLock;
        }
        public FrmSaveUnLock(ProEQLock ChannelLock)
        {
            InitializeComponent();
            this.ChannelLock = ChannelLock;
        }
        public FrmSaveUnLock(ChannelPreset ChannelPreset)
        {
            InitializeComponent();
            this.ChannelPreset = ChannelPreset;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {           
            SetPassW();
        }

        private void DataReceive_LockEvents(string key, byte result)
        {
            Action method = () =>
            {
                if (result != 0x00)
                {
                    this.DialogResult = false;
                    this.Close();
                }
                else
                {
                    this.SetPassW();
                }
            };
            // Posted to the Dispatcher so that the window is changed only on its own thread.
            base.Dispatcher.BeginInvoke(method);
        }
    }
}

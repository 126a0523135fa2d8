/*
 * Drives one input-channel strip on the home page. The strip's Tag holds its channel name, and
 * each processing block is a bordered area whose on/off look a Reset method sets from the caller's
 * values. A click on a block opens that block's editor page through MainWindow.Ins.ShowPage, and a
 * click on the strip stores the channel in DevMess.CurInChannel. ResetEQ alone reads
 * CSysMess.CurDeviceMess, so it does nothing until a device is current and the Tag is set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using AppControl;
using DevOperate;
using AppHelper;
using WpfApp.Form;

namespace WpfApp.Homepage
{
        public partial class InputControl : UserControl
        {
                public InputControl()
                {
                        // InitializeComponent must run first, because it builds the named elements
                        // (txtChannel, borderEQ, bdNG and the rest) that every other method
                        // touches.
                        this.InitializeComponent();
                        this.Loaded += InputControl_Loaded;
                }

                void InputControl_Loaded(object sender, RoutedEventArgs e)
                {
                }

                public void CSysMess_CurDeviceChanged(string guid, DataRow dr, DevOperate.DevMess dm)
                {
                }

                /// <summary>A click on the strip makes its channel (its Tag) the current input channel, which the page its block opens shows.</summary>
                private void ctrl_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
                {
                        // A Tag that is not a string gives null through "as", which clears the
                        // current input channel instead of throwing.
                        DevMess.CurInChannel = this.Tag as string;
                }

                /// <summary>Shows the channel's name at the head of the strip and in its input block.</summary>
                public void ResetChannelName(string name)
                {
                        this.txtChannel.Text = name;
                        this.txtInputName.Text = name;
                }

                /// <summary>
                /// Whether the current device is locked (its lock report, LOCK_OUT); not locked when
                /// there is no device.
                /// </summary>
                private bool GetIsLock()
                {
                        // The null-conditional call yields a nullable bool, and comparing it with
                        // true turns both a missing device (null) and an unlocked one into false.
                        return CSysMess.CurDeviceMess?.GetIsLockOut() == true;
                }

                public void ResetNGLine(double value, double min, double max, bool enabled)
                {
                        // UPdateBorder switches the noise-gate block's border look by the enabled
                        // flag, the same call the delay, AFC, compressor, extender and EQ blocks
                        // use.
                        UpdateViewManager.UPdateBorder(this.bdNG, enabled);
                }

                /// <summary>
                /// Shows whether the EQ of the strip's channel (its Tag) is on ("&lt;channel&gt;_EQ_BYPASS"
                /// 0) and redraws its picture as the device's lock has it.
                /// </summary>
                public void ResetEQ()
                {
                        DevMess dm = CSysMess.CurDeviceMess;
                        // Both are needed: the device supplies the parameter and the Tag forms its
                        // key, so with either missing the block keeps its last look.
                        if (dm == null || this.Tag == null)
                                return;
                        // The key is the Tag's text followed by FrmEQ.BypassName, so a strip
                        // tagged "In1" asks the device for "In1" plus that suffix, and BlockOn's
                        // answer sets the border.
                        UpdateViewManager.UPdateBorder(this.borderEQ, dm.BlockOn(this.Tag + FrmEQ.BypassName));
                        // The picture's lock look follows the current device's LOCK_OUT report.
                        this.borderEQPic.Redraw(this.GetIsLock());
                }

                public void ResetDelay(bool enabled, double delay)
                {
                        UpdateViewManager.UPdateBorder(this.bdDelay, enabled);
                }

                /// <summary>Shows the input's gain (dB) in its block.</summary>
                public void ResetInput(string chan, double gain)
                {
                        // Formats with one decimal in the current culture, so 6 shows "6.0dB" and
                        // -12.34 shows "-12.3dB".
                        this.txtInput.Text = gain.ToString("0.0") + "dB";
                }

                public void ResetAFC(bool enabled, uint level)
                {
                        UpdateViewManager.UPdateBorder(this.bdAFC, enabled);
                }

                public void ResetCompLine(double value, double ratio, double knee, double min, double max, bool enabled)
                {
                        UpdateViewManager.UPdateBorder(this.bdComp, enabled);
                }

                internal void ResetExtendLine(double value, double ratio, double knee, double min, double max, bool enabled)
                {
                        UpdateViewManager.UPdateBorder(this.bdExtend, enabled);
                }

                private void bdNG_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
                {
                    MainWindow.Ins.ShowPage<FrmALNG>("Noise gate");
                }

                private void bdAFC_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
                {
                    MainWindow.Ins.ShowPage<FrmAFC>("AFC");
                }

                private void bdEQ_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
                {
                    // ShowPage returns the page, so the shared EQ editor is told it serves an
                    // input channel; the output strip sets "Out" on the same page.
                    MainWindow.Ins.ShowPage<FrmEQ>("EQ").ChannelType = "In";
                }

                private void bdDelay_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
                {
                    MainWindow.Ins.ShowPage<FrmDelay>("Delay");
                }

                private void bdExtend_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
                {
                    MainWindow.Ins.ShowPage<FrmExtender>("Extender");
                }

                private void bdFIR_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
                {
                }

                private void bdInput_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
                {
                    MainWindow.Ins.ShowPage<WpfApp.Form.DIF440.FrmInput_DIF440>("Input");
                }

                private void bdComp_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
                {
                    MainWindow.Ins.ShowPage<FrmComp>("Compressor").ChannelType = "In";
                }

                private void bdDEQ_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
                {
                    // Unlike the other blocks, the DEQ page is handed the strip's channel directly
                    // through Init.
                    MainWindow.Ins.ShowPage<FrmDEQ>("DEQ").Init(this.Tag as string);
                }

                private void ctrlFir_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
                {
                    MainWindow.Ins.ShowPage<FrmNewFIR>("FIR");
                }

                public void SetFir(string chan)
                {
                        // Forwards the channel to the embedded FIR block, ctrlFir.
                        this.ctrlFir.SetFir(chan);
                }
        }
}

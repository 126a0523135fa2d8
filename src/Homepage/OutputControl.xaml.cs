/*
 * Drives one output-channel strip on the home page, mirroring the input strip. The Tag holds the
 * channel name, and the Reset methods set each block's on/off border or gain text from the
 * caller's values. Block clicks open the matching editor page through MainWindow.Ins.ShowPage, and
 * a click on the strip stores the channel in DevMess.CurOutChannel for the pages opened from it.
 * ResetEQ alone reads the current device, from CSysMess.CurDeviceMess, for the EQ state and the
 * lock drawing.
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
        public partial class OutputControl : UserControl
        {
                public OutputControl()
                {
                        this.InitializeComponent();
                        // The output name starts blank and stays so until ResetChannelName fills
                        // it.
                        this.txtOutputName.Text="";
                }

                /// <summary>A click on the strip makes its channel (its Tag) the current output channel, which the page its block opens shows.</summary>
                private void ctrl_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
                {
                        // A non-string Tag gives null through "as", which clears the current
                        // output channel.
                        DevMess.CurOutChannel = this.Tag as string;
                }

                void CSysMess_CurDeviceChanged(string guid, DataRow dr, DevOperate.DevMess dm)
                {
                }

                public void ResetLockIcon()
                {
                }

                private bool GetChannelIsLock(string chan)
                {
                        return true;
                }

                /// <summary>
                /// Whether the current device is locked (its lock report, LOCK_OUT); not locked when
                /// there is no device.
                /// </summary>
                private bool GetIsLock()
                {
                        // A missing device yields null, which is not equal to true, so the strip
                        // is drawn unlocked.
                        return CSysMess.CurDeviceMess?.GetIsLockOut() == true;
                }

                private bool GetIsLockExsit()
                {
                        return true;
                }


                /// <summary>Shows the channel's name at the head of the strip and in its output block.</summary>
                public void ResetChannelName(string name)
                {
                        this.txtChannel.Text = name;
                        this.txtOutputName.Text = name;
                }


                /// <summary>
                /// Shows whether the EQ of the strip's channel (its Tag) is on ("&lt;channel&gt;_EQ_BYPASS"
                /// 0) and redraws its picture as the device's lock has it.
                /// </summary>
                public void ResetEQ()
                {
                        DevMess dm = CSysMess.CurDeviceMess;
                        // Without a device there is no parameter to read, and without a Tag there
                        // is no key to build, so the EQ block keeps its last look.
                        if (dm == null || this.Tag == null)
                                return;
                        // The key is the Tag's text plus FrmEQ.BypassName, e.g. "Out2" plus that
                        // suffix for a strip tagged "Out2", and BlockOn's answer sets the border.
                        UpdateViewManager.UPdateBorder(this.borderEQ, dm.BlockOn(this.Tag + FrmEQ.BypassName));
                        this.borderEQPic.Redraw(this.GetIsLock());
                }

                /// <summary>Shows the output's gain (dB) in its block.</summary>
                public void ResetOutput(string chan, double gain)
                {
                        // Formats with one decimal in the current culture, so -3 shows "-3.0dB"
                        // and 4.56 shows "4.6dB".
                        this.txtOutput.Text = gain.ToString("0.0") + "dB";
                }

                public void ResetDelay(bool enabled, double delay)
                {
                        UpdateViewManager.UPdateBorder(this.bdDelay, enabled);
                }

                public void ResetALLimitLine(double comp, double ratio, double knee, double clip, double min, double max, bool enabled, bool clipEnable)
                {
                }

                public void ResetCompLine(double value, double ratio, double knee, double min, double max, bool enabled)
                {
                        UpdateViewManager.UPdateBorder(this.bdComp, enabled);
                }

                public void SetFir(string chan)
                {
                        // Forwards the channel to the embedded FIR block, ctrlFir.
                        this.ctrlFir.SetFir(chan);
                }

                public void ResetLimitLine(double value, double min, double max, bool enabled)
                {
                        // The limiter block's border follows the enabled flag through the same
                        // UPdateBorder call the delay, compressor and EQ blocks use.
                        UpdateViewManager.UPdateBorder(this.bdLimit, enabled);
                }

                private void bdDelay_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
                {
                    MainWindow.Ins.ShowPage<FrmDelay>("Delay");
                }

                private void bdEQ_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
                {
                    // The shared EQ page is told it serves an output channel; the input strip sets
                    // "In" on the same page.
                    MainWindow.Ins.ShowPage<FrmEQ>("EQ").ChannelType = "Out";
                }

                private void ctrlFIR_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
                {
                    MainWindow.Ins.ShowPage<FrmNewFIR>("FIR");
                }

                private void bdLimit_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
                {
                    // The limiter page is initialised after it is shown, with no channel argument.
                    MainWindow.Ins.ShowPage<FrmALLimit>("Limiter").Init();
                }

                private void bdComp_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
                {
                    MainWindow.Ins.ShowPage<FrmComp>("Compressor").ChannelType = "Out";
                }

                private void bdOutput_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
                {
                    MainWindow.Ins.ShowPage<WpfApp.Form.DIF440.FrmOutput_DIF440>("Output");
                }

                private void bdDEQ_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
                {
                    // The DEQ page gets the strip's channel directly through Init rather than
                    // through a channel type.
                    MainWindow.Ins.ShowPage<FrmDEQ>("DEQ").Init(this.Tag as string);
                }
        }
}

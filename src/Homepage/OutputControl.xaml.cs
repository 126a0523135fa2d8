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
                /// <summary>
                /// Strip for one output channel, laid out left to right as FIR, bridge, delay, EQ,
                /// dynamic EQ, compressor, limiter, output and NPA across ten columns.
                /// </summary>
                public OutputControl()
                {
                        this.InitializeComponent();
                        // Starts the output name blank so nothing shows until a channel name is
                        // assigned.
                        this.txtOutputName.Text="";
                }

                void CSysMess_CurDeviceChanged(string guid, DataRow dr, DevOperate.DevMess dm)
                {
                }

                public void ResetLockIcon()
                {
                }

                /// <summary>
                /// Always returns true whatever channel is passed, so every channel counts as
                /// locked.
                /// </summary>
                private bool GetChannelIsLock(string chan)
                {
                        return true;
                }

                private bool GetIsLock()
                {
                        return true;
                }

                /// <summary>
                /// Always returns true, so callers see the lock as present in every case.
                /// </summary>
                private bool GetIsLockExsit()
                {
                        return true;
                }


                public void ResetChannelName(string name)
                {
                }


                public void ResetEQ()
                {
                }

                public void ResetOutput(string chan, double gain)
                {
                }

                public void ResetDelay(bool enabled, double delay)
                {
                }

                public void ResetALLimitLine(double comp, double ratio, double knee, double clip, double min, double max, bool enabled, bool clipEnable)
                {
                }

                public void ResetCompLine(double value, double ratio, double knee, double min, double max, bool enabled)
                {
                }

                public void SetFir(string chan)
                {
                }

                public void ResetLimitLine(double value, double min, double max, bool enabled)
                {
                }

                private void bdDelay_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
                {
                    MainWindow.Ins.ShowPage<FrmDelay>("Delay");
                }

                /// <summary>
                /// bdEQ is declared after borderEQPic in the same column, so it lies on top and is
                /// the element that receives the click.
                /// </summary>
                private void bdEQ_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
                {
                    MainWindow.Ins.ShowPage<FrmEQ>("EQ");
                }

                /// <summary>
                /// The preview event reaches this panel before NewFIRControl can handle the click
                /// and stop it.
                /// </summary>
                private void ctrlFIR_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
                {
                    MainWindow.Ins.ShowPage<FrmNewFIR>("FIR");
                }

                private void bdLimit_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
                {
                    MainWindow.Ins.ShowPage<FrmALLimit>("Limiter").Init();
                }

                private void bdComp_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
                {
                    MainWindow.Ins.ShowPage<FrmComp>("Compressor");
                }

                private void bdOutput_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
                {
                    MainWindow.Ins.ShowPage<WpfApp.Form.DIF440.FrmOutput_DIF440>("Output");
                }

                private void bdDEQ_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
                {
                    MainWindow.Ins.ShowPage<FrmDEQ>("DEQ").Init();
                }
        }
}

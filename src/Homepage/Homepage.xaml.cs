/*
 * Builds the device's home page. On load or on a device change, ResetHomePage binds each input and
 * output strip to the current device's channel of the same index and records it in maps keyed by
 * channel name. It then pushes each block's state into that strip. The Reset* methods route by
 * channel name through those maps: an input's name reaches its InputControl and any other name
 * reaches its OutputControl, so the maps must be filled before any of them is called. The matrix,
 * the channel names and the auto-mix blocks are refreshed last, after both strip loops.
 */
using AppHelper;
using DevOperate;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using WpfApp.Control;

namespace WpfApp.Homepage
{
    /// <summary>
    /// Homepage.xaml 的交互逻辑
    /// </summary>
    public partial class Homepage : UserControl
    {
        public Homepage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Auto-mix blocks keyed by input channel name, holding only inputs that have a channel;
        /// ResetAutoMix walks exactly these keys.
        /// </summary>
        private Dictionary<string, AutoMixControl> AutoControlMap;

        private Dictionary<string, InputControl> InputControlMap;

        /// <summary>
        /// GPA blocks keyed by output channel name; ResetNewFIR updates them alongside their output
        /// strips.
        /// </summary>
        private Dictionary<string, GPAControl> GPAControlMap;

        private Dictionary<string, OutputControl> OutputControlMap;

        /// <summary>
        /// With no row for the new device nothing changes; otherwise the strips are rebuilt first,
        /// then the DSP button takes its label from the resource "DSP_" plus the device's DSP count
        /// (a count of 2 gives the key "DSP_2").
        /// </summary>
        public void CSysMess_CurDeviceChanged(string guid, DataRow dr, DevMess dm)
        {
            if (dr == null)
            {
                return;
            }
            this.ResetHomePage();
            this.ResetChannel(dm);
        }

        public void ResetChannel(DevMess dm)
        {
            this.btnDsp.IconText = ResourceStr.GetString(ResourceType.Device, "DSP_" + dm.DspCount);
        }



        /// <summary>
        /// 通道初始化: each time the page is shown again, it shows the blocks as the device now
        /// holds them (what the module pages changed meanwhile).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Homepage_Loaded(object sender, RoutedEventArgs e)
        {
            this.ResetHomePage();
        }

        public void SetLock(bool islock)
        {
        }


        private static bool GetIsLock()
        {
            return true;
        }

        /// <summary>
        /// 设备首页初始化首页图标
        /// Gives the strips the current device's channels (strip i the channel of Index i; strips
        /// beyond its channels are hidden) and shows each block's state as the device holds it.
        /// </summary>
        public void ResetHomePage()
        {
            DevMess dm = CSysMess.CurDeviceMess;
            if (dm == null)
            {
                return;
            }
            // New maps on every call, so the channels of a previous device don't linger; every
            // Reset* lookup below depends on them.
            this.InputControlMap = new Dictionary<string, InputControl>();
            this.AutoControlMap = new Dictionary<string, AutoMixControl>();
            this.OutputControlMap = new Dictionary<string, OutputControl>();
            this.GPAControlMap = new Dictionary<string, GPAControl>();
            // The loop ends at the first index with no inControl element, so strips must be named
            // inControl0, inControl1 and so on without gaps; each one has an autoControl of the
            // same index.
            for (int i = 0; this.FindName("inControl" + i) is InputControl input; i++)
            {
                // No row at index i gives null, which hides the strip and its auto-mix block and
                // skips the rest; a device with 4 inputs hides inControl4 onward.
                string chan = dm.DM.GetCurrentRow("In", i)?["Name"] as string;
                AutoMixControl auto = (AutoMixControl)this.FindName("autoControl" + i);
                input.Tag = chan;
                input.Visibility = auto.Visibility = chan == null ? Visibility.Collapsed : Visibility.Visible;
                if (chan == null)
                {
                    continue;
                }
                // Registered before the Reset calls below, which find the strip through these
                // maps.
                this.InputControlMap[chan] = input;
                this.AutoControlMap[chan] = auto;
                this.ResetInputOutput(chan, CSysMess.GetGGain(chan));
                // The AFC's mode: off is uint.MaxValue, as the AFC page writes it.
                object afc = dm.ValueOrReadLinked(chan + "_AFC_Bypass");
                // A missing value counts as off, and the level passed is 0.
                this.ResetAFC(chan, afc != null && System.Convert.ToInt64(afc) != uint.MaxValue, 0);
                // The noise gate and extender pages key their switches by the channel's number
                // (the noise gate page's gate G<n> is input n).
                this.ResetNGLine(chan, 0, 0, 0, dm.BlockOn("ALNG_GROUP" + (i + 1) + "_BYPASS"));
                this.ResetEQ(chan);
                // The delay block's state comes from the channel's "<chan>_" + BypassName switch,
                // and its value from the delay CSysMess keeps for the channel.
                this.ResetDelay(chan, dm.BlockOn(chan + "_" + DevCommand.BypassName), CSysMess.GetDelay(chan));
                // The line values are passed as zeros, so only the switch state is taken from the
                // device here.
                this.ResetCompLine(chan, 0, 0, 0, 0, 0, SwitchOn(dm, chan + "_" + ParamsDefine.OutCompBypass));
                // The extender key is built from the strip index i rather than from the channel
                // name.
                this.ResetExtendLine(chan, 0, 0, 0, 0, 0, dm.BlockOn(MessViewer.ExtendKey(i.ToString(), "BYPASS")));
                this.ResetNewFIR(chan);
            }
            // Same pattern for outputs: outControl and gpaControl strips are numbered from 0
            // without gaps and matched to the device's "Out" rows by index.
            for (int i = 0; this.FindName("outControl" + i) is OutputControl output; i++)
            {
                string chan = dm.DM.GetCurrentRow("Out", i)?["Name"] as string;
                GPAControl gpa = (GPAControl)this.FindName("gpaControl" + i);
                output.Tag = chan;
                output.Visibility = gpa.Visibility = chan == null ? Visibility.Collapsed : Visibility.Visible;
                // The work mode label is refreshed before the null check, so hidden strips get it
                // too.
                output.npaControl.ResetMode();
                if (chan == null)
                {
                    continue;
                }
                this.OutputControlMap[chan] = output;
                this.GPAControlMap[chan] = gpa;
                this.ResetInputOutput(chan, CSysMess.GetGGain(chan));
                this.ResetEQ(chan);
                this.ResetDelay(chan, dm.BlockOn(chan + "_" + DevCommand.BypassName), CSysMess.GetDelay(chan));
                this.ResetCompLine(chan, 0, 0, 0, 0, 0, SwitchOn(dm, chan + "_" + ParamsDefine.OutCompBypass));
                // These five arguments resolve to the Limit overload, which updates the output
                // strip's limiter line.
                this.ResetLimitLine(chan, 0, 0, 0, SwitchOn(dm, chan + "_" + ParamsDefine.OutLimitBypass));
                this.ResetNewFIR(chan);
            }
            // The two page-level work mode blocks are refreshed once per call.
            this.npaControl0.ResetMode();
            this.npaControl1.ResetMode();
            // Runs after both loops: the matrix, the names and the auto-mix blocks all look
            // channels up in the finished maps.
            this.ResetMatrix();
            this.ResetChannelName();
            this.ResetAutoMix();
        }

        /// <summary>Whether a switch the compressor and limiter pages write (non-zero: on) is on; off when the device has no value for it.</summary>
        private static bool SwitchOn(DevMess dm, string key)
        {
            // A missing value becomes 0 and so off; any non-zero number, such as 1, is on.
            return System.Convert.ToInt64(dm.ValueOrReadLinked(key) ?? 0) != 0;
        }

        /// <summary>
        /// 通道名称初始化
        /// Shows each strip's channel by the name the channel names dialog keeps ("&lt;channel&gt;_Name"), else by its label (Annotation).
        /// </summary>
        public void ResetChannelName()
        {
            DevMess dm = CSysMess.CurDeviceMess;
            // Walks every channel row of the device, inputs and outputs alike; rows whose name has
            // no strip on this page are passed over.
            foreach (DataRow row in dm.DM.Table.Rows)
            {
                string chan = (string)row["Name"];
                // A stored name wins; the row's Annotation is shown only when the device holds no
                // value (null) for "<chan>_Name".
                string name = System.Convert.ToString(dm.ValueOrReadLinked(chan + "_Name") ?? row["Annotation"]);
                if (this.InputControlMap.ContainsKey(chan))
                {
                    this.InputControlMap[chan].ResetChannelName(name);
                }
                if (this.OutputControlMap.ContainsKey(chan))
                {
                    this.OutputControlMap[chan].ResetChannelName(name);
                }
            }
        }


        
        protected override void OnRender(DrawingContext drawingContext)
        {
        }

        #region 各个功能页面刷新

        public void ResetNGLine(string chan, double value, double min, double max, bool enabled)
        {
            // Input channels only: the name must be a key of InputControlMap.
            this.InputControlMap[chan].ResetNGLine(value, min, max, enabled);
         }

        public void ResetInputOutput(string chan, double gain)
        {
            // Any name not in the input map is taken as an output, so the name must be in one of
            // the two maps.
            if (this.InputControlMap.ContainsKey(chan))
            {
                this.InputControlMap[chan].ResetInput(chan, gain);
            }
            else
            {
                this.OutputControlMap[chan].ResetOutput(chan, gain);
            }
        }

        public void ResetDelay(string chan, bool enabled, double delay)
        {
            if (this.InputControlMap.ContainsKey(chan))
            {
                this.InputControlMap[chan].ResetDelay(enabled, delay);
            }
            else
            {
                this.OutputControlMap[chan].ResetDelay(enabled, delay);
            }
        }

        public void ResetLockIcon()
        {
            
        }

        public void ResetAFC(string chan,bool enabled,uint level)
        {
            // Input channels only: the name must be a key of InputControlMap.
            this.InputControlMap[chan].ResetAFC(enabled, level);
        }

        public void ResetEQ(string chan)
        {
            if (this.InputControlMap.ContainsKey(chan))
            {
                this.InputControlMap[chan].ResetEQ();
            }
            else
            {
                this.OutputControlMap[chan].ResetEQ();
            }
        }

        ////Extend	
        public void ResetExtendLine(string chan, double ratio, double value, double knee, double min, double max, bool enabled)
        {
            // Passes value before ratio, which is the strip's parameter order.
            this.InputControlMap[chan].ResetExtendLine(value, ratio, knee, min, max, enabled);
        }

        ////Comp
        public void ResetCompLine(string chan, double ratio, double value, double knee, double min, double max, bool enabled)
        {
            // Routed like the other shared blocks: the input map first, otherwise the output map.
            if (this.InputControlMap.ContainsKey(chan))
            {
                this.InputControlMap[chan].ResetCompLine(value, ratio, knee, min, max, enabled);
            }
            else
            {
                this.OutputControlMap[chan].ResetCompLine(value, ratio, knee, min, max, enabled);
            }
        }

        ////Limit
        public void ResetLimitLine(string chan, double ratio, double comp, double knee, double clip, double min, double max, bool compEnabled, bool clipEnable)
        {
        }


        #region ResetAutoMix 自动混音

        public void ResetAutoMix()
        {
            // Each block finds its mixer by channel name and stays unchanged when there is none.
            foreach (string chan in this.AutoControlMap.Keys)
            {
                this.ResetAutoMix(chan);
            }
        }

        public void ResetAutoMix(string chan)
        {
            this.AutoControlMap[chan].ResetAutoMix(chan);
        }

        #endregion

        #region NewFIR

        /// <summary>Shows the FIR setting of the channel in its strip's FIR block (and its GPA's, for an output).</summary>
        public void ResetNewFIR(string chan)
        {
            // An output channel's FIR setting is shown twice, on its strip and on its GPA block.
            if (this.InputControlMap.ContainsKey(chan))
            {
                this.InputControlMap[chan].SetFir(chan);
            }
            else
            {
                this.OutputControlMap[chan].SetFir(chan);
                this.GPAControlMap[chan].SetFir(chan);
            }
        }

        #endregion

        #region FIR

        public void ResetFIR(string chan,bool bypass)
        {
           
        }

        #endregion

        #region  Limit

        public void ResetLimitLine(string chan,double value,double min,double max,bool enabled)
        {
            // Output channels only: the name must be a key of OutputControlMap.
            this.OutputControlMap[chan].ResetLimitLine(value, min, max, enabled);
        }


        #endregion



        #endregion




        #region 矩阵初始化

        /// <summary>
        /// 矩阵初始化: draws the current device's routes (each output's "&lt;output&gt;_Route", as the
        /// matrix page writes them) in the matrix between the input and output strips.
        /// </summary>
        public void ResetMatrix()
        {
            DevMess dm = CSysMess.CurDeviceMess;
            if (dm == null)
            {
                return;
            }
            // Output channel names in table order; their count sets the number of matrix rows.
            List<string> outs = dm.DM.Table.Rows.Cast<DataRow>().Where(r => (string)r["Type"] == "Out").Select(r => (string)r["Name"]).ToList();
            DrawMatrix(this.grdMatrix, dm, outs.Count, outs, null, 0);
        }

        //横向板卡连线
        private void DrawBridgeOrPrallel(Grid mainGrid,FrameworkElement middleCtrl,FrameworkElement rightCtrl,DevMess mess,int rowcnt,List<List<string>> list,int i1,string out0)
        {
             
        }

    
        /// <summary>
        /// Draws a line in grd from the row of each output of chanlist's input (its route) to the
        /// output's row, grd's height split into rowcnt rows; the lines drawn before go first.
        /// </summary>
        public static void DrawMatrix(Grid grd,DevMess mess, int rowcnt, List<string> chanlist, Dictionary<string, ProMixer> mixerList, int matrixIndex)
        {
            // Old lines are removed first so that repeated calls don't stack them; the list is
            // copied because the collection can't change while it is being enumerated.
            foreach (System.Windows.Shapes.Line old in grd.Children.OfType<System.Windows.Shapes.Line>().ToList())
            {
                grd.Children.Remove(old);
            }
            // Row height is grd.Height split evenly, and Max keeps a rowcnt of 0 from dividing by
            // zero; a Height of 400 with 8 rows gives 50.
            double row = grd.Height / System.Math.Max(rowcnt, 1);
            for (int i = 0; i < chanlist.Count; i++)
            {
                // Finds the input whose name equals the value stored at the output's name +
                // RouteName; an output with no matching input gets no line.
                DataRow input = mess.DM.Table.Rows.Cast<DataRow>().FirstOrDefault(r => (string)r["Type"] == "In" && Equals(r["Name"], mess.ValueOrReadLinked(chanlist[i] + MatrixMixControl.RouteName)));
                if (input != null)
                {
                    // Each line joins the centers of two rows: input Index 2 gives Y1 = 2.5 × 50 =
                    // 125, and output i = 3 gives Y2 = 175. Hit testing is off, so clicks pass
                    // through to the grid.
                    grd.Children.Add(new System.Windows.Shapes.Line { X1 = 0, Y1 = ((int)input["Index"] + 0.5) * row, X2 = grd.Width, Y2 = (i + 0.5) * row, Stroke = Brushes.SteelBlue, IsHitTestVisible = false });
                }
            }
        }

        #endregion

        private void grdMatrix_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A click on the matrix opens the Matrix page and initialises it.
            MainWindow.Ins.ShowPage<WpfApp.Form.FrmGPAMatrixMix>("Matrix").Init();
        }

        

        internal void ResetInputOutput()
        {
            
        }

        private void grdLock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DevMess dm = CSysMess.CurDeviceMess;
            // Looks up the monitor entry whose Guid equals the device's Key; with no device or no
            // such entry, the click does nothing.
            DeviceItem item = dm == null ? null : MainWindow.Ins.monitor.Items.FirstOrDefault(i => i.Guid == dm.Key);
            item?.LockUnLock();
        }
    }
}

/*
 * Drives the gate page: eight ALNGControl gates, each keyed by its group name, and a chart for the
 * current input channel. Sliders and chart drags write thresholds (in thousandths) and times to
 * the device through the Owner's MessViewer, and ResetButton and ResetLine read them back.
 * ResetLine also stores the chip group in mess.FGroup, which OnDeviceChanged and chart_PointMoved
 * use to build their keys. A device change refreshes everything when the PCM or group update flag
 * is set, then calls OnValueChanged on each gate whose group flag is set. Forms named FrmANG or
 * FrmLimit skip device changes, yet only their ResetButton and ResetLine go past the name checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WpfApp.Control;
using System.Data;
using DevOperate;
namespace WpfApp.Form
{
    /// <summary>
    /// FrmALNG.xaml 的交互逻辑
    /// </summary>
    public partial class FrmALNG : FrmBase
    {
        /// <summary>
        /// One selection is shared by every FrmALNG instance, not kept per form.
        /// </summary>
        static ALNGControl _selectedControl = null;
        public static ALNGControl SelectedControl {
            get {
                return _selectedControl;
            }
            // Clears IsSelect on the previous gate before marking the new one; assigning null only
            // clears.
            set {
                if (_selectedControl != null)
                    _selectedControl.IsSelect = false;
                _selectedControl = value;
                if (value != null)
                    value.IsSelect = true;
            }
        }

        MyGrid border => _border;
        MyGrid myGrid => _myGrid;
        Grid gridComp => _gridComp;
        Grid gridLimit => _gridLimit;
        WpfApp.Control.Chart chart => _chart;
        ALNGControl alNG0 => _alNG0;
        ALNGControl alNG1 => _alNG1;
        ALNGControl alNG2 => _alNG2;
        ALNGControl alNG3 => _alNG3;
        ALNGControl alNG4 => _alNG4;
        ALNGControl alNG5 => _alNG5;
        ALNGControl alNG6 => _alNG6;
        ALNGControl alNG7 => _alNG7;


        Dictionary<string, ALNGControl> alNGMap = new Dictionary<string, ALNGControl>();

        double maxA=10,minA=-10,stepA = 1;//打开窗口前已指向相应设备，由设备提供范围
        double maxR=10,minR=-10,stepR= 1;//打开窗口前已指向相应设备，由设备提供范围
        double maxT=10,minT=-10,stepT= 100;//打开窗口前已指向相应设备，由设备提供范围

        string unitA = "dB";
        string unitR = "dB";
        string unitT = "ms";
        /// <summary>
        /// Starts at 0 ticks, so the first device change measures no interval and emits nothing.
        /// </summary>
        DateTime lastTime;

        public FrmALNG()
        {
            
            // The named parts exist only after InitializeComponent, so the map is built after it;
            // a repeated Nm would overwrite the earlier entry.
            InitializeComponent();
            // Each gate under its group's name parameter ("ALNG_G<n>_NAME"), as the device tells of its groups.
            foreach (ALNGControl v in new[] { alNG0, alNG1, alNG2, alNG3, alNG4, alNG5, alNG6, alNG7 })
                alNGMap["ALNG_" + v.Nm + "_NAME"] = v;
        }


        #region 图形滑块
        void SliderResetLine(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ResetLine();
        }

        void SliderThrd_SliderValueChanged(string ch, RoutedPropertyChangedEventArgs<double> e)
        {
            // In thousandths of a dB, as ResetButton reads it.
            MessViewer mess = (MessViewer)Owner.GetValue(FrmBase.MessProperty);
            // First throws when no gate has this Ch. Example: 5.25 is written as 5250.
            mess.WriteShort(alNGMap.Values.First(v => v.Ch == ch).ThresholdKey, Convert.ToInt32(e.NewValue * 1000));
        }

        void SliderRelease_SliderValueChanged(string ch, RoutedPropertyChangedEventArgs<double> e)
        {
            MessViewer mess = (MessViewer)Owner.GetValue(FrmBase.MessProperty);
            // Times go in unscaled. The chart line moves only for the channel shown, and only when
            // the value really changed.
            mess.WriteShort(alNGMap.Values.First(v => v.Ch == ch).ReleaseKey, Convert.ToInt32(e.NewValue));
            if (ch == InChannel + "" && e.OldValue != e.NewValue)
            {
                chart.SetLine(4, (double)e.NewValue);
            }
        }

        private void SliderAttack_SliderValueChanged(string ch, RoutedPropertyChangedEventArgs<double> e)
        {
            MessViewer mess = (MessViewer)Owner.GetValue(FrmBase.MessProperty);
            mess.WriteShort(alNGMap.Values.First(v => v.Ch == ch).AttackKey, Convert.ToInt32(e.NewValue));
            if (ch == InChannel + "" && e.OldValue != e.NewValue)
            {
                chart.SetLine(5, (double)e.NewValue);
            }
        }
        #endregion

        /// <summary>
        /// Returns at once for FrmANG and FrmLimit. Otherwise it emits a throttled oper_group
        /// event, labels the chart and then refreshes from the update flags.
        /// </summary>
        protected override void OnDeviceChanged(string guid, DataRow dr, DevMess mess)
        {
            //判断标志位指向哪一个参数组
            //guid 产生事件的设备 guid
            //根据窗口名和窗口通道索引选择设备
            if (Name == "FrmANG")
            {
                return;
            }
            else if (Name == "FrmLimit")
            {
                return;
            }

            try
            {
                int channel = InChannel;
                uint numsFlag = uint.Parse(dr["flag_numb"].ToString());
                if(channel<6)
                {
                    //到达最大时间只通知一次
                    double time=0;
                    if (lastTime.Ticks > 0)
                        time = (DateTime.Now - lastTime).TotalMilliseconds;

                    // Emits only when more than 3000 ms passed since the previous call, and
                    // lastTime moves on every call: calls at 0 s, 1 s and 5 s emit once, at 5 s.
                    if (time > 3000)
                    {
                        Adaptor.Instance.EmitEvent(guid, "oper_group", dr["oper_group"].ToString(),dr["oper_group"].ToString(), InChannel, Adaptor.Instance.GetID(guid));
                    }
                    lastTime = DateTime.Now;
                }

                // Any parse failure above or here is swallowed, and the update part below still
                // runs.
                if (channel < numsFlag)
                {
                    chart.texts.SetText(0, dr["oper_group"] + "");
                    chart.texts.SetText(1, dr["oper_group"] + "");
                    chart.texts.SetText(2,(InChannel + 1 + ""));
                }
            }
            catch
            { }

            string fname, group;
            uint groups;

            // The key has no underscore before UPDATE, so FGroup 1 gives ALNG_G1UPDATE; FGroup is
            // whatever ResetLine last stored.
            fname = "ALNG_G" + mess.FGroup + "UPDATE";
            
            string pcmUpdate=mess.ReadNote("PCM_ALNG_UPDATE");
            // A non-empty note decides alone and must hold at least eight characters. Character 7
            // at '1' gives a full refresh; any other value skips the refresh, but the group loop
            // below still runs.
            if (pcmUpdate.Length > 0)
            {
                //通道值只有8个，但用FLag[7]置位，查找后结果会多1
                if (pcmUpdate.Substring(7, 1) == "1")
                {
                    // On this path the full refresh returns before the per-gate loop.
                    ResetButton();
                    //AlNG模块会引起PCM变更，但重置滑块会引起AlNG模块的变化，死循环
                    ResetSmallNG();
                    ResetLine();
                    return;
                }
            }
            else if (dr[fname].ToString()[0] == '1')
            {
                // Reached only with an empty note. dr[fname] must be non-empty for its first
                // character to be read, and this read is outside the try.
                ResetButton();
                ResetSmallNG();
                ResetLine();
            }

            group = "ALNG_G" + mess.FGroup + "_GROUP";
            // A count that does not parse stops here; a count of 0 skips the loop.
            if (!uint.TryParse(dr[group].ToString(), out groups))
                return;
            for (uint g = 1; g <= groups; g++)
            {
                fname = "ALNG_G" + g + "UPDATE";
                
                // For g = 2 this reads ALNG_G2UPDATE and, when it starts with '1', updates the
                // gate mapped as ALNG_G2_NAME; a g with no mapped gate throws
                // KeyNotFoundException.
                if (dr[fname].ToString()[0] == '1')
                {
                    ALNGControl cntrl = alNGMap["ALNG_G" + g + "_NAME"];
                    cntrl.OnValueChanged();
                }
            }
        }
        protected override void OnInChannelChanged()
        {
            border.Background = Set.Instance.BackBrushes[InChannel];
            ResetButton();
            ResetLine();
        }
        /// <summary>
        /// Refreshes every gate from its group and channel. A zero FLAG byte blanks the gate and
        /// removes its index from openedIndexes. Otherwise it shows threshold, times and bypass and
        /// adds the index once.
        /// </summary>
        public void ResetButton()
        {
            MessViewer mess = (MessViewer)Owner.GetValue(FrmBase.MessProperty);
            int idx = Set.IndexOfClass(mess.PGuid);
            string sn = Set.DevList[idx].Option;
            ParamsDefine define = FrmBase.devSpecs[sn].paramsDefine.Find((d) => { return true; });
            if (define == null)
                return;
            Define defAlNG = define.defines.Find((d) => { return true; });
            if (defAlNG == null)
                return;

            //移动的AdxNg窗口已被clone
            if (this.Name != "FrmLimit" && this.Name != "FrmANG")
            {
                return;
            }

            foreach (var v in alNGMap.Values)
            {
                // The group is the second character of Nm, so Nm "G2" gives group 2; with Ch "3"
                // the keys read include ALNG_GROUP2_FLAG3.
                uint group = uint.Parse(v.Nm[1]+"");
                string ch = v.Ch;

                if(mess.ReadBYTE($"ALNG_GROUP{group}_FLAG{ch}")==0)
                {
                    v.HorzValue = 0;
                    v.VertValue = 0;
                    v.TimeValue = null;
                    v.IsOpened = false;
                    openedIndexes.Remove(v.Index);
                }
                else
                {
                    // Stored in thousandths, so 5000 reads as 5.0; the vertical value reads the
                    // same key as a signed byte.
                    v.HorzValue = mess.ReadSHORT($"ALNG_GROUP{group}_THRESHOLD_VALUE{ch}")/1000.0;
                    v.VertValue = mess.ReadSBYTE($"ALNG_GROUP{group}_THRESHOLD_VALUE{ch}")/1000.0;
                    v.TimeValue = "起冲 " + mess.ReadUSHORT($"ALNG_GROUP{group}_ATTACK_TIME{ch}") + "ms\n" +
                                    "释放 " + mess.ReadUSHORT($"ALNG_GROUP{group}_RELEASE_TIME{ch}") + "ms";
                    // Bypass is read per group, so every gate of one group gets the same open
                    // state.
                    v.IsOpened = mess.ReadBYTE($"ALNG_GROUP{group}_BYPASS") == 0;
                    if(!openedIndexes.Contains(v.Index))
                        openedIndexes.Add(v.Index);
                }
            }
        }
        /// <summary>
        /// chan is 1-based over border.Children, and a child that is not an ALNGControl gives null
        /// here. Unlike the form without arguments, it skips the name check and adds the index
        /// without testing whether it is already there.
        /// </summary>
        public void ResetButton(string chan)
        {
            MessViewer mess = (MessViewer)Owner.GetValue(FrmBase.MessProperty);
            int idx = Set.IndexOfClass(mess.PGuid);
            string sn = Set.DevList[idx].Option;
            ParamsDefine define = FrmBase.devSpecs[sn].paramsDefine.Find((d) => { return true; });
            if (define == null)
                return;
            Define defAlNG = define.defines.Find((d) => { return true; });
            if (defAlNG == null)
                return;

            ALNGControl v = border.Children[int.Parse(chan)-1] as ALNGControl;
            if(v.IsOpened)
                openedIndexes.Add(v.Index);
            else
                openedIndexes.Remove(v.Index);

        }
        /// <summary>
        /// Sets the chart's title, channel and chip group labels.
        /// </summary>
        public void ResetLine()
        {
            MessViewer mess = (MessViewer)Owner.GetValue(FrmBase.MessProperty);
            int idx = Set.IndexOfClass(mess.PGuid);
            string sn = Set.DevList[idx].Option;
            ParamsDefine define = FrmBase.devSpecs[sn].paramsDefine.Find((d) => { return true; });
            if (define == null)
                return;
            Define defAlNG = define.defines.Find((d) => { return true; });
            if (defAlNG == null)
                return;

            if (this.Name != "FrmLimit" && this.Name != "FrmANG")
            {
                return;
            }
            chart.texts.SetText(0, defAlNG.Name);
            chart.texts.SetText(2,(InChannel + 1 + ""));


            //主芯片信息的ChipIdx至少为1，否则证明读取数据错误
            uint chipGroup = mess.ReadUByte($"ALNG_G" + 0 + "_GROUP");
            // FGroup lives on the shared MessViewer, so key building here and in other pages
            // follows this value.
            mess.FGroup = (byte)chipGroup;
            chart.texts.SetText(1, mess.FGroup + "");
        }


        //重置显示的参数，防止数据库的参数设置过于灵活跟不上
        public void ResetSmallNG()
        {
            foreach (var v in alNGMap.Values)
                v.ResetParams();
        }

        /// <summary>
        /// chan is 1-based, as in ResetButton(string).
        /// </summary>
        public void ResetSmallNG(string chan)
        {
            ALNGControl v = border.Children[int.Parse(chan)-1] as ALNGControl;
            v.ResetParams();
        }

        /// <summary>
        /// Writes the bypass and, when chanLink is set, passes the returned message to
        /// LinkCompLimit under LINK_NG_BYPASS. It then pushes the device and rereads only after
        /// that, so the controls show the written state.
        /// </summary>
        public void SetNGBypass(string inchannel, uint val, bool chanLink = true)
        {
            MessViewer mess = (MessViewer)Owner.GetValue(FrmBase.MessProperty);
            uint msg = mess.ALNGBypass(inchannel, (byte)val);
            if (chanLink)
                mess.LinkCompLimit("LINK_NG_BYPASS", msg);

            Adaptor.Instance.UpdateDevice(mess.PGuid);

            ResetButton();
            ResetLine();
        }

        private void chart_PointMoved(int idx, Point pos, bool update)
        {
            // Moves with update false write nothing.
            if (update == false)
                return;

            MessViewer mess = (MessViewer)Owner.GetValue(FrmBase.MessProperty);
            int idx1 = Set.IndexOfClass(mess.PGuid);
            int cd = -1;
            // Points 8, 6, 5 and 7 use the current channel. 4 and 2 start at 0, and 2 then takes
            // the channel too, so only 4 writes to channel 0.
            if (idx == 8 || idx == 6 || idx == 5 || idx == 7)
            {
                cd = InChannel;
            }
            else if (idx == 4 || idx == 2)
            {
                cd = 0;
            }
            // The writing branches write the group the page shows (FGroup), under the keys
            // ResetButton reads back; 8 and 6 name groups 1 and 2 and write nothing.
            string namePrefix="ALNG_GROUP" + mess.FGroup + "_";
            if (idx1 > -1)
            {

                if (idx == 8 )
                {
                    namePrefix = "ALNG_GROUP1_";
                }
                else if (idx == 6)
                {
                    namePrefix = "ALNG_GROUP2_";
                }
                else if (idx == 5)
                {
                    // pos.X is divided by PixelsPerInchX(100) and scaled to thousandths: were that
                    // 20, pos.X 100 would write 5000.
                    mess.WriteShort(namePrefix +"THRESHOLD_VALUE"+ cd , Convert.ToInt32(pos.X / myGrid.PixelsPerInchX(100) * 1000));
                }
                else if (idx == 7)
                {
                    // Release time uses the same division but no scaling.
                    mess.WriteShort(namePrefix +"RELEASE_TIME"+ cd, Convert.ToInt32(pos.X / myGrid.PixelsPerInchX(100)));
                }
                else if (idx == 4)
                {
                    mess.WriteShort(namePrefix+"ATTACK_TIME"+cd, Convert.ToInt32(pos.Y / myGrid.PixelsPerInchY(100) * 1000));
                }
                else if (idx == 2)
                {
                    cd = InChannel;
                    mess.WriteShort(namePrefix+"THRESHOLD_VALUE" + cd, Convert.ToInt32(pos.Y / myGrid.PixelsPerInchY(100) * 1000));
                }

                // Pushes the device for every accepted move, including points that write nothing.
                Adaptor.Instance.UpdateDevice(mess.PGuid);
            }
        }

        internal void UpdateRmsDrc()
        {
            // Only groups 1 and 2 are refreshed, and both must be mapped or the lookup throws.
            for(int i = 1; i <= 2; i++)
            {
                ALNGControl cntrl = alNGMap[$"ALNG_G{i}_NAME"];
                cntrl.UpdateRmsDrc();
            }
        }

        void ALNGControl_BypassChanged(string chan, byte val)
        {
            // Ignores its arguments and pushes the device held by FrmControl.mess rather than this
            // form's own viewer.
            Adaptor.Instance.UpdateDevice(FrmControl.mess.PGuid);
        }
    }
}

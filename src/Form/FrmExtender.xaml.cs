/*
 * Drives the extender page for one input channel: five sliders for threshold, knee width, ratio,
 * attack and release, an on button, and a chart with the gain curve. ResetButton reads the bypass
 * into the button. ResetLine then reads the COMP or LIMIT parameter set that the button selects,
 * binds each slider to its key and redraws the curve, so the two must run in that order. Slider
 * changes and chart drags write to the device and reread. Device changes fill the sliders from the
 * data row, using keys without the bracketed part, and refresh fully when the PCM note's flag is
 * set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using WpfApp.Control;
using System.Data;
using DevOperate;
namespace WpfApp.Form
{
    /// <summary>
    /// FrmExtender.xaml 的交互逻辑
    /// </summary>
    public partial class FrmExtender : FrmBase
    {
        MyGrid myGrid => _myGrid;
        SelectableButton btnCompEnable => _btnCompEnable;
        TextSlider sliderComp => _sliderComp;
        TextSlider sliderRatio => _sliderRatio;
        TextSlider sliderKnee => _sliderKnee;
        TextSlider sliderAttack => _sliderAttack;
        TextSlider sliderCompRelease => _sliderCompRelease;
        Grid gridComp => _gridComp;
        WpfApp.Control.Chart chart=>_chart;
        /// <summary>
        /// Starts at 0 ticks, so the first device change emits nothing.
        /// </summary>
        DateTime lastTime;
        public FrmExtender()
        {
            InitializeComponent();
        }
        void SliderResetLine(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider's value goes to the device under its key (ValueCode, set once the page
            // has read it), so that ResetLine reads it back.
            string key = (sender as TextSlider)?.ValueCode;
            // Before any read a slider has no ValueCode and nothing is written; Mess?. also skips
            // the write when the viewer holds no Mess.
            if (key != null)
                ((MessViewer)Owner.GetValue(FrmBase.MessProperty)).Mess?.Write(key, e.NewValue);
            // ResetLine rewrites every ValueCode and handle, so the slider is rebound after each
            // write.
            ResetLine();
        }
        private void SliderKnee_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            chart.SetLine(5, e.NewValue);
        }
        private void SliderAttack_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            chart.SetLine(7, e.NewValue);
        }
        private void SliderCompRelease_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            chart.SetLine(6, e.NewValue);
        }

        private void SliderRatio_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            chart.SetLine(9, e.NewValue);
        }

        private void SliderComp_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            chart.SetLine(10, e.NewValue);
        }
        /// <summary>
        /// Button first, because ResetLine picks COMP or LIMIT from the button state that
        /// ResetButton sets.
        /// </summary>
        protected override void OnInChannelChanged()
        {
            ResetButton();
            ResetLine();
        }

        protected override void OnDeviceChanged(string guid, DataRow dr, DevMess mess)
        {
            int channel = InChannel;
            //判断标志位指向哪一个参数组
            //guid 产生事件的设备 guid
            //根据窗口名和窗口通道索引选择设备
            try
            {
                // Any parse failure in this block, of the count or of a value, is caught, and the
                // PCM check below still runs.
                uint nums = uint.Parse(dr["extend_rms_numb"].ToString());
                if(channel<6)
                {
                    //到达最大时间只通知一次
                    double time=0;
                    // Same throttle as the gate page: for channels below 6, an extend_enable event
                    // goes out only after a gap of more than 3000 ms between calls.
                    if (lastTime.Ticks > 0)
                        time = (DateTime.Now - lastTime).TotalMilliseconds;

                    if (time > 3000)
                    {
                        Adaptor.Instance.EmitEvent(guid, "extend_enable", dr["extend_enable"].ToString(),dr["extend_enable"].ToString(), InChannel, Adaptor.Instance.GetID(guid));
                    }
                    lastTime = DateTime.Now;
                }

                if (channel < nums)
                {
                    // double.Parse uses the current culture.
                    double threshold = double.Parse(dr["extend_comp_threshold"].ToString());
                    double ratio = double.Parse(dr["extend_ratio"].ToString());
                    double kneeWidth = double.Parse(dr["extend_compWidth"].ToString());
                    double attack = double.Parse(dr["extend_compAT"].ToString());
                    double release = double.Parse(dr["extend_compRT"].ToString());
                    sliderComp.HandleY = threshold;
                    sliderKnee.HandleX = kneeWidth;
                    sliderRatio.HandleY = ratio;
                    sliderAttack.HandleX = attack;
                    sliderCompRelease.HandleX = release;
                    chart.texts.SetText(0, dr["extend_group"].ToString());
                    chart.texts.SetText(1, dr["extend_rms_group"].ToString());
                    chart.texts.SetText(2, InChannel + 1 + "");
                    // (int) truncates, so -12.7 shows as -12; the ratio is shown as is, so 2.5
                    // shows as "2.5 :1".
                    sliderComp.Header = "阈值: " + (int)threshold + " dB";
                    sliderKnee.Header = "宽度: " + (int)kneeWidth + " dB";
                    sliderRatio.Header = "压缩比: " + ratio + " :1";
                    sliderAttack.Header = "起冲时间: " + (int)attack + " ms";
                    sliderCompRelease.Header = "释放时间: " + (int)release + " ms";
                    // These codes tie each slider to its device parameter.
                    sliderComp.ValueCode = "EXTEND[" + InChannel + "] COMP_THRESHOLD";
                    sliderKnee.ValueCode = "EXTEND[" + InChannel + "] COMP_WIDTH";
                    sliderRatio.ValueCode = "EXTEND[" + InChannel + "] COMP_RATIO";
                    sliderAttack.ValueCode = "EXTEND[" + InChannel + "] COMP_ATTACK";
                    sliderCompRelease.ValueCode = "EXTEND[" + InChannel + "] COMP_RELEASE";

                    // The curve is computed only when InCurve accepts the values.
                    var curve = Curve.Extender.Get();
                    if(curve.InCurve(curve, threshold, ratio, kneeWidth, attack,release))
                    {
                        curve.Run(threshold, ratio, kneeWidth, attack,release, 64, 16);
                    }
                }
            }
            catch
            { }

            // Substring(5, 1) needs a note of at least six characters, and this line is outside
            // the try; both reset methods catch their own failures.
            string pcmUpdate=mess.ReadNote("PCM_ALNG_UPDATE");
            if (pcmUpdate.Length > 0)
            {
                //通道值只有6个，但用FLag[5]置位，查找后结果会多1
                if (pcmUpdate.Substring(5, 1) == "1")
                {
                    ResetButton();
                    
                    ResetLine();
                    
                }
            }
        }
       
        /// <summary>
        /// Any failure, such as a missing device spec, leaves the button as it was.
        /// </summary>
        private void ResetButton()
        {
            try
            {
                MessViewer mess = (MessViewer)Owner.GetValue(FrmBase.MessProperty);
                int idx = Set.IndexOfClass(mess.PGuid);
                string sn = Set.DevList[idx].Option;
                ParamsDefine define = FrmBase.devSpecs[sn].paramsDefine.Find((d) => { return true; });
                if (define == null)
                    return;
                Define defExtender = define.defines.Find((d) => { return true; });
                if (defExtender == null)
                    return;


                // INPUT_MAP 2 folds channels onto two bypass slots, 3 onto four; any other value
                // reads the channel's own, as the On button and the home page key it. Example:
                // InChannel 5 with map 3 reads EXTEND[1].
                byte inputMap = mess.ReadBYTE("INPUT_MAP");
                int ch = InChannel;
                if(inputMap==2)
                {
                    ch=InChannel%2;
                }
                else if(inputMap==3)
                {
                    ch=InChannel%4;
                }

                byte bypass = mess.ReadBYTE($"EXTEND[{ch}] [BYPASS]");
                // Bypass 0 means on; chart slot 4 shows 开 when on and 关 when off.
                btnCompEnable.IsOpened = bypass == 0;
                chart.texts.SetText(4,(btnCompEnable.IsOpened ? "开" : "关"));
            }
            catch
            { }
        }
        /// <summary>
        /// Unlike ResetButton, it uses InChannel directly, not the channel folded by INPUT_MAP.
        /// </summary>
        private void ResetLine()
        {
            try
            {
                MessViewer mess = (MessViewer)Owner.GetValue(FrmBase.MessProperty);
                int idx = Set.IndexOfClass(mess.PGuid);
                string sn = Set.DevList[idx].Option;
                ParamsDefine define = FrmBase.devSpecs[sn].paramsDefine.Find((d) => { return true; });
                if (define == null)
                    return;
                Define defExtender = define.defines.Find((d) => { return true; });
                if (defExtender == null)
                    return;
                // The button state chooses the set: open reads the COMP keys, closed the LIMIT
                // keys, so for channel 2 closed reads EXTEND[2] [LIMIT_THRESHOLD] and the rest.
                string type = btnCompEnable.IsOpened ? "COMP" : "LIMIT";
                double threshold = mess.ReadFloat($"EXTEND[{InChannel}] [{type}_THRESHOLD]");
                double ratio = mess.ReadFloat($"EXTEND[{InChannel}] [{type}_RATIO]");
                double kneeWidth = mess.ReadFloat($"EXTEND[{InChannel}] [{type}_WIDTH]");
                double attack = mess.ReadFloat($"EXTEND[{InChannel}] [{type}_ATTACK]");
                double release = mess.ReadFloat($"EXTEND[{InChannel}] [{type}_RELEASE]");

                // The keys are set before the values, so that a slider's change is written under
                // the key its value was read from.
                sliderComp.ValueCode = $"EXTEND[{InChannel}] [{type}_THRESHOLD]";
                sliderKnee.ValueCode = $"EXTEND[{InChannel}] [{type}_WIDTH]";
                sliderRatio.ValueCode = $"EXTEND[{InChannel}] [{type}_RATIO]";
                sliderAttack.ValueCode = $"EXTEND[{InChannel}] [{type}_ATTACK]";
                sliderCompRelease.ValueCode = $"EXTEND[{InChannel}] [{type}_RELEASE]";
                // Ratio sets HandleY, while the other sliders set HandleX.
                sliderComp.HandleX = threshold;
                sliderKnee.HandleX = kneeWidth;
                sliderRatio.HandleY = ratio;
                sliderAttack.HandleX = attack;
                sliderCompRelease.HandleX = release;
                chart.texts.SetText(0, defExtender.Name);
                chart.texts.SetText(2,(InChannel + 1 + ""));
                sliderComp.Header = "阈值: " + (int)threshold + " dB";
                sliderKnee.Header = "宽度: " + (int)kneeWidth + " dB";
                sliderRatio.Header = "压缩比: " + ratio + " :1";
                sliderAttack.Header = "起冲时间: " + (int)attack + " ms";
                sliderCompRelease.Header = "释放时间: " + (int)release + " ms";
                var curve = Curve.Extender.Get();
                if (curve.InCurve(curve, threshold, ratio, kneeWidth, attack, release))
                {
                    // Run also takes whether the set is COMP. Only accepted values redraw the
                    // chart; otherwise the old points stay.
                    curve.Run(threshold, ratio, kneeWidth, attack, release,type.Equals("COMP"), 64, 16);
                    chart.SetPoints(curve.ToDoubleArr());
                }


                string mChip = mess.ReadBYTE("MAIN_CHIP")+"";//先取出作为字符串，然后转换，确保所有框可以取同一值
                mess.FGroup = byte.Parse(mChip);
                chart.texts.SetText(1, mess.FGroup + "");
            }

            catch
            { }

        }

        private void btnCompEnable_Click(object sender, RoutedEventArgs e)
        {
            // Switches the extender over (bypass 0: on); SetExtendBypass reads it back.
            SetExtendBypass(InChannel + "", (uint)(btnCompEnable.IsOpened ? 1 : 0));
        }

        /// <summary>
        /// Writes the bypass and pushes the device. When chanLink is set it then links the raw
        /// value with code 13, and it rereads button and curve last.
        /// </summary>
        internal void SetExtendBypass(string inchannel, uint val, bool chanLink = true)
        {
            MessViewer mess = (MessViewer)Owner.GetValue(FrmBase.MessProperty);
            mess.ExtendBypass(inchannel, (byte)val);
            Adaptor.Instance.UpdateDevice(mess.PGuid);
            if(chanLink)
                mess.LinkExtend(13, inchannel, val);

            ResetButton();
            ResetLine();
        }

        private void chart_PointMoved(int idx, Point pos, bool update)
        {
            if (update == false)
                return;

            MessViewer mess = (MessViewer)Owner.GetValue(FrmBase.MessProperty);
            // Every point writes to the current channel, and each write's returned message goes to
            // LinkExtend with a code per parameter: 11 threshold, 12 width, 10 release, 14 ratio.
            int cd = InChannel;
            {
                if (idx == 5)
                {
                    // pos.X is divided by PixelsPerInchX(100) and scaled to thousandths: were that
                    // 20, pos.X 60 would write 3000.
                    uint msg = mess.ExtendCompThreshold(cd + "", Convert.ToInt32(pos.X / myGrid.PixelsPerInchX(100) * 1000));
                    mess.LinkExtend(11, cd + "", msg);
                }
                else if (idx == 6)
                {
                    uint msg = mess.ExtendCompWidth(cd + "", Convert.ToInt32(pos.X / myGrid.PixelsPerInchX(100) * 1000));
                    mess.LinkExtend(12, cd + "", msg);
                }
                else if (idx == 7)
                {
                    uint msg = mess.ExtendCompRelease(cd + "", Convert.ToInt32(pos.X / myGrid.PixelsPerInchX(100) * 1000));
                    mess.LinkExtend(10, cd + "", msg);
                }
                else if (idx == 9)
                {
                    // Ratio is written in hundredths, so a quotient of 2.5 writes 250.
                    uint msg = mess.ExtendCompRatio(cd + "", Convert.ToInt32(pos.Y / myGrid.PixelsPerInchY(100) * 100));
                    mess.LinkExtend(14, cd + "", msg);
                }
                else if (idx == 10)
                {
                    // Point 10 sets the same threshold as point 5, from the vertical position.
                    uint msg = mess.ExtendCompThreshold(cd + "", Convert.ToInt32(pos.Y / myGrid.PixelsPerInchY(100) * 1000));
                    mess.LinkExtend(11, cd + "", msg);
                }

                // Pushes the device on every accepted move, even for points not handled above.
                Adaptor.Instance.UpdateDevice(mess.PGuid);
            }
        }
    }
}

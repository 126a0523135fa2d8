using DevOperate;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WpfApp.Control;

namespace WpfApp.Form
{
    public partial class FrmComp : FrmBase
    {
        public static readonly DependencyProperty ChannelTypeProperty = ControlExtend.RegisterProperty("ChannelType", typeof(string), typeof(FrmComp), null);
        /// <summary>The kind of channel the page shows: "Out" for the outputs, else the inputs.</summary>
        public string ChannelType
        {
            get { return (string)GetValue(ChannelTypeProperty); }
            set { SetValue(ChannelTypeProperty, value); }
        }
        /// <summary>The channel the page shows: the current one of its ChannelType, else the first of that type on the current device.</summary>
        public string Channel
        {
            get
            {
                string type = ChannelType == "Out" ? "Out" : "In";
                return (type == "Out" ? OutChannel : InChannel) ?? CurMess?.DM.GetCurrentRow(type, 0)?["Name"] as string;
            }
        }

        public static readonly DependencyProperty SliderBrushProperty = ControlExtend.RegisterProperty("SliderBrush", typeof(Brush), typeof(FrmComp), null);
        public Brush SliderBrush
        {
            get { return null; }
            set { }
        }
        private MyGrid myGrid { get { return _myGrid; } }
        private SelectableButton btnCompEnable { get { return _btnCompEnable; } }
        private TextSlider sliderComp { get { return _sliderComp; } }
        private TextSlider sliderRatio { get { return _sliderRatio; } }
        private TextSlider sliderKnee { get { return _sliderKnee; } }
        private TextSlider sliderAttack { get { return _sliderAttack; } }
        private TextSlider sliderCompRelease { get { return _sliderCompRelease; } }
        private Grid gridComp { get { return _gridComp; } }
        private Chart chart { get { return _chart; } }

        public FrmComp()
        {
            InitializeComponent();
            CSysMess.CurLanguageChanged += CSysMess_CurLanguageChanged;
        }

        void CSysMess_CurLanguageChanged()
        {
        }

        /// <summary>Each time the page is shown it reads its channel's compressor from the device.</summary>
        private void FrmBase_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible)
                OnInChannelChanged();
        }

        public double TextToValue(double val)
        {
            return 0;
        }
        public double ValueToText(double val)
        {
            return 0;
        }

        void SliderComp_ComboBoxSelectedChanaged(int idx)
        {
        }

        public void ResetUI()
        {

        }

        void UpdateSliderComp()
        {
        }

        #region 拖动滑块改动线的值

        void SliderResetLine(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ResetLine();
        }

        void SliderKnee_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            WriteSlider(sliderKnee, e.NewValue);
        }

        void SliderAttack_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            WriteSlider(sliderAttack, e.NewValue);
        }

        void SliderCompRelease_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            WriteSlider(sliderCompRelease, e.NewValue);
        }

        void SliderRatio_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            WriteSlider(sliderRatio, e.NewValue);
        }

        void SliderComp_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            WriteSlider(sliderComp, e.NewValue);
        }

        /// <summary>Writes a slider's value to the current device under its key (ValueCode, set once the page has read the channel).</summary>
        void WriteSlider(TextSlider slider, double value)
        {
            if (slider.ValueCode != null)
                CurMess?.Write(slider.ValueCode, value);
        }
        #endregion


        protected override void OnInChannelChanged()
        {
            ResetButton();
            ResetSmallComp();
            ResetLine();
        }

        protected override void OnOutChannelChanged()
        {
            OnInChannelChanged();
        }

        protected override void OnDeviceChanged(string guid, DataRow dr, DevMess mess)
        {
            OnInChannelChanged();
        }

        void ResetSliderCompItems()
        {
        }

        /// <summary>Shows the channel's compressor switch as the current device holds it.</summary>
        public void ResetButton()
        {
            string channel = Channel;
            if (CurMess == null || channel == null)
                return;
            btnCompEnable.IsOpened = Convert.ToInt32(CurMess.ValueOrReadLinked(channel + "_" + ParamsDefine.OutCompBypass) ?? 0) != 0;
        }

        /// <summary>Ties the sliders to the channel's compressor parameters and shows them as the current device holds them.</summary>
        public void ResetSmallComp()
        {
            string channel = Channel;
            if (CurMess == null || channel == null)
                return;
            sliderComp.ValueCode = channel + "_" + ALLimitControl.CompThreshold;
            sliderRatio.ValueCode = channel + "_" + ALLimitControl.CompRatio;
            sliderKnee.ValueCode = channel + "_" + ALLimitControl.CompKnee;
            sliderAttack.ValueCode = channel + "_" + ALLimitControl.CompAttack;
            sliderCompRelease.ValueCode = channel + "_" + ALLimitControl.CompRelease;
            ALLimitControl.ShowValues(CurMess, sliderComp, sliderRatio, sliderKnee, sliderAttack, sliderCompRelease);
        }

        /// <summary>Draws the compressor's curve from the sliders' values.</summary>
        void ResetLine()
        {
            // The chart comes last in the page, so the sliders' first values come before it.
            if (chart == null)
                return;
            var curve = Curve.Extender.Get();
            if (curve.InCurve(curve, sliderComp.Value, sliderRatio.Value, sliderKnee.Value, sliderAttack.Value, sliderCompRelease.Value))
            {
                curve.Run(sliderComp.Value, sliderRatio.Value, sliderKnee.Value, sliderAttack.Value, sliderCompRelease.Value, 64, 16);
                chart.SetPoints(curve.ToDoubleArr());
            }
        }

        void btnCompEnable_Click(object sender, RoutedEventArgs e)
        {
            SetCompressBypass(ChannelType, Channel, (uint)(btnCompEnable.IsOpened ? 0 : 1));
        }
        private List<string> unitList = new List<string>() { "dB", "%" };
        private DateTime lastTime = DateTime.Now;

        /// <summary>Switches the channel's compressor (1: on) on the current device and shows it as read back.</summary>
        internal void SetCompressBypass(string chantype, string channel, uint val, bool chanLink = true)
        {
            if (CurMess == null || channel == null)
                return;
            CurMess.Write(channel + "_" + ParamsDefine.OutCompBypass, val);
            ResetButton();
        }

        void chart_PointMoved(int idx, Point pos, bool update)
        {
        }

        private bool IsChannelParam(ParamsDefine d)
        {
            return true;
        }

        private bool IsChannelParamValid(ParamsDefine d)
        {
            return true;
        }
    }
}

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
        public string ChannelType
        {
            get { return null; }
            set { }
        }
        public string Channel { get { return null; } }

        public static readonly DependencyProperty SliderBrushProperty = ControlExtend.RegisterProperty("SliderBrush", typeof(Brush), typeof(FrmComp), null);
        public Brush SliderBrush
        {
            get { return null; }
            set { }
        }
        private MyGrid myGrid { get { return null; } }
        private SelectableButton btnCompEnable { get { return null; } }
        private TextSlider sliderComp { get { return null; } }
        private TextSlider sliderRatio { get { return null; } }
        private TextSlider sliderKnee { get { return null; } }
        private TextSlider sliderAttack { get { return null; } }
        private TextSlider sliderCompRelease { get { return null; } }
        private Grid gridComp { get { return null; } }
        private Chart chart { get { return null; } }

        public FrmComp()
        {
            InitializeComponent();
            CSysMess.CurLanguageChanged += CSysMess_CurLanguageChanged;
        }

        void CSysMess_CurLanguageChanged()
        {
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
        }

        void SliderKnee_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }

        void SliderAttack_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }

        void SliderCompRelease_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }

        void SliderRatio_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }

        void SliderComp_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }
        #endregion


        protected override void OnInChannelChanged()
        {
        }

        protected override void OnOutChannelChanged()
        {
        }

        protected override void OnDeviceChanged(string guid, DataRow dr, DevMess mess)
        {
        }

        void ResetSliderCompItems()
        {
        }

        public void ResetButton()
        {
        }

        public void ResetSmallComp()
        {
        }

        void ResetLine()
        {
        }

        void btnCompEnable_Click(object sender, RoutedEventArgs e)
        {
        }
        private List<string> unitList = new List<string>() { "dB", "%" };
        private DateTime lastTime = DateTime.Now;

        internal void SetCompressBypass(string chantype, string channel, uint val, bool chanLink = true)
        {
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

using AppHelper;
using DevOperate;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace WpfApp.Control
{
    /// <summary>
    /// MainGainControl.xaml 的交互逻辑
    /// </summary>
    public partial class MainGainControl : UserControl
    {
        /// <summary>
        /// 最小值
        /// </summary>
        private double min;
        /// <summary>
        /// 最大值
        /// </summary>
        private double max;
        /// <summary>
        /// 上一个值
        /// </summary>
        private double oldMainval;

        private DataRow _row;

        /// <summary>
        /// InitializeComponent creates txtMainOut and slider and wires the slider handler; both are
        /// null before it.
        /// </summary>
        public MainGainControl()
        {
            InitializeComponent();
            // The popup shows its device's gain each time it opens.
            Loaded += (s, e) => UpdateSlider();
        }

        /// <summary>
        /// 承载本控件的弹出框
        /// </summary>
        public Popup popGain
        {
            get { return Parent as Popup; }
        }

        /// <summary>
        /// 按设备的主增益刷新滑块
        /// </summary>
        public void UpdateSlider()
        {
            if (CurMess != null)
            {
                // The range of the main gain's definition (MinValue, MaxValue), and the gain the
                // device holds; oldMainval keeps it, so the slider's change is not written back.
                if (CurMess.DevParams.TryGetValue(DevMess.GainKey, out ParamsDefine def))
                    slider.Init(min = System.Convert.ToDouble(def.Row["MinValue"], System.Globalization.CultureInfo.InvariantCulture), max = CurMess.DevParamValueMax(def.Row));
                oldMainval = System.Convert.ToDouble(CurMess.ValueOrReadLinked(DevMess.GainKey) ?? slider.Value);
                slider.Value = oldMainval;
                slider.UpdateText();
            }
        }

        private void CSysMess_CurLanguageChanged()
        {

        }

        public bool Reset()
        {
            return true;
        }

        /// <summary>
        /// Hooked from the slider in XAML; e carries both the old and the new double value.
        /// </summary>
        private void slMainGain_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // A move of the user's is written to the device as its main gain.
            if (CurMess != null && e.NewValue != oldMainval)
            {
                oldMainval = e.NewValue;
                CurMess.Write(DevMess.GainKey, e.NewValue);
            }
        }

        /// <summary>The row of the device whose item (DeviceItem) holds the popup, unless one is set.</summary>
        public DataRow CurRow
        {
            get
            {
                return _row ?? popGain?.FindParent<DeviceItem>()?.Row;
            }
            set
            {
                _row = value;
            }
        }

        /// <summary>
        /// Has no setter, so callers can only read it.
        /// </summary>
        public DevMess CurMess
        {
            get
            {
                return DevMess.OfRow(CurRow);
            }
        }
    }
}

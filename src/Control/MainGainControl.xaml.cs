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
                slider.UpdateText();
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
        }

        public DataRow CurRow
        {
            get
            {
                return null;
            }
            set
            {
                
            }
        }

        /// <summary>
        /// Has no setter, so callers can only read it.
        /// </summary>
        public DevMess CurMess
        {
            get
            {
                return null;
            }
        }
    }
}

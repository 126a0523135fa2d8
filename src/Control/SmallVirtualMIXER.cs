/*
 * Declares a compact mixer control with a mode button, two input labels, two route grids and an
 * input column, plus an Index dependency property and a default style key. The constructor builds
 * no content and attaches no handlers, so the exposed parts stay unset. Mess and Row yield null,
 * and DeviceChanged and the Loaded handler change nothing.
 */
using AppControl;
using AppHelper;
using DevOperate;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Control
{
    /// <summary>
    /// 虚拟工作模式及路由小型显示
    /// </summary>
    public class SmallVirtualMIXER : UserControl
    {
        private SelectableButton _btnMode;
        /// <summary>
        /// 混音模式
        /// </summary>
        public SelectableButton btnMode
        {
            get
            {
                return _btnMode;
            }
        }

        private TextBlock _txtSign0;
        /// <summary>
        /// 输入标识1
        /// </summary>
        public TextBlock txtSign0
        {
            get
            {
                return _txtSign0;
            }
        }
        private TextBlock _txtSign1;
        /// <summary>
        /// 输入标识2
        /// </summary>
        public TextBlock txtSign1
        {
            get
            {
                return _txtSign1;
            }
        }

        private Grid _grdRoute0;
        /// <summary>
        /// 路由矩阵区域1
        /// </summary>
        public Grid grdRoute0
        {
            get
            {
                return _grdRoute0;
            }
        }
        private Grid _grdRoute1;
        /// <summary>
        /// 路由矩阵区域2
        /// </summary>
        public Grid grdRoute1
        {
            get
            {
                return _grdRoute1;
            }
        }

        private ColumnDefinition _colIn0;
        /// <summary>
        /// 输入1
        /// </summary>
        public ColumnDefinition colIn0
        {
            get
            {
                return _colIn0;
            }
        }

        /// <summary>
        /// 唯一标识
        /// </summary>
        public static readonly DependencyProperty IndexProperty = ControlExtend.RegisterProperty(nameof(Index), typeof(int), typeof(SmallVirtualMIXER), 0);
        /// <summary>
        /// 唯一标识
        /// </summary>
        public int Index
        {
            // Index is stored as a dependency property, so it can be set from markup or bound; its
            // default is 0.
            get
            {
                return (int)GetValue(IndexProperty);
            }
            set
            {
                SetValue(IndexProperty, value);
            }
        }

        /// <summary>
        /// Points the default style lookup at this type, so a style keyed by SmallVirtualMIXER
        /// supplies the visuals instead of UserControl's.
        /// </summary>
        static SmallVirtualMIXER()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SmallVirtualMIXER), new FrameworkPropertyMetadata(typeof(SmallVirtualMIXER)));
        }
        bool reseting = false;
        /// <summary>
        /// 构造函数
        /// </summary>
        public SmallVirtualMIXER()
        {
        }

        private void CSysMess_CurLanguageChanged()
        {
        }

        /// <summary>
        /// Takes a device id, its row and its DevMess but keeps none of them, so Mess still returns
        /// null after a call.
        /// </summary>
        internal void DeviceChanged(string guid, DataRow dr, DevMess dm)
        {
        }

        private DevMess Mess
        {
            get
            {
                // Returns null on every access, whatever DevMess.CurDevMess holds.
                return null;
            }
        }

        private DataRow Row
        {
            get
            {
                return null;
            }
        }

        private void SmallVirtualMIXER_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}

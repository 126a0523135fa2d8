using AppControl;
using AppHelper;
using DevOperate;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Control
{
    /// <summary>
    /// 设备工作模式及路由小型配置界面
    /// </summary>
    public class SmallWorkMode : UserControl
    {
        private MyComboBox _comMode;
        /// <summary>
        /// 工作模式
        /// </summary>
        public MyComboBox comMode
        {
            get
            {
                return _comMode;
            }
        }
        private SelectableButton _btnOut0;
        /// <summary>
        /// 输出01
        /// </summary>
        public SelectableButton btnOut0
        {
            get
            {
                return _btnOut0;
            }
        }
        private SelectableButton _btnOut1;
        /// <summary>
        /// 输出02
        /// </summary>
        public SelectableButton btnOut1
        {
            get
            {
                return _btnOut1;
            }
        }
        private SelectableButton _btnA1;
        /// <summary>
        /// 通道A1路由
        /// </summary>
        public SelectableButton btnA1
        {
            get
            {
                return _btnA1;
            }
        }
        private SelectableButton _btnA2;
        /// <summary>
        /// 通道A2路由
        /// </summary>
        public SelectableButton btnA2
        {
            get
            {
                return _btnA2;
            }
        }
        private SelectableButton _btnB1;
        /// <summary>
        /// 通道B1路由
        /// </summary>
        public SelectableButton btnB1
        {
            get
            {
                return _btnB1;
            }
        }
        private SelectableButton _btnB2;
        /// <summary>
        /// 通道B2路由
        /// </summary>
        public SelectableButton btnB2
        {
            get
            {
                return _btnB2;
            }
        }
        private SelectableButton _btnC1;
        /// <summary>
        /// 通道C1路由
        /// </summary>
        public SelectableButton btnC1
        {
            get
            {
                return _btnC1;
            }
        }
        private SelectableButton _btnC2;
        /// <summary>
        /// 通道C2路由
        /// </summary>
        public SelectableButton btnC2
        {
            get
            {
                return _btnC2;
            }
        }
        private SelectableButton _btnD1;
        /// <summary>
        /// 通道D1路由
        /// </summary>
        public SelectableButton btnD1
        {
            get
            {
                return _btnD1;
            }
        }
        private SelectableButton _btnD2;
        /// <summary>
        /// 通道D2路由
        /// </summary>
        public SelectableButton btnD2
        {
            get
            {
                return _btnD2;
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
        private ColumnDefinition _colIn1;
        /// <summary>
        /// 输入2
        /// </summary>
        public ColumnDefinition colIn1
        {
            get
            {
                return _colIn1;
            }
        }
        private ColumnDefinition _colIn2;
        /// <summary>
        /// 输入3
        /// </summary>
        public ColumnDefinition colIn2
        {
            get
            {
                return _colIn2;
            }
        }
        private ColumnDefinition _colIn3;
        /// <summary>
        /// 输入4
        /// </summary>
        public ColumnDefinition colIn3
        {
            get
            {
                return _colIn3;
            }
        }

        private ComboBoxItem _cbiMode0;
        /// <summary>
        /// 工作模式0
        /// </summary>
        public ComboBoxItem cbiMode0
        {
            get
            {
                return _cbiMode0;
            }
        }
        private ComboBoxItem _cbiMode1;
        /// <summary>
        /// 工作模式1
        /// </summary>
        public ComboBoxItem cbiMode1
        {
            get
            {
                return _cbiMode1;
            }
        }
        private ComboBoxItem _cbiMode2;
        /// <summary>
        /// 工作模式2
        /// </summary>
        public ComboBoxItem cbiMode2
        {
            get
            {
                return _cbiMode2;
            }
        }
        private ComboBoxItem _cbiMode3;
        /// <summary>
        /// 工作模式3
        /// </summary>
        public ComboBoxItem cbiMode3
        {
            get
            {
                return _cbiMode3;
            }
        }

        /// <summary>
        /// 唯一标识
        /// </summary>
        public static readonly DependencyProperty IndexProperty = ControlExtend.RegisterProperty(nameof(Index), typeof(int), typeof(SmallWorkMode), 0);
        /// <summary>
        /// 唯一标识
        /// </summary>
        public int Index
        {
            // XAML, bindings and styles set this value through SetValue directly and skip this
            // wrapper, so the getter and setter must do nothing beyond GetValue and SetValue.
            get
            {
                // The default of 0 given at registration keeps this unboxing cast from meeting
                // null. A control whose Index is never set reads 0, the same as every other unset
                // one, so uniqueness holds only if each caller assigns it.
                return (int)GetValue(IndexProperty);
            }
            set
            {
                SetValue(IndexProperty, value);
            }
        }

        /// <summary>
        /// Points the default style lookup at this type, so its look comes from a theme style keyed
        /// by SmallWorkMode rather than from the one for UserControl.
        /// </summary>
        static SmallWorkMode()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SmallWorkMode), new FrameworkPropertyMetadata(typeof(SmallWorkMode)));
        }

        /// <summary>
        /// Nested lists give each route button a position by two indexes instead of by its own
        /// field.
        /// </summary>
        List<List<SelectableButton>> routeBtnList;
        bool reseting = false;
        /// <summary>
        /// 构造函数
        /// </summary>
        public SmallWorkMode()
        {
        }

        private void CSysMess_CurLanguageChanged()
        {
        }

        internal void DeviceChanged(string guid, DataRow dr, DevMess dm)
        {
        }

        private DevMess Mess
        {
            get
            {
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

        private void btnRoute_Click(object sender, RoutedEventArgs e)
        {
        }

        private void SmallWorkMode_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private ProWorkMode adt;
        /// <summary>
        /// 获取或设置当前的工作模式
        /// </summary>
        public ProWorkMode WorkMode
        {
            // Returns the stored value as it is. It is a plain field rather than a dependency
            // property, so bindings get no change notice when it changes.
            get
            {
                return adt;
            }
            set
            {
            }
        }

        private void comMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void ResetComboBox()
        {
        }
        /// <summary>
        /// 工作模式切换时候重置界面的按钮状态
        /// </summary>
        public void ResetButton()
        {
        }
        /// <summary>
        /// 初始化路由矩阵
        /// </summary>
        public void ResetMatrix()
        {
        }
        /// <summary>
        /// 用于限制用户界面选中操作
        /// 当需要重置状态的时候设置为True
        /// </summary>
        public bool disableWorkMode;
    }
}

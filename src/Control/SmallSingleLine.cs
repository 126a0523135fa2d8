/*
 * A compact routing row for one output of the current device. The constructor builds the output's
 * button and four input buttons through SmallWorkMode.RouteGrid and shows that grid as its
 * content. On load, ResetMatrix names the buttons after the device's channels, and ResetButton
 * marks the input the output now takes. Each input click goes through SmallWorkMode.WriteRoute,
 * which writes the clicked input's name as the output's route; ResetButton then reads the route
 * back to redraw the selection.
 */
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
    /// 设备信号交叉矩阵小型界面
    /// </summary>
    public class SmallSingleLine : UserControl
    {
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

        private Grid _grdRoute0;
        /// <summary>
        /// 路由矩阵区域
        /// </summary>
        public Grid grdRoute0
        {
            get
            {
                return _grdRoute0;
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

        /// <summary>
        /// 唯一标识
        /// </summary>
        public static readonly DependencyProperty IndexProperty = ControlExtend.RegisterProperty(nameof(Index), typeof(int), typeof(SmallSingleLine), 0);
        /// <summary>
        /// 唯一标识
        /// </summary>
        public int Index
        {
            get
            {
                return (int)GetValue(IndexProperty);
            }
            // Setting Index after load does not rename the buttons; ResetMatrix must run again to
            // use the new output.
            set
            {
                SetValue(IndexProperty, value);
            }
        }

        static SmallSingleLine()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SmallSingleLine), new FrameworkPropertyMetadata(typeof(SmallSingleLine)));
        }

        /// <summary>
        /// One list of input buttons per route row; RouteGrid adds a single row, so index 0 is the
        /// only row and it pairs with btnOut0.
        /// </summary>
        List<List<SelectableButton>> routeBtnList;
        bool reseting = false;
        /// <summary>
        /// 构造函数
        /// </summary>
        public SmallSingleLine()
        {
            // The route of the output: its button and the inputs' (A to D), as in SmallWorkMode.
            routeBtnList = new List<List<SelectableButton>>();
            _grdRoute0 = SmallWorkMode.RouteGrid(routeBtnList, btnRoute_Click, out _btnOut0);
            Content = grdRoute0;
            // Channels are filled on Loaded, not here, so an Index given after construction (for
            // example from XAML) is already in place.
            Loaded += SmallWorkMode_Loaded;
        }

        private void CSysMess_CurLanguageChanged()
        {
        }

        /// <summary>
        /// Read anew on each access, so the control follows whichever device is current; with none,
        /// ResetMatrix collapses all five buttons, ResetButton clears every selection and clicks
        /// write nothing.
        /// </summary>
        private DevMess Mess
        {
            get
            {
                return DevMess.CurDevMess;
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
            // The outs array has one entry because routeBtnList has one row, so the row index
            // WriteRoute finds (0) picks btnOut0; nothing is written if that button has no
            // channel.
            SmallWorkMode.WriteRoute(Mess, routeBtnList, new[] { btnOut0 }, sender);
            // The buttons do not select themselves (ClickToSelect is false), so the selection is
            // redrawn from the value read back.
            ResetButton();
        }

        private void SmallWorkMode_Loaded(object sender, RoutedEventArgs e)
        {
            // Order matters: ShowRoutes compares against the Tags that SetChannels assigns, so
            // running ResetButton first would leave every input unselected.
            ResetMatrix();
            ResetButton();
        }

        /// <summary>
        /// 工作模式切换时候重置界面的按钮状态
        /// </summary>
        public void ResetButton()
        {
            // Example: if this output's route reads back the same value as the third input
            // button's Tag, only that button shows selected; a null route selects none.
            SmallWorkMode.ShowRoutes(Mess, btnOut0, routeBtnList[0]);
        }
        /// <summary>
        /// 初始化路由矩阵
        /// </summary>
        public void ResetMatrix()
        {
            // The control with Index i routes the device's output i.
            SmallWorkMode.SetChannels(Mess, btnOut0, routeBtnList[0], Index);
        }
    }
}

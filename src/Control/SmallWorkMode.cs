using AppControl;
using AppHelper;
using DevOperate;
using System;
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
            // The mode list: an item for each work mode (ProWorkMode), in its order.
            _comMode = new MyComboBox();
            foreach (ProWorkMode mode in Enum.GetValues(typeof(ProWorkMode)))
                comMode.Items.Add(new ComboBoxItem { Content = mode.ToString() });
            comMode.SelectionChanged += comMode_SelectionChanged;
            // The routes of the two outputs: a row each, of the output's button and the inputs' (A to D).
            routeBtnList = new List<List<SelectableButton>>();
            _grdRoute0 = RouteGrid(routeBtnList, btnRoute_Click, out _btnOut0);
            _grdRoute1 = RouteGrid(routeBtnList, btnRoute_Click, out _btnOut1);
            StackPanel panel = new StackPanel();
            panel.Children.Add(comMode);
            panel.Children.Add(grdRoute0);
            panel.Children.Add(grdRoute1);
            Content = panel;
            Loaded += SmallWorkMode_Loaded;
        }

        /// <summary>
        /// A route row: the output's button and a button for each of the four inputs (A to D),
        /// whose clicks go to click; the inputs' buttons are added to routes as a list.
        /// </summary>
        internal static Grid RouteGrid(List<List<SelectableButton>> routes, RoutedEventHandler click, out SelectableButton btnOut)
        {
            Grid grid = new Grid();
            btnOut = new SelectableButton { ClickToSelect = false };
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.Children.Add(btnOut);
            List<SelectableButton> inputs = new List<SelectableButton>();
            for (int i = 0; i < 4; i++)
            {
                SelectableButton btn = new SelectableButton { ClickToSelect = false };
                btn.Click += click;
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                Grid.SetColumn(btn, i + 1);
                grid.Children.Add(btn);
                inputs.Add(btn);
            }
            routes.Add(inputs);
            return grid;
        }

        /// <summary>
        /// Gives a route row its channels: the output's button the device's output at index output,
        /// the inputs' buttons its first inputs; a button without a channel is hidden.
        /// </summary>
        internal static void SetChannels(DevMess dm, SelectableButton btnOut, List<SelectableButton> inputs, int output)
        {
            SetChannel(btnOut, dm?.DM.GetCurrentRow("Out", output));
            for (int i = 0; i < inputs.Count; i++)
                SetChannel(inputs[i], dm?.DM.GetCurrentRow("In", i));
        }

        /// <summary>Shows a channel's name on the button, which keeps it as its Tag; no channel hides the button.</summary>
        private static void SetChannel(SelectableButton btn, DataRow channel)
        {
            btn.Tag = channel?["Name"];
            btn.Content = btn.Tag;
            btn.Visibility = channel == null ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>The input button of a route row shows selected when the row's output takes that input.</summary>
        internal static void ShowRoutes(DevMess dm, SelectableButton btnOut, List<SelectableButton> inputs)
        {
            object route = dm == null || btnOut.Tag == null ? null : dm.ValueOrReadLinked(btnOut.Tag + MatrixMixControl.RouteName);
            foreach (SelectableButton btn in inputs)
                btn.IsSelected = btn.Tag != null && Equals(btn.Tag, route);
        }

        /// <summary>Routes the input of the button clicked (sender) to the output of its row.</summary>
        internal static void WriteRoute(DevMess dm, List<List<SelectableButton>> routes, SelectableButton[] outs, object sender)
        {
            int row = routes.FindIndex(r => r.Contains(sender as SelectableButton));
            if (dm != null && row >= 0 && outs[row].Tag != null)
                dm.Write(outs[row].Tag + MatrixMixControl.RouteName, ((SelectableButton)sender).Tag);
        }

        private void CSysMess_CurLanguageChanged()
        {
        }

        internal void DeviceChanged(string guid, DataRow dr, DevMess dm)
        {
            ResetMatrix();
            ResetButton();
        }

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
            WriteRoute(Mess, routeBtnList, new[] { btnOut0, btnOut1 }, sender);
            ResetButton();
        }

        private void SmallWorkMode_Loaded(object sender, RoutedEventArgs e)
        {
            ResetMatrix();
            ResetButton();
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
                adt = value;
                ResetComboBox();
            }
        }

        /// <summary>The mode chosen is written to the device (DevMess.WorkModeKey), unless the page is showing its state.</summary>
        private void comMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (reseting || disableWorkMode || Mess == null || comMode.SelectedIndex < 0)
                return;
            Mess.Write(DevMess.WorkModeKey, comMode.SelectedIndex);
            ResetButton();
        }

        /// <summary>The mode list shows WorkMode.</summary>
        private void ResetComboBox()
        {
            reseting = true;
            comMode.SelectedIndex = (int)adt;
            reseting = false;
        }
        /// <summary>
        /// 工作模式切换时候重置界面的按钮状态
        /// </summary>
        public void ResetButton()
        {
            WorkMode = (ProWorkMode)Convert.ToInt32(Mess?.ValueOrReadLinked(DevMess.WorkModeKey) ?? 0);
            ShowRoutes(Mess, btnOut0, routeBtnList[0]);
            ShowRoutes(Mess, btnOut1, routeBtnList[1]);
        }
        /// <summary>
        /// 初始化路由矩阵
        /// </summary>
        public void ResetMatrix()
        {
            // The control with Index i routes the device's outputs 2i and 2i + 1.
            SetChannels(Mess, btnOut0, routeBtnList[0], Index * 2);
            SetChannels(Mess, btnOut1, routeBtnList[1], Index * 2 + 1);
        }
        /// <summary>
        /// 用于限制用户界面选中操作
        /// 当需要重置状态的时候设置为True
        /// </summary>
        public bool disableWorkMode;
    }
}

/*
 * Pairs a NewSlider with a NumberTextBox beneath it and builds the whole layout in code: a top row
 * with a tick-number column, a tick column and the slider, and a bottom row where the text box
 * spans all three. The value lives in the slider. The text box shows it run through SliderToText
 * and formatted according to ValuePath. Typed input goes back through TextToSlider, clamped to the
 * slider range and, where a device row exists for ValuePath, to the device maximum. Slider
 * changes, binding source updates, loss of focus and some named property changes all rewrite the
 * text through UpdateText, and the slider's value and thumb changes are re-raised as this
 * control's SliderValueChanged.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using DevOperate;

namespace WpfApp.Control
{
    /// <summary>
    /// NewStyleSlider.xaml 的交互逻辑
    /// </summary>
    public partial class NewStyleSlider : UserControl
    {
        #region ColumnDefinition colTick, colTickNum
        /// <summary>
        /// These columns are added to the main grid in the constructor; exposing them lets callers
        /// change widths, and ShowTickNum switches colTickNum between 40 and 0.
        /// </summary>
        private ColumnDefinition _colTick = new ColumnDefinition();
        private ColumnDefinition _colTickNum = new ColumnDefinition();

        public ColumnDefinition colTick
        {
            get { return _colTick; }
        }

        public ColumnDefinition colTickNum
        {
            get { return _colTickNum; }
        }
        #endregion

        /// <summary>
        /// Set to the slider value whenever UpdateText writes the box, when the box gets focus, and
        /// on each thumb move.
        /// </summary>
        private double oldMainval;

        /// <summary>The value of the inner slider (slMainGain), and its changes.</summary>
        public double Value
        {
            get { return slMainGain.Value; }
            set { slMainGain.Value = value; }
        }

        /// <summary>
        /// Handlers attach straight to the inner slider, so they see slMainGain as sender; this is
        /// separate from the control's own SliderValueChanged, which is raised only by the handlers
        /// further down.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<double> ValueChanged
        {
            add { slMainGain.ValueChanged += value; }
            remove { slMainGain.ValueChanged -= value; }
        }

        #region NewSlider.ValueConvert TextToSlider
        /// <summary>
        /// Forwards to the inner slider, so this cannot be set before the constructor has created
        /// slMainGain. Where no converter is set, the value passes unchanged.
        /// </summary>
        public NewSlider.ValueConvert TextToSlider
        {
            get { return slMainGain.TextToSlider ?? (v => v); }
            set { slMainGain.TextToSlider = value; }
        }
        #endregion

        #region NewSlider.ValueConvert SliderToText
        /// <summary>
        /// Forwards to the inner slider; where no converter is set, the value passes unchanged.
        /// </summary>
        public NewSlider.ValueConvert SliderToText
        {
            get { return slMainGain.SliderToText ?? (v => v); }
            set { slMainGain.SliderToText = value; }
        }
        #endregion

        #region Brush MainBrush
        public static readonly DependencyProperty MainBrushProperty = ControlExtend.RegisterProperty(
            "MainBrush", typeof(Brush), typeof(NewStyleSlider), Brushes.Transparent);

        public Brush MainBrush
        {
            get { return (Brush)GetValue(MainBrushProperty); }
            set { SetValue(MainBrushProperty, value); }
        }
        #endregion

        #region NumberTextBox tbxMainGain

        private NumberTextBox _tbxMainGain;

        public NumberTextBox tbxMainGain
        {
            get { return _tbxMainGain; }
        }
        #endregion

        #region NewSlider slMainGain

        private NewSlider _slMainGain;

        public NewSlider slMainGain
        {
            get { return _slMainGain; }
        }
        #endregion

        #region Grid grdTickNum

        private Grid _grdTickNum;

        public Grid grdTickNum
        {
            get { return _grdTickNum; }
        }
        #endregion

        #region Grid grdTick

        private Grid _grdTick;

        public Grid grdTick
        {
            get { return _grdTick; }
        }
        #endregion

        #region String ValuePath, Unit 数值路径、单位
        public static readonly DependencyProperty ValuePathProperty = ControlExtend.RegisterProperty(
            "ValuePath", typeof(string), typeof(NewStyleSlider), "");

        public static readonly DependencyProperty UnitProperty = ControlExtend.RegisterProperty(
            "Unit", typeof(string), typeof(NewStyleSlider), "");

        public string ValuePath
        {
            get { return (string)GetValue(ValuePathProperty); }
            set { SetValue(ValuePathProperty, value); }
        }

        public string Unit
        {
            get { return (string)GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }
        #endregion

        #region Int BigTickFrequency, SmallTickFrequency 大小刻度频率
        public static readonly DependencyProperty BigTickFrequencyProperty = ControlExtend.RegisterProperty(
            "BigTickFrequency", typeof(int), typeof(NewStyleSlider), 10);
        public static readonly DependencyProperty SmallTickFrequencyProperty = ControlExtend.RegisterProperty(
            "SmallTickFrequency", typeof(int), typeof(NewStyleSlider), 5);

        public int BigTickFrequency
        {
            get { return (int)GetValue(BigTickFrequencyProperty); }
            set { SetValue(BigTickFrequencyProperty, value); }
        }
        public int SmallTickFrequency
        {
            get { return (int)GetValue(SmallTickFrequencyProperty); }
            set { SetValue(SmallTickFrequencyProperty, value); }
        }
        #endregion

        #region Bool ShowTickNum 是否显示刻度数字
        public static readonly DependencyProperty ShowTickNumProperty = ControlExtend.RegisterProperty(
            "ShowTickNum", typeof(bool), typeof(NewStyleSlider), true);

        public bool ShowTickNum
        {
            get { return (bool)GetValue(ShowTickNumProperty); }
            set { SetValue(ShowTickNumProperty, value); }
        }
        #endregion

        static NewStyleSlider()
        {
            // Makes WPF look up the default style keyed by NewStyleSlider rather than by
            // UserControl.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(NewStyleSlider), new FrameworkPropertyMetadata(
                    typeof(NewStyleSlider)));
        }

        public NewStyleSlider()
        {
            // Runs before the parts below exist, so any property change it causes reaches
            // OnPropertyChanged while _tbxMainGain and _grdTickNum are still null.
            InitializeComponent();

            _grdTick = new Grid();
            _grdTickNum = new Grid();
            _slMainGain = new NewSlider();
            _tbxMainGain = new NumberTextBox();
            _colTick.Width = GridLength.Auto;
            _colTickNum.Width = new GridLength(40);

            // Row 0 takes the remaining height and holds, left to right, tick numbers (40 wide),
            // ticks (auto width) and the slider (remaining width); row 1 sizes to the text box.
            var grdMain = new Grid();
            grdMain.RowDefinitions.Add(new RowDefinition());
            grdMain.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grdMain.ColumnDefinitions.Add(_colTickNum);
            grdMain.ColumnDefinitions.Add(_colTick);
            grdMain.ColumnDefinitions.Add(new ColumnDefinition());

            Grid.SetColumn(_grdTickNum, 0);
            Grid.SetColumn(_grdTick, 1);
            Grid.SetColumn(_slMainGain, 2);
            Grid.SetRow(_tbxMainGain, 1);
            Grid.SetColumnSpan(_tbxMainGain, 3);
            grdMain.Children.Add(_grdTickNum);
            grdMain.Children.Add(_grdTick);
            grdMain.Children.Add(_slMainGain);
            grdMain.Children.Add(_tbxMainGain);

            SizeChanged += NewStyleSlider_SizeChanged;
            _slMainGain.SliderValueChanged += slMainGain_SliderValueChanged;
            _slMainGain.ThumbPositionChanged += slMainGain_ThumbPositionChanged;
            _slMainGain.SourceUpdated += slMainGain_SourceUpdated;
            _tbxMainGain.GotFocus += tbxMainGain_GotFocus;
            _tbxMainGain.LostFocus += tbxMainGain_LostFocus;
            _tbxMainGain.KeyDown += tbxMainGain_KeyDown;
            _tbxMainGain.PreviewKeyDown += tbxMainGain_PreviewKeyDown;

            // Replaces whatever the XAML put in the control with this grid.
            Content = grdMain;
        }

        /// <summary>
        /// 更新Text的值
        /// </summary>
        public void UpdateText()
        {
            // Shows the converted value as is; with a converted value of -20, the box reads -20.0
            // under N1.
            string sVal = System.Convert.ToDecimal(SliderToText(slMainGain.Value)).ToString(GetFormatString());
            // Convert.ToDecimal throws for NaN, infinities or magnitudes a decimal cannot hold, so
            // formatting needs a finite converted value. Invoke runs the writes synchronously on
            // the box's dispatcher thread, so a caller on another thread waits until they are
            // done.
            if (!string.IsNullOrEmpty(sVal))
                _tbxMainGain.Dispatcher.Invoke((Action)(() =>
                {
                    oldMainval = slMainGain.Value;
                    _tbxMainGain.Text = sVal;
                }));
        }

        /// <summary>
        /// 获取数值的格式化字符串
        /// </summary>
        /// <returns></returns>
        private string GetFormatString()
        {
            // Checks run in order and the first match wins: "Delay" gives three decimals and
            // "Dictance" gives one.
            if (ValuePath == "Delay")
                return "N3";
            if (ValuePath == "Dictance")
                return "N1";
            // Contains here is a substring test on the comma list, so part of a name such as
            // "Attack" and the default empty ValuePath also give N0; a null ValuePath would throw.
            if ("Frequency,LimiterAttack,LimiterRelease,RecoveryTime".Contains(ValuePath))
                return "N0";
            if ("LPFFrequency,HPFFrequency,NCFrequency,PEQFrequency,AECRandomFrequency,AECFixFrequency".Contains(ValuePath))
                return "N0";
            if (ValuePath.Contains("Frequency"))
                return "N0";

            return "N1";
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Matches on the property name alone, so any dependency property on this control with
            // one of the first three names, including attached ones, refreshes the text.
            switch (e.Property.Name)
            {
                case "CompanderLimiterSetOutput":
                case "MainVoiceSendGain":
                case "Volume":
                    // The null check covers changes raised during InitializeComponent, before the
                    // text box exists.
                    if (_tbxMainGain != null)
                        UpdateText();
                    break;

                case "ShowTickNum":
                    // A zero-width column takes the tick numbers out of the layout; setting Hidden
                    // on the grid alone would still reserve the 40 pixels.
                    if ((bool)e.NewValue)
                        colTickNum.Width = new GridLength(40);
                    else
                        colTickNum.Width = new GridLength(0);
                    _grdTickNum.Visibility = ShowTickNum ? Visibility.Visible : Visibility.Hidden;
                    break;
            }
            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// 尺寸变化完成后调用更新刻度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void NewStyleSlider_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Every size change calls ResetTick, including the first one from layout.
            ResetTick();
        }

        public DataRow CurRow
        {
            get
            {
                // May return null; the key handler checks for that before it reads CurMess.
                return DevTypes.GetRow(ValuePath);
            }
        }

        public DevMess CurMess
        {
            // Reads the row's GUID column, so CurRow must not be null.
            get { return CSysMess.GetMess(CurRow["GUID"].ToString()); }
        }

        /// <summary>
        /// 文本框失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbxMainGain_LostFocus(object sender, RoutedEventArgs e)
        {
            // Rewrites the box from the slider value, so any typed text the slider did not take is
            // replaced by the formatted value.
            UpdateText();
        }

        /// <summary>
        /// 按下键盘
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbxMainGain_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                slMainGain.Value = Convert.ToDouble(_tbxMainGain.Text);
                UpdateText();
            }
        }

        /// <summary>
        /// 判断键盘输入的合法性
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tbxMainGain_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // PreviewKeyDown runs before the pressed key changes the text, so these values come
            // from the text as it stood before this key; indexes 0 and 1 are read below.
            var values = NewSlider.GetAllSliderValue(_tbxMainGain.Text + "帶", Unit);

            if (CurRow != null)
            {
                // When a device row exists, both values are limited to the device maximum and kept
                // within the slider range.
                values[0] = Math.Max(Math.Min(values[0], Math.Min(CurMess.DevParamValueMax(CurRow), slMainGain.Maximum)), slMainGain.Minimum);
                // Worked case: with a device maximum of 12, a slider range of -60 to 20 and a
                // value of 15, Min(15, Min(12, 20)) gives 12, and Max(12, -60) keeps 12.
                values[1] = Math.Max(Math.Min(values[1], Math.Min(CurMess.DevParamValueMax(CurRow), slMainGain.Maximum)), slMainGain.Minimum);
            }

            // Only values[1] decides whether the slider moves; when there is no device row, the
            // only check is that its converted value lies within the slider range.
            var results = Array.ConvertAll(values, x => TextToSlider(x));
            if (results[1] >= slMainGain.Minimum && results[1] <= slMainGain.Maximum)
            {
                slMainGain.Value = results[1];
            }
            else
            {
                _tbxMainGain.Text = SliderToText(slMainGain.Value).ToString();
                // For an out-of-range value, the box is reset from the slider and ValidKey decides
                // whether the key is swallowed.
                e.Handled = ControlExtend.ValidKey(e);
            }

            // Writes the unformatted SliderToText value rather than the GetFormatString form, so a
            // converted value of -20 shows as "-20" here, where UpdateText would show "-20.0".
            if (_tbxMainGain.Text != SliderToText(slMainGain.Value).ToString())
            {
                _tbxMainGain.Text = SliderToText(slMainGain.Value).ToString();
            }
        }

        /// <summary>
        /// 重设刻度
        /// </summary>
        public void ResetTick() {}

        /// <summary>
        /// Raised with the inner slider as sender, both from value changes once the control is
        /// loaded and from every thumb move.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<double> SliderValueChanged;

        /// <summary>
        /// 滑块值变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void slMainGain_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Before Loaded, changes such as initial bindings neither rewrite the text nor raise
            // SliderValueChanged.
            if (IsLoaded)
            {
                UpdateText();
                if (SliderValueChanged != null)
                    SliderValueChanged(sender, e);
            }
        }

        /// <summary>
        /// 文本框聚焦
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tbxMainGain_GotFocus(object sender, RoutedEventArgs e)
        {
            oldMainval = slMainGain.Value;
        }

        /// <summary>
        /// 滑块的Thumb拖动时通知控件数值发生变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void slMainGain_ThumbPositionChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Thumb moves raise SliderValueChanged even before Loaded, and they do not rewrite the
            // text.
            if (SliderValueChanged != null)
                SliderValueChanged(sender, e);
            oldMainval = e.NewValue;
        }

        /// <summary>
        /// 源数据更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void slMainGain_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Fires when a slider binding with NotifyOnSourceUpdated pushes its value to the
            // source, so the text follows values the binding writes back.
            UpdateText();
        }

        /// <summary>
        /// The slider's value (Value).
        /// </summary>
        public double SliderValue
        {
            get { return Value; }
            set { Value = value; }
        }

        /// <summary>
        /// The text the value box shows.
        /// </summary>
        public string ValueString
        {
            // Reading goes through NumberTextBox.Text, which fills an empty box with MinValue in
            // "f2" form, e.g. "0.00" for the default MinValue of 0, and returns that.
            get { return tbxMainGain.Text; }
            set { tbxMainGain.Text = value; }
        }

        /// <summary>Raised while the inner slider's thumb is dragged (its ThumbPositionChanged).</summary>
        public event RoutedPropertyChangedEventHandler<double> ThumbPositionChanged
        {
            add { slMainGain.ThumbPositionChanged += value; }
            remove { slMainGain.ThumbPositionChanged -= value; }
        }

        /// <summary>Gives the slider the range its value may take.</summary>
        public void Init(double min, double max)
        {
            slMainGain.Minimum = min;
            slMainGain.Maximum = max;
        }
    }
}

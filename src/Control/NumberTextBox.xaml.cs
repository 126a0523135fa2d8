using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Control
{
    /// <summary>
    /// NumberTextBox.xaml 的交互逻辑
    /// </summary>
    public partial class NumberTextBox : TextBox
    {
        #region double Step
        public static readonly DependencyProperty StepProperty = ControlExtend.RegisterProperty(
            "Step", typeof(double), typeof(NumberTextBox), 0d);

        public double Step
        {
            get { return (double)GetValue(StepProperty); }
            set { SetValue(StepProperty, value); }
        }
        #endregion

        #region double MaxValue, MinValue 最大、最小值

        public static readonly DependencyProperty MaxValueProperty = ControlExtend.RegisterProperty(
            "MaxValue", typeof(double), typeof(NumberTextBox), 0d);

        public static readonly DependencyProperty MinValueProperty = ControlExtend.RegisterProperty(
            "MinValue", typeof(double), typeof(NumberTextBox), 0d);

        public double MaxValue
        {
            get { return (double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public double MinValue
        {
            get { return (double)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }
        #endregion

        #region String Unit 单位
        public static readonly DependencyProperty UnitProperty = ControlExtend.RegisterProperty(
            "Unit", typeof(string), typeof(NumberTextBox), "");

        public string Unit
        {
            // Never returns null; a null Unit is read as an empty string.
            get { return (GetValue(UnitProperty) ?? "").ToString(); }
            set { SetValue(UnitProperty, value); }
        }
        #endregion

        /// <summary>
        /// 最大值（MaxValue）
        /// </summary>
        public double Maximum
        {
            get { return MaxValue; }
            set { MaxValue = value; }
        }

        /// <summary>
        /// 最小值（MinValue）
        /// </summary>
        public double Minimum
        {
            get { return MinValue; }
            set { MinValue = value; }
        }

        /// <summary>
        /// 输入是否区分大小写
        /// </summary>
        public bool IsCaseSensitive { get; set; }

        /// <summary>
        /// 文本是否显示在上方
        /// </summary>
        public bool IsUp { get; set; }

        /// <summary>
        /// 对应的硬件通道名称
        /// </summary>
        public string HardwareName { get; set; }

        /// <summary>
        /// 输入值转换成滑块值
        /// </summary>
        public event NewSlider.ValueConvert ValueConvert;

        /// <summary>
        /// 文本值
        /// </summary>
        public new string Text
        {
            get
            {
                // An empty box is filled with MinValue to two decimals, so this getter can change
                // the text just by being read.
                if (string.IsNullOrEmpty(base.Text))
                {
                    // With MinValue 0 this gives "0.00".
                    base.Text = MinValue.ToString("f2");
                }
                return base.Text;
            }
            set { base.Text = value; }
        }

        public NumberTextBox()
        {
            InitializeComponent();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// 文本框失去焦点时更新文本值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // A lone sign is completed to a zero so that the conversion below can parse it.
            if(Text == "-")
                Text = "-0";
            if (Text == "+")
                Text = "+0";
            // Any other text that is not a number goes back to the box's last number, and the
            // binding is not pushed.
            if (!double.TryParse(Text, out double sVal))
            {
                Text = lastNumber;
                return;
            }
            // Pushes the text to the bound source only when the box has a binding.
            if (GetBindingExpression(TextProperty) != null)
                GetBindingExpression(TextProperty).UpdateSource();
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            lastNumber = Text;
        }

        /// <summary>
        /// The text the box had when it got focus, which text that is not a number goes back to.
        /// </summary>
        private string lastNumber;

        /// <summary>The box's text field: the box itself.</summary>
        public TextBox txt
        {
            get { return this; }
        }

        /// <summary>The box's text box: the box itself.</summary>
        public TextBox tx
        {
            get { return this; }
        }

        /// <summary>Where the box shows a reading: the box itself.</summary>
        public TextBox txtCAMP
        {
            get { return this; }
        }

        /// <summary>The box's limit, shown as its tool tip.</summary>
        public TextBlock limit
        {
            get
            {
                TextBlock tip = ToolTip as TextBlock;
                if (tip == null)
                    ToolTip = tip = new TextBlock();
                return tip;
            }
        }

        public void SetText(string text)
        {
            Text = text;
        }

        public void ClearText()
        {
            base.Text = "";
        }

        /// <summary>The number the box shows; 0 when its text is not a number.</summary>
        public double GetValue()
        {
            double value;
            return double.TryParse(base.Text, out value) ? value : 0;
        }

        #region The box as a number with a description (added for the dialogs that use it so)

        private string _textFormat;

        /// <summary>
        /// The text the value is described with ({0}: the value), shown as the box's tool tip.
        /// </summary>
        public string TextFormat
        {
            get { return _textFormat; }
            set
            {
                _textFormat = value;
                ToolTip = value == null ? null : string.Format(value, Value);
            }
        }

        /// <summary>
        /// The number in the box (Text); 0 when the text is not a number.
        /// </summary>
        public double Value
        {
            get { return double.TryParse(Text, out double v) ? v : 0; }
            set
            {
                Text = value.ToString();
                if (_textFormat != null)
                    ToolTip = string.Format(_textFormat, value);
            }
        }

        /// <summary>
        /// The box with its limits: the box itself.
        /// </summary>
        public NumberTextBox numBox
        {
            get { return this; }
        }

        /// <summary>
        /// The largest number allowed (MaxValue).
        /// </summary>
        public double maxNumValue
        {
            get { return MaxValue; }
            set { MaxValue = value; }
        }

        /// <summary>
        /// The smallest number allowed (MinValue).
        /// </summary>
        public double minNumValue
        {
            get { return MinValue; }
            set { MinValue = value; }
        }

        #endregion

        #region As the input setting page names it

        /// <summary>The box's text (Text).</summary>
        public string Content
        {
            get { return Text; }
            set { Text = value; }
        }

        /// <summary>The box with its number: the box itself.</summary>
        public NumberTextBox tbxNumber
        {
            get { return this; }
        }

        /// <summary>Gives the box the range its number may take.</summary>
        public void Init(double min, double max)
        {
            MinValue = min;
            MaxValue = max;
        }

        #endregion
    }
}

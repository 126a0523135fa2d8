using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WpfApp.Control
{
    public class SelectableButton : Button
    {
        /// <summary>
        /// Every property is registered through the ControlExtend helper; its last argument is the
        /// default value.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = ControlExtend.RegisterProperty("IsSelected", typeof(bool), typeof(SelectableButton), false);
        /// <summary>
        /// By default selected text is white on a transparent background; the other selected and
        /// disabled brushes and texts default to null.
        /// </summary>
        public static readonly DependencyProperty SelectedForegroundProperty = ControlExtend.RegisterProperty("SelectedForeground", typeof(Brush), typeof(SelectableButton), Brushes.White);
        public static readonly DependencyProperty SelectedBackgroundProperty = ControlExtend.RegisterProperty("SelectedBackground", typeof(Brush), typeof(SelectableButton), Brushes.Transparent);
        public static readonly DependencyProperty SelectedBorderProperty = ControlExtend.RegisterProperty("SelectedBorder", typeof(Brush), typeof(SelectableButton), null);
        public static readonly DependencyProperty SelectedTextProperty = ControlExtend.RegisterProperty("SelectedText", typeof(string), typeof(SelectableButton), null);
        public static readonly DependencyProperty DisableForegroundProperty = ControlExtend.RegisterProperty("DisableForeground", typeof(Brush), typeof(SelectableButton), null);
        public static readonly DependencyProperty DisableBackgroundProperty = ControlExtend.RegisterProperty("DisableBackground", typeof(Brush), typeof(SelectableButton), null);
        public static readonly DependencyProperty DisableBorderProperty = ControlExtend.RegisterProperty("DisableBorder", typeof(Brush), typeof(SelectableButton), null);
        public static readonly DependencyProperty DisableTextProperty = ControlExtend.RegisterProperty("DisableText", typeof(string), typeof(SelectableButton), null);
        public static readonly DependencyProperty TextProperty = ControlExtend.RegisterProperty("Text", typeof(string), typeof(SelectableButton), null);
        /// <summary>
        /// Defaults to a 2-pixel radius on every corner.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = ControlExtend.RegisterProperty("CornerRadius", typeof(CornerRadius), typeof(SelectableButton), new CornerRadius(2));
        /// <summary>
        /// When true, which is the default, a click leaves the button selected; when false, a click
        /// does not change IsSelected.
        /// </summary>
        public static readonly DependencyProperty ClickToSelectProperty = ControlExtend.RegisterProperty("ClickToSelect", typeof(bool), typeof(SelectableButton), true);
        public static readonly DependencyProperty IsEnableChangeOpacityProperty = ControlExtend.RegisterProperty("IsEnableChangeOpacity", typeof(bool), typeof(SelectableButton), true);

        public event RoutedPropertyChangedEventHandler<bool> IsSelectedChanged;

        /// <summary>
        /// The selection as a checked state (IsSelected under another name).
        /// </summary>
        public bool? IsChecked
        {
            get { return IsSelected; }
            set { IsSelected = value == true; }
        }

        /// <summary>
        /// Click, as an event of the button itself.
        /// </summary>
        public new event RoutedEventHandler ClickEvent
        {
            add { Click += value; }
            remove { Click -= value; }
        }

        /// <summary>
        /// The background while not pressed.
        /// </summary>
        public Brush UnPressedColor
        {
            get { return Background; }
            set { Background = value; }
        }

        /// <summary>
        /// Selects the button.
        /// </summary>
        public void SetSelect()
        {
            IsSelected = true;
        }

        /// <summary>
        /// Redraws the button.
        /// </summary>
        public void Invalidate()
        {
            InvalidateVisual();
        }

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public bool ClickToSelect
        {
            get { return (bool)GetValue(ClickToSelectProperty); }
            set { SetValue(ClickToSelectProperty, value); }
        }

        public bool IsEnableChangeOpacity
        {
            get { return (bool)GetValue(IsEnableChangeOpacityProperty); }
            set { SetValue(IsEnableChangeOpacityProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public Brush DisableForeground
        {
            get { return (Brush)GetValue(DisableForegroundProperty); }
            set { SetValue(DisableForegroundProperty, value); }
        }

        public Brush DisableBackground
        {
            get { return (Brush)GetValue(DisableBackgroundProperty); }
            set { SetValue(DisableBackgroundProperty, value); }
        }

        public Brush DisableBorder
        {
            get { return (Brush)GetValue(DisableBorderProperty); }
            set { SetValue(DisableBorderProperty, value); }
        }

        public string DisableText
        {
            get { return (string)GetValue(DisableTextProperty); }
            set { SetValue(DisableTextProperty, value); }
        }

        public Brush SelectedForeground
        {
            get { return (Brush)GetValue(SelectedForegroundProperty); }
            set { SetValue(SelectedForegroundProperty, value); }
        }

        public Brush SelectedBackground
        {
            get { return (Brush)GetValue(SelectedBackgroundProperty); }
            set { SetValue(SelectedBackgroundProperty, value); }
        }

        public Brush SelectedBorder
        {
            get { return (Brush)GetValue(SelectedBorderProperty); }
            set { SetValue(SelectedBorderProperty, value); }
        }

        public string SelectedText
        {
            get { return (string)GetValue(SelectedTextProperty); }
            set { SetValue(SelectedTextProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        static SelectableButton()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SelectableButton), new FrameworkPropertyMetadata(typeof(SelectableButton)));
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == IsSelectedProperty)
                IsSelectedChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<bool>((bool)e.OldValue, (bool)e.NewValue));
        }

        /// <summary>
        /// The base click runs first, so Click handlers still see the state from before the click.
        /// </summary>
        protected override void OnClick()
        {
            base.OnClick();
            // 使按钮一经点击高亮不取消
            if (ClickToSelect)
                this.IsSelected = true;
        }

        /// <summary>
        /// Whether the button is shown selected (IsSelected).
        /// </summary>
        public bool IsButtonSelected
        {
            get { return IsSelected; }
            set { IsSelected = value; }
        }

        /// <summary>Whether the switch the button stands for is on: its selection (IsSelected).</summary>
        public bool IsOpened
        {
            get { return IsSelected; }
            set { IsSelected = value; }
        }

        /// <summary>Selects the button or not (IsSelected).</summary>
        public void SetSelectable(bool selected)
        {
            IsSelected = selected;
        }

        /// <summary>Shows which of its two states the button is in: selected for true (IsSelected).</summary>
        public void SetIndex(bool index)
        {
            IsSelected = index;
        }

        /// <summary>
        /// The text shown beside the button's icon (Text under another name).
        /// </summary>
        public string IconText
        {
            get { return Text; }
            set { Text = value; }
        }

        /// <summary>
        /// Content (a caller's typo for it).
        /// </summary>
        public object Contect
        {
            get { return Content; }
            set { Content = value; }
        }

        #region On/off state (the link page's mute buttons)

        private char _status = '0';
        private bool _isToggle;

        /// <summary>A toggle button flips its state as it is clicked, before its Click handlers run.</summary>
        public SelectableButton()
        {
            Click += (s, e) =>
            {
                if (IsToggle)
                    SetState(!IsCheck);
            };
        }

        /// <summary>
        /// Whether a click flips the state, so that Click handlers see the state the click asks
        /// for; a toggle button is not also selected by its click (ClickToSelect).
        /// </summary>
        public bool IsToggle
        {
            get { return _isToggle; }
            set
            {
                _isToggle = value;
                if (value)
                    ClickToSelect = false;
            }
        }

        /// <summary>The state: '1' on, '0' off, 'F' mixed (the devices of a group differ).</summary>
        public char Status
        {
            get { return _status; }
        }

        /// <summary>Whether the state is on.</summary>
        public bool IsCheck
        {
            get { return _status == '1'; }
        }

        /// <summary>Sets the state ('1', '0' or 'F'); the button shows selected when it is on.</summary>
        public void SetState(char state)
        {
            _status = state;
            IsSelected = state == '1';
        }

        /// <summary>Sets the state from its first character ("1", "0", "F"); empty is off.</summary>
        public void SetState(string state)
        {
            SetState(string.IsNullOrEmpty(state) ? '0' : state[0]);
        }

        /// <summary>Sets the state on or off.</summary>
        public void SetState(bool on)
        {
            SetState(on ? '1' : '0');
        }

        #endregion
    }
}

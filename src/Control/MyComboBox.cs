using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace WpfApp.Control
{
    public class MyComboBox : ComboBox
    {
        #region 字段

        private Popup _PART_Popup;

        /// <summary>
        /// Each property is registered through ControlExtend.RegisterProperty with a label string,
        /// a value type, the owner and a default; the default must match the declared type, so the
        /// double default is written 0.0, since a plain 0 would box as an int.
        /// </summary>
        public static readonly DependencyProperty MouseOverBGProperty = ControlExtend.RegisterProperty("浮动背景颜色", typeof(Brush), typeof(MyComboBox), null);
        /// <summary>
        /// Typed as object so any content can be shown, not just text; the getter performs no
        /// conversion.
        /// </summary>
        public static readonly DependencyProperty ShowTextProperty = ControlExtend.RegisterProperty("显示选项", typeof(object), typeof(MyComboBox), null);
        /// <summary>
        /// Defaults to Hidden, so the arrow keeps its layout space while invisible; set Collapsed
        /// to remove the space as well.
        /// </summary>
        public static readonly DependencyProperty ShowArrowProperty = ControlExtend.RegisterProperty("ShowArrow", typeof(Visibility), typeof(MyComboBox), Visibility.Hidden);
        public static readonly DependencyProperty LockShowTextProperty = ControlExtend.RegisterProperty("实时显示", typeof(bool), typeof(MyComboBox), false);
        /// <summary>
        /// Defaults to 0.0; the getter casts to double, so any value stored here must be a double.
        /// </summary>
        public static readonly DependencyProperty DropDownWidthProperty = ControlExtend.RegisterProperty("列表宽度", typeof(double), typeof(MyComboBox), 0.0);
        /// <summary>
        /// Defaults to true, the only one of these flags that starts enabled.
        /// </summary>
        public static readonly DependencyProperty AutoCloseProperty = ControlExtend.RegisterProperty("点击关闭", typeof(bool), typeof(MyComboBox), true);
        /// <summary>
        /// Separate from the ComboBox's own IsDropDownOpen; this class never links the two, so a
        /// template must bind them if both are used.
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty = ControlExtend.RegisterProperty("列表显示", typeof(bool), typeof(MyComboBox), false);
        public static readonly DependencyProperty MouseOverForegroundProperty = ControlExtend.RegisterProperty("浮动前景颜色", typeof(Brush), typeof(MyComboBox), null);
        public static readonly DependencyProperty DisableForegroundProperty = ControlExtend.RegisterProperty("禁用前景颜色", typeof(Brush), typeof(MyComboBox), null);
        public static readonly DependencyProperty DisableBackgroundProperty = ControlExtend.RegisterProperty("禁用背景颜色", typeof(Brush), typeof(MyComboBox), null);

        #endregion

        #region 属性

        private Popup PART_Popup
        {
            get { return _PART_Popup; }
        }

        #region 鼠标浮动前景色
        public Brush MouseOverForeground
        {
            get { return (Brush)GetValue(MouseOverForegroundProperty); }
            set { SetValue(MouseOverForegroundProperty, value); }
        }
        #endregion

        #region 鼠标浮动背景色
        public Brush MouseOverBG
        {
            get { return (Brush)GetValue(MouseOverBGProperty); }
            set { SetValue(MouseOverBGProperty, value); }
        }
        #endregion

        #region 禁用时前景色
        public Brush DisableForeground
        {
            get { return (Brush)GetValue(DisableForegroundProperty); }
            set { SetValue(DisableForegroundProperty, value); }
        }
        #endregion

        #region 禁用背景色
        public Brush DisableBackground
        {
            get { return (Brush)GetValue(DisableBackgroundProperty); }
            set { SetValue(DisableBackgroundProperty, value); }
        }
        #endregion

        #region 显示名称
        public Object ShowText
        {
            get { return (Object)GetValue(ShowTextProperty); }
            set { SetValue(ShowTextProperty, value); }
        }
        #endregion

        #region 是否显示
        public Boolean IsOpen
        {
            get { return (Boolean)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }
        #endregion

        #region 是否打开状态
        /// <summary>
        /// Static, so one value is shared by every MyComboBox instance rather than kept per
        /// control.
        /// </summary>
        public static bool IsPopupClosed { get; set; }
        #endregion

        #region 是否显示向下箭头属性
        public Visibility ShowArrow
        {
            get { return (Visibility)GetValue(ShowArrowProperty); }
            set { SetValue(ShowArrowProperty, value); }
        }
        #endregion

        #region 自动关闭
        public bool AutoClose
        {
            get { return (bool)GetValue(AutoCloseProperty); }
            set { SetValue(AutoCloseProperty, value); }
        }
        #endregion

        #region 实时显示
        public bool LockShowText
        {
            get { return (bool)GetValue(LockShowTextProperty); }
            set { SetValue(LockShowTextProperty, value); }
        }
        #endregion

        #region 列表展开菜单宽度属性
        public double DropDownWidth
        {
            get { return (double)GetValue(DropDownWidthProperty); }
            set { SetValue(DropDownWidthProperty, value); }
        }
        #endregion

        #endregion

        /// <summary>
        /// Declared but never raised in this class, so handlers attached here are not called by
        /// this code.
        /// </summary>
        [Category("Behavior")]
        public event RoutedEventHandler Click;

        /// <summary>
        /// 选项对应的设备参数
        /// </summary>
        public string MyTag { get; set; }

        /// <summary>
        /// 子菜单项被点击：选中它并收起列表
        /// </summary>
        public void ItemClick(IconComboBoxItem item)
        {
            SelectedItem = item;
            IsDropDownOpen = false;
        }

        static MyComboBox()
        {
            // Without this override the control would look up the ComboBox theme style; it makes
            // WPF use the style keyed to MyComboBox, so its template must exist in the theme
            // resources or nothing renders.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MyComboBox), new FrameworkPropertyMetadata(typeof(MyComboBox)));
        }

        #region 构造函数

        public MyComboBox()
        {

        }

        #endregion


        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Keeps the base ComboBox handling of property changes, including selection and
            // template updates.
            base.OnPropertyChanged(e);
        }
        private void MyComboBox_Loaded(object sender, RoutedEventArgs e)
        {
           
        }


        private void PART_Popup_Closed(object sender, EventArgs e)
        {
            
        }

        /// <summary>Adds an item that shows content and stands for value (its Tag).</summary>
        public void AddValue(object content, object value)
        {
            Items.Add(new ComboBoxItem { Content = content, Tag = value });
        }

        /// <summary>Removes the items that stand for value.</summary>
        public void RemoveValue(object value)
        {
            for (int i = Items.Count - 1; i >= 0; i--)
                if (Items[i] is ComboBoxItem item && Equals(item.Tag, value))
                    Items.RemoveAt(i);
        }

        /// <summary>The value the selected item stands for (its Tag, else the item itself); default when none is selected or it is no T.</summary>
        public T GetSelectedItem<T>()
        {
            object value = SelectedItem is ComboBoxItem item && item.Tag != null ? item.Tag : SelectedItem;
            return value is T t ? t : default(T);
        }

        #region Filling the box from lists and tables (added for the dialogs that do so)

        /// <summary>
        /// Told the value that stands behind the next item; nothing reads such values, so none is
        /// kept.
        /// </summary>
        public void Add(object value)
        {
        }

        /// <summary>
        /// The items that are ComboBoxItems, in order.
        /// </summary>
        public System.Collections.Generic.List<ComboBoxItem> Elements
        {
            get { return System.Linq.Enumerable.ToList(System.Linq.Enumerable.OfType<ComboBoxItem>(Items)); }
        }

        /// <summary>
        /// The codes of the items, in order: those of the CodeItems the box shows, else those of its ComboBoxItems.
        /// </summary>
        public System.Collections.Generic.List<int> CodeTable
        {
            get
            {
                System.Collections.Generic.List<int> codes = new System.Collections.Generic.List<int>();
                if (ItemsSource != null)
                    foreach (CodeItem item in System.Linq.Enumerable.OfType<CodeItem>(ItemsSource))
                        codes.Add(item.Code);
                else
                    Elements.ForEach(i => codes.Add(i.Code));
                return codes;
            }
        }

        /// <summary>
        /// Fills the box with the names, shown in map's text (a name without text as itself); an
        /// item's code is its place.
        /// </summary>
        public void setSelectList(System.Collections.Generic.IEnumerable<string> names, System.Collections.Generic.Dictionary<string, string> map)
        {
            Items.Clear();
            int i = 0;
            foreach (string name in names)
                Items.Add(new ComboBoxItem { Content = TextOf(map, name), Tag = i++ });
        }

        /// <summary>
        /// Fills the box with an item per key, shown in map's text; the item's Tag is the key and text.
        /// </summary>
        public void addItem2ComBox(System.Collections.Generic.IEnumerable<string> keys, System.Collections.Generic.Dictionary<string, string> map)
        {
            Items.Clear();
            foreach (string key in keys)
                Items.Add(new ComboBoxItem { Content = TextOf(map, key), Tag = new System.Collections.Generic.KeyValuePair<string, string>(key, TextOf(map, key)) });
        }

        /// <summary>
        /// Selects the first item (filled by addItem2ComBox) whose key and text match; count gets its
        /// place, or stays as it was when none does.
        /// </summary>
        public void setSelectItem(ref int count, System.Func<System.Collections.Generic.KeyValuePair<string, string>, bool> match)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if ((Items[i] as ComboBoxItem)?.Tag is System.Collections.Generic.KeyValuePair<string, string> pair && match(pair))
                {
                    SelectedIndex = count = i;
                    return;
                }
            }
        }

        /// <summary>
        /// Fills the box again from definitions (code, text key): an item shows the key and stands for
        /// the code; the codes listed in fixedArg (comma-separated) cannot be chosen. The place
        /// chosen before stays chosen while there is an item there; count gets the number of items.
        /// </summary>
        public void setItem2ComBox(System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<int, string>> list, ref int count, string fixedArg)
        {
            int selected = SelectedIndex;
            string[] fixedCodes = (fixedArg ?? "").Split(',');
            Items.Clear();
            foreach (System.Collections.Generic.KeyValuePair<int, string> d in list)
                Items.Add(new ComboBoxItem { Content = d.Value, Tag = d.Key, IsEnabled = System.Array.IndexOf(fixedCodes, d.Key.ToString()) < 0 });
            count = Items.Count;
            SelectedIndex = selected < Items.Count ? selected : -1;
        }

        /// <summary>
        /// Fills the box with the values of column in a table of the program (DevOperate.OdbcBase),
        /// one per row told apart by the table's key column (tableKeys), leaving out rows whose
        /// column does not hold filter; the columns in hidden are not shown.
        /// </summary>
        public void ItemFromDataTable(System.Collections.Generic.Dictionary<string, string> tableKeys, string table, string column, string[] hidden, string filter)
        {
            Items.Clear();
            tableKeys.TryGetValue(table, out string keyColumn);
            System.Collections.Generic.HashSet<string> keys = new System.Collections.Generic.HashSet<string>();
            foreach (System.Data.DataRow row in DevOperate.OdbcBase.Instance.ListData[table])
            {
                string text = System.Convert.ToString(row[column]);
                string key = keyColumn == null ? text : System.Convert.ToString(row[keyColumn]);
                if (System.Array.IndexOf(hidden ?? new string[0], column) < 0 && (string.IsNullOrEmpty(filter) || text.Contains(filter)) && keys.Add(key))
                    Items.Add(text);
            }
        }

        private static string TextOf(System.Collections.Generic.Dictionary<string, string> map, string key)
        {
            return map != null && map.TryGetValue(key, out string text) ? text : key;
        }

        #endregion

        #region Choosing from code (the input setting page)

        /// <summary>
        /// Whether a change of the choice is the user's, to be acted upon: false while SelectItem
        /// chooses from code, so the SelectionChanged handlers that check it leave that alone.
        /// </summary>
        public bool isEnableEvent { get; private set; } = true;

        /// <summary>Chooses the item whose Tag is value (compared as text); none when no item has it.</summary>
        public void SelectItem(object value)
        {
            isEnableEvent = false;
            try
            {
                SelectedItem = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OfType<FrameworkElement>(Items), i => System.Convert.ToString(i.Tag) == System.Convert.ToString(value));
            }
            finally
            {
                isEnableEvent = true;
            }
        }

        #endregion
    }
}

/*
 * Shows a nested menu as a popup and tracks one highlighted IconComboBoxItem. Mouse handlers over
 * the item area find the item under the pointer by walking up the visual tree. They make it the
 * selection through SelectItem(item), open its _menu and reset Timeoff; leaving drops the
 * selection unless the pointer is inside that item's open submenu. The ParentMenu handlers open
 * and close the parent item's submenu, but only while PlacementTarget is set. A mouse press on the
 * drop-down border runs the selected item's OnClick, then reports the item to RootButton.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Windows.Themes;
using System.Timers;
using Timer = System.Timers.Timer;
using System.Windows.Media.Animation;
using WpfApp.Control;

namespace WpfApp.Control
{
    /// <summary>
    /// MySubMenu.xaml 的交互逻辑
    /// </summary>
    public partial class MySubMenu : System.Windows.Controls.Primitives.Popup
    {

        public static readonly DependencyProperty ParentMenuProperty = ControlExtend.RegisterProperty("ParentMenu", typeof(IconComboBoxItem), typeof(MySubMenu), null);

        public IconComboBoxItem ParentMenu
        {
            get { return (IconComboBoxItem)GetValue(ParentMenuProperty); }
            set { SetValue(ParentMenuProperty, value); }
        }

        public static readonly DependencyProperty RootButtonProperty = ControlExtend.RegisterProperty("RootButton", typeof(MyComboBox), typeof(MySubMenu), null);

        public MyComboBox RootButton
        {
            get { return (MyComboBox)GetValue(RootButtonProperty); }
            set { SetValue(RootButtonProperty, value); }
        }

        static MySubMenu()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MySubMenu), new FrameworkPropertyMetadata(typeof(MySubMenu)));
        }

        public MySubMenu()
        {
            InitializeComponent();
            this.Loaded += MySubMenu_Loaded;
        }


        /// <summary>
        /// 阴影加载时的宽度
        /// </summary>
        private double old;

        /// <summary>
        /// 关闭子菜单的倒计时（鼠标停留时清零）
        /// </summary>
        public int Timeoff;

        /// <summary>
        /// Changed only by SelectItem(item), which keeps the highlight in step with it.
        /// </summary>
        private IconComboBoxItem _selected;

        /// <summary>
        /// 当前选中的菜单项
        /// </summary>
        public IconComboBoxItem SelectItem()
        {
            return _selected;
        }

        /// <summary>
        /// Gives the same result as SelectItem() with no argument.
        /// </summary>
        public IconComboBoxItem SelectedItem()
        {
            return SelectItem();
        }

        /// <summary>
        /// 选中一个菜单项（null 取消选中）；选中项改变时返回 true
        /// </summary>
        public bool SelectItem(IconComboBoxItem item)
        {
            // Choosing the current item, or null when nothing is selected, returns false and
            // leaves colours alone. Otherwise the old item is unhighlighted before the new one is
            // highlighted, and a null on either side is skipped.
            if (item == _selected)
                return false;
            _selected?.ChangeBgColor(false);
            _selected = item;
            _selected?.ChangeBgColor(true);
            return true;
        }

        /// <summary>
        /// 鼠标下的菜单项
        /// </summary>
        private IconComboBoxItem GetIC(object sender)
        {
            // Climbs parents from the element under the mouse and stops at the first
            // IconComboBoxItem, at sender, or at the root. A stop at sender or at the root yields
            // null.
            DependencyObject d = Mouse.DirectlyOver as DependencyObject;
            while (d != null && !(d is IconComboBoxItem) && d != sender)
                d = System.Windows.Media.VisualTreeHelper.GetParent(d);
            return d as IconComboBoxItem;
        }

        /// <summary>
        /// 鼠标是否移向选中项的子菜单
        /// </summary>
        private bool IsSubMenu(MouseEventArgs e)
        {
            MySubMenu menu = SelectItem()?._menu;
            // True only when the selection has a submenu that is open and whose child element has
            // the mouse over it.
            return menu != null && menu.IsOpen && menu.Child is FrameworkElement child && child.IsMouseOver;
        }

        private void MySubMenu_Loaded(object sender, RoutedEventArgs e)
        {
            old = Shdw.Width;
        }

        private void Ici_MouseEnter(object sender, MouseEventArgs e)
        {
            // When ParentMenu sits in ItemsPresenter, the current selection is taken out of Items
            // first. After ParentMenu becomes the selection, it is added to Items only if it has
            // no parent, so it is never added twice.
            if (ParentMenu.Parent == ItemsPresenter)
                Items.Children.Remove(SelectedItem());
            bool res = SelectItem(ParentMenu);
            if (ParentMenu.Parent == null)
                Items.Children.Add(ParentMenu);
        }


        private void ParentMenu_MouseMove(object sender, MouseEventArgs e)
        {
            ParentMenu.ChangeBgColor(true);
            // Without a PlacementTarget only the colour changes. With one, hovering keeps Timeoff
            // at 0 and keeps the parent's submenu open.
            if (this.PlacementTarget != null)
            {
                Timeoff = 0;
                ParentMenu._menu.IsOpen = true;
            }
        }

        private void ParentMenu_MouseLeave(object sender, MouseEventArgs e)
        {
            ParentMenu.ChangeBgColor(false);
            if (this.PlacementTarget != null)
            {
                // The submenu stays open only when its own selected item is directly under the
                // mouse.
                if (ParentMenu._menu.SelectedItem() == null || !ParentMenu._menu.SelectedItem().IsMouseDirectlyOver)
                {
                    SelectItem(null);
                    ParentMenu._menu.IsOpen = false;
                }
            }
        }

        private void pop_Closed(object sender, EventArgs e)
        {
            // Clearing the submenu's selection also removes its highlight.
            if (ParentMenu._menu.Parent == ItemsPresenter)
                Items.Children.Remove(ParentMenu._menu.SelectedItem());
            ParentMenu._menu.SelectItem(null);
        }

        private void sta_MouseEnter(object sender, MouseEventArgs e)
        {
            IconComboBoxItem item = GetIC(sender);
            // Timeoff is reset even when no item is found, and re-entering the selected item does
            // not reopen its submenu.
            Timeoff = 0;
            if (item == null || item == SelectItem()) return;
            SelectItem(item);
            if (item._menu != null) item._menu.IsOpen = true;
        }

        private void sta_MouseLeave(object sender, MouseEventArgs e)
        {
            if (SelectItem() != null)
            {
                // Keeps the selection while the pointer has moved into the selected item's open
                // submenu.
                if (SelectItem()._menu == null || !IsSubMenu(e))
                {
                    SelectItem(null);
                }
            }
        }

        private void sta_MouseMove(object sender, MouseEventArgs e)
        {
            IconComboBoxItem item = GetIC(sender);
            // Unlike entering, a move with no item under the pointer leaves Timeoff untouched.
            if (item == null) return;
            if (item != SelectItem())
            {
                SelectItem(item);
                if (item._menu != null) item._menu.IsOpen = true;
            }
            Timeoff = 0;
        }

        private void DropDownBorder_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The item's own OnClick runs before RootButton.ItemClick, so RootButton must be set
            // whenever something is selected.
            if (SelectedItem() != null)
            {
                SelectedItem().OnClick();
                RootButton.ItemClick(SelectedItem());
            }
        }


    }
}

/*
 * Extends ComboBoxItem with brush, icon, arrow and text properties for its style, a Click event
 * and fields for nested sub-menus. The static constructor registers the dependency properties
 * through ControlExtend.RegisterProperty and keys the default style to this type. Click is raised
 * when the left button is released over the item, or when OnClick is called.
 */
namespace WpfApp.Control
{
  using System;
  using System.Collections.Generic;
  using System.Windows;
  using System.Windows.Media;
  using System.Windows.Input;
  using System.ComponentModel;

  public class IconComboBoxItem : System.Windows.Controls.ComboBoxItem
  {
    #region Properties.

    public static readonly DependencyProperty SelectedBackgroundProperty;
    public static readonly DependencyProperty MouseOverBackgroundProperty;
    public static readonly DependencyProperty MousePressBackgroundProperty;
    public static readonly DependencyProperty IconProperty;
    public static readonly DependencyProperty IconBrushProperty;
    public static readonly DependencyProperty ShowArrowProperty;
    public static readonly DependencyProperty TextProperty;

    static IconComboBoxItem()
    {
      TextProperty = ControlExtend.RegisterProperty("Text", typeof(String), typeof(IconComboBoxItem), null);
      SelectedBackgroundProperty = ControlExtend.RegisterProperty("SelectedBackground", typeof(Brush), typeof(IconComboBoxItem), null);
      MouseOverBackgroundProperty = ControlExtend.RegisterProperty("MouseOverBackground", typeof(Brush), typeof(IconComboBoxItem), null);
      MousePressBackgroundProperty = ControlExtend.RegisterProperty("MousePressBackground", typeof(Brush), typeof(IconComboBoxItem), null);
      IconBrushProperty = ControlExtend.RegisterProperty("IconBrush", typeof(Brush), typeof(IconComboBoxItem), null);
      // Icon is registered as UIElement, so SetValue accepts only UIElement values even though the
      // Icon wrapper takes Object.
      IconProperty = ControlExtend.RegisterProperty("Icon", typeof(UIElement), typeof(IconComboBoxItem), null);
      // ShowArrow is the only property with a non-null default: Visibility.Collapsed.
      ShowArrowProperty = ControlExtend.RegisterProperty("ShowArrow", typeof(Visibility), typeof(IconComboBoxItem), Visibility.Collapsed);
      // WPF looks up the default style under IconComboBoxItem rather than ComboBoxItem.
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(IconComboBoxItem), new FrameworkPropertyMetadata(typeof(IconComboBoxItem)));
    }

    public String Text
    {
      get { return (String)GetValue(TextProperty); }
      set { SetValue(TextProperty, value); }
    }
    public Brush SelectedBackground
    {
      get { return (Brush)GetValue(SelectedBackgroundProperty); }
      set { SetValue(SelectedBackgroundProperty, value); }
    }
    public Brush MouseOverBackground
    {
      get { return (Brush)GetValue(MouseOverBackgroundProperty); }
      set { SetValue(MouseOverBackgroundProperty, value); }
    }
    public Brush MousePressBackground
    {
      get { return (Brush)GetValue(MousePressBackgroundProperty); }
      set { SetValue(MousePressBackgroundProperty, value); }
    }
    public Brush IconBrush
    {
      get { return (Brush)GetValue(IconBrushProperty); }
      set { SetValue(IconBrushProperty, value); }
    }
    public Object Icon
    {
      get { return GetValue(IconProperty); }
      set { SetValue(IconProperty, value); }
    }
    public Visibility ShowArrow
    {
      get { return (Visibility)GetValue(ShowArrowProperty); }
      set { SetValue(ShowArrowProperty, value); }
    }
    /// <summary>
    /// 父菜单
    /// </summary>
    IconComboBoxItem _parentMenu;
    public IconComboBoxItem ParentMenu
    {
      get { return _parentMenu; }
      // Only code in this assembly can set the parent.
      internal set { _parentMenu = value; }
    }

    #endregion Properties.

    #region Functions.

    public IconComboBoxItem()
      : base()
    {
    }

    #endregion Functions.

    #region Click Event.

    /// <summary>
    /// Click is a plain CLR event, not a routed one: it does not bubble to the ComboBox, and only
    /// handlers attached to this item run.
    /// </summary>
    [Category("Behavior")]
    public event RoutedEventHandler Click;

    /// <summary>
    /// 点击事件
    /// </summary>
    protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
    {
      // Base handling runs first. Click then gets the mouse event's args as its RoutedEventArgs,
      // and any left-button release over the item raises it.
      base.OnMouseLeftButtonUp(e);
      if (Click != null)
        Click(this, e);
    }

    #endregion Click Event.
    /// <summary>
    /// These are the item's sub-menus; _menu below holds the one that is open.
    /// </summary>
    public List<MySubMenu> SubMenu = new List<MySubMenu>();

    /// <summary>
    /// 打开的子菜单
    /// </summary>
    public MySubMenu _menu;

    /// <summary>
    /// 鼠标悬停时显示悬停背景
    /// </summary>
    public void ChangeBgColor(bool hover)
    {
      // With a null MouseOverBackground, hovering sets Background to null. Clearing removes only
      // the local value, so the style's or default background shows again.
      if (hover)
        Background = MouseOverBackground;
      else
        ClearValue(BackgroundProperty);
    }

    /// <summary>
    /// 触发点击事件
    /// </summary>
    public void OnClick()
    {
      // Click is raised with new RoutedEventArgs that carry no RoutedEvent or source; nothing
      // happens when there are no handlers.
      Click?.Invoke(this, new RoutedEventArgs());
    }
    public void SetOpenMenu(MySubMenu mySubMenu)
    {
    }
  }
}

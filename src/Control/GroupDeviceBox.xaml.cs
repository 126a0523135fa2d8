/*
 * Shows one group's DeviceItem controls in a list that opens and closes. Each item is kept in
 * three stores at once: GuidList in the order added, DeviceMap keyed by Guid, and the panel's
 * children. A left press anywhere on the box toggles IsOpen, which changes both the visible
 * triangle and the panel's visibility. Any size change sets the fixed widths again.
 */
namespace WpfApp.Control
{
  using System;
  using System.Collections.Generic;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media;
  using System.Windows.Input;

  /// <summary>
  /// GroupDeviceBox.xaml 的交互逻辑
  /// </summary>
  public partial class GroupDeviceBox : UserControl
  {
    public GroupDeviceBox()
    {
      InitializeComponent();
      this.MouseLeftButtonDown += new MouseButtonEventHandler(trang_MouseLeftButtonDown);
      ContentStackPanel.SizeChanged += new SizeChangedEventHandler(this.StackPanel_SizeChanged);
      this.SizeChanged += new SizeChangedEventHandler(this.StackPanel_SizeChanged);
      trangClose.Fill = new SolidColorBrush(Colors.White);
      trangClose.Stretch = Stretch.Fill;
      trangOpen.Fill = new SolidColorBrush(Colors.MediumBlue);
      trangOpen.Stretch = Stretch.Fill;
      // The triangles are set to match the initial _isOpen = true without running the setter, so
      // ContentStackPanel's visibility is not set here.
      trangOpen.Visibility = Visibility.Collapsed;
      trangClose.Visibility = Visibility.Visible;
    }

    public List<String> GuidList = new List<String>();
    public Dictionary<String, DeviceItem> DeviceMap = new Dictionary<string, DeviceItem>();

    private bool _isOpen = true;
    public bool IsOpen
    {
      get { return _isOpen; }
      set
      {
        _isOpen = value;
        // A true value collapses the content and shows trangClose; false shows the content and
        // trangOpen.
        ContentStackPanel.Visibility = this._isOpen ? Visibility.Collapsed : Visibility.Visible;
        trangClose.Visibility = !this._isOpen ? Visibility.Collapsed : Visibility.Visible;
        trangOpen.Visibility = this._isOpen ? Visibility.Collapsed : Visibility.Visible;
      }
    }
    public String GroupText
    {
      get { return txtName.Text; }
      set { txtName.Text = value; }
    }
    private void StackPanel_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      this.ResizeContent();
    }
    private void ResizeContent()
    {
      // The widths are fixed, whatever size change raised the event.
      ContentStackPanel.Width = 320;
      this.Width = 350;
    }
    private void trang_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      IsOpen = !IsOpen;
    }

    public int Count
    {
      get { return ContentStackPanel.Children.Count; }
    }

    public void AddItem(DeviceItem ctrl)
    {
      GuidList.Add(ctrl.Guid);
      // Dictionary.Add throws for a Guid that is already present, so each Guid can be added only
      // once.
      DeviceMap.Add(ctrl.Guid, ctrl);
      ContentStackPanel.Children.Add(ctrl);
    }
    public void RemoveItem(DeviceItem ctrl)
    {
      // A Guid that is not present is ignored by both List.Remove and Dictionary.Remove.
      GuidList.Remove(ctrl.Guid);
      DeviceMap.Remove(ctrl.Guid);
      ContentStackPanel.Children.Remove(ctrl);
    }

    internal void Clear()
    {
      GuidList.Clear();
      DeviceMap.Clear();
      ContentStackPanel.Children.Clear();
    }
  }
}

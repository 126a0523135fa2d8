using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace WpfApp.Control
{
    /// <summary>DeviceItem's view: its parts, made in code, and the handlers they raise.</summary>
    public partial class DeviceItem
    {
        private void InitializeComponent()
        {
            HorizontalContentAlignment = HorizontalAlignment.Stretch;
            _iconOnline = new Ellipse { Width = 10, Height = 10, Margin = new Thickness(4), VerticalAlignment = VerticalAlignment.Center };
            _iconOnline.SetBinding(Shape.FillProperty, new Binding(nameof(OnlineBrush)) { Source = this });
            TextBlock name = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(4, 0, 4, 0) };
            name.SetBinding(TextBlock.TextProperty, new Binding(nameof(FactName)) { Source = this });
            _txtVol = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(4, 0, 4, 0) };
            _btnMute = new SelectableButton { Content = "M", Width = 24, ClickToSelect = false };
            _btnMute.Click += btnMute_Click;
            _btnOpenGain = new SelectableButton { Content = "G", Width = 24, ClickToSelect = false };
            _btnOpenGain.Click += btnOpenGain_Click;
            _btnLock = new SelectableButton { Width = 24, ClickToSelect = false };
            _btnLock.Click += btnLock_Click;
            _btnDeviceLock = new SelectableButton { Width = 24, ClickToSelect = false };
            _grdMVol = new Grid();
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal };
            foreach (UIElement b in new UIElement[] { _btnMute, _btnOpenGain, _btnLock, _btnDeviceLock })
                buttons.Children.Add(b);
            _grdMVol.Children.Add(buttons);

            _mainGain = new MainGainControl { Width = 220 };
            _popGain = new Popup { Child = _mainGain, PlacementTarget = _btnOpenGain, StaysOpen = false };
            _popGain.Closed += popGain_Closed;

            DockPanel row = new DockPanel();
            DockPanel.SetDock(_iconOnline, Dock.Left);
            DockPanel.SetDock(_grdMVol, Dock.Right);
            DockPanel.SetDock(_txtVol, Dock.Right);
            foreach (UIElement e in new UIElement[] { _iconOnline, _grdMVol, _txtVol, _popGain, name })
                row.Children.Add(e);
            _border = new Border { Child = row, Padding = new Thickness(2) };
            _border.MouseDown += Border_MouseDown;
            Content = _border;

            MenuItem ip = new MenuItem { Header = "Network settings" };
            ip.Click += miIP_Click;
            MenuItem refresh = new MenuItem { Header = "Refresh" };
            refresh.Click += btnRefresh_Click;
            MenuItem delete = new MenuItem { Header = "Delete" };
            delete.Click += btnDelete_Click;
            ContextMenu = new ContextMenu { ItemsSource = DialogItems(ip, refresh, delete) };
        }
    }
}

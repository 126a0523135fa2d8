using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using AppHelper;
using DevOperate;
using WpfApp.Form.SubForm;
using WpfApp.Operation;

namespace WpfApp
{
    /// <summary>
    /// The main window's dialogs: the Device, Settings and Help menu entries that open them, and
    /// what is done with their results.
    /// </summary>
    public partial class MainWindow
    {
        private readonly Dictionary<GridViewColumn, double> _hiddenColumnWidths = new Dictionary<GridViewColumn, double>();

        /// <summary>The link options the connection window reads.</summary>
        public AppOption OptionData { get; } = new AppOption();

        /// <summary>The virtual device entries show only where the product allows virtual devices.</summary>
        private void mnuDevice_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            Visibility virtualDevices = AppCfg.CurrentAppConfig?.AllowVirtual == true ? Visibility.Visible : Visibility.Collapsed;
            mnuNewDevice.Visibility = virtualDevices;
            mnuVirtualDevices.Visibility = virtualDevices;
        }

        /// <summary>Device management of the devices on the network, their settings read from them first.</summary>
        private async void mnuDeviceManage_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<string, NetDev> devices = DevDataOpr.Inst.deviceNetDev;
            if (devices.Count == 0)
            {
                FrmMessageBox.Show("No device has been found yet.", "Device management");
                return;
            }
            txtState.Text = "Reading the devices' network settings ...";
            List<NetDev> list = devices.Values.ToList();
            await Task.Run(() => list.ForEach(d => HelperNetInstance.ScanNetWorkDevInstance.ReadNetDevicePara(d)));
            txtState.Text = "";
            ShowDialogOf(new FrmDeviceManage(devices));
        }

        /// <summary>The link to the devices; the one chosen is taken into use on the current (or chosen) device's link.</summary>
        private void mnuConnection_Click(object sender, RoutedEventArgs e)
        {
            if (ShowDialogOf(new FrmConnection()) == true)
            {
                DevMess dm = DevMess.CurDevMess ?? SelectedDevice;
                UCom.Apply(dm);
                txtState.Text = "Link: " + UCom.Property.ComType + (dm == null ? "" : " (" + dm.Row?[DataBase.ParameterField.Name] + ")");
            }
        }

        /// <summary>A new (virtual) device: its model, then its address; it is listed, and reached there once it answers.</summary>
        private void mnuNewDevice_Click(object sender, RoutedEventArgs e)
        {
            FrmNewDevice model = new FrmNewDevice();
            if (ShowDialogOf(model) != true || model.SelectedID == 0)
                return;
            string name = DevOprMain.HardWareInfoDict.FirstOrDefault(p => p.Value == model.SelectedID).Key;
            FrmInputText address = new FrmInputText { Tip = "The address of the new " + name + " device:", Text = "127.0.0.1" };
            if (ShowDialogOf(address) != true)
                return;
            string ip = address.txtInput.Text.Trim();
            if (!IPAddress.TryParse(ip, out _))
            {
                FrmMessageBox.Show("\"" + ip + "\" is not an IP address.", "New device");
                return;
            }
            DataRow row = DevDataOpr.Inst.AddDevice(ip);
            row["model"] = name;
            row["proid"] = model.SelectedID.ToString();
            DevDataOpr.Describe(DevMess.OfRow(row), name);
            ShowDevice(row);
            DevDataOpr.Inst.Refresh(row);
        }

        /// <summary>The devices listed: those the user removes are taken off the list and the monitor.</summary>
        private void mnuVirtualDevices_Click(object sender, RoutedEventArgs e)
        {
            FrmVirtualDeviceManage dialog = new FrmVirtualDeviceManage { Devices = _deviceRows.ToList() };
            if (ShowDialogOf(dialog) != true)
                return;
            foreach (DataRow row in dialog.Removed)
            {
                _deviceRows.Remove(row);
                WpfApp.Control.DeviceItem item = monitor.Items.FirstOrDefault(i => i.Guid == (string)row[DataBase.ParameterField.guid]);
                if (item != null)
                    monitor.DeleteDevice(item);
            }
            ((System.Windows.Data.ListCollectionView)lvwDevices.ItemsSource).Refresh();
        }

        /// <summary>The language: the one chosen is in use once the window closes.</summary>
        private void mnuLanguage_Click(object sender, RoutedEventArgs e)
        {
            if (ShowDialogOf(new FrmLanguageSetting()) == true)
                txtState.Text = "Language: " + LanguageHelper.CurrentLanguage;
        }

        /// <summary>Which columns the device list shows: a hidden one is given no width, a shown one its width again.</summary>
        private void mnuColumns_Click(object sender, RoutedEventArgs e)
        {
            GridView view = (GridView)lvwDevices.View;
            Dictionary<int, string> names = new Dictionary<int, string>();
            Dictionary<int, bool> visible = new Dictionary<int, bool>();
            for (int i = 0; i < view.Columns.Count; i++)
            {
                names[i] = view.Columns[i].Header as string;
                visible[i] = !_hiddenColumnWidths.ContainsKey(view.Columns[i]);
            }
            FrmColumns columns = new FrmColumns(names, visible);
            ShowDialogOf(columns);
            if (columns.ColumnsVisible == null)
                return;
            foreach (KeyValuePair<int, bool> c in columns.ColumnsVisible.Where(c => c.Key >= 0 && c.Key < view.Columns.Count))
            {
                GridViewColumn column = view.Columns[c.Key];
                if (c.Value && _hiddenColumnWidths.TryGetValue(column, out double width))
                {
                    column.Width = width;
                    _hiddenColumnWidths.Remove(column);
                }
                else if (!c.Value && !_hiddenColumnWidths.ContainsKey(column))
                {
                    _hiddenColumnWidths[column] = column.Width;
                    column.Width = 0;
                }
            }
        }

        private void mnuAbout_Click(object sender, RoutedEventArgs e)
        {
            ShowDialogOf(new FrmAbout());
        }
    }
}

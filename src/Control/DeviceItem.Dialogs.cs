using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using AppControl.Device;
using AppHelper;
using DevOperate;
using WpfApp.Form.SubForm;
using WpfApp.Operation;

namespace WpfApp.Control
{
    /// <summary>
    /// The device dialogs a device's item opens from its context menu, and what is done with
    /// their results.
    /// </summary>
    public partial class DeviceItem
    {
        /// <summary>The context menu: items, then the device dialogs' entries.</summary>
        private List<MenuItem> DialogItems(params MenuItem[] items)
        {
            List<MenuItem> list = new List<MenuItem>(items);
            list.Add(DialogItem("IP settings...", miNetSetting_Click));
            list.Add(DialogItem("Device name...", miDeviceName_Click));
            list.Add(DialogItem("Lock / unlock...", miLockUnLock_Click));
            list.Add(DialogItem("Serial port settings...", miComSetting_Click));
            list.Add(DialogItem("Firmware update...", miFirmwareUpdate_Click));
            return list;
        }

        private static MenuItem DialogItem(string header, RoutedEventHandler click)
        {
            MenuItem item = new MenuItem { Header = header };
            item.Click += click;
            return item;
        }

        private bool? OpenDialog(Window dialog)
        {
            dialog.Owner = Window.GetWindow(this);
            return dialog.ShowDialog();
        }

        /// <summary>The address the device is reached at: its IP address, or its serial port.</summary>
        private string DeviceAddress
        {
            get { return Mess.GetAskMode().IPEndPoint?.Address.ToString() ?? Mess.GetAskMode().PortName; }
        }

        /// <summary>What the device dialogs are told of the device, in a row of its own: address, product ID, name.</summary>
        private DataRow DialogRow(params string[] more)
        {
            DataTable table = new DataTable("Device");
            table.Columns.Add("address", typeof(string));
            table.Columns.Add("ID", typeof(uint));
            table.Columns.Add("DisplayName", typeof(string));
            foreach (string column in more)
                table.Columns.Add(column, typeof(string));
            DataRow row = table.NewRow();
            row["address"] = DeviceAddress;
            row["ID"] = uint.TryParse(Row?["proid"] as string, out uint id) ? id : 0u;
            row["DisplayName"] = FactName;
            table.Rows.Add(row);
            return row;
        }

        /// <summary>The device's network settings, read from it first.</summary>
        private async void miNetSetting_Click(object sender, RoutedEventArgs e)
        {
            if (Mess == null)
                return;
            NetDev netDev = NetDevics;
            if (netDev == null && !DevDataOpr.Inst.deviceNetDev.TryGetValue(DeviceAddress ?? "", out netDev))
                netDev = new NetDev { Address = DeviceAddress };
            if (!await Task.Run(() => HelperNetInstance.ScanNetWorkDevInstance.ReadNetDevicePara(netDev)))
            {
                FrmMessageBox.Show("The device does not answer.", FactName);
                return;
            }
            OpenDialog(new FrmNetSetting(Row, netDev, MainWindow.Ins));
        }

        /// <summary>The device's name, group and factory name: what is changed in the window is written to the device.</summary>
        private async void miDeviceName_Click(object sender, RoutedEventArgs e)
        {
            DevMess dm = Mess;
            if (dm == null)
                return;
            string[] keys = { ScanNetWorkDev.NameKey, ScanNetWorkDev.FactoryNameKey, ScanNetWorkDev.GroupKey };
            object[] read = await Task.Run(() => Array.ConvertAll(keys, k => dm.Read(k)));
            DataRow row = DialogRow(keys);
            row[ScanNetWorkDev.NameKey] = read[0] as string ?? FactName;
            row[ScanNetWorkDev.FactoryNameKey] = read[1] as string ?? "";
            row[ScanNetWorkDev.GroupKey] = read[2] as string ?? "";
            object[] before = row.ItemArray;
            OpenDialog(new FrmDeviceName(row));
            List<string> changed = new List<string>();
            for (int i = 0; i < before.Length; i++)
                if (!Equals(before[i], row[i]))
                    changed.Add(row.Table.Columns[i].ColumnName);
            if (changed.Count == 0)
                return;
            bool kept = await Task.Run(() => changed.TrueForAll(k => dm.Write(k, row[k] as string)));
            if (kept)
            {
                dm.Name = row[ScanNetWorkDev.NameKey] as string;
                FactName = dm.Name;
                // The device list, and the item when the devices are shown again, go by the row's name.
                if (Row != null)
                    Row[DataBase.ParameterField.Name] = dm.Name;
            }
            else
                FrmMessageBox.Show("The device did not keep the new names.", FactName);
        }

        private void miLockUnLock_Click(object sender, RoutedEventArgs e)
        {
            LockUnLock();
        }

        /// <summary>Locks the device with the password given, or asks it to unlock with it.</summary>
        public async void LockUnLock()
        {
            DevMess dm = Mess;
            if (dm == null)
                return;
            await Task.Run(() => dm.Read(DevMess.LockOutKey));
            bool locked = dm.GetIsLockOut();
            DataRow row = DialogRow("step");
            row["step"] = locked ? "0" : "1";
            FrmDeviceLockUnLock dialog = new FrmDeviceLockUnLock(row, dm);
            dialog.txtText.Text = locked ? "The device is locked: its password unlocks it." : "The device is unlocked: a password locks it.";
            if (OpenDialog(dialog) == true && dialog.tbxPwd.Password.Length > 0)
            {
                string password = dialog.tbxPwd.Password;
                bool done = await Task.Run(() => locked ? DevLock.Unlock(dm, password) : DevLock.Lock(dm, password));
                if (!done)
                    FrmMessageBox.Show(locked ? "The device did not unlock." : "The device did not lock.", FactName);
            }
            DeviceLockStatusChange();
        }

        private void miComSetting_Click(object sender, RoutedEventArgs e)
        {
            if (Mess != null)
                OpenDialog(new FrmComSetting(Mess.Key));
        }

        /// <summary>Sends a firmware file to the device.</summary>
        private void miFirmwareUpdate_Click(object sender, RoutedEventArgs e)
        {
            if (Mess != null)
                OpenDialog(new FrmFirmwareUpdate(DialogRow(), new UpdateOpr(Mess)));
        }
    }
}

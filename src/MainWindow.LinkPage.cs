using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using DataBase;
using DevOperate;
using WpfApp.Infomation;
using WpfApp.LinkPage;
using WpfApp.Operation;

namespace WpfApp
{
    /// <summary>
    /// The link page (Device menu): every listed device as a row of the page, in the group of the
    /// devices in no group, and what the page's rows ask of the main window (their table, links,
    /// devices and settings).
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>The ID of the group of the devices in no group.</summary>
        private static readonly string NoGroupID = Guid.Empty.ToString();

        private WpfApp.LinkPage.LinkPage _linkPage;
        private GroupControl _linkNoGroup;
        private LinkConfig _linkConfig;

        /// <summary>
        /// The link page's rows, one per device: ID and ObjectGUID (the device's guid), GroupGUID
        /// (its group's ID), DevName, IP, Online ("1" or "0"), CallType and Label.
        /// </summary>
        public readonly DataTable _dtLinkInfor = NewLinkInfor();

        private static DataTable NewLinkInfor()
        {
            DataTable t = new DataTable("LinkInfor");
            foreach (string c in new[] { "ID", "ObjectGUID", "GroupGUID", "DevName", "IP", "Online", "CallType", "Label" })
                t.Columns.Add(c, typeof(string)).DefaultValue = "";
            t.PrimaryKey = new[] { t.Columns["ID"] };
            return t;
        }

        /// <summary>Every device's link.</summary>
        public List<DevInterface> InterfaceList
        {
            get { return DevDataOpr.Inst.deviceBaseMode.Values.Select(m => m.GetAskMode()).ToList(); }
        }

        /// <summary>The link of the device with the guid; null when it is not known.</summary>
        public DevInterface GetInterface(Guid guid)
        {
            return DevDataOpr.Inst.deviceBaseMode.TryGetValue(guid.ToString(), out BaseMode mode) ? mode.GetAskMode() : null;
        }

        /// <summary>The device with the guid; null when it is not known.</summary>
        public DevMess GetDevMess(Guid guid)
        {
            return DevDataOpr.Inst.deviceBaseMode.TryGetValue(guid.ToString(), out BaseMode mode) ? mode as DevMess : null;
        }

        /// <summary>The device with the guid as the link page operates it (its link); null when it is not known.</summary>
        public DevOperate.DevOperate GetDevice(Guid guid)
        {
            return GetInterface(guid) as DevOperate.DevOperate;
        }

        /// <summary>The link page's settings (App.config).</summary>
        public LinkConfig getConfig()
        {
            return _linkConfig ?? (_linkConfig = LinkConfig.Load());
        }

        public bool IsMixerFormat
        {
            get { return getConfig().format == LinkConfig.MixerFormat; }
        }

        public bool IsLinkIDSwitchFormat
        {
            get { return getConfig().format == LinkConfig.LinkIDSwitchFormat; }
        }

        private void mnuLinkPage_Click(object sender, RoutedEventArgs e)
        {
            if (_linkPage == null)
            {
                _linkPage = new WpfApp.LinkPage.LinkPage();
                DataTable groups = new DataTable("LinkGroup");
                foreach (string c in new[] { "ID", "GroupName", "CallType" })
                    groups.Columns.Add(c, typeof(string));
                _linkNoGroup = new GroupControl(_linkPage, true, groups.Rows.Add(NoGroupID, "未分组设备", ""));
                _linkPage.GroupMap.Add(NoGroupID, _linkNoGroup);
                _linkPage.staGroup.Children.Add(_linkNoGroup);
                _linkPage.AddNoGroup();
                // The rows come in once the group is loaded (it makes its row list then), and
                // are read again each time the page shows; a refreshed device's row is read again.
                _linkNoGroup.Loaded += (s, a) => RefreshLinkPage(_deviceRows.ToList());
                DevDataOpr.Inst.Refrshed += row => Dispatcher.BeginInvoke(new Action(() => RefreshLinkPage(new[] { row })));
            }
            ShowPage("Link page", _linkPage);
        }

        /// <summary>Puts the listed devices into the link page's table and rows, and reads their state.</summary>
        private void RefreshLinkPage(IEnumerable<DataRow> devices)
        {
            if (_linkNoGroup.GuidList == null)
                return;
            foreach (DataRow dev in devices)
            {
                string key = (string)dev[ParameterField.guid];
                Guid guid = new Guid(key);
                DevInterface link = GetInterface(guid);
                DataRow row = _dtLinkInfor.Rows.Find(key);
                if (row == null)
                {
                    row = _dtLinkInfor.NewRow();
                    row["ID"] = key;
                    row["ObjectGUID"] = key;
                    row["GroupGUID"] = NoGroupID;
                    _dtLinkInfor.Rows.Add(row);
                }
                row["DevName"] = dev[ParameterField.Name] as string ?? "";
                row["IP"] = dev["ip"] as string ?? "";
                row["Online"] = link != null && link.Online ? "1" : "0";

                string name = "I" + key.Replace('-', '_');
                bool isNew = !_linkNoGroup.GuidList.ContainsKey(name);
                _linkNoGroup.AddItem(key, row);
                DeviceRow dr = _linkNoGroup.GuidList[name];
                _linkPage.DeviceMap["I" + key] = dr;
                if (!isNew)
                    dr.SetItem();
                dr.SetGain();
                if (link != null && link.SupportAudioDevice)
                    dr.ctrlInMute.SetChannal(row, GetDevMess(guid));
            }
            _linkPage.SetMute();
        }
    }
}

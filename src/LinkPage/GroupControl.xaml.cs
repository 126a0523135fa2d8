/*
 * Shows one group of linked devices: a header with a name, a gain box and mute, switch and call
 * buttons, above a panel of DeviceRow children stored in GuidList under RowKey. LinkPage creates
 * each group with its group DataRow. AddDevice, AddItem and RemoveItem keep GuidList and the panel
 * in step, and removing the last row asks LinkPage to drop the group. Group-wide actions select
 * the group's link rows from MainWindow._dtLinkInfor by GroupGUID, map each to its DeviceRow
 * through ObjectGUID, and pass reads or writes on to it. GuidList is created on Loaded, so rows
 * can be added only after the control has loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Data;
using DevOperate;
using DevOperate.UControl;
using DevOperate.MessageDefine;
using WpfApp.Control;

namespace WpfApp.LinkPage
{
    /// <summary>
    /// LinkItemControl.xaml 的交互逻辑
    /// </summary>
    public partial class GroupControl : UserControl
    {
        /// <summary>
        /// Leaves LinkPage and GroupRow unset and does not hook the gain box events.
        /// </summary>
        public GroupControl()
        {
            InitializeComponent();

            Loaded += GroupControl_Loaded;
        }
        /// <summary>
        /// The owning page; AddDevice reads its GroupMap, and RemoveItem calls back into it.
        /// </summary>
        LinkPage LinkPage;
        /// <summary>
        /// Grid_MouseDown's fade and trang_MouseLeftButtonDown's expand/collapse both flip this
        /// flag, so each one changes the state the other sees.
        /// </summary>
        bool IsOpen;
        bool _noGroup;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        DataRow lc;
        public Dictionary<string, DeviceRow> GuidList;

        public bool NoGroup
        {
            get { return _noGroup; }
            set
            {
                // true collapses the grd header; false shows it.
                _noGroup = value;
                grd.Visibility = _noGroup ? Visibility.Collapsed : Visibility.Visible;
            }
        }
        public string GroupText
        {
            get { return txtName.Text; }
            set { txtName.Text = value; }
        }

        public DataRow GroupRow
        {
            get { return lc; }
            internal set
            {
                // A null row leaves the header untouched. Otherwise CallType picks the buttons:
                // "S" shows switch only, "T" call only, "M" both, and any other value leaves their
                // visibility as it was.
                lc = value;
                if (null == lc)
                {
                    return;
                }
                txtName.Text = (string)lc["GroupName"];
                switch ((string)lc["CallType"])
                {
                    case "S":
                        btnSwitch.Visibility = Visibility.Visible;
                        btnCall.Visibility = Visibility.Hidden;
                        break;
                    case "T":
                        btnSwitch.Visibility = Visibility.Hidden;
                        btnCall.Visibility = Visibility.Visible;
                        break;
                    case "M":
                        btnSwitch.Visibility = Visibility.Visible;
                        btnCall.Visibility = Visibility.Visible;
                        break;
                }
            }
        }

        public GroupControl(LinkPage parent, bool nogroup, DataRow row)
        {
            // The NoGroup and GroupRow setters below touch grd, txtName and the buttons, which
            // exist only after InitializeComponent.
            InitializeComponent();

            Loaded += GroupControl_Loaded;

            LinkPage = parent;
            NoGroup = nogroup;
            GroupRow = row;

            // Hooks the text box inside txtMainGain, so Enter commits the group gain and leaving
            // the box reloads it from the devices.
            txtMainGain.txt.LostFocus += txtMainGain_LostFocus;
            txtMainGain.txt.KeyDown += txtMainGain_KeyDown;
        }

        public void SetWidth()
        {
        }

        internal void RemoveFromParent()
        {
            // A parent that is not a Panel throws InvalidCastException here; no parent returns at
            // once.
            Panel pnl = (Panel)Parent;
            if (pnl == null)
            {
                return;
            }
            foreach (object ctl in pnl.Children)
            {
                if (ctl == this)
                {
                    pnl.Children.Remove(this);
                    // break right after Remove is needed because continuing to enumerate a
                    // collection after changing it throws.
                    break;
                }
            }
        }

        /// <summary>The key of a device's row in GuidList, and its control name: "I" plus the GUID with '_' for '-'.</summary>
        private static string RowKey(string guid)
        {
            // Guid.ToString() gives lower case with hyphens, so "3F2504E0-…" stored in upper case
            // produces a different key from the one AddDevice built.
            return "I" + guid.Replace('-', '_');
        }

        /// <summary>The row shown for a link row's device (its ObjectGUID); null when there is none.</summary>
        private DeviceRow RowOf(DataRow row)
        {
            DeviceRow dr;
            // AddDevice keys rows by the device row's ID, and this lookup uses the link row's
            // ObjectGUID. The two must hold the same GUID string for a row to be found.
            GuidList.TryGetValue(RowKey((string)row["ObjectGUID"]), out dr);
            return dr;
        }

        public void AddDevice(DataRow dr)
        {
            // GuidList.Add throws ArgumentException for a device that is already shown; AddItem
            // checks for this before calling.
            DeviceRow dir = new DeviceRow(this);
            Guid guid = new Guid(dr["ID"] as string);
            dir.Name = RowKey(guid.ToString());
            dir.SetRow(dr, MainWindow.Ins.GetDevMess(guid), staDevice);
            GuidList.Add(dir.Name, dir);

            dir.HorizontalAlignment = HorizontalAlignment.Left;

            staDevice.Children.Add(dir);
            this.Visibility = Visibility.Visible;

            // Once the page holds any group, a NaN Width lets this control size itself to its
            // content.
            if (LinkPage.GroupMap.Count > 0)
            {
                this.Width = double.NaN;
            }
        }

        void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only presses on the grid itself fade the Color8 brush, not presses on its children.
            // The fade runs between alpha 0 and alpha 255 in the brush's current RGB over 200 ms.
            if (e.OriginalSource != sender)
            {
                return;
            }
            SolidColorBrush bush = Resources["Color8"] as SolidColorBrush;
            if (IsOpen)
            {
                ColorAnimation ca = new ColorAnimation(Color.FromArgb(0xff, 
                    bush.Color.R, bush.Color.G, bush.Color.B), 
                    Color.FromArgb(0x00, bush.Color.R, bush.Color.G, bush.Color.B), 
                    new Duration(TimeSpan.FromMilliseconds(200)));
                bush.BeginAnimation(SolidColorBrush.ColorProperty, ca);
                IsOpen = false;
            }
            else
            {
                ColorAnimation ca = new ColorAnimation(Color.FromArgb(0x00, 
                    bush.Color.R, bush.Color.G, bush.Color.B), 
                    Color.FromArgb(0xff, bush.Color.R, bush.Color.G, bush.Color.B), 
                    new Duration(TimeSpan.FromMilliseconds(200)));
                bush.BeginAnimation(SolidColorBrush.ColorProperty, ca);
                IsOpen = true;
            }
        }

        internal void RemoveItem(string guid)
        {
            // Removing the last row asks LinkPage to remove the whole group, which clears this
            // control and detaches it. Otherwise LinkPage recalculates the header's mute and gain
            // from the remaining rows.
            string var = RowKey(guid);
            if (GuidList.ContainsKey(var))
            {
                DeviceRow dr = GuidList[var];
                GuidList.Remove(var);
                staDevice.Children.Remove(dr);
                if (GuidList.Count == 0)
                {
                    LinkPage.RemoveGroup((string)GroupRow["ID"]);
                }
                else
                {
                    LinkPage.UpdateState((string)GroupRow["ID"]);
                }
            }
        }

        internal void AddItem(string guid, DataRow dr)
        {
            // guid is used only for this check, while AddDevice keys the row by dr["ID"], so both
            // must name the same device.
            string var = RowKey(guid);
            if (!GuidList.ContainsKey(var))
            {
                AddDevice(dr);
            }
        }

        public void SetGain()
        {
            // Nothing happens while MainWindow.Ins.InterfaceList is null; SetCall, SetMute and
            // SetSwitch share this guard.
            DeviceRow dr;
            List<DevInterface> list = MainWindow.Ins.InterfaceList;
            if (null != list)
            {
                // Select applies a DataTable filter expression, GroupGUID = '<group ID>', to the
                // link table.
                DataRow[] rows = MainWindow.Ins._dtLinkInfor.Select("GroupGUID = '" + (string)GroupRow["ID"] + "'");
                // The group's shown gain is that of its first device with a link.
                DevInterface first = rows.Select(r => MainWindow.Ins.GetInterface(new Guid((string)r["ObjectGUID"]))).FirstOrDefault(i => i != null);
                if (first != null)
                    txtMainGain.Text = ((double)first.Read((ushort)DevParamDefine.A输出_增益)).ToString("F2");
                foreach (DataRow dataRow in rows)
                {
                    dr = RowOf(dataRow);
                    if (dr != null)
                    {
                        dr.SetGain();
                    }
                }
            }
        }
        #region set state
        /// <summary>
        /// Refreshes each shown member row fully through DeviceRow.SetItem.
        /// </summary>
        public void SetCall()
        {
            DeviceRow dr;
            List<DevInterface> list = MainWindow.Ins.InterfaceList;
            if (null != list)
            {
                DataRow[] drs = MainWindow.Ins._dtLinkInfor.Select("GroupGUID = '" + (string)GroupRow["ID"] + "'");
                foreach (DataRow dataRow in drs)
                {
                    dr = RowOf(dataRow);
                    if (dr != null)
                    {
                        dr.SetItem();
                    }
                }
            }
        }

        public void SetMute()
        {
            DeviceRow dr;

            List<DevInterface> list = MainWindow.Ins.InterfaceList;
            if (null != list)
            {
                DataRow[] rows = MainWindow.Ins._dtLinkInfor.Select("GroupGUID = '" + (string)GroupRow["ID"] + "'");
                // CheckMute reads the rows' buttons before the rows refresh below, so the header
                // reflects the row states from before this call.
                bool bMute = CheckMute();

                if (true == bMute)
                { btnMute.SetState(true); }
                else
                { btnMute.SetState(false); }
                foreach (DataRow dataRow in rows)
                {
                    dr = RowOf(dataRow);
                    if (dr != null)
                    {
                        dr.SetMute();
                    }
                }


                // For the group flagged NoGroup, the main window's all-devices mute button copies
                // the header's state.
                if (NoGroup)
                {
                    MainWindow wnd = (MainWindow)Application.Current.MainWindow;
                    wnd.btnAllDevMute.SetState(btnMute.Status);
                }
            }

        }
        /// <summary>
        /// Refreshes each shown member row's mute button through DeviceRow.SetMute.
        /// </summary>
        public void SetSwitch()
        {
            DeviceRow dr;
            List<DevInterface> list = MainWindow.Ins.InterfaceList;
            if (null != list)
            {
                DataRow[] rows = MainWindow.Ins._dtLinkInfor.Select("GroupGUID = '" + (string)GroupRow["ID"] + "'");
                foreach (DataRow dataRow in rows)
                {
                    dr = RowOf(dataRow);
                    if (dr != null)
                    {
                        dr.SetMute();
                    }
                }
            }
        }

        /// <summary>
        /// Removes only the rows from the panel and the map; the group control itself stays in its
        /// parent.
        /// </summary>
        internal void Clear()
        {
            foreach (DeviceRow dr in GuidList.Values)
            {
                staDevice.Children.Remove(dr);
            }
            GuidList.Clear();
        }

        private void GroupControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Creates GuidList once, so a later Loaded, for example after the control is re-added,
            // keeps the existing rows.
            if (null == GuidList)
            {
                GuidList = new Dictionary<string, DeviceRow>();
            }
        }
        #endregion

        public void btnSwitch_Click(object sender, RoutedEventArgs e)
        {
            // Writes 本机_切换 to every member's device whatever its role. The first exception, such
            // as a non-DevOperate interface, ends the loop at that row without a message.
            try
            {
                for (int i = 0; i < GuidList.Count; i++)
                {
                    ((DevOperate.DevOperate)GuidList.Values.ElementAt(i).Interface).Write((ushort)DevParamDefine.本机_切换, true);
                }
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Asks each online member device to mark itself. Unlike DeviceRow.btnMark_Click, a row
        /// without an interface does not blink.
        /// </summary>
        public void btnMark_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < GuidList.Count; i++)
            {
                DevInterface iface = GuidList.Values.ElementAt(i).Interface;
                if (iface.Online)
                    iface.SetMarkState(true, 10000);
            }
        }

        /// <summary>
        /// Commits the group gain in the same way as DeviceRow.txtMainGain_KeyDown, once for each
        /// shown member. Here the attribute filter is "OUTPUT_A_GAIN" rather than "GAIN". A member
        /// whose four fallback writes all fail triggers SetGain, which reloads the group box and
        /// every row's box from the devices.
        /// </summary>
        private void txtMainGain_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                {
                    try
                    {
                        double gain;
                        if (!double.TryParse(txtMainGain.Text, out gain))
                        {
                            SetGain();
                            return;
                        }
                        
                        DataRow[] rows = MainWindow.Ins._dtLinkInfor.Select("GroupGUID = '" + (string)GroupRow["ID"] + "'");

                        foreach (DataRow dataRow in rows)
                        {
                            Guid interfaceID = new Guid((string)dataRow["ObjectGUID"]);
                            // Only link rows that have a DeviceRow in this group are written; the
                            // others are skipped.
                            DeviceRow dr = RowOf(dataRow);
                            if (dr != null)
                            {
                                DevInterface iface = MainWindow.Ins.GetInterface(interfaceID);
                                var dm = ((DevOperate.DevOperate)iface).DM;
                                List<ParamsDefine> paramlist = new List<ParamsDefine>();
                                foreach (ParamsDefine d in dm.Params)
                                {
                                    if (d.attribute.IndexOf("OUTPUT_A_GAIN") >= 0 && "1" == d.ctrllevel)
                                    {
                                        paramlist.Add(d);
                                    }
                                }

                                if (0 == paramlist.Count)
                                {
                                    if (true != iface.Write((ushort)DevParamDefine.A输出_增益, gain) &&
                                        true != iface.Write((ushort)DevParamDefine.Bibridge_输出增益, gain) &&
                                        true != iface.Write((ushort)DevParamDefine.Linker_输出增益, gain) &&
                                        true != iface.Write((ushort)DevParamDefine.Digital_输出增益, gain))
                                    { SetGain(); }
                                    continue;
                                }

                                ParamsDefine pd;
                                foreach (var p in paramlist)
                                {
                                    pd = p;
                                    switch (pd.paramtype)
                                    {
                                        case "S":
                                            iface.Write(pd.code, gain.ToString());
                                            break;
                                        case "I":
                                            iface.Write(pd.code, Convert.ToInt32(gain));
                                            break;
                                        case "F":
                                            iface.Write(pd.code, Convert.ToSingle(gain));
                                            break;
                                        case "D":
                                            iface.Write(pd.code, Convert.ToDouble(gain));
                                            break;
                                        default:
                                            iface.Write(pd.code, gain);
                                            break;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Leaving the box drops any uncommitted text in favour of the devices' current gain.
        /// </summary>
        private void txtMainGain_LostFocus(object sender, RoutedEventArgs e)
        {
            SetGain();
        }

        public void btnMute_Click(object sender, RoutedEventArgs e)
        {
            // Writes only the A and Digital input mutes, whereas DeviceRow.btnMute_Click also
            // writes Bibridge and Linker. Link rows without a shown DeviceRow are skipped.
            DataRow[] rows = MainWindow.Ins._dtLinkInfor.Select("GroupGUID = '" + (string)GroupRow["ID"] + "'");
            if (btnMute.IsCheck)
            {
                foreach (DataRow row in rows)
                {
                    Guid iid = new Guid(row["ObjectGUID"] as string);
                    DeviceRow dr = RowOf(row);
                    if (dr != null)
                    {
                        MainWindow.Ins.GetInterface(iid).Write((ushort)DevParamDefine.A输入_静音, true);
                        MainWindow.Ins.GetInterface(iid).Write((ushort)DevParamDefine.Digital_输入静音, true);
                    }
                }
            }
            else
            {
                foreach (DataRow row in rows)
                {
                    Guid iid = new Guid(row["ObjectGUID"] as string);
                    DeviceRow dr = RowOf(row);
                    if (dr != null)
                    {
                        MainWindow.Ins.GetInterface(iid).Write((ushort)DevParamDefine.A输入_静音, false);
                        MainWindow.Ins.GetInterface(iid).Write((ushort)DevParamDefine.Digital_输入静音, false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false as soon as a shown member's button has status '0'. An empty group, or rows
        /// whose codes are all other values, counts as muted: '1','1' gives true, and '1','0' gives
        /// false.
        /// </summary>
        bool CheckMute()
        {
            DataRow[] rows = MainWindow.Ins._dtLinkInfor.Select("GroupGUID = '" + (string)GroupRow["ID"] + "'");
            foreach (DataRow dataRow in rows)
            {
                DeviceRow dr = RowOf(dataRow);
                if (dr != null)
                {
                    if (dr.btnMute.Status == '0')
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private void trang_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Swaps the open and closed arrow shapes and sets each row to Collapsed or Visible.
            // Collapsed rows give up their space in the panel.
            if (IsOpen)
            {
                trangOpen.Visibility = Visibility.Collapsed;
                trangClose.Visibility = Visibility.Visible;
                IsOpen = false;
                foreach (DeviceRow dr in GuidList.Values)
                {
                    dr.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                trangClose.Visibility = Visibility.Collapsed;
                trangOpen.Visibility = Visibility.Visible;
                IsOpen = true;
                foreach (DeviceRow dr in GuidList.Values)
                {
                    dr.Visibility = Visibility.Visible;
                }
            }
        }

        private void btnRefreshClick(object sender, RoutedEventArgs e)
        {
            MainWindow w = (MainWindow)Window.GetWindow(this);

            // The pairs are copied into a list so the panel gets every member. The panel then
            // replaces the content of staLinkIP.
            List<KeyValuePair<string, DeviceRow>> list = new List<KeyValuePair<string, DeviceRow>>();
            foreach (var kvp in GuidList)
            {
                list.Add(kvp);
            }
            ClearItemControl ctrl = new ClearItemControl(list);
            w.staLinkIP.Children.Clear();
            w.staLinkIP.Children.Add(ctrl);
        }
    }
}

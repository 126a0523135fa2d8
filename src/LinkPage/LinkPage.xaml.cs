/*
 * Hosts the link list: group controls sit in staGroup, GroupMap holds them by group ID (the
 * ungrouped group under a fixed key), and DeviceMap holds device rows. Page-wide buttons pass each
 * action to every GroupControl in staGroup. UpdateState and the Set*Value methods push combined
 * state or readings into one group's header or rows. Context-menu column choices are applied by
 * finding each named cell in every DeviceMap row. Clear drops all groups and maps, so AddNoGroup
 * must run again before NoGroup is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Data;
using DevOperate;
using DevOperate.MessageDefine;
using DevOperate.UControl;
using WpfApp.Control;

namespace WpfApp.LinkPage
{
    /// <summary>
    /// LinkPage.xaml 的交互逻辑
    /// </summary>
    public partial class LinkPage : UserControl
    {
        public LinkPage()
        {
            InitializeComponent();
            
            DefaultColumnWidth = new Dictionary<int, double>();
            DeviceMap = new Dictionary<string, DeviceRow>();
            GroupMap = new Dictionary<string, GroupControl>();
            Loaded += LinkPage_Loaded;
            SizeChanged += LinkPage_SizeChanged;
        }

        private void LinkPage_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        double DefaultWidth;
        Dictionary<int, GridLength> DefaultGridLength;
        Dictionary<int, double> DefaultColumnWidth;
        public Dictionary<string, DeviceRow> DeviceMap;
        public Dictionary<string, GroupControl> GroupMap;
        public GroupControl NoGroup;

        private void LinkPage_Loaded(object sender, RoutedEventArgs e)
        {
            btnRefresh.Click += btnRefreshClick;
        }

        public void AddNoGroup()
        {
            // Reuses the first group in GroupMap that is flagged NoGroup. If none is flagged and
            // NoGroup is already set, the existing one is kept.
            foreach (GroupControl gc in GroupMap.Values)
            {
                if (gc.NoGroup)
                {
                    NoGroup = gc;
                    break;
                }
            }
            if (NoGroup == null)
            {
                // Created with nogroup false, so its header shows, and with no group row. It is
                // stored under the key "未分组设备0" and is not placed in staGroup here.
                NoGroup = new GroupControl(this, false, null);
                NoGroup.GroupText = "未分组设备";
                GroupMap.Add("未分组设备0", NoGroup);
            }
        }

        internal void RemoveGroup(string guid)
        {
            // Clears the group's rows and detaches it from its panel; DeviceMap entries are left
            // as they are.
            if (GroupMap.ContainsKey(guid))
            {
                GroupControl gc = GroupMap[guid];
                GroupMap.Remove(guid);
                gc.Clear();
                gc.RemoveFromParent();
            }
        }

        internal void UpdateState(string guid)
        {
            // Takes the header's mute and gain from the member rows' current buttons and boxes,
            // not from the devices.
            List<DevInterface> list = MainWindow.Ins.InterfaceList;
            if (null != list)
            {
                DataRow[] rows = MainWindow.Ins._dtLinkInfor.Select("GroupGUID = '" + guid + "'");
                // '2' means nothing found. In the non-mixer path, a mix of '0' and '1' gives 'F',
                // which then stays.
                char _mute = '2';
                double gain = 0;
                bool gainMixed = false;
                // In mixer format, the first shown member sets the mute code, and the first
                // enabled member whose box parses sets the gain.
                if (MainWindow.Ins.IsMixerFormat)
                {
                    foreach (DataRow dataRow in rows)
                    {
                        DeviceRow dr;
                        // DeviceMap is keyed "I" plus the GUID as stored, hyphens kept, which
                        // differs from GroupControl.RowKey, where '-' becomes '_'.
                        DeviceMap.TryGetValue("I" + (string)dataRow["ObjectGUID"], out dr);
                        if (dr != null)
                        {
                            _mute = dr.btnMute.Status;
                            break;
                        }
                    }
                    foreach (DataRow dataRow in rows)
                    {
                        DeviceRow dr;
                        DeviceMap.TryGetValue("I" + (string)dataRow["ObjectGUID"], out dr);
                        if (dr != null)
                        {
                            try
                            {
                                if (dr.txtMainGain.IsEnabled)
                                {
                                    gain = Convert.ToDouble(dr.txtMainGain.Text);
                                    break;
                                }
                            }
                            catch (Exception)
                            {}
                        }
                    }
                }
                else
                {
                    foreach (DataRow dataRow in rows)
                    {
                        DeviceRow dr;
                        DeviceMap.TryGetValue("I" + (string)dataRow["ObjectGUID"], out dr);
                        if (dr != null)
                        {
                            // '1','1' gives '1' and '0','0' gives '0'. A status other than '0' or
                            // '1' is ignored.
                            switch (dr.btnMute.Status)
                            {
                                case '1':
                                    if (_mute == '0')
                                    {
                                        _mute = 'F';
                                    }
                                    else if (_mute != 'F')
                                    {
                                        _mute = '1';
                                    }
                                    break;
                                case '0':
                                    if (_mute == '1')
                                    {
                                        _mute = 'F';
                                    }
                                    else if (_mute != 'F')
                                    {
                                        _mute = '0';
                                    }
                                    break;
                            }
                            try
                            {
                                if (dr.txtMainGain.IsEnabled && !gainMixed)
                                {
                                    if (0 == gain)
                                    {
                                        gain = Convert.ToDouble(dr.txtMainGain.Text);
                                    }
                                    else
                                    {
                                        double gain1;
                                        gain1 = Convert.ToDouble(dr.txtMainGain.Text);
                                        if(gain1 != gain)
                                        {
                                            gain = 0;
                                            gainMixed = true;
                                        }
                                    }
                                }
                            }
                            catch (Exception)
                            {}
                        }
                    }
                }
                // '2' means no member was found, so the header button is left alone. A gain of 0,
                // whether from disagreement or a real 0, leaves the header box unchanged; both
                // writes assume guid is in GroupMap.
                if(_mute != '2')
                {
                    GroupMap[guid].btnMute.SetState(_mute);
                }
                if(gain != 0)
                {
                    GroupMap[guid].txtMainGain.Text = gain.ToString("f2");
                }
            }
        }

        internal void SetUValue(string guid, string chan, string text)
        {
            // guid is used both as the GroupMap key and to match each row's ObjectGUID, so only
            // rows whose device GUID equals the group key get the value. SetIValue, SetPValue and
            // SetMute follow the same rule.
            if (GroupMap.ContainsKey(guid))
            {
                GroupControl gc = GroupMap[guid];
                for (int i = 0; i < gc.GuidList.Values.Count; i++)
                {
                    if (gc.GuidList.Values.ElementAt(i).Row["ObjectGUID"] as string == guid)
                    {
                        gc.GuidList.Values.ElementAt(i).SetUValue(chan, text);
                    }
                }
            }
        }
        internal void SetIValue(string guid, string chan, string text)
        {
            if (GroupMap.ContainsKey(guid))
            {
                GroupControl gc = GroupMap[guid];
                for (int i = 0; i < gc.GuidList.Values.Count; i++)
                {
                    if (gc.GuidList.Values.ElementAt(i).Row["ObjectGUID"] as string == guid)
                    {
                        gc.GuidList.Values.ElementAt(i).SetIValue(chan, text);
                    }
                }
            }
        }
        internal void SetPValue(string guid, string chan, string text)
        {
            if (GroupMap.ContainsKey(guid))
            {
                GroupControl gc = GroupMap[guid];
                for (int i = 0; i < gc.GuidList.Values.Count; i++)
                {
                    if (gc.GuidList.Values.ElementAt(i).Row["ObjectGUID"] as string == guid)
                    {
                        gc.GuidList.Values.ElementAt(i).SetPValue(chan, text);
                    }
                }
            }
        }

        internal void SetMute(string guid)
        {
            if (GroupMap.ContainsKey(guid))
            {
                GroupControl gc = GroupMap[guid];
                for (int i = 0; i < gc.GuidList.Values.Count; i++)
                {
                    if (gc.GuidList.Values.ElementAt(i).Row["ObjectGUID"] as string == guid)
                    {
                        gc.GuidList.Values.ElementAt(i).SetMute();
                    }
                }
            }
        }

        private void miCol_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mi = (MenuItem)sender;
            // The menu item's Tag holds a TextBlock whose own Tag must be a boxed int, or the cast
            // throws. Index n matches DeviceRow.SetWidth's width column n+1, so 9 is txtMainGain
            // (10MainGainWidth). Indexes outside 0 to 22 do nothing.
            int tag = (int)(mi.Tag as TextBlock).Tag;
            string name = null;
            switch (tag)
            {
                case 0:
                    name = "btnRefresh";
                    break;
                case 1:
                    name = "txtDevName";
                    break;
                case 2:
                    name = "btnEditName";
                    break;
                case 3:
                    name = "txtDanteName";
                    break;
                case 4:
                    name = "txtLinkID";
                    break;
                case 5:
                    name = "txtSwitch";
                    break;
                case 6:
                    name = "txtCall";
                    break;
                case 7:
                    name = "btnSwitch";
                    break;
                case 8:
                    name = "btnCall";
                    break;
                case 9:
                    name = "txtMainGain";
                    break;
                case 10:
                    name = "btnMute";
                    break;
                case 11:
                    name = "sOnline";
                    break;
                case 12:
                    name = "txtTemp";
                    break;
                case 13:
                    name = "txtPresent";
                    break;
                case 14:
                    name = "txtFireware";
                    break;
                case 15:
                    name = "txtIP";
                    break;
                case 16:
                    name = "btnEditIP";
                    break;
                case 17:
                    name = "txtP";
                    break;
                case 18:
                    name = "txtV";
                    break;
                case 19:
                    name = "txtI";
                    break;
                case 20:
                    name = "txtR";
                    break;
                case 21:
                    name = "ctrlInMute";
                    break;
                case 22:
                    name = "ctrlOutMute";
                    break;
            }
            if (null == name)
            {
                return;
            }
            Visibility visibility = mi.IsChecked ? Visibility.Visible : Visibility.Collapsed;
            foreach (DeviceRow dr in DeviceMap.Values)
            {
                // FindName searches each row's own XAML name scope. Only rows in DeviceMap are
                // changed, and a name a row lacks is skipped.
                FrameworkElement fe = dr.FindName(name) as FrameworkElement;
                if (null != fe)
                {
                    fe.Visibility = visibility;
                }
            }
        }

        private void ResetShowColumns(Dictionary<int, bool> visibleMap)
        {
            if (null == ContextMenu)
            {
                return;
            }
            // Setting IsChecked raises Checked or Unchecked, not Click, so miCol_Click does not
            // run and cell visibility stays as it is. A missing map entry, or an item that is not
            // a MenuItem, is skipped by the empty catch.
            for (int i = 0; i < ContextMenu.Items.Count; ++i)
            {
                try
                {
                    (ContextMenu.Items[i] as MenuItem).IsChecked = visibleMap[i];
                }
                catch
                { }
            }
        }

        public void ResetSize()
        {
            // Row 0 takes the page height minus 24, not below 0, and every other row is 24 high.
            // ActualHeight 300 gives 276 and 24.
            for (int i = 0; i < grid.RowDefinitions.Count; ++i)
            {
                RowDefinition r = grid.RowDefinitions[i];
                if(i == 0)
                    r.Height = new GridLength(Math.Max(0.0, this.ActualHeight - 24.0));
                else
                r.Height = new GridLength(24.0);
            }
        }

        internal void Clear()
        {
            foreach (GroupControl gc in GroupMap.Values)
            {
                // Only staGroup children that are in GroupMap are removed.
                staGroup.Children.Remove(gc);
            }
            GroupMap.Clear();
            DeviceMap.Clear();
            NoGroup = null;
        }

        private void btnMark_Click(object sender, RoutedEventArgs e)
        {
            // foreach casts every staGroup child to GroupControl, so any other element type there
            // throws InvalidCastException; SetCall, SetMute and SetSwitch do the same.
            foreach (GroupControl gc in staGroup.Children)
            {
                gc.btnMark_Click(sender, e);
            }
        }
        private void btnSwitch_Click(object sender, RoutedEventArgs e)
        {
            foreach (GroupControl gc in staGroup.Children)
            {
                gc.btnSwitch_Click(sender, e);
            }
        }

        private void btnMute_Click(object sender, RoutedEventArgs e)
        {
            List<DevInterface> list = MainWindow.Ins.InterfaceList;
            if (null != list)
            {
                // Acts only on the ungrouped group's link rows, so NoGroup and its GroupRow must
                // be set.
                DataRow[] rows = MainWindow.Ins._dtLinkInfor.Select("GroupGUID = '" + (string)NoGroup.GroupRow["ID"] + "'");
                
                foreach (DataRow row in rows)
                {
                    Guid iid = new Guid(row["ObjectGUID"] as string);
                    DevMess dm = MainWindow.Ins.GetDevMess(iid);
                    DevInterface iface = MainWindow.Ins.GetInterface(iid);
                    if (null != dm && null != iface)
                    {
                        foreach (ParamsDefine pm in dm.ParamsTable)
                        {
                            // Each parameter in the device's table whose attribute contains
                            // "INPUT_A_MUTE" and whose ctrllevel is not "0" receives the button
                            // state. A failed write moves on to the next parameter.
                            if (pm.attribute.Contains("INPUT_A_MUTE") && "0" != pm.ctrllevel)
                            {
                                try
                                {
                                    iface.Write(pm.code, btnMute.IsCheck);
                                }
                                catch (Exception ex)
                                {
                                    continue;
                                }
                            }
                        }
                    }
                }
            }
        }

        public void SetCall()
        {
            foreach (GroupControl gc in staGroup.Children)
            {
                gc.SetCall();
            }
        }

        public void SetMute()
        {
            foreach (GroupControl gc in staGroup.Children)
            {
                gc.SetMute();
            }
        }
        bool CheckMute()
        {
            // Applies GroupControl.CheckMute's rule to all rows of the ungrouped group: any '0'
            // status means not muted.
            foreach (DeviceRow dr in NoGroup.GuidList.Values)
            {
                if (dr.btnMute.Status == '0')
                {
                    return false;
                }
            }
            return true;
        }

        public void SetSwitch()
        {
            foreach (GroupControl gc in staGroup.Children)
            {
                gc.SetSwitch();
            }
        }

        private void btnRefreshClick(object sender, RoutedEventArgs e)
        {
            MainWindow w = (MainWindow)Window.GetWindow(this);

            // Lists every row in DeviceMap for one page-wide clear panel, which replaces the
            // content of staLinkIP.
            List<KeyValuePair<string, DeviceRow>> list = new List<KeyValuePair<string, DeviceRow>>();
            foreach (var kvp in DeviceMap)
            {
                list.Add(kvp);
            }
            ClearItemControl ctrl = new ClearItemControl(list);
            w.staLinkIP.Children.Clear();
            w.staLinkIP.Children.Add(ctrl);
        }
    }
}

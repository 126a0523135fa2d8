/*
 * Copies settings of source channels on the current device to target channels, as chosen in two
 * check lists. Choosing a source device rebuilds both lists from its database row. Send checks the
 * choices, sends one copy command per checked channel and parameter, then hides the window and
 * starts the shared wait. A one-second timer marks a timeout after seven quiet seconds while the
 * window is hidden and ends the wait; after that, a copy acknowledgement shows the window again.
 * The _editing flag stops select-all boxes and single boxes from setting each other in a loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Timers;
using WpfApp.Control;
using System.Collections;
using Base.AppHelper;
using System.Data;
using DevOperate;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmChannelCopy.xaml 的交互逻辑
    /// </summary>
    public partial class FrmChannelCopy : FrmWinBase
    {
        /// <summary>
        /// Parallel arrays: the source kind at index idx (input/aux/fm) sends to the target kind
        /// oarr[idx] (link/out/zone), whose number of channels on the source device the copy
        /// command carries (KindValue).
        /// </summary>
        string[] iarr = new string[] { "input", "aux", "fm" };
        string[] oarr = new string[] { "link", "out", "zone" };
        /// <summary>
        /// Set while lists are built or boxes are set in bulk; the check handlers return at once
        /// while it is true.
        /// </summary>
        bool _editing = false;
        /// <summary>
        /// Source channel check boxes by key: the kind name followed by a hex number, such as
        /// input00.
        /// </summary>
        Dictionary<string, CheckBox> _checkBoxMap;
        Queue<DataFrame> _tempDic;
        public FrmChannelCopy()
            : base(FrmType.SubForm)
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(FrmWinBase_Loaded);
            this.Closed+=new EventHandler((s1, e1) =>
            {
                ThreadTimer.Instantce.DoWaitTimeEnd();
                DataReceive.Instance.RecAckEvents -= DataReceive_RecAckEvents;
            });

            DevMess dm = DevMess.GetCurInfo();
            // The map is made first: choosing the source device below fills it (SelectionChanged).
            _checkBoxMap = new Dictionary<string, CheckBox>();
            comSrcDevice.ItemFromDataTable(cmBox.dicTableKeyName, DevMess.DBName, "name", new string[] { "remark" }, "");
            comSrcDevice.SelectedValue = CurRowName;

            DataReceive.Instance.RecAckEvents += new RecAckEventsHandler(DataReceive_RecAckEvents);
            // Checks once a second; lastTime starts now, so the seven-second count begins at
            // construction.
            tmTimeOut = new Timer();
            tmTimeOut.Interval = 1000;
            tmTimeOut.Elapsed += new ElapsedEventHandler(TmTimeOut_Elapsed);
            tmTimeOut.Enabled = true;
            lastTime = DateTime.Now;
        }

        bool IsTimeOut = false;
        System.Timers.Timer tmTimeOut;
        DateTime lastTime;
        /// <summary>
        /// Seven seconds after lastTime, a hidden window (as btnOut_Click leaves it) counts as
        /// timed out: the wait ends, IsTimeOut is set and the timer stops. A visible window
        /// restarts the count, so no timeout happens while the user works in it.
        /// </summary>
        private void TmTimeOut_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (DateTime.Now.Subtract(lastTime).TotalMilliseconds > 7000)
            {
                // The timer runs on a pool thread, so the window's Visibility is read on the window's thread.
                if (this.Dispatcher.Invoke(() => this.Visibility) == Visibility.Hidden)
                {
                    if (ThreadTimer.Instantce.IsWaitDataReceive)
                        ThreadTimer.Instantce.DoWaitTimeEnd();
                    IsTimeOut = true;
                    tmTimeOut.Enabled = false;
                }
                else
                    lastTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Acknowledgements matter only after a timeout: a CopyTarget one then ends the wait and
        /// shows the window again, queued on the window's dispatcher.
        /// </summary>
        private void DataReceive_RecAckEvents(string key, uint err)
        {
            if (IsTimeOut)
            {
                DataBufferStrut dbs = DataParase.GetDataBufferStrut(key);
                if (dbs.Cmd1 == FunctionKey.CmdCode && dbs.Cmd2 == CmdCode.CopyTarget)
                {
                    this.Dispatcher.BeginInvoke(new Action(delegate()
                    {
                        ThreadTimer.Instantce.DoWaitTimeEnd();
                        this.Show();
                    }));
                }
            }
        }

        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = this;
            // _tempDic is made only here, so it is null until the window has loaded.
            _tempDic = new Queue<DataFrame>();
        }

        /// <summary>
        /// Empties both lists and the key map and unticks both select-all boxes before a new source
        /// is loaded.
        /// </summary>
        private void ResetItems()
        {
            _checkBoxMap.Clear();
            gridIn.Children.Clear();
            gridParams.Children.Clear();
            cbxSelectAll.IsChecked = false;
            cbxSelectAllFunc.IsChecked = false;
        }

        /// <summary>
        /// The channel number is read in hex from the part of chan after its first 27 characters
        /// (the length of the literal); on a PA555T1 its bit in Led[0] marks it locked, and other
        /// grades are never locked.
        /// </summary>
        private bool GetChannelIsLock(DevMess dm, string chan)
        {
            int ichan = System.Convert.ToInt32(chan.Substring("aux,input,fm,link,out,zone,".Length), 16);
            if (dm.GetDevGrade() == (int)DevGrade.PA555T1)
                return (dm.Led[0] & (1 << ichan)) != 0;
            return false;
        }

        /// <summary>
        /// 选择来源设备
        /// </summary>
        private void comSrcDevice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.ResetItems();

            // Reads the chosen device's row by name and takes the first match.
            DataRow dr = OdbcBase.Instance.Select(DevMess.DBName, new string[] { "name" }, comSrcDevice.SelectedValue.ToString())[0];
            SetTree(dr);
        }

        /// <summary>
        /// 发送
        /// </summary>
        private void btnOut_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in order and only the first failure is shown and logged as a warning: no
            // device, no source channel, a device other than CurRowName, or a user class above
            // 0xFD.
            if (comSrcDevice.SelectedIndex < 0)
            {
                MessageBox.Show(this.FindResource("UC59_NotSelectDevice").ToString(), mAudio.Fonts.TipHead);
                mAudio.InvokeEvent(this, mAudio.LogEvents.Warning);
            }
            else if (comSrcChannel.SelectedItem == null)
            {
                MessageBox.Show(this.FindResource("UC59_NotSelectSrcChannel").ToString(), mAudio.Fonts.TipHead);
                mAudio.InvokeEvent(this, mAudio.LogEvents.Warning);
            }
            else if (comSrcDevice.SelectedItem.ToString() != CurRowName)
            {
                MessageBox.Show(this.FindResource("UC59_SelectDeviceErr").ToString(), mAudio.Fonts.TipHead);
                mAudio.InvokeEvent(this, mAudio.LogEvents.Warning);
            }
            else if (DevMess.GetCurInfo().UserClass > 0xFD)
            {
                MessageBox.Show(this.FindResource("UC59_NotAuthSet").ToString(), mAudio.Fonts.TipHead);
                mAudio.InvokeEvent(this, mAudio.LogEvents.Warning);
            }
            else if (IsTimeOut == false)
            {
                // Nothing is sent once a timeout is marked; IsTimeOut goes back to false only at
                // the end of a send.
                DevMess dm = DevMess.GetCurInfo();
                DataRow dr = OdbcBase.Instance.Select(DevMess.DBName, new string[] { "name" }, comSrcDevice.SelectedValue.ToString())[0];
                int[] types = new int[] { 2, 0, 1 };
                // The source number is the hex part after the first five characters (the length of
                // input): input01 gives 1. With types[0] at 2, numbers 0 and 1 take the
                // per-channel branch.
                int idx = System.Convert.ToInt32(comSrcChannel.SelectedValue.ToString().Substring(iarr[0].Length), 16);
                if (idx < types[0])
                {
                    foreach (var item in _checkBoxMap)
                    {
                        // Only the checked channels of the source's own kind: another kind's key
                        // ("aux00" beside "input") has no number at this place.
                        if (item.Value.IsChecked == true && item.Key.StartsWith(iarr[idx]))
                        {
                            int sidx = System.Convert.ToInt32(item.Key.Substring(iarr[idx].Length), 16);
                            // Each checked channel is copied to the same-numbered channel: sidx is
                            // both source and target, and ChannelNo + 0x10 goes as the channel
                            // byte.
                            DataReceive.Instance.AckCopyTarget(KindValue(dr, oarr[idx]), (uint)sidx, dm.Address1, (byte)(dm.ChannelNo + 0x10), (uint)sidx);
                        }
                    }
                    foreach (StackPanel sp in gridParams.Children)
                    {
                        string key;
                        // MiPro devices send a single command for the source number itself and
                        // stop after the first panel; other devices send one command per panel
                        // whose first child is a checked radio button, skipping any that
                        // SetKeyIsLock reports as locked.
                        if (dm.GetDevGrade() == (int)DevGrade.MiPro)
                        {
                            key = iarr[idx] + idx.ToString("X2");
                            SetKeyIsLock(sp, key);
                            DataReceive.Instance.AckCopyTarget(KindValue(dr, oarr[idx]), (uint)idx, dm.Address1, (byte)(dm.ChannelNo + 0x10), (uint)idx);
                            break;
                        }
                        else
                        {
                            RadioButton rdo = sp.Children[0] as RadioButton;
                            if (rdo != null && rdo.IsChecked == true)
                            {
                                key = rdo.Tag.ToString();
                                if (SetKeyIsLock(sp, key) == true)
                                    continue;
                                // The parameter number is the hex part of the tag after its first
                                // 27 characters, the length of the literal kind list.
                                int cmd = System.Convert.ToInt32(rdo.Tag.ToString().Substring("aux,input,fm,link,out,zone,".Length), 16);
                                DataReceive.Instance.AckCopyTarget(KindValue(dr, oarr[idx]), (uint)idx, dm.Address1, (byte)(dm.ChannelNo + 0x10), (uint)cmd);
                            }
                        }
                    }
                }
                else
                {
                    byte dstzone;
                    // Source numbers 2 and up go to a zone picked by the destination device's name
                    // (CTING is 0xDD, CTMIC is 0xEE, any other 0xFF), sent with channel byte 0x10
                    // instead of the current address.
                    switch (comDstDevice.SelectedItem.ToString())
                    {
                        case "CTING":
                            dstzone = 0xDD;
                            break;
                        case "CTMIC":
                            dstzone = 0xEE;
                            break;
                        default:
                            dstzone = 0xFF;
                            break;
                    }

                    foreach (StackPanel sp in gridParams.Children)
                    {
                        string key;
                        if (dm.GetDevGrade() == (int)DevGrade.MiPro)
                        {
                            // MiPro uses the fixed input number 6 as both key and parameter.
                            key = "input" + 6.ToString("X2");
                            SetKeyIsLock(sp, key);
                            DataReceive.Instance.AckCopyTarget(KindValue(dr, oarr[idx]), (uint)idx, dstzone, 0x10, (uint)6);
                            break;
                        }
                        else
                        {
                            RadioButton rdo = sp.Children[0] as RadioButton;
                            if (rdo != null && rdo.IsChecked == true)
                            {
                                key = rdo.Tag.ToString();
                                if (SetKeyIsLock(sp, key) == true)
                                    continue;
                                int cmd = System.Convert.ToInt32(rdo.Tag.ToString().Substring("aux,input,fm,link,out,zone,".Length), 16);
                                DataReceive.Instance.AckCopyTarget(KindValue(dr, oarr[idx]), (uint)idx, dstzone, 0x10, (uint)cmd);
                            }
                        }
                    }
                }

                // Source number 3 stops the timeout timer and ends the wait on the window's thread
                // at once; any other source clears IsTimeOut so the timer can mark a new one.
                if (idx == 3)
                {
                    tmTimeOut.Enabled = false;
                    this.Dispatcher.BeginInvoke(new Action(delegate()
                    {
                        if (ThreadTimer.Instantce.IsWaitDataReceive)
                            ThreadTimer.Instantce.DoWaitTimeEnd();
                    }));
                }
                else
                    IsTimeOut = false;

                // The window hides while the copy runs; only DataReceive_RecAckEvents shows it
                // again, and only after a timeout.
                this.Hide();
                ThreadTimer.Instantce.DoWaitTime(Base.AppHelper.ThreadTimer.WaitTimeMax);
            }
        }

        /// <summary>
        /// Cancel empties the pending queue and hides the window; nothing is sent.
        /// </summary>
        private void btnIn_Click(object sender, RoutedEventArgs e)
        {
            _tempDic.Clear();
            this.Hide();
        }

        /// <summary>
        /// Builds source check lists for the input, aux and Bluetooth counts and one target
        /// parameter list each for link, out and zone. _editing stays true while building so the
        /// boxes' handlers do nothing, and is cleared before the select-all boxes are ticked, so
        /// ticking them checks every item.
        /// </summary>
        private void SetTree(DataRow dr)
        {
            lastTime = DateTime.Now;
            _editing = true;
            DevMess dm = mAudio.Fonts.ConvertDevMessByDataRow(dr);
            gridIn.Children.Add(SetTreeDRO(dm.InputNum, iarr[0]));
            gridIn.Children.Add(SetTreeDRO(dm.Aux, iarr[1]));
            gridIn.Children.Add(SetTreeDRO(dm.Bluetooth, iarr[2]));
            SetSrcChannels(dm.InputNum, dm.Aux, dm.Bluetooth);
            // Only parameter definitions with bit 4 set in Category take part in a copy (one with
            // no Category takes none).
            var chdr = (from d in OdbcBase.Instance.ListData[DevMess.ParamsDefineDBName]
                        where (System.Convert.ToInt32(d["Category"] as string) & 4) > 0
                        select d).ToList();
            // The group key joins the kind name to the device's value, so a LinkNo of 4 gives
            // link4.
            gridParams.Children.Add(SetTreeDRO("", chdr, oarr[0] + dm.LinkNo));
            gridParams.Children.Add(SetTreeDRO("", chdr, oarr[1] + dm.Out));
            gridParams.Children.Add(SetTreeDRO("", chdr, oarr[2] + dm.Zone));
            _editing = false;
            if (gridIn.Children.Count > 0)
                cbxSelectAll.IsChecked = true;
            if (gridParams.Children.Count > 0)
                cbxSelectAllFunc.IsChecked = true;
        }

        /// <summary>
        /// Copies the select-all state to the first check box of every source panel, skipping
        /// panels without one; the flag keeps ResetChecked from recomputing select-all meanwhile.
        /// </summary>
        private void CbxChannel_Checked(object sender, RoutedEventArgs e)
        {
            if (_editing == true) return;
            _editing = true;
            foreach (StackPanel sp in gridIn.Children)
            {
                CheckBox cbx = sp.Children[0] as CheckBox;
                if (cbx != null) cbx.IsChecked = cbxSelectAll.IsChecked;
            }
            _editing = false;
        }

        /// <summary>
        /// Same as CbxChannel_Checked, for the parameter panels and cbxSelectAllFunc.
        /// </summary>
        private void CbxFunc_Checked(object sender, RoutedEventArgs e)
        {
            if (_editing == true) return;
            _editing = true;
            foreach (StackPanel sp in gridParams.Children)
            {
                CheckBox cbx = sp.Children[0] as CheckBox;
                if (cbx != null) cbx.IsChecked = cbxSelectAllFunc.IsChecked;
            }
            _editing = false;
        }

        /// <summary>
        /// Recomputes a select-all box from its panels: true only when at least one box is ticked
        /// and none unticked, so 3 and 0 give true, 2 and 1 give false, and no boxes give false.
        /// Every call refreshes lastTime, holding off the timeout.
        /// </summary>
        private void ResetChecked(StackPanel stk, CheckBox cbx)
        {
            lastTime = DateTime.Now;
            if (_editing == true) return;
            _editing = true;
            int TrueCount = 0;
            int FalseCount = 0;
            foreach (StackPanel sp in stk.Children)
            {
                CheckBox cb = sp.Children[0] as CheckBox;
                if (cb != null)
                {
                    if (cb.IsChecked == true)
                        TrueCount++;
                    else
                        FalseCount++;
                }
            }
            cbx.IsChecked = TrueCount > 0 && FalseCount == 0 ? true : false;
            _editing = false;
        }

        /// <summary>
        /// OK and Cancel pass a null sender and args; the handlers they call use neither.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            btnOut_Click(null, null);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            btnIn_Click(null, null);
        }

        private void cbxSelectAll_Checked(object sender, RoutedEventArgs e)
        {
            CbxChannel_Checked(null, null);
        }

        private void cbxSelectAllFunc_Checked(object sender, RoutedEventArgs e)
        {
            CbxFunc_Checked(null, null);
        }
    }
}

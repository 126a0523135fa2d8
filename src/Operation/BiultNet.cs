using DevOperate;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows.Threading;


namespace WpfApp.Operation
{
    /// <summary>
    /// Scans the audio network on a BackgroundWorker and merges each found device into the
    /// DevDataOpr tables, doing all table and window work on the UI thread through the dispatcher.
    /// </summary>
    public class BiultNet
    {
        public event Action<BiultNet> Finished;
        [DllImport("Dante_API.dll")]
        public static extern string BrowseDevices(UInt32 nic0, UInt32 nic1);
        [DllImport("Dante_API.dll", CharSet = CharSet.Ansi)]
        public static extern IntPtr InitRouting(string deviceName);
        [DllImport("Dante_API.dll")]
        public static extern void CleanUpRouting(IntPtr ptr);
        [DllImport("Dante_API.dll", CharSet = CharSet.Ansi)]
        public static extern string GetDeviceName(IntPtr ptr);
        [DllImport("Dante_API.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 SetDeviceName(IntPtr ptr, string name);
        [DllImport("Dante_API.dll", CharSet = CharSet.Ansi)]
        public static extern string GetAddress(IntPtr ptr);
        private System.ComponentModel.BackgroundWorker bRefreshWorker;
        private string _newKey;
        private DateTime _datetime;
        private bool _isFind;
        public int _scanInterval = 20;
        public int _scanTotalTime = 5000;
        private bool IsInit;
        private MainWindow _win;
        public BiultNet(MainWindow win)
        {
            _win = win;
            bRefreshWorker = new BackgroundWorker();
            bRefreshWorker.WorkerReportsProgress = true;
            bRefreshWorker.WorkerSupportsCancellation = true;
            bRefreshWorker.DoWork += bRefreshWorker_DoWork;
            bRefreshWorker.ProgressChanged += bRefreshWorker_ProgressChanged;
            bRefreshWorker.RunWorkerCompleted
                += bRefreshWorker_RunWorkerCompleted;
            // Each refresh that brings a device's product ID initialises that product's device.
            DevDataOpr.Inst.Refrshed += row =>
            {
                if (uint.TryParse(row["proid"] as string, out uint proid))
                    _win.Dispatcher.BeginInvoke(new Action(() => InitiDevice(proid)));
            };
        }
        private int round;
        private void bRefreshWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Device initialisation runs only on the first DoWork of this instance; later runs go
            // straight to browsing.
            if (IsInit == false)
            {
                IsInit = true;
                DevDataOpr.Inst.GetDevAction(g =>
                {
                    InitiDevice(g);
                });
                
            }
            // One browse runs before the loop, so the device list is filled even when the loop
            // stops after its first round.
            SendRefreshBroadcast(false);
            _isFind = false;
            round = 0;
            while (!e.Cancel)
            {
                // This spins rather than sleeps, keeping the worker thread busy until
                // _scanInterval ms (20 by default) have passed since _datetime.
                while ((DateTime.Now - _datetime).TotalMilliseconds < this._scanInterval)
                { }
                // Invoke blocks this worker until the UI thread reaches ApplicationIdle, so each
                // round waits for the window to be idle.
                _win.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, (Action)(delegate ()
                {
                    Refresh();
                })); 
                SendRefreshBroadcast(false);
                round +=1;
                // Scanning continues only while DevDataOpr is reading all devices and no one has
                // asked the scan to stop (CancelAsync). Setting e.Cancel makes RunWorkerCompleted
                // see Cancelled as true.
                if (DevDataOpr.Inst._isReadAll==false || bRefreshWorker.CancellationPending)
                {
                    e.Cancel = true;
                    break;
                }
                
            }
        }

        private void bRefreshWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            
        }

        private void bRefreshWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A cancelled run resets the progress window only if a search was started. A run that
            // completes normally marks it started and shows the searching text.
            if (e.Cancelled)
            {
                //判断是否为初始化操作，TestForm窗口无此判断而已
                if (WpfApp.Form.SubForm.FrmProgress.IsStarted)
                {
                    //取消
                    _newKey = null;
                    _isFind = false;
                    WpfApp.Form.SubForm.FrmProgress.IsStarted = false;
                    _win.FrmProgress.isCanceled = true;
                }
            }
            else
            {
                //启动
                WpfApp.Form.SubForm.FrmProgress.IsStarted = true;
                _win.FrmProgress.Message = "Searching ...";
            }
        }
        private void FrmProgress_Canceled()
        {
        }

        public void Refresh()
        {
            // Calls made while a run is in progress are ignored, so scans never overlap.
            if (bRefreshWorker.IsBusy == false)
                bRefreshWorker.RunWorkerAsync();
        }
            private void SendRefreshBroadcast(bool wait)
            {
            //BrowseDevices会自动发送广播
            string netDevXml = BrowseDevices(0, 1);

            var devList = DevOperate.DevCommon.ParseXml(netDevXml);
            //BrowseDevices返回网卡数量为空，安全保护，防止wait关掉没有关掉、忘记关掉，造成burgateWorker引起界面超时关闭
            if (devList.Count == 0)
                bRefreshWorker.CancelAsync();

            foreach (var d in devList)
            {
                if (wait)
                {
                    try
                    {
                        // The endpoint only checks the address. A malformed address throws here,
                        // which skips the name read, but the device is still added below.
                        System.Net.IPEndPoint ep = new System.Net.IPEndPoint(System.Net.IPAddress.Parse(d["localref"][0][4] as string), 67);
                        int interval = (int)(DateTime.Now - _datetime).TotalMilliseconds;
                        // This throttles name reads to one per _scanInterval. With 20 and 8 ms
                        // elapsed, it sleeps 12 ms; at zero or less it does not sleep.
                        int ms = this._scanInterval - interval;

                        System.Diagnostics.Trace.WriteLine(ms);
                        if (ms > 0)
                            System.Threading.Thread.Sleep(ms);
                        var ptr = InitRouting(d["device"].Value as string);
                        var name = GetDeviceName(ptr);
                        // The routing handle is released before the cancellation check, so
                        // breaking out of the loop does not leave it open.
                        CleanUpRouting(ptr);
                        if (bRefreshWorker.CancellationPending)
                            break;
                        _datetime = DateTime.Now;
                    }
                    catch (Exception execp)
                    {
                        System.Diagnostics.Trace.TraceError(execp.Message + execp.Source);
                    }
                }
                DevOperate.NetDev netdev = new DevOperate.NetDev() { Address = d["channel"]["address"][0].Value as string, Name = d["device"][0].Value as string };
                // uint.Parse throws on a missing or non-numeric proId. That ends the whole loop,
                // so Finish is not reached.
                netdev.ProId = uint.Parse(d["channel"]["proId"][0].Value as string);
                FoundNetDevice(netdev);
            }

            // Finish runs after every browse. While _isFind is false, it clears the pending key
            // and requests cancellation.
            Finish();
        }
        private void AddDeviceEvents(string key, DevOperate.BaseMode bm, DevOperate.ProDevInf inf)
        {
            // The handler is stored under the device key. It removes itself and clears messages on
            // NoAnswer and ignores every other AskMode. ClearEvent removes it as well.
            bm.NotifyMessage.Add(key, (k, s) =>
            {
                _win.Dispatcher.Invoke(new Action(() =>
                {
                    switch (s)
                    {
                        case DevOperate.AskMode.NoAnswer:
                            bm.NotifyMessage.Remove(k);
                            bm.ClearMessage();
                            break;
                    }
                }));
            });
            bm.ReadDevNameEvent += ReadNameEvent;
            inf.ClearEvent += (k) =>
            {
                bm.NotifyMessage.Remove(k);
            };
        }

        private DataRow AddNewDevice(string newKey, uint devId, string devUint, DevOperate.ProDevInf inf, DevOperate.BaseMode bm)
        {
            return null;
        }
        private void ReadNameEvent(string key, DevOperate.ProDevName devName)
        {
            _win.Dispatcher.Invoke(new Action(() =>
            {
                // A reply that timed out and then got no answer leaves the cached name untouched.
                if (DevOperate.AskMode.TimeOut == devName.AskMode1 && DevOperate.AskMode.NoAnswer == devName.AskMode2)
                {
                    return;

                }
                if (DevDataOpr.Inst.deviceReadName.ContainsKey(key))
                {
                    DevDataOpr.Inst.deviceReadName[key] = devName;
                }
                else
                {
                    try{
                        DevDataOpr.Inst.deviceReadName.Add(key, devName);
                    }
                    catch{}
                }
                // The row is re-read at once only when the list holds exactly one device.
                if (_win.DeviceList_Count == 1)
                {
                    DevDataOpr.Inst.Refresh(devName.Row);
                }
            }));
        }
        private void Finish()
        {
            if (!_isFind)
            {
                _newKey = null;
                _isFind = false;
                bRefreshWorker.CancelAsync();
            }
        }
        private void FoundNetDevice(DevOperate.NetDev netDev)
        {
            _win.Dispatcher.Invoke(new Action(() =>
            {
                AddNetDevice(netDev);
            }));
        }
        private void AddNetDevice(DevOperate.NetDev netDev)
        {
            // Rows are matched by IP. A ProId outside 0x10..0x19 leaves the row unchanged. Only
            // rows with a blank name or the "DEF" product are refreshed.
            foreach (var g in WpfApp.Operation.DevDataOpr.Inst.deviceDr)
                if (g.Value["ip"].Equals(netDev.Address))
                {
                    if (netDev.ProId < 0x10 || netDev.ProId > 0x19)
                        break;
                    if (string.IsNullOrWhiteSpace(g.Value[DataBase.ParameterField.Name.ToString()].ToString()) || (DataBase.DataRowOpr.GetProName(g.Value) == "DEF"))
                    {
                        WpfApp.Operation.DevDataOpr.Inst.RefreshSingle(g.Value, netDev);
                        if (DevDataOpr.Inst._isReadAll == false)
                        {
                            bRefreshWorker.CancelAsync();
                            return;
                        }
                    }
                    break;
                }

            // An address seen for the first time is registered in deviceDr, deviceNetDev and
            // deviceTables. Because deviceNetDev now holds it, later broadcasts skip this block.
            // The row then starts as DeviceIsLost and is force-refreshed.
            if (_win.Scanning.Checked)
                if (!WpfApp.Operation.DevDataOpr.Inst.deviceNetDev.ContainsKey(netDev.Address))
                {
                    var drow = WpfApp.Operation.DevDataOpr.Inst.deviceDr[netDev.Address];
                    WpfApp.Operation.DevDataOpr.Inst.deviceDr.AddDataRow(drow);


                    WpfApp.Operation.DevDataOpr.Inst.deviceNetDev.Add(netDev.Address, netDev);

                    WpfApp.Operation.DevDataOpr.Inst.deviceTables.Add(drow["guid"].ToString(), drow.Table);

                    drow["_ECODE"] = DataBase.ErrorCode.DeviceIsLost;

                    DevDataOpr.Inst.ForceRefresh(drow);
                }
        }
        /// <summary>
        /// Loads the product row for proid. For every preset tab whose entry is "values", it shows
        /// all context-menu items. Tabs with no entry are left as they are; a proid with no
        /// product row is passed over.
        /// </summary>
        public void InitiDevice(uint proid)
        {

            DataBase.SqlDataFresh.New("system/device/").Refresh("preset");
            System.Xml.Linq.XElement libnew = null;
            DataBase.SqlDataFresh.New("system/device/").GiveProduct(proid, g =>
            {
                WpfApp.Operation.MDBOpen.Inst.DefDev = WpfApp.Operation.MDBOpen.Inst.AllDevice.Element(g);
                libnew = DataBase.SqlDataReadWrite.New("product.sqlite").GetRow("product", g);
            });
            if (libnew == null) return;
            foreach (System.Windows.Controls.Control c in _win.TabPreset.Items)
            {
                if (libnew.Element(c.Name)==null) continue;
                if (libnew.Element(c.Name).Value=="values")//如果不是多项选择就是values
                {
                    var m = c.ContextMenu.Items;
                    for (int j = 0; j < m.Count; j++)
                    {
                        System.Windows.Controls.MenuItem it = (System.Windows.Controls.MenuItem)m[j];
                        System.Diagnostics.Trace.WriteLine(it.Name);
                        it.Visibility = System.Windows.Visibility.Visible;
                    }
                }
            }
        }
    }
}

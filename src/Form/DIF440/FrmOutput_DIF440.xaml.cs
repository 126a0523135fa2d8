/*
 * Runs the output strips chan0 to chan3 for the current device and keeps their signal-presence
 * lights and AFC signal channels in step with it. On load it maps the strips to the device's
 * output names through DIF440ChannelLink.ChannelMap. It then gives each strip its channel and
 * selection callback and subscribes to the device's signal-presence event. Reset and
 * OnDeviceChanged detach that handler and let the base form switch device. They then reset each
 * strip, give each strip's AFC every mapped channel with its FrontPanelMute value, and attach the
 * handler again.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows;
using DevOperate;
using WpfApp.Control;

namespace WpfApp.Form.DIF440
{
    /// <summary>
    /// FrmOutput_DIF440.xaml 的交互逻辑
    /// </summary>
    public partial class FrmOutput_DIF440 : FrmBase
    {  
        #region PrivData

        /// <summary>
        /// The device's outputs the strips show, by their names, as the input page holds its inputs;
        /// signal-presence keys are looked up here.
        /// </summary>
        Dictionary<string, DIF440_Channel> chanelMap;
        #endregion PrivData

        #region 属性

        public DIF440_Channel chan0 { get { return _chan0; } }
        public DIF440_Channel chan1 { get { return _chan1; } }
        public DIF440_Channel chan2 { get { return _chan2; } }
        public DIF440_Channel chan3 { get { return _chan3; } }

        #endregion 属性

        #region Init

        public FrmOutput_DIF440()
        {
            InitializeComponent();
        }

        #endregion Init

        #region OnLoaded

        private void FrmOutput_DIF440_Loaded(object sender, RoutedEventArgs e)
        {
            chanelMap = DIF440ChannelLink.ChannelMap(CSysMess, "Out", chan0, chan1, chan2, chan3);

            foreach (var s in chanelMap)
            {
                // Each strip takes its own channel, its key in the map.
                s.Value.SetChannel(s.Key, "");
                s.Value.ChannalChanged += ch_ChannalChanged;
                // The lambda captures the loop variable, so each strip reports its own key when
                // selected.
                s.Value.SetSelectSet(() => { CurrentOutChanged(s.Key); });

            }

            // With no device nothing is subscribed here; Reset and OnDeviceChanged attach the
            // handler later.
            if (CSysMess != null)
                CSysMess.ReadSignalPresenceEvent += DataReceive_ReadSignalPresenceEvent;
        }

        #endregion OnLoaded
       
        #region Methods

        /// <summary>
        /// 当收到设备发来的数据包后，刷新界面上的值。
        /// </summary>
        /// <param name="key"></param>
        private void DataReceive_ReadSignalPresenceEvent(string key)
        {
            // Only a channel the page shows has a light to refresh.
            if (chanelMap.TryGetValue(key, out DIF440_Channel strip))
                strip.ReceiveRefreash(key);
        }

        #region AFC
        public void Reset(string guid, DataRow dr, DevMess mess)
        {

            // Detaching before the base call and attaching after it leaves the handler attached
            // once. If the base call replaces CSysMess, the old object loses the handler and the
            // new one gains it.
            if (CSysMess != null)
                CSysMess.ReadSignalPresenceEvent -= DataReceive_ReadSignalPresenceEvent;

            base.Reset(guid, dr, mess);
            foreach (var s in chanelMap)
            {
                s.Value.Reset(guid, dr, mess);
                // Every strip's AFC gets every mapped channel. With four keys that makes sixteen
                // AddSignalChannel calls, so each strip gets all four keys with their
                // FrontPanelMute values.
                foreach (var inCh in chanelMap)
                {
                    // With no device (CSysMess null) the channels keep no value.
                    s.Value.AFC.AddSignalChannel(inCh.Key, CSysMess?.AccessParamValue("FrontPanelMute", inCh.Key));
                }
            }

            if (CSysMess != null)
                CSysMess.ReadSignalPresenceEvent += DataReceive_ReadSignalPresenceEvent;
        }

        protected override void OnDeviceChanged(string guid, DataRow dr, DevMess mess)
        {
            if (CSysMess != null)
                CSysMess.ReadSignalPresenceEvent -= DataReceive_ReadSignalPresenceEvent;
            base.OnDeviceChanged(guid, dr, mess);
           
            // Unlike Reset, this rebuilds the map from the new device, so the strips follow its
            // channel names.
            chanelMap = DIF440ChannelLink.ChannelMap(CSysMess, "Out", chan0, chan1, chan2, chan3);
            foreach (var s in chanelMap)
            {
                s.Value.Reset(guid, dr, mess);
                foreach (var inCh in chanelMap)
                {
                    s.Value.AFC.AddSignalChannel(inCh.Key, CSysMess.AccessParamValue("FrontPanelMute", inCh.Key));
                }
            }
            if (CSysMess != null)
                CSysMess.ReadSignalPresenceEvent += DataReceive_ReadSignalPresenceEvent;
        }

        #endregion

        #region AEC

        internal void SetOffLine()
        {
            foreach (var s in chanelMap)
            {
                // Each strip in the map from the last load or device change is put offline.
                s.Value.SetOffLine();
            }
        }
        #endregion AEC

        #endregion Methods
    }
}

using System.Collections.Generic;
using System.Data;
using System.Windows;
using DevOperate;
using WpfApp.Control;

namespace WpfApp.Form.DIF440
{
    /// <summary>
    /// FrmInput_DIF440.xaml 的交互逻辑
    /// </summary>
    public partial class FrmInput_DIF440 : FrmBase
    {
        #region PrivData

        /// <summary>
        /// The device's inputs the controls chan0 to chan3 show (DIF440ChannelLink.ChannelMap), by
        /// their names; signal-presence events look the channel up here.
        /// </summary>
        Dictionary<string, DIF440_Input> chanelMap;
        #endregion PrivData

        #region 属性

        public DIF440_Input chan0 { get { return _chan0; } }
        public DIF440_Input chan1 { get { return _chan1; } }
        public DIF440_Input chan2 { get { return _chan2; } }
        public DIF440_Input chan3 { get { return _chan3; } }

        #endregion 属性

        #region Init

        public FrmInput_DIF440()
        {
            this.InitializeComponent();
        }

        #endregion Init

        #region OnLoaded

        private void FrmInput_DIF440_Loaded(object sender, RoutedEventArgs e)
        {
            // The map is built on Loaded rather than in the constructor, so Reset and SetOffLine
            // before the first load would find it null.
            chanelMap = DIF440ChannelLink.ChannelMap(CSysMess, "In", chan0, chan1, chan2, chan3);

            foreach (var s in chanelMap)
            {
                // Each column takes its own channel, its key in the map.
                s.Value.SetChannel(s.Key, "");
                s.Value.ChannalChanged += ch_ChannalChanged;
                // Each lambda captures its own loop variable, so every channel reports its own key
                // to CurrentInChanged.
                s.Value.SetSelectSet(() => { CurrentInChanged(s.Key); });
            }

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
            if (chanelMap.TryGetValue(key, out DIF440_Input input))
                input.ReceiveRefreash(key);
        }

        /// <summary>
        /// 变更设备
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="dr"></param>
        /// <param name="mess"></param>
        public void Reset(string guid, DataRow dr, DevMess mess)
        {
            // Unsubscribing first and subscribing again at the end keeps exactly one handler on
            // the current CSysMess.
            if (CSysMess != null)
                CSysMess.ReadSignalPresenceEvent -= DataReceive_ReadSignalPresenceEvent;

            // The base reset runs before the channels are reset, so the channels see the new
            // device state.
            base.Reset(guid, dr, mess);
            foreach (var s in chanelMap)
            {
                s.Value.Reset(guid, dr, mess);
            }

            if (CSysMess != null)
                CSysMess.ReadSignalPresenceEvent += DataReceive_ReadSignalPresenceEvent;
        }

        /// <summary>
        /// 设备切换事件
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="dr"></param>
        /// <param name="mess"></param>
        protected override void OnDeviceChanged(string guid, DataRow dr, DevMess mess)
        {
            // The handler is removed from the old CSysMess before the base switches devices.
            if (CSysMess != null)
                CSysMess.ReadSignalPresenceEvent -= DataReceive_ReadSignalPresenceEvent;
            base.OnDeviceChanged(guid, dr, mess);

            // The map is rebuilt with the same four controls, so it is not null even if the device
            // changes before Loaded.
            chanelMap = DIF440ChannelLink.ChannelMap(CSysMess, "In", chan0, chan1, chan2, chan3);
            foreach (var s in chanelMap)
            {
                s.Value.Reset(guid, dr, mess);
            }
            if (CSysMess != null)
                CSysMess.ReadSignalPresenceEvent += DataReceive_ReadSignalPresenceEvent;
        }

        internal void SetOffLine()
        {
            foreach (var s in chanelMap)
            {
                s.Value.SetOffLine();
            }
        }

        #endregion Methods
    }
}

/*
 * A WPF page showing three dynamic EQ bands, DEQControl, for one channel. Init(channel) gives the
 * channel to all three bands and then reloads them. Init() only reloads them, and it runs on
 * device open, close, subnet communication state and console change messages. Input and output
 * channel changes copy the channel name into the ChannelType dependency property. While a device
 * is open, selecting a channel button stores the button's Tag in GlobalVar under that ChannelType
 * key.
 */
using AppControl;
using AppHelper;
using Data;
using DevOperate;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using WpfApp.Control;

namespace WpfApp.Form
{
    /// <summary>
    /// FrmDEQ.xaml 的交互逻辑
    /// </summary>
    public partial class FrmDEQ : FrmBase
    {
        /// <summary>
        /// Registered through ControlExtend.RegisterProperty. Its default is the class's full type
        /// name until an input or output channel change overwrites it.
        /// </summary>
        public static readonly DependencyProperty ChannelTypeProperty = ControlExtend.RegisterProperty(
             "ChannelType",
             typeof(string),
             typeof(FrmDEQ),
             typeof(FrmDEQ).ToString());

        /// <summary>
        /// The default is an empty string.
        /// </summary>
        public static readonly DependencyProperty ChannelProperty = ControlExtend.RegisterProperty(
             "Channel",
             typeof(string),
             typeof(FrmDEQ), "");
        /// <summary>
        /// 通道按钮表,0-传感器,1-有源
        /// </summary>
        private Dictionary<string, SelectableButton> btnChanList = new Dictionary<string, SelectableButton>();
        private bool isClearSelect;

        private MyBothScrollViewer msvBtn
        {
            get { return _msvBtn; }
        }

        private Grid grdDEQ
        {
            get { return _grdDEQ; }
        }

        private DEQControl deq1
        {
            get { return _deq1; }
        }

        private DEQControl deq2
        {
            get { return _deq2; }
        }

        private DEQControl deq3
        {
            get { return _deq3; }
        }

        public string Channel
        {
            get { return (string)this.GetValue(ChannelProperty); }
            set { this.SetValue(ChannelProperty, value); }
        }


        public string ChannelType
        {
            get { return (string)this.GetValue(ChannelTypeProperty); }
            set { this.SetValue(ChannelTypeProperty, value); }

        }

        public FrmDEQ()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 语言设置
        /// </summary>
        public override void SetLanguage()
        {

        }
        protected override void OnDeviceChanged(string guid, DataRow dr, DevOperate.DevMess mess)
        {
            // 开/关设备，切子网/机箱
            if (mess == DevMess.DevClose || mess == DevMess.DevOpen || mess == DevMess.SubnetCommState || mess == DevMess.ConsoleChange)
            {
                this.Init();
            }
        }

        protected override void OnInChannelChanged()
        {
            // ChannelType holds the most recent input or output channel name, whichever changed
            // last.
            ChannelType = InChannel;
            ChannelChange();
        }

        protected override void OnOutChannelChanged()
        {
            ChannelType = OutChannel;
            ChannelChange();
        }

        private void ChannelChange()
        {
        }

        /// <summary>Shows the dynamic EQ of channel (the strip whose block was clicked): the three bands take it and are loaded.</summary>
        internal void Init(string channel)
        {
            // The channel is assigned before Init so that each band's LoadDEQ reads the new
            // channel.
            deq1.Channel = deq2.Channel = deq3.Channel = channel;
            Init();
        }

        /// <summary>Loads the three dynamic EQ bands again from the current device.</summary>
        internal void Init()
        {
            deq1.LoadDEQ();
            deq2.LoadDEQ();
            deq3.LoadDEQ();
        }

        /// <summary>
        /// 选择通道后，切换参数显示内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectableButton_Click(object sender, RoutedEventArgs e)
        {
           
        }

        private void SelectableButton_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            // No value is stored while no device is open.
            if (GlobalVar.IsDeviceOpen == false) return;

            // 当前选中
            SelectableButton item = (SelectableButton)sender;
            // The button's Tag is stored under the current ChannelType key; a button with a null
            // Tag would throw at ToString.
            GlobalVar.SetValue(ChannelType, item.Tag.ToString());
        }

    }
}

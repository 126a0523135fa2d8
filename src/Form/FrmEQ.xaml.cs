using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DevOperate;
using AppHelper;
using WpfApp.Control;
using AppControl;
using FirmwareUpdate;
using WpfApp.Form.SubForm;

namespace WpfApp.Form {
    /// <summary>
    /// Interaction logic for FrmEQ.xaml
    /// </summary>
    public partial class FrmEQ : FrmBase {

        /// <summary>
        /// ChannelType defaults to Consts.CHANTYPE_OUT when it is never set.
        /// </summary>
        public static readonly DependencyProperty ChannelTypeProperty = ControlExtend.RegisterProperty("ChannelType", typeof(string), typeof(FrmEQ), Consts.CHANTYPE_OUT);

        /// <summary>EQ值的最大值</summary>
        private float maxGain = 12f;
        /// <summary>EQ值的最大值</summary>
        private float maxQ = 16f;
        /// <summary>EQ值的最大值</summary>
        private uint maxFc = 20000;
        /// <summary>EQ值的最大值</summary>
        private uint maxHpfFc = 20000;
        /// <summary>EQ值的最大值</summary>
        private uint maxLpfFc = 20000;
        /// <summary>EQ值的最大值</summary>
        private Dictionary<string, float> maxQList;
        /// <summary>EQ值的最小值</summary>
        private float minGain = -18;
        /// <summary>EQ值的最小值</summary>
        private float minQ = 0.5f;
        /// <summary>EQ值的最小值</summary>
        private uint minFc = 20;
        /// <summary>EQ值的最小值</summary>
        private uint minHpfFc = 20;
        /// <summary>EQ值的最小值</summary>
        private uint minLpfFc = 20;
        /// <summary>EQ值的最小值</summary>
        private Dictionary<string, float> minQList;
        /// <summary>EQ界面菜单显示记忆</summary>
        private static Dictionary<string, bool> VisibleMap = new Dictionary<string, bool>();
        /// <summary>EQ参数_HPF id与名称map</summary>
        private Dictionary<byte, string> _HPFIdNames;
        /// <summary>EQ参数_HPF id与索引map</summary>
        private Dictionary<byte, int> _HPFIdIndex;

        public string Channel {
            get { return (string)GetValue(ChannelProperty); }
            set {
                SetValue(ChannelProperty, value);
            }
        }
        public string ChannelType {
            get { return (string)GetValue(ChannelTypeProperty); }
            set {
                SetValue(ChannelTypeProperty, value);
            }
        }

        /// <summary>The number of PEQ bands of a channel.</summary>
        private const int EQCount = 8;
        /// <summary>The band the page shows (from 0).</summary>
        private int curIdx;

        /// <summary>
        /// Channel defaults to Consts.TYPE_INPUT1. It is registered separately from ChannelType, so
        /// neither default follows the other, and a caller wanting a matching pair must set both.
        /// </summary>
        public static readonly DependencyProperty ChannelProperty = ControlExtend.RegisterProperty("Channel", typeof(string), typeof(FrmEQ), Consts.TYPE_INPUT1);

        private bool GetChannelIsLock(string chan) {
            return true;
        }

        public FrmEQ() {
            InitializeComponent();
            // IsVisibleChanged is separate from Loaded and Unloaded and can fire while the form
            // stays loaded, for example when it is hidden and shown again.
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(FrmEQ_IsVisibleChanged);
            // WPF raises Loaded again each time the form re-enters the visual tree, so InitiEq
            // runs on every load, not once per instance.
            // The four myEq handlers are attached on each load, as Unloaded removes them (a tab
            // chosen again loads the form again).
            this.Loaded += delegate(object s, RoutedEventArgs e) {
                this.myEq.EqItemChanged += Eq_EqItemChanged;
                this.myEq.HlpMoved += Eq_HlpMoved;
                this.myEq.PeqMoved += Eq_PeqMoved;
                this.myEq.RenderSizeChanged += myEq_RenderSizeChanged;
                this.InitiEq();
            };
            // Removes exactly the four myEq handlers that Loaded attaches. A handler added there
            // must also be removed here, or it is attached twice when the form is loaded again.
            this.Unloaded += delegate(object s1,RoutedEventArgs e1) {
                this.myEq.EqItemChanged -= Eq_EqItemChanged;
                this.myEq.HlpMoved -= Eq_HlpMoved;
                this.myEq.PeqMoved -= Eq_PeqMoved;
                this.myEq.RenderSizeChanged -= myEq_RenderSizeChanged;
            };
        }

        private void FrmEQ_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
        }

          public event Action<FrmEQ> PopWindow;
        void Eq_HlpMoved(object sender, EventArgs e) {
        }

        /// <summary>Shows each band's frequency under its button.</summary>
        private void ResetButtonText() {
            for (int i = 0; i < EQButtonList.Count; i++)
                EQButtonList[i].Txt.Text = myEq.Eq.Peqs[i].Freq + "Hz";
        }
        /// <summary>A band is dragged: the page shows it.</summary>
        void Eq_PeqMoved(object sender, EventArgs e) {
            curIdx = ((AppControl.MyEqualizer.Peq)sender).Index;
            ResetEQ();
        }
        /// <summary>EQ控件</summary>
        public AppControl.MyEqualizer Eq { get { return this.myEq; } }

        /// <summary>
        /// 初始化窗口显示: the band and channel buttons, and the bands of the current channel of
        /// ChannelType (the device's first of that type when none is current), read in the
        /// background.
        /// </summary>
        public void InitiEq() {
            if (EQButtonList == null) {
                EQButtonList = new List<WpfApp.Control.EQButton>();
                for (int i = 0; i < EQCount; i++) {
                    WpfApp.Control.EQButton b = new WpfApp.Control.EQButton();
                    b.Btn.Content = "EQ" + (i + 1);
                    b.Btn.Tag = i;
                    b.Btn.Click += BtnEQ_Click;
                    EQButtonList.Add(b);
                    stackEQButton.Children.Add(b);
                    myEq.AddItem(i);
                }
            }
            DevMess dm = CurMess;
            if (dm == null)
                return;
            if (btnChanList == null) {
                btnChanList = new Dictionary<string, SelectableButton>();
                foreach (DataRow r in dm.DM.Table.Rows) {
                    SelectableButton b = new SelectableButton { Content = r["Name"], Tag = r["Type"] };
                    b.Click += SelectableButton_Click;
                    btnChanList[(string)r["Name"]] = b;
                    stackChannel.Children.Add(b);
                }
            }
            DataRow row = dm.DM.GetCurrentRow(ChannelType) ?? dm.DM.GetCurrentRow(ChannelType, 0);
            if (row == null)
                return;
            string channel = (string)row["Name"];
            Channel = channel;
            ResetChannelButton();
            Task.Run(() => {
                Peq[] bands = Enumerable.Range(0, EQCount).Select(i => Peq.Read(dm, channel, i)).ToArray();
                bool bypass = Convert.ToInt64(dm.ValueOrReadLinked(channel + BypassName) ?? 0) != 0;
                Dispatcher.BeginInvoke(new Action(() => {
                    if (channel != Channel)
                        return;
                    oldEQ = bands;
                    btnBypass.IsSelected = bypass;
                    for (int i = 0; i < EQCount; i++)
                        myEq.SetEQ(channel, i, bands[i]);
                    ResetEQ();
                }));
            });
        }

        /// <summary>设备有修改后执行指定操作: the page shows the new current device's channels and bands.</summary>
        protected override void OnDeviceChanged(string guid, DataRow dr, DevMess mess) {
            btnChanList = null;
            stackChannel.Children.Clear();
            InitiEq();
        }

        private void GetMaxMinValues() {
        }

        /// <summary>设置下拉菜单的显示内容</summary>
        private void SetComboItems() {
        }

        /// <summary>EQ按钮选择模式的点击事件</summary>
        private void BtnEQ_Click(object sender, RoutedEventArgs e) {
            curIdx = (int)((SelectableButton)sender).Tag;
            ResetEQ();
        }

        protected override void OnInChannelChanged()
        {
            InitiEq();
        }

        /// <summary>显示当前选中的通道按钮显示</summary>
        public void ResetChannelButton() {
            foreach (KeyValuePair<string, SelectableButton> b in btnChanList)
                b.Value.IsSelected = b.Key == Channel;
        }

        /// <summary>输出通道有变化时,刷新</summary>
        protected override void OnOutChannelChanged() {
            InitiEq();
        }

        void myEq_RenderSizeChanged() {
        }


        /// <summary>EQ发生修改后,刷新对应通道数据</summary>
        void Eq_EqItemChanged(AppControl.EqItem item) {
            AppControl.MyEqualizer.Peq band = item as AppControl.MyEqualizer.Peq;
            if (band == null || oldEQ == null)
                return;
            UpdateEQ(Channel, ChannelType, oldEQ[band.Index], "Freq", band.Index);
            UpdateEQ(Channel, ChannelType, oldEQ[band.Index], "Gain", band.Index);
        }

        private void ResetButton() {
        }

        /// <summary>计算HPF算法delegate</summary>
        public AppControl.MyEqualizer.ComputeHlpFunction ComputeHPFunction { get; set; }
        /// <summary>计算LPF算法delegate</summary>
        public AppControl.MyEqualizer.ComputeHlpFunction ComputeLPFunction { get; set; }
        /// <summary>计算Q算法delegate</summary>
        public AppControl.MyEqualizer.ComputeFunction ComputeQFunction { get; set; }

        private float ComputeQ(AppControl.MyEqualizer.Peq peq) {
            return 1f;
        }

        private ushort ComputeHpf(AppControl.MyEqualizer.Hlp peq) {
            return 0;
        }
        private ushort ComputeLpf(AppControl.MyEqualizer.Hlp peq) {
            return 0;
        }

        /// <summary>Shows the current band's values and the curve.</summary>
        private void ResetEQ() {
            AppControl.MyEqualizer.Peq band = myEq.Eq.Peqs[curIdx];
            initing = true;
            EQName.Text = "EQ" + (curIdx + 1);
            comEQType.SelectedIndex = band.Type;
            txtFreq.Text = band.Freq.ToString();
            txtGain.Text = band.Gain.ToString();
            txtQ.Text = band.Q.ToString();
            initing = false;
            for (int i = 0; i < EQButtonList.Count; i++)
                EQButtonList[i].Btn.IsSelected = i == curIdx;
            ResetButtonText();
            myEq.Redraw();
        }

        /// <summary>
        /// Gives the current band the value in a box (Freq, Gain or Q), kept between min and max,
        /// and sends it; a box that holds no number shows the band's value again.
        /// </summary>
        private void SetBand(string param, NumberTextBox box, double min, double max) {
            double value;
            if (oldEQ != null && double.TryParse(box.Text, out value)) {
                AppControl.MyEqualizer.Peq band = myEq.Eq.Peqs[curIdx];
                value = Math.Max(min, Math.Min(max, value));
                if (param == "Freq")
                    band.Freq = (float)value;
                else if (param == "Gain")
                    band.Gain = (float)value;
                else
                    band.Q = (float)value;
                UpdateEQ(Channel, ChannelType, oldEQ[curIdx], param, curIdx);
            }
            ResetEQ();
        }

        /// <summary>刷新弹出框的EQ线</summary>
        public void ResetEQLine(string chanType) {
        }

        private void btnOnOff_Click(object sender, RoutedEventArgs e) {
        }

        private void txtGainLostFocus(object sender, RoutedEventArgs e) {
            SetBand("Gain", txtGain, minGain, maxGain);
        }

        private void txtQLostFocus(object sender, RoutedEventArgs e) {
            SetBand("Q", txtQ, minQ, maxQ);
        }

        private void txtFreqLostFocus(object sender, RoutedEventArgs e) {
            SetBand("Freq", txtFreq, minFc, maxFc);
        }

        private void txtKeyDown(object sender, KeyEventArgs e) {

        }

        private void btnPhase_Click(object sender, RoutedEventArgs e) {

        }

        private void btnPresent_Click(object sender, RoutedEventArgs e) {

        }

        /// <summary>Shows the EQ of the page's channel type in a window of its own.</summary>
        private void btnView_Click(object sender, RoutedEventArgs e) {
            FrmEQWindow win = new FrmEQWindow();
            win.frmEQ.ChannelType = ChannelType;
            win.Owner = Owner;
            win.Show();
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e) {
        }

        private void btnPaste_Click(object sender, RoutedEventArgs e) {
        }

        private void btnReset_Click(object sender, RoutedEventArgs e) {
        }

        /// <summary>Bypasses the channel's EQ, or ends its bypass.</summary>
        private void btnBypass_Click(object sender, RoutedEventArgs e) {
            btnBypass.IsSelected = !btnBypass.IsSelected;
            UpdateEQBypass(Channel, ChannelType, (byte)(btnBypass.IsSelected ? 1 : 0));
        }

        private void btnHP_Click(object sender, RoutedEventArgs e) {
        }

        private void btnLP_Click(object sender, RoutedEventArgs e) {
        }

        private void txtHPFLostFocus(object sender, RoutedEventArgs e) {

        }

        private void txtLPFLostFocus(object sender, RoutedEventArgs e) {
        }

        private void txtLPF_GotFocus(object sender, RoutedEventArgs e) {
        }

        private void txtHPF_GotFocus(object sender, RoutedEventArgs e) {
        }

        private void txtGain_GotFocus(object sender, RoutedEventArgs e) {
        }

        private bool initing;

        private void comLPF_SelectionChanged(object sender, SelectionChangedEventArgs e) {
        }

        private void comHPF_SelectionChanged(object sender, SelectionChangedEventArgs e) {
        }

        private void comEQType_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (initing || oldEQ == null || comEQType.SelectedIndex < 0)
                return;
            myEq.Eq.Peqs[curIdx].Type = comEQType.SelectedIndex;
            UpdateEQ(Channel, ChannelType, oldEQ[curIdx], "Type", curIdx);
            myEq.Redraw();
        }

        private void comQ_SelectionChanged(object sender, SelectionChangedEventArgs e) {
        }

        /// <summary>更新EQ对应的值</summary>
        public void UpdateEQBypass(string channel, string chantype, Peq[] oldvals, byte val, bool chanLink) {

        }

        /// <summary>更新EQ对应的值: writes the channel's EQ bypass (1: bypassed) to the current device, in the background.</summary>
        public void UpdateEQBypass(string channel, string chantype, byte val) {
            DevMess dm = CurMess;
            if (dm != null && channel != null)
                Task.Run(() => dm.Write(channel + BypassName, val));
        }

        /// <summary>The ending of a channel's EQ bypass key ("&lt;channel&gt;_EQ_BYPASS"), as the home page reads it.</summary>
        internal const string BypassName = "_EQ_BYPASS";
        /// <summary>更新EQ对应的值</summary>
        public void UpdateTotalEQBypass(string chantype, byte val, bool chanLink) {
        }
        /// <summary>更新EQ对应的值</summary>
        public void UpdateTotalEQBypass(string chantype, byte val) {
        }

        /// <summary>
        /// chanLink is true when a caller leaves it out. The page's copy of band idx (old) takes
        /// the band's values and its param (Type, Freq, Gain or Q) is written to the current device
        /// under the channel's key, in the background.
        /// </summary>
        private void UpdateEQ(string channel, string chantype, Peq old, string param, int idx, bool chanLink = true) {
            AppControl.MyEqualizer.Peq band = myEq.Eq.Peqs[idx];
            old.Type = band.Type;
            old.Freq = band.Freq;
            old.Gain = band.Gain;
            old.Q = band.Q;
            DevMess dm = CurMess;
            if (dm != null)
                Task.Run(() => old.Write(dm, channel, idx, param));
        }
        private void UpdateHPF(Hlpf old, string param) {
        }

        internal void UpdateEQ(bool visible, bool phase, int curIdx) {
        }

        private void UpdateLPF(Hlpf old, string param) {
        }

        private void txtFreq_PreviewKeyDown(object sender, KeyEventArgs e) {
        }

        private void txtQ_PreviewKeyDown(object sender, KeyEventArgs e) {
        }

        private void txtGain_PreviewKeyDown(object sender, KeyEventArgs e) {
        }

        private void txtHPF_PreviewKeyDown(object sender, KeyEventArgs e) {
        }

        private void txtLPF_PreviewKeyDown(object sender, KeyEventArgs e) {
        }

        private Dictionary<string, SelectableButton> btnChanList;
        private Dictionary<string, CheckBox> cbxChanList;
        private List<WpfApp.Control.EQButton> EQButtonList;
        /// <summary>
        /// HpfScale and LpfScale are two separate maps declared on one line, both keyed by string.
        /// </summary>
        private Dictionary<string, double> HpfScale, LpfScale;
        private List<SolidColorBrush> brushList;
        private List<SolidColorBrush> selectedBrushList;
        private Dictionary<int, string> hlpTypeList;
        private Peq[] oldEQ;
        private Hlpf oldHpf, oldLpf;

        private void btnHidden_Click(object sender, RoutedEventArgs e) {
        }

        /// <summary>A channel button: its channel becomes the current one of its type, which the page shows.</summary>
        private void SelectableButton_Click(object sender, RoutedEventArgs e) {
            SelectableButton b = (SelectableButton)sender;
            ChannelType = (string)b.Tag;
            if (ChannelType == "In")
                CurrentInChanged((string)b.Content);
            else
                CurrentOutChanged((string)b.Content);
        }

        void SelectableButton_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e) {
        }

        private void cbxChan_Checked(object sender, RoutedEventArgs e) {
        }
    }
}

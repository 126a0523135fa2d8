using System;
using System.Collections.Generic;
using System.Data;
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
            get { return null; }
            set {
            }
        }
        public string ChannelType {
            get { return null; }
            set {
            }
        }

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
            this.Loaded += delegate(object s, RoutedEventArgs e) {
                this.InitiEq();
            };
            // Removes exactly the four myEq handlers that the constructor attaches below. A
            // handler added there must also be removed here, or myEq keeps a reference back to
            // this form after unload.
            this.Unloaded += delegate(object s1,RoutedEventArgs e1) {
                this.myEq.EqItemChanged -= Eq_EqItemChanged;
                this.myEq.HlpMoved -= Eq_HlpMoved;
                this.myEq.PeqMoved -= Eq_PeqMoved;
                this.myEq.RenderSizeChanged -= myEq_RenderSizeChanged;
            };
            // These are attached in the constructor rather than in Loaded, so they are attached
            // only once for each instance of the form.
            this.myEq.EqItemChanged += Eq_EqItemChanged;
            this.myEq.HlpMoved += Eq_HlpMoved;
            this.myEq.PeqMoved += Eq_PeqMoved;
            this.myEq.RenderSizeChanged += myEq_RenderSizeChanged;
        }

        private void FrmEQ_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
        }

          public event Action<FrmEQ> PopWindow;
        void Eq_HlpMoved(object sender, EventArgs e) {
        }

        private void ResetButtonText() {

        }
        void Eq_PeqMoved(object sender, EventArgs e) {
        }
        /// <summary>EQ控件</summary>
        public AppControl.MyEqualizer Eq { get { return this.myEq; } }

        /// <summary>初始化窗口显示</summary>
        public void InitiEq() {
        }

        /// <summary>设备有修改后执行指定操作</summary>
        protected override void OnDeviceChanged(string guid, DataRow dr, DevMess mess) {
        }

        private void GetMaxMinValues() {
        }

        /// <summary>设置下拉菜单的显示内容</summary>
        private void SetComboItems() {
        }

        /// <summary>EQ按钮选择模式的点击事件</summary>
        private void BtnEQ_Click(object sender, RoutedEventArgs e) {
        }

        protected override void OnInChannelChanged()
        {
        }

        /// <summary>显示当前选中的通道按钮显示</summary>
        public void ResetChannelButton() {
        }

        /// <summary>输出通道有变化时,刷新</summary>
        protected override void OnOutChannelChanged() {
        }

        void myEq_RenderSizeChanged() {
        }


        /// <summary>EQ发生修改后,刷新对应通道数据</summary>
        void Eq_EqItemChanged(AppControl.EqItem item) {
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

        private void ResetEQ() {
        }

        /// <summary>刷新弹出框的EQ线</summary>
        public void ResetEQLine(string chanType) {
        }

        private void btnOnOff_Click(object sender, RoutedEventArgs e) {
        }

        private void txtGainLostFocus(object sender, RoutedEventArgs e) {
        }

        private void txtQLostFocus(object sender, RoutedEventArgs e) {
        }

        private void txtFreqLostFocus(object sender, RoutedEventArgs e) {
        }

        private void txtKeyDown(object sender, KeyEventArgs e) {

        }

        private void btnPhase_Click(object sender, RoutedEventArgs e) {

        }

        private void btnPresent_Click(object sender, RoutedEventArgs e) {

        }

        private void btnView_Click(object sender, RoutedEventArgs e) {
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e) {
        }

        private void btnPaste_Click(object sender, RoutedEventArgs e) {
        }

        private void btnReset_Click(object sender, RoutedEventArgs e) {
        }

        private void btnBypass_Click(object sender, RoutedEventArgs e) {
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
        }

        private void comQ_SelectionChanged(object sender, SelectionChangedEventArgs e) {
        }

        /// <summary>更新EQ对应的值</summary>
        public void UpdateEQBypass(string channel, string chantype, Peq[] oldvals, byte val, bool chanLink) {

        }

        /// <summary>更新EQ对应的值</summary>
        public void UpdateEQBypass(string channel, string chantype, byte val) {

        }
        /// <summary>更新EQ对应的值</summary>
        public void UpdateTotalEQBypass(string chantype, byte val, bool chanLink) {
        }
        /// <summary>更新EQ对应的值</summary>
        public void UpdateTotalEQBypass(string chantype, byte val) {
        }

        /// <summary>
        /// chanLink is true when a caller leaves it out.
        /// </summary>
        private void UpdateEQ(string channel, string chantype, Peq old, string param, int idx, bool chanLink = true) {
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

        private void SelectableButton_Click(object sender, RoutedEventArgs e) {
        }

        void SelectableButton_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e) {
        }

        private void cbxChan_Checked(object sender, RoutedEventArgs e) {
        }
    }
}

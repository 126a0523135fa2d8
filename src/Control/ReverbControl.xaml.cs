/*
 * Hosts six NewStyleSlider controls named for reverb settings and listens for current-device
 * changes from CSysMess. ReverbUpdateText refreshes each slider's text from its value. The bypass
 * button puts each slider back to the number held in its inner slider's tool tip. CurRow and
 * CurMess fetch the device row and its message object through DevTypes and CSysMess.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DevOperate;

namespace WpfApp.Control
{
    /// <summary>
    /// ReverbControl.xaml 的交互逻辑
    /// </summary>
    public partial class ReverbControl : UserControl
    {
        public DevMess CurMess
        {
            // Reads the GUID column of CurRow, so that lookup must return a row.
            get { return CSysMess.GetMess(CurRow["GUID"].ToString()); }
        }

        public DataRow CurRow
        {
            get { return DevTypes.GetRow(""); }
        }

        public ReverbControl()
        {
            InitializeComponent();
            CSysMess.CurDeviceChanged += CSysMess_CurDeviceChanged;
        }

        /// <summary>
        /// 根据语言获取的资源来设置显示的字体
        /// </summary>
        public virtual void SetLanguage()
        {
        }

        private void CSysMess_CurDeviceChanged(string guid, DataRow dr, DevMess dm)
        {
        }

        /// <summary>
        /// 应用运行接口切换滑动块改变自动保存插值和选通状态。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void slider_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }

        /// <summary>
        /// 重置ReverB 按钮状态。
        /// </summary>
        internal void ResetButton()
        {
        }

        /// <summary>
        /// 更新文本文本滑块。
        /// </summary>
        public void ReverbUpdateText()
        {
            // Each slider formats its own text by its own ValuePath, so the six can show different
            // numbers of decimals.
            SliderVolume.UpdateText();
            SliderDry.UpdateText();
            SliderHigh.UpdateText();
            SliderLow.UpdateText();
            SliderSDelay.UpdateText();
            SliderTime.UpdateText();
        }

        /// <summary>
        /// 应用运行接口中的 Reverb Bypass 按钮
        /// 操作时将 Bypass 值恢复为默认值。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnReverB_ByPass_Click(object sender, RoutedEventArgs e)
        {
            SliderDry.slMainGain.Value = Convert.ToDouble(SliderDry.slMainGain.ToolTip);
            SliderHigh.slMainGain.Value = Convert.ToDouble(SliderHigh.slMainGain.ToolTip);
            SliderLow.slMainGain.Value = Convert.ToDouble(SliderLow.slMainGain.ToolTip);
            SliderSDelay.slMainGain.Value = Convert.ToDouble(SliderSDelay.slMainGain.ToolTip);
            SliderTime.slMainGain.Value = Convert.ToDouble(SliderTime.slMainGain.ToolTip);
            SliderVolume.slMainGain.Value = Convert.ToDouble(SliderVolume.slMainGain.ToolTip);
        }

        private void LoadParamsDefines()
        {
            // FindAll with an always-true predicate takes every define of the current row.
            var pms = CurRow.GetParamsDefines().FindAll(d => true);
        }
    }
}

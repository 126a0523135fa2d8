/*
 * Edits the noise gates of the line input, the first microphone and the second microphone. Loaded
 * first pulls the stored open and close thresholds of GeneralAnalogAudioNGList into the ranges
 * taken from the threshold parameter definitions, and sends any corrected value to the device. It
 * then fills the check boxes and number boxes and labels them with those ranges. OK compares each
 * control with the stored gate and, for each change, updates the gate and the channel's parameter
 * entry and sends ReceipChannelParams commands. The key handlers keep every close threshold at
 * least 1 below its open threshold.
 */
using AppControl;
using AppControl.DAUDevice;
using AppControl.Device;
using AppHelper;
using DevOperate;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmNGSetting.xaml 的交互逻辑
    /// </summary>
    public partial class FrmNGSetting : FrmWinBase
    {
        /// <summary>
        /// 最大开启阈值
        /// </summary>
        private float maxThrd;
        /// <summary>
        /// 最小开启阈值
        /// </summary>
        private float minThrd;
        /// <summary>
        /// 最大关闭阈值
        /// </summary>
        private float maxAttack;
        /// <summary>
        /// 最小关闭阈值
        /// </summary>
        private float minAttack;
        /// <summary>
        /// 噪声门设置
        /// </summary>
        public FrmNGSetting()
        {
            InitializeComponent();
        }

        private void FrmNGSetting_Loaded(object sender, RoutedEventArgs e)
        {
            //全部阈值改变后 重新限定阈值的范围
            {
                // In GeneralAnalogAudioNGList, index 1 is the line input and index 0 the first
                // microphone. maxThrd is the negated LowScaleVal of the first sub-slider of
                // definition 0, and minThrd the negated BtwScaleVal of the second sub-slider of
                // definition 1. A stored value below maxThrd is raised to it, and one above
                // minThrd is lowered to it. Example: LowScaleVal 80 and BtwScaleVal 10 turn -90
                // into -80 and -5 into -10.
                ParamsDefine leftThrd = DevOpr.ParamsDict[ParamsName.AnalogueInputAudioNoiseGateOpenThreshold][1];
                ParamsDefine rightThrd = DevOpr.ParamsDict[ParamsName.AnalogueInputAudioNoiseGateOpenThreshold][0];
                if (DevOpr.GeneralAnalogAudioNGList[1].OpenThreshold < (this.maxThrd = 0 - rightThrd.SubSliderBarList[0].LowScaleVal))
                {
                    DevOpr.GeneralAnalogAudioNGList[1].OpenThreshold = this.maxThrd;
                    // A corrected value is stored in the EQPARAM4LINE entry as a fresh two-gate
                    // list from storedMicNgList, then written with the Tag and ParamName of the
                    // definition that gave the bound.
                    DevOpr.ChannelParamsDefineCollections[(uint)DevRow["ID"]]["EQPARAM4LINE"][ParamsName.AnalogueInputAudioNoiseGateOpenThreshold] = storedMicNgList();
                    DevOpr.WriteCmdBuffer(DataReadWrite.ReceipChannelParams, (string)rightThrd.Tag,
                        DevOpr.ParamsDict[ParamsName.AnalogueInputAudioNoiseGateOpenThreshold][0].ParamName, true);
                }
                this.minThrd = 0 - leftThrd.SubSliderBarList[1].BtwScaleVal;
                if (DevOpr.GeneralAnalogAudioNGList[1].OpenThreshold > this.minThrd)
                {
                    DevOpr.GeneralAnalogAudioNGList[1].OpenThreshold = this.minThrd;
                    DevOpr.ChannelParamsDefineCollections[(uint)DevRow["ID"]]["EQPARAM4LINE"][ParamsName.AnalogueInputAudioNoiseGateOpenThreshold] = storedMicNgList();
                    DevOpr.WriteCmdBuffer(DataReadWrite.ReceipChannelParams, (string)leftThrd.Tag,
                        DevOpr.ParamsDict[ParamsName.AnalogueInputAudioNoiseGateOpenThreshold][1].ParamName, true);
                }
                leftThrd = DevOpr.ParamsDict[ParamsName.MicrophoneInputAudioNoiseGateOpenThreshold][1];
                rightThrd = DevOpr.ParamsDict[ParamsName.MicrophoneInputAudioNoiseGateOpenThreshold][0];
                // The same clamp is applied to the first microphone, using the microphone
                // open-threshold definitions. maxThrd and minThrd keep these values, and all three
                // open-threshold labels below are built from them.
                if (DevOpr.GeneralAnalogAudioNGList[0].OpenThreshold < (this.maxThrd = 0 - rightThrd.SubSliderBarList[0].LowScaleVal))
                {
                    DevOpr.GeneralAnalogAudioNGList[0].OpenThreshold = this.maxThrd;
                    DevOpr.ChannelParamsDefineCollections[(uint)DevRow["ID"]]["EQPARAM4MIC"][ParamsName.MicrophoneInputAudioNoiseGateOpenThreshold] = storedMicNgList();
                    DevOpr.WriteCmdBuffer(DataReadWrite.ReceipChannelParams, (string)rightThrd.Tag,
                        DevOpr.ParamsDict[ParamsName.MicrophoneInputAudioNoiseGateOpenThreshold][0].ParamName, true);
                }
                this.minThrd = 0 - leftThrd.SubSliderBarList[1].BtwScaleVal;
                if (DevOpr.GeneralAnalogAudioNGList[0].OpenThreshold > this.minThrd)
                {
                    DevOpr.GeneralAnalogAudioNGList[0].OpenThreshold = this.minThrd;
                    DevOpr.ChannelParamsDefineCollections[(uint)DevRow["ID"]]["EQPARAM4MIC"][ParamsName.MicrophoneInputAudioNoiseGateOpenThreshold] = storedMicNgList();
                    DevOpr.WriteCmdBuffer(DataReadWrite.ReceipChannelParams, (string)leftThrd.Tag,
                        DevOpr.ParamsDict[ParamsName.MicrophoneInputAudioNoiseGateOpenThreshold][1].ParamName, true);
                }
            }

            //全部阈值改变后 重新限定阈值的范围
            {
                // The same clamp is applied to the close thresholds, into maxAttack and minAttack,
                // first for the line and then for the first microphone, whose values the fields
                // keep.
                ParamsDefine leftThrd = DevOpr.ParamsDict[ParamsName.AnalogueInputAudioNoiseGateCloseThreshold][1];
                ParamsDefine rightThrd = DevOpr.ParamsDict[ParamsName.AnalogueInputAudioNoiseGateCloseThreshold][0];
                if (DevOpr.GeneralAnalogAudioNGList[1].CloseThreshold < (this.maxAttack = 0 - rightThrd.SubSliderBarList[0].LowScaleVal))
                {
                    DevOpr.GeneralAnalogAudioNGList[1].CloseThreshold = this.maxAttack;
                    DevOpr.ChannelParamsDefineCollections[(uint)DevRow["ID"]]["EQPARAM4LINE"][ParamsName.AnalogueInputAudioNoiseGateCloseThreshold] = storedMicNgList();
                    DevOpr.WriteCmdBuffer(DataReadWrite.ReceipChannelParams, (string)rightThrd.Tag,
                        DevOpr.ParamsDict[ParamsName.AnalogueInputAudioNoiseGateCloseThreshold][0].ParamName, true);
                }
                this.minAttack = 0 - leftThrd.SubSliderBarList[1].BtwScaleVal;
                if (DevOpr.GeneralAnalogAudioNGList[1].CloseThreshold > this.minAttack)
                {
                    DevOpr.GeneralAnalogAudioNGList[1].CloseThreshold = this.minAttack;
                    DevOpr.ChannelParamsDefineCollections[(uint)DevRow["ID"]]["EQPARAM4LINE"][ParamsName.AnalogueInputAudioNoiseGateCloseThreshold] = storedMicNgList();
                    DevOpr.WriteCmdBuffer(DataReadWrite.ReceipChannelParams, (string)leftThrd.Tag,
                        DevOpr.ParamsDict[ParamsName.AnalogueInputAudioNoiseGateCloseThreshold][1].ParamName, true);
                }
                leftThrd = DevOpr.ParamsDict[ParamsName.MicrophoneInputAudioNoiseGateCloseThreshold][1];
                rightThrd = DevOpr.ParamsDict[ParamsName.MicrophoneInputAudioNoiseGateCloseThreshold][0];
                if (DevOpr.GeneralAnalogAudioNGList[0].CloseThreshold < (this.maxAttack = 0 - rightThrd.SubSliderBarList[0].LowScaleVal))
                {
                    DevOpr.GeneralAnalogAudioNGList[0].CloseThreshold = this.maxAttack;
                    DevOpr.ChannelParamsDefineCollections[(uint)DevRow["ID"]]["EQPARAM4MIC"][ParamsName.MicrophoneInputAudioNoiseGateCloseThreshold] = storedMicNgList();
                    DevOpr.WriteCmdBuffer(DataReadWrite.ReceipChannelParams, (string)rightThrd.Tag,
                        DevOpr.ParamsDict[ParamsName.MicrophoneInputAudioNoiseGateCloseThreshold][0].ParamName, true);
                }
                this.minAttack = 0 - leftThrd.SubSliderBarList[1].BtwScaleVal;
                if (DevOpr.GeneralAnalogAudioNGList[0].CloseThreshold > this.minAttack)
                {
                    DevOpr.GeneralAnalogAudioNGList[0].CloseThreshold = this.minAttack;
                    DevOpr.ChannelParamsDefineCollections[(uint)DevRow["ID"]]["EQPARAM4MIC"][ParamsName.MicrophoneInputAudioNoiseGateCloseThreshold] = storedMicNgList();
                    DevOpr.WriteCmdBuffer(DataReadWrite.ReceipChannelParams, (string)leftThrd.Tag,
                        DevOpr.ParamsDict[ParamsName.MicrophoneInputAudioNoiseGateCloseThreshold][1].ParamName, true);
                }
            }

            // 显示状态
            cbxLine.IsChecked = DevOpr.GeneralAnalogAudioNGList[1].OpenState;
            // The second microphone's gate comes from MicAudioNGList[1]. Its thresholds are shown
            // as stored and are not clamped above.
            cbxMic0.IsChecked = DevOpr.GeneralAnalogAudioNGList[0].OpenState;
            cbxMic1.IsChecked = DevOpr.MicAudioNGList[1].OpenState;

            // 开启阈值
            txtThrd.Text = ((string)GetResourceStr(ParamsName.AnalogueInputAudioNoiseGateOpenThreshold.ToString()) + "[" +
                ((ParamsDefine)DevOpr.ParamsDict[ParamsName.AnalogueInputAudioNoiseGateOpenThreshold][1]).BindInfo[1]) + "~" +
                ((ParamsDefine)DevOpr.ParamsDict[ParamsName.AnalogueInputAudioNoiseGateOpenThreshold][0]).BindInfo[1] + "]";
            // Each label is the resource text, '[', the lower field value, BindInfo[1] of
            // definition 1, '~', the upper field value, BindInfo[1] of definition 0, then ']: {0}'
            // for the box's value. Example: minThrd -10, maxThrd -80 and BindInfo text 'x' give
            // '...[-10x~-80x]: {0}'.
            numLineThrd.TextFormat = (string)GetResourceStr(ParamsName.AnalogueInputAudioNoiseGateOpenThreshold.ToString()) + "[" + this.minThrd
                + (((ParamsDefine)DevOpr.ParamsDict[ParamsName.AnalogueInputAudioNoiseGateOpenThreshold][1]).BindInfo[1]) + "~"
                + this.maxThrd + ((ParamsDefine)DevOpr.ParamsDict[ParamsName.AnalogueInputAudioNoiseGateOpenThreshold][0]).BindInfo[1] + "]: {0}";
            numLineThrd.Value = DevOpr.GeneralAnalogAudioNGList[1].OpenThreshold;
            numMic0Thrd.TextFormat = (string)GetResourceStr(ParamsName.MicrophoneInputAudioNoiseGateOpenThreshold.ToString()) + "[" + this.minThrd
                + (((ParamsDefine)DevOpr.ParamsDict[ParamsName.AnalogueInputAudioNoiseGateOpenThreshold][1]).BindInfo[1]) + "~"
                + this.maxThrd + ((ParamsDefine)DevOpr.ParamsDict[ParamsName.AnalogueInputAudioNoiseGateOpenThreshold][0]).BindInfo[1] + "]: {0}";
            this.numMic0Thrd.Value = DevOpr.GeneralAnalogAudioNGList[0].OpenThreshold;
            numMic1Thrd.TextFormat = (string)GetResourceStr(ParamsName.MicrophoneInputAudioNoiseGateOpenThreshold.ToString()) + "[" + this.minThrd
                + (((ParamsDefine)DevOpr.ParamsDict[ParamsName.MicrophoneInputAudioNoiseGateOpenThreshold][1]).BindInfo[1]) + "~"
                + this.maxThrd + ((ParamsDefine)DevOpr.ParamsDict[ParamsName.MicrophoneInputAudioNoiseGateOpenThreshold][0]).BindInfo[1] + "]: {0}";
            numMic1Thrd.Value = DevOpr.MicAudioNGList[1].OpenThreshold;

            // 关闭阈值
            txtAttack.Text = ((string)GetResourceStr(ParamsName.AnalogueInputAudioNoiseGateCloseThreshold.ToString()) + "[" +
                ((ParamsDefine)DevOpr.ParamsDict[ParamsName.AnalogueInputAudioNoiseGateCloseThreshold][1]).BindInfo[1]) + "~" +
                ((ParamsDefine)DevOpr.ParamsDict[ParamsName.AnalogueInputAudioNoiseGateCloseThreshold][0]).BindInfo[1] + "]";
            numLineAttack.TextFormat = (string)GetResourceStr(ParamsName.AnalogueInputAudioNoiseGateCloseThreshold.ToString()) + "[" + this.minAttack
                + ((ParamsDefine)DevOpr.ParamsDict[ParamsName.AnalogueInputAudioNoiseGateCloseThreshold][1]).BindInfo[1] + "~"
                + this.maxAttack + ((ParamsDefine)DevOpr.ParamsDict[ParamsName.AnalogueInputAudioNoiseGateCloseThreshold][0]).BindInfo[1] + "]: {0}";
            numLineAttack.Value = DevOpr.GeneralAnalogAudioNGList[1].CloseThreshold;
            numMic0Attack.TextFormat = (string)GetResourceStr(ParamsName.MicrophoneInputAudioNoiseGateCloseThreshold.ToString()) + "[" + this.minAttack
                + ((ParamsDefine)DevOpr.ParamsDict[ParamsName.MicrophoneInputAudioNoiseGateCloseThreshold][1]).BindInfo[1] + "~"
                + this.maxAttack + ((ParamsDefine)DevOpr.ParamsDict[ParamsName.MicrophoneInputAudioNoiseGateCloseThreshold][0]).BindInfo[1] + "]: {0}";
            numMic0Attack.Value = DevOpr.GeneralAnalogAudioNGList[0].CloseThreshold;
            numMic1Attack.TextFormat = (string)GetResourceStr(ParamsName.MicrophoneInputAudioNoiseGateCloseThreshold.ToString()) + "[" + this.minAttack
                + ((ParamsDefine)DevOpr.ParamsDict[ParamsName.MicrophoneInputAudioNoiseGateCloseThreshold][1]).BindInfo[1] + "~"
                + this.maxAttack + ((ParamsDefine)DevOpr.ParamsDict[ParamsName.MicrophoneInputAudioNoiseGateCloseThreshold][0]).BindInfo[1] + "]: {0}";
            numMic1Attack.Value = DevOpr.MicAudioNGList[1].CloseThreshold;

            // Focus starts in the line open-threshold box with its text selected. The template is
            // applied first so that txt can be reached.
            numLineThrd.ApplyTemplate();
            numLineThrd.txt.SelectAll();
            numLineThrd.txt.Focus();
        }

        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // All the writes run in the delegate passed to the 'microphoneNGThrdValueSettings'
            // counter's OnEvent, which closes the dialog with true at its end.
            KeyCountHelper.KeyCounters["microphoneNGThrdValueSettings"].OnEvent(true, delegate
            {
                string chan;
                ParamsDefine pd;
                // WriteCmd is set by any change and is never reset between inputs, so a change in
                // the line input also sends the per-input commands of both microphones.
                bool WriteCmd = false;
                // 线路输入
                chan = chan = (string)DevOpr.ChannelParamsDefineCollections[(uint)DevRow["ID"]].Keys.ToList()[1];;        
                // An On box that changed goes into its gate, which [7] sends.
                if (DevOpr.GeneralAnalogAudioNGList[1].OpenState != (this.cbxLine.IsChecked == true))
                {
                    DevOpr.GeneralAnalogAudioNGList[1].OpenState = this.cbxLine.IsChecked == true;
                    WriteCmd = true;
                }
                // Thresholds compare the stored float with the box's Value. A change updates the
                // gate, replaces the threshold entry of the device's second channel key with
                // generalMicNgList built from the controls, and sends definition 0.
                if (DevOpr.GeneralAnalogAudioNGList[1].OpenThreshold != this.numLineThrd.Value)
                {
                    DevOpr.GeneralAnalogAudioNGList[1].OpenThreshold = (float)this.numLineThrd.Value;
                    DevOpr.ChannelParamsDefineCollections[(uint)DevRow["ID"]][chan][ParamsName.AnalogueInputAudioNoiseGateOpenThreshold] = generalMicNgList();
                    pd = DevOpr.ParamsDict[ParamsName.AnalogueInputAudioNoiseGateOpenThreshold][0];
                    DevOpr.WriteCmdBuffer(DataReadWrite.ReceipChannelParams, pd.Tag, pd.ParamName, true);
                    WriteCmd = true;
                }
                if (DevOpr.GeneralAnalogAudioNGList[1].CloseThreshold != this.numLineAttack.Value)
                {
                    DevOpr.GeneralAnalogAudioNGList[1].CloseThreshold = (float)this.numLineAttack.Value;
                    DevOpr.ChannelParamsDefineCollections[(uint)DevRow["ID"]][chan][ParamsName.AnalogueInputAudioNoiseGateCloseThreshold] = generalMicNgList();
                    pd = DevOpr.ParamsDict[ParamsName.AnalogueInputAudioNoiseGateCloseThreshold][0];
                    DevOpr.WriteCmdBuffer(DataReadWrite.ReceipChannelParams, pd.Tag, pd.ParamName, true);
                    WriteCmd = true;
                }
                if (WriteCmd)
                {
                    pd = DevOpr.ParamsDict[ParamsName.AnalogueInputAudioNoiseGateOpenThreshold][7];
                    DevOpr.WriteCmdBuffer(DataReadWrite.ReceipChannelParams, pd.Tag, pd.ParamName, true);
                }

                // mic0输入
                chan = chan = (string)DevOpr.ChannelParamsDefineCollections[(uint)DevRow["ID"]].Keys.ToList()[0];
                // The first microphone repeats the same steps, using the device's first channel
                // key and the microphone definitions.
                if (DevOpr.GeneralAnalogAudioNGList[0].OpenState != (this.cbxMic0.IsChecked == true))
                {
                    DevOpr.GeneralAnalogAudioNGList[0].OpenState = this.cbxMic0.IsChecked == true;
                    WriteCmd = true;
                }
                if (DevOpr.GeneralAnalogAudioNGList[0].OpenThreshold != this.numMic0Thrd.Value)
                {
                    DevOpr.GeneralAnalogAudioNGList[0].OpenThreshold = (float)this.numMic0Thrd.Value;
                    DevOpr.ChannelParamsDefineCollections[(uint)DevRow["ID"]][chan][ParamsName.MicrophoneInputAudioNoiseGateOpenThreshold] = generalMicNgList();
                    pd = DevOpr.ParamsDict[ParamsName.MicrophoneInputAudioNoiseGateOpenThreshold][0];
                    DevOpr.WriteCmdBuffer(DataReadWrite.ReceipChannelParams, pd.Tag, pd.ParamName, true);
                    WriteCmd = true;
                }
                if (DevOpr.GeneralAnalogAudioNGList[0].CloseThreshold != this.numMic0Attack.Value)
                {
                    DevOpr.GeneralAnalogAudioNGList[0].CloseThreshold = (float)this.numMic0Attack.Value;
                    DevOpr.ChannelParamsDefineCollections[(uint)DevRow["ID"]][chan][ParamsName.MicrophoneInputAudioNoiseGateCloseThreshold] = generalMicNgList();
                    pd = DevOpr.ParamsDict[ParamsName.MicrophoneInputAudioNoiseGateCloseThreshold][0];
                    DevOpr.WriteCmdBuffer(DataReadWrite.ReceipChannelParams, pd.Tag, pd.ParamName, true);
                    WriteCmd = true;
                }
                if (WriteCmd)
                {
                    pd = DevOpr.ParamsDict[ParamsName.MicrophoneInputAudioNoiseGateOpenThreshold][7];
                    DevOpr.WriteCmdBuffer(DataReadWrite.ReceipChannelParams, pd.Tag, pd.ParamName, true);
                }

                // mic1输入
                if (DevOpr.MicAudioNGList[1].OpenState != (this.cbxMic1.IsChecked == true))
                {
                    DevOpr.MicAudioNGList[1].OpenState = this.cbxMic1.IsChecked == true;
                    WriteCmd = true;
                }
                // For the second microphone, an open-threshold change subscribes the device's
                // MicrophoneInputAudioNoiseGateOpenThreshold definitions through SubscribeParams
                // and then sends one command with TagDefine.DEVALL. A close-threshold change sends
                // with definition 0's Tag. In both, the name argument is ReceipChannelParams, and
                // the entry stored is still the one under the first channel key.
                if (DevOpr.MicAudioNGList[1].OpenThreshold != this.numMic1Thrd.Value)
                {
                    DevOpr.MicAudioNGList[1].OpenThreshold = (float)this.numMic1Thrd.Value;
                    DevOpr.ChannelParamsDefineCollections[(uint)DevRow["ID"]][chan][ParamsName.MicrophoneInputAudioNoiseGateOpenThreshold] = generalMicNgList();
                    DevOpr.SubscribeParams(null, (uint)DevRow["ID"], new Predicate<ParamsDefine>(d => d.ParamName == ParamsName.MicrophoneInputAudioNoiseGateOpenThreshold));
                    DevOpr.WriteCmdBuffer(DataReadWrite.ReceipChannelParams, TagDefine.DEVALL, DataReadWrite.ReceipChannelParams, true);
                    WriteCmd = true;
                }
                if (DevOpr.MicAudioNGList[1].CloseThreshold != this.numMic1Attack.Value)
                {
                    DevOpr.MicAudioNGList[1].CloseThreshold = (float)this.numMic1Attack.Value;
                    DevOpr.ChannelParamsDefineCollections[(uint)DevRow["ID"]][chan][ParamsName.MicrophoneInputAudioNoiseGateCloseThreshold] = generalMicNgList();
                    pd = DevOpr.ParamsDict[ParamsName.MicrophoneInputAudioNoiseGateCloseThreshold][0];
                    DevOpr.WriteCmdBuffer(DataReadWrite.ReceipChannelParams, pd.Tag, DataReadWrite.ReceipChannelParams, true);
                    WriteCmd = true;
                }
                if (WriteCmd)
                {
                    pd = DevOpr.ParamsDict[ParamsName.MicrophoneInputAudioNoiseGateOpenThreshold][7];
                    DevOpr.WriteCmdBuffer(DataReadWrite.ReceipChannelParams, pd.Tag, pd.ParamName, true);
                }

                this.DialogResult = true;
            }, remind:false);
        }

        /// <summary>
        /// 产生一个常规麦克NG列表
        /// </summary>
        /// <returns></returns>
        private List<MicNoiseGate> generalMicNgList()
        {
            // The list is built from the controls, not from the stored state. Element 0 is the
            // first microphone and element 1 the line, matching GeneralAnalogAudioNGList, and the
            // second microphone is not in it. Casting IsChecked to bool needs the box to be
            // checked or unchecked, not null.
            return new List<MicNoiseGate>() { 
                new MicNoiseGate() {
                    OpenState = (bool)this.cbxMic0.IsChecked,
                    OpenThreshold = (float)this.numMic0Thrd.Value,
                    CloseThreshold = (float)this.numMic0Attack.Value
                },
                new MicNoiseGate() {
                    OpenState = (bool)this.cbxLine.IsChecked,
                    OpenThreshold = (float)this.numLineThrd.Value,
                    CloseThreshold = (float)this.numLineAttack.Value
                }
            };
        }

        /// <summary>
        /// Builds the NG list from the stored device values, with the same indices as GeneralAnalogAudioNGList.
        /// </summary>
        private List<MicNoiseGate> storedMicNgList()
        {
            // Copies the field values into new MicNoiseGate objects, so the stored entry does not
            // share objects with the device list.
            return new List<MicNoiseGate>() {
                new MicNoiseGate() {
                    OpenState = DevOpr.GeneralAnalogAudioNGList[0].OpenState,
                    OpenThreshold = DevOpr.GeneralAnalogAudioNGList[0].OpenThreshold,
                    CloseThreshold = DevOpr.GeneralAnalogAudioNGList[0].CloseThreshold
                },
                new MicNoiseGate() {
                    OpenState = DevOpr.GeneralAnalogAudioNGList[1].OpenState,
                    OpenThreshold = DevOpr.GeneralAnalogAudioNGList[1].OpenThreshold,
                    CloseThreshold = DevOpr.GeneralAnalogAudioNGList[1].CloseThreshold
                }
            };
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// 文本框键盘事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtKeyDown(object sender, KeyEventArgs e)
        {
            //确定编辑是否结束
            if (e.Key == Key.Tab || e.Key == Key.Enter)
            {
                // On Tab or Enter, the edited box narrows its partner. An open threshold caps its
                // close threshold at open − 1, and a close threshold raises its open minimum to
                // close + 1. Example: open -40 lets close go up to -41, and close -60 makes open
                // at least -59.
                if (sender == numLineThrd)
                {
                    numLineAttack.numBox.maxNumValue = numLineThrd.Value - 1;
                }
                else if (sender == numLineAttack)
                {
                    numLineThrd.numBox.minNumValue = numLineAttack.Value + 1;
                }
                else if (sender == numMic0Thrd)
                {
                    numMic0Attack.numBox.maxNumValue = numMic0Thrd.Value - 1;
                }
                else if (sender == numMic0Attack)
                {
                    numMic0Thrd.numBox.minNumValue = numMic0Attack.Value + 1;
                }
                else if (sender == numMic1Thrd)
                {
                    numMic1Attack.numBox.maxNumValue = numMic1Thrd.Value - 1;
                }
                else if (sender == numMic1Attack)
                {
                    numMic1Thrd.numBox.minNumValue = numMic1Attack.Value + 1;
                }
            }
        }

        private void txtAttack_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //确定编辑是否结束
            if (e.Key == Key.Tab || e.Key == Key.Enter)
            {
                // This applies only the open-threshold half of txtKeyDown's rules, on the preview
                // key event.
                if (sender == numLineThrd)
                {
                    numLineAttack.numBox.maxNumValue = numLineThrd.Value - 1;
                }
                else if (sender == numMic0Thrd)
                {
                    numMic0Attack.numBox.maxNumValue = numMic0Thrd.Value - 1;
                }
                else if (sender == numMic1Thrd)
                {
                    numMic1Attack.numBox.maxNumValue = numMic1Thrd.Value - 1;
                }
            }
        }

        private void txtThrd_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //确定编辑是否结束
            if (e.Key == Key.Tab || e.Key == Key.Enter)
            {
                // This applies only the close-threshold half of txtKeyDown's rules, on the preview
                // key event.
                if (sender == numLineAttack)
                {
                    numLineThrd.numBox.minNumValue = numLineAttack.Value + 1;
                }
                else if (sender == numMic0Attack)
                {
                    numMic0Thrd.numBox.minNumValue = numMic0Attack.Value + 1;
                }
                else if (sender == numMic1Attack)
                {
                    numMic1Thrd.numBox.minNumValue = numMic1Attack.Value + 1;
                }
            }
        }

        private void cbxLine_Checked(object sender, RoutedEventArgs e)
        {
            // Checking the line gate also checks the first microphone, and checking the microphone
            // also checks the line, so the two turn on together. Unchecking one leaves the other
            // as it is.
            if (cbxMic0.IsChecked == false)
                this.cbxMic0.IsChecked = true;
        }

        private void cbxMic0_Checked(object sender, RoutedEventArgs e)
        {
            if (cbxLine.IsChecked == false)
                this.cbxLine.IsChecked = true;
        }

        private void cbxMic1_Checked(object sender, RoutedEventArgs e)
        {
        }
    }
}

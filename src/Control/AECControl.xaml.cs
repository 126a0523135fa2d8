/*
 * Lets the user pick one output channel and one input channel, local or remote, from three rows of
 * sixteen selectable buttons. For that pair it sends two AEC settings, chosen in combo boxes, to
 * the current device. ResetButton must run before the button handlers do anything, because it
 * builds the three key-to-button maps they use. It also clears every selection and fills the combo
 * boxes from the device's parameter definitions. The click handlers take InChannel and OutChannel
 * from the clicked buttons' Tag strings, and the combo-box handlers send the chosen value for that
 * channel pair through CurMess.ControlParam.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevOperate;

namespace WpfApp.Control
{
    /// <summary>
    /// AECControl.xaml 的交互逻辑
    /// </summary>
    public partial class AECControl : UserControl
    {
        public AECControl()
        {
            InitializeComponent();
        }

        #region private datas
        /// <summary>
        /// Local input buttons keyed "0" to "15". The map stays null until the first ResetButton
        /// call, and the click handlers return early while it is null.
        /// </summary>
        Dictionary<string, SelectableButton> localBtnList;
        Dictionary<string, SelectableButton> remoteBtnList;
        /// <summary>
        /// Output buttons keyed "0" to "15", built the same way as the two input maps.
        /// </summary>
        Dictionary<string, SelectableButton> outputBtnList;
        #endregion private datas

        #region private methods
        /// <summary>
        /// Device-change handler that only re-applies the control's texts through SetLanguage.
        /// </summary>
        private void CSysMess_CurDeviceChanged(string guid, DataRow dr, DevMess dm)
        {
            SetLanguage();
        }
        #endregion private methods

        #region public interfaces
        public virtual void SetLanguage()
        {
              
        }
         
        /// <summary>
        /// 获取一个设备的控制消息类
        /// </summary>
        public DevMess CurMess
        {
            get
            {
                // Taken from ParentTab, so this and CurRow follow whatever device that tab holds.
                return ParentTab.CSysMess;
            }
        }

        public DataRow CurRow
        {
            get
            {
                return ParentTab.CurRow;
            }
        }

        #region Interface Property

        /// <summary>
        /// 获取/设置输入通道
        /// </summary>
        public string InChannel { get; set; }

        /// <summary>
        /// 获取/设置输出通道
        /// </summary>
        public string OutChannel { get; set; }

        #endregion
         
        #endregion public interfaces

        #region 音量显示区
        internal void ResetButton()
        {
            // The maps are built only on the first call. Later calls only clear selections and
            // fill combo boxes that are still empty.
            if (localBtnList == null)
            {
                localBtnList = new Dictionary<string, SelectableButton>()
                {
                    {"0", btnLocalIn0},
                    {"1", btnLocalIn1},
                    {"2", btnLocalIn2},
                    {"3", btnLocalIn3},
                    {"4", btnLocalIn4},
                    {"5", btnLocalIn5},
                    {"6", btnLocalIn6},
                    {"7", btnLocalIn7},
                    {"8", btnLocalIn8},
                    {"9", btnLocalIn9},
                    {"10", btnLocalIn10},
                    {"11", btnLocalIn11},
                    {"12", btnLocalIn12},
                    {"13", btnLocalIn13},
                    {"14", btnLocalIn14},
                    {"15", btnLocalIn15},
                };
            }
            if (remoteBtnList == null)
            {
                remoteBtnList = new Dictionary<string, SelectableButton>()
                {
                    {"0", btnRemoteIn0},
                    {"1", btnRemoteIn1},
                    {"2", btnRemoteIn2},
                    {"3", btnRemoteIn3},
                    {"4", btnRemoteIn4},
                    {"5", btnRemoteIn5},
                    {"6", btnRemoteIn6},
                    {"7", btnRemoteIn7},
                    {"8", btnRemoteIn8},
                    {"9", btnRemoteIn9},
                    {"10", btnRemoteIn10},
                    {"11", btnRemoteIn11},
                    {"12", btnRemoteIn12},
                    {"13", btnRemoteIn13},
                    {"14", btnRemoteIn14},
                    {"15", btnRemoteIn15},
                };
            }
            if (outputBtnList == null)
            {
                outputBtnList = new Dictionary<string, SelectableButton>()
                {
                    {"0", btnOut0},
                    {"1", btnOut1},
                    {"2", btnOut2},
                    {"3", btnOut3},
                    {"4", btnOut4},
                    {"5", btnOut5},
                    {"6", btnOut6},
                    {"7", btnOut7},
                    {"8", btnOut8},
                    {"9", btnOut9},
                    {"10", btnOut10},
                    {"11", btnOut11},
                    {"12", btnOut12},
                    {"13", btnOut13},
                    {"14", btnOut14},
                    {"15", btnOut15},
                };
            }
            // After these loops no button in any row is selected, while InChannel and OutChannel
            // keep their values.
            foreach (var s in localBtnList)
            {
                s.Value.IsSelected = false;
            }
            foreach (var s in remoteBtnList)
            {
                s.Value.IsSelected = false;
            }
            foreach (var s in outputBtnList)
            {
                s.Value.IsSelected = false;
            }
            // The boxes offer the values the current device's definitions give (their parts), filled
            // once the device has them.
            if (comANELevel.Items.Count == 0)
                comANELevel.ItemsSource = CurMess?.ParamsTable.FirstOrDefault(d => d.Name.Equals("AEC_NoiseReductionLevel"))?.defines.Select(d => new ComBoxShow { Val = d.Value }).ToList();
            // As with the first box, a box that already has items keeps them. If CurMess is null
            // or the device has no parameter of that name, ItemsSource is set to null.
            if (comNoiseLevel.Items.Count == 0)
                comNoiseLevel.ItemsSource = CurMess?.ParamsTable.FirstOrDefault(d => d.Name.Equals("AEC_ANEThreshold"))?.defines.Select(d => new ComBoxShow { Val = d.Value }).ToList();
        }
        #endregion

        #region Interface Click

        /// <summary>
        /// 本地输入按钮集合响应事件
        /// </summary>
        private void LocalBtn_Click(object sender, RoutedEventArgs e)
        {
            if (localBtnList == null) 
                return;
            // Both channels must already be set. A null InChannel would make the remote-map lookup
            // below throw.
            if (!string.IsNullOrEmpty(OutChannel) && !string.IsNullOrEmpty(InChannel))
            {
                foreach (var s in localBtnList)
                {
                    s.Value.IsSelected = false;
                }
                // InChannel indexes the remote map, so it must be a key "0" to "15".
                remoteBtnList[InChannel].IsSelected = false;
                (sender as SelectableButton).IsSelected = true;
                // Example: with InChannel "5", a click on the local button tagged "3" clears every
                // local button and remote "5", selects local "3" and sets InChannel to "3". Local
                // and remote share one key space, so which row InChannel came from is not kept.
                InChannel = (sender as SelectableButton).Tag as string;
            }
            else
                MessageBox.Show("输出通道号错误，请重试！", "错误", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// 远端输入按钮集合响应事件
        /// </summary>
        private void RemoteBtn_Click(object sender, RoutedEventArgs e)
        {
            if (remoteBtnList == null)
                return;
            // Mirrors LocalBtn_Click with the rows swapped: the local button at InChannel is
            // cleared, so InChannel must be a local key as well.
            if (!string.IsNullOrEmpty(OutChannel) && !string.IsNullOrEmpty(InChannel))
            {
                foreach (var s in remoteBtnList)
                {
                    s.Value.IsSelected = false;
                }
                localBtnList[InChannel].IsSelected = false;
                (sender as SelectableButton).IsSelected = true;
                InChannel = (sender as SelectableButton).Tag as string;
            }
            else
                MessageBox.Show("输出通道号错误，请重试！", "错误", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// 输出按钮集合响应事件
        /// </summary>
        private void OutputBtn_Click(object sender, RoutedEventArgs e)
        {
            if (outputBtnList == null)
                return;
            // Only the clicked output button is marked selected before OutChannel is taken from
            // its Tag.
            foreach (var s in outputBtnList)
            {
                s.Value.IsSelected = false;
            }
            (sender as SelectableButton).IsSelected = true;
            OutChannel = (sender as SelectableButton).Tag as string;
            // ResetButton then clears the selections of all three rows and fills the combo boxes
            // if they are still empty.
            ResetButton();
        }

        /// <summary>
        /// 自动混音按钮集合响应事件
        /// </summary>
        private void btnAutoMix_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(OutChannel) && !string.IsNullOrEmpty(InChannel))
            {
                foreach (var s in localBtnList)
                {
                    s.Value.IsSelected = false;
                }
                foreach (var s in remoteBtnList)
                {
                    s.Value.IsSelected = false;
                }
                // Auto mix clears every input button and sets InChannel to "0". A later local or
                // remote click then clears button "0" of the other row.
                InChannel = "0";
                (sender as SelectableButton).IsSelected = true;
            }
            else
                MessageBox.Show("输出通道号错误，请重试！", "错误", MessageBoxButton.OK, MessageBoxImage.Warning);
        }
        #endregion Interface Click

        #region Interface ComboBox
        private void comANELevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change here while the threshold box has no selection sends nothing.
            if (this.comANELevel.SelectedIndex != -1 && comNoiseLevel.SelectedIndex != -1)//防止初始画面时发送数据包
            {
                //刷新降噪等级
                var p = CurMess.ParamsTable.FirstOrDefault(d => d.Name.Equals("AEC_NoiseReductionLevel"));
                if (p != null)
                {
                    // SetPara gets the command "set", the current input and output channel, and
                    // the chosen item's Val. The parameter then goes to CurMess.ControlParam.
                    // Nothing is sent if the device has no parameter of that name.
                    p.SetPara("set", InChannel, OutChannel, (comANELevel.SelectedItem as ComBoxShow).Val);
                    CurMess.ControlParam(p);
                }
            }
        }

        private void comNoiseLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Unlike the level box, this box sends as soon as it has a selection, whatever the
            // other box holds.
            if (comNoiseLevel.SelectedIndex == -1)
                return;
            //刷新降噪阈值
            var p = CurMess.ParamsTable.FirstOrDefault(d => d.Name.Equals("AEC_ANEThreshold"));
            if (p != null)
            {
                p.SetPara("set", InChannel, OutChannel, (comNoiseLevel.SelectedItem as ComBoxShow).Val);
                CurMess.ControlParam(p);
            }
        }

        #endregion Interface ComboBox
    }
}

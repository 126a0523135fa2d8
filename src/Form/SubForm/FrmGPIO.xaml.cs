/*
 * Edits the direction and action of one GPIO pin at a time, against the pin rows of
 * dtGPIOTypeAndParam found under ParentDataRow. Selecting a pin runs loadParam, which sets loading
 * and then refills and filters the direction and action lists from that pin's row and the
 * PublicDefine settings. The direction and action handlers then write edits straight into the
 * pin's row. Submit checks the DSP level-2 limit and records the change as a new or updated row in
 * DataMessage.TempInfoList. getAllChannelNames runs on load and builds the input and output
 * channel name texts from the processor's channel rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Data;
using DevOperate;
using AppHelper;
using AppControl;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmGPIO.xaml 的交互逻辑
    /// </summary>
    public partial class FrmGPIO : FrmWinBase
    {
        /// <summary>
        /// The equipment and channel row for ParentDataRow's ids, which is handed to LoadData on
        /// load.
        /// </summary>
        DataRow CurDevRow = null;
        private string InputChannelNames;
        private string OutputChannelNames;
        DataTable dtGPIOTypeAndParam;
        Dictionary<string, string> languageMap;
        /// <summary>
        /// Set while loadParam rebuilds the combo boxes, so that the GPIO-number handler does not
        /// re-enter loadParam, nor the direction and action handlers write into the pin's row,
        /// through the SelectionChanged events those rebuilds raise.
        /// </summary>
        private bool loading;

        public FrmGPIO()
        {
            InitializeComponent();
        }
        public FrmGPIO(string key)
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(FrmWinBase_Loaded);
        }
        //***************************************************************************************
        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            languageMap = App.MessageBag.GetMessage(currLanguage, "frmGPIO");
            this.txtTitle.Text = languageMap["frmTitle"];
            gridControl.Width = 503; gridControl.Height = 160;
            this.Width = 503; this.Height = 160;
            txtGPIONo.Text = languageMap["GPIONo"] + ": "; txtSide.Text = languageMap["side"] + ": "; txtGPIOType.Text = languageMap["type"] + ": ";
            comGpioDir.setSelectList(CenterBoardGpio.DirItemNames, App.MessageBag.GetMessage(currLanguage, "common"));
            btnResetALL.Content = languageMap["ResoreDefault"];
            btnSubmit.Content = languageMap["btOK"]; btnClose.Content = languageMap["btCancel"];
            this.DataContext = ParentDataRow;
            CurDevRow = DataMember.getEQAndChannelRow(ParentDataRow.Field<int?>("EquipmentID"), ParentDataRow.Field<int?>("ChannelID"));
            LoadData(CurDevRow);
            getAllChannelNames();
            // Selecting the first pin loads its parameters (through the pin handler).
            comGPIONo.SelectedIndex = 0;
            btnSubmit.SetResourceReference(Button.BackgroundProperty, "FrmButton");
            btnResetALL.SetResourceReference(Button.BackgroundProperty, "FrmButton");
            btnClose.SetResourceReference(Button.BackgroundProperty, "FrmButton");
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            oldParamRow = null; newParamRow = null; this.Close();
        }

        private void comGPIONo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!loading) { loadParam(); }
        }
        private void comGpioDir_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (loading)
                return;
            int dirIndex = comGpioDir.SelectedIndex;
            int gpioIndex = comGPIONo.SelectedIndex;
            // The action is free only for direction 3, or for direction 13 on pins 4 to 6; any
            // other direction forces it.
            bool flag = 3 == dirIndex || (13 == dirIndex && (4 <= gpioIndex && 6 >= gpioIndex));
            if (!flag)
            {
                // Direction 12 forces action 1, and every other forced case forces action 2.
                // Direction 12 on pin 4 stores "1" and disables the action list; direction 7 on
                // pin 0 shows action 2 and leaves the list enabled.
                dirIndex = (12 != dirIndex) ? 2 : 1;
                DataRow row = DataMember.GetSubRowByParent(dtGPIOTypeAndParam, DataMessage.GPIOTypeAndParamKey, ParentDataRow, comGPIONo.SelectedIndex);
                // Only pins 4 and 5 store the forced action in the row. Other pins store no action
                // (null, as action 0 is stored) but still show the forced action.
                row["FixedArg"] = (4 == gpioIndex || 5 == gpioIndex) ? dirIndex + "" : null;
                comActType.SelectedIndex = dirIndex;
                comActType.IsEnabled = (4 != gpioIndex && 5 != gpioIndex);
            }
            else
            {
                comActType.IsEnabled = true;
            }
        }
        private void comActType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (loading)
                return;
            // Action 0 writes nothing here, so the row keeps whatever FixedArg it had; only
            // MakeGPIOInfo stores null for action 0.
            if (comActType.SelectedIndex != 0)
            {
                //行的设置事件改变，参数行的值变
                DataRow row = DataMember.GetSubRowByParent(dtGPIOTypeAndParam, DataMessage.GPIOTypeAndParamKey, ParentDataRow, comGPIONo.SelectedIndex);
                row["FixedArg"] = comActType.SelectedIndex;
            }
        }
        private void TxtParam_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int i = comGPIONo.SelectedIndex;
            // Pins 4 and up, and pins 2 and 3 with a direction of 14 or more, take any input; all
            // other cases filter each keystroke.
            string boxName = i >= 4 ? "comDir" : (i >= 2 && comGpioDir.SelectedIndex >= 14 ? "comActType" : "");
            if (boxName.Length == 0)
            {
                Double td = 0;
                // Each keystroke's text is parsed on its own, so only text that is a number by
                // itself, such as a digit, gets through.
                bool flag = Double.TryParse(e.Text, out td);
                if (!flag)
                {
                    // A rejected keystroke is not inserted.
                    e.Handled = true;
                }
            }
        }
        //切换输入输出电平
        private void addOptions(MyComboBox com, int i, string fixedVal)
        {
            // Fills the action list for pin i from fixedVal, which is the pin's FixedArg as text
            // and is empty when FixedArg is null. Pins below 4 get only GPIO and EXT, with the
            // first selected and no codes.
            string transCode = App.MessageBag.GetTranslateCode(this, currLanguage, "common");
            com.Items.Clear();
            if (i < 4)
            {
                com.Items.Add(languageMap["GPIO"]);
                com.Items.Add("EXT");
                com.SelectedIndex = 0;
                return;
            }
            // An empty fixedVal also differs from "0", so a pin with no stored action still gets
            // the GPIOIO entry.
            if (fixedVal != "0")
            {
                com.Items.Add(languageMap["GPIOIO"]);
                com.SelectedIndex = 0;
            }
            if (i == 5) //GPIO2
            {
                // Pin 5 replaces the list with Floats, PullUp and PullDown. fixedVal selects by
                // place, so "2" picks PullDown, and text that does not parse falls back to 0.
                com.Items.Clear();
                com.Items.Add(languageMap["Floats"]);
                com.Items.Add(languageMap["PullUp"]);
                com.Items.Add(languageMap["PullDown"]);
                com.Add((UInt16)GpioIO.Floats); com.Add((UInt16)GpioIO.PullUp); com.Add((UInt16)GpioIO.PullDown);
                int fixedIndex;
                com.SelectedIndex = int.TryParse(fixedVal, out fixedIndex) ? fixedIndex : 0;
            }

            //输出电平切换
            if (i >= 14) //指分配的输出
            {
                // Pins 14 and up add Low and High after what is already listed. High is picked
                // only when the direction shown has exactly the text tested below.
                com.Items.Add(languageMap["GPIOLow"]);
                com.Items.Add(languageMap["GPIOHigh"]);
                com.Add((UInt16)LevelIO.Low); com.Add((UInt16)LevelIO.High);

                if (comGpioDir.SelectedItem.ToString() == "EXT预留") {
                    //外部控制默认高电平
                    com.SelectedIndex = 1;
                } else
                {
                    //输出电平低
                    com.SelectedIndex = 0;
                }
            }

            //zh-CN language
            if (string.Compare(transCode, "zh-CN") == 0)
            {
                // For zh-CN, the first three items get Chinese content when an item's text holds
                // the matching English key, as found by CInd.
                foreach (var item in com.Items)
                {
                    if (item.ToString().CInd("Floats") >= 0) (com.Items[0] as ComboBoxItem).Content = "悬空";
                    if (item.ToString().CInd("PullUp") >= 0) (com.Items[1] as ComboBoxItem).Content = "上拉";
                    if (item.ToString().CInd("PullDown") >= 0) (com.Items[2] as ComboBoxItem).Content = "下拉";
                }
            }

        }
        private void loadParam()
        {
            loading = true;
            int i = comGPIONo.SelectedIndex;
            if (i >= 0)
            {
                int defaultCode = PublicDefine.CenterBoardSpecial ? 7 : 3;
                string vararge = (Math.Pow(2, defaultCode) - 1).ToString();
                string range = "0~" + vararge;

                DataRow row = DataMember.GetSubRowByParent(dtGPIOTypeAndParam, DataMessage.GPIOTypeAndParamKey, ParentDataRow, comGPIONo.SelectedIndex);
                // ParamValue stores the direction's place in the list and must parse as an int.
                comGpioDir.SelectedIndex = int.Parse(row["ParamValue"].ToString());
                // Inside the 14-or-more branch the direction cannot be 3, so the action chosen
                // there is always 10; below 14 it is 0. addOptions refills comActType later, and
                // its selection is the one that remains.
                comActType.SelectedIndex = (14 <= comGpioDir.SelectedIndex) ? (int.Parse((PublicDefine.CenterBoardSpecial && 3 == comGpioDir.SelectedIndex ? 9 : 10) + "")): 0;
                // The list is enabled for pins 5 to 12, and for pins 13 and up only while the
                // direction index is 10 or less; pins 0 to 4 stay disabled. For example, pin 13
                // with direction 4 is enabled and with direction 11 is disabled.
                comActType.IsEnabled = (5 <= i && (8 > i || (9 <= i && 10 <= i && comGpioDir.SelectedIndex <= 10) || 13 > i));

                // FindExceptList gets 4 minus CenterBoardStandard for pins below 9 and 5 minus it
                // for the rest. With standard 2, pin 3 uses 2 and pin 10 uses 3.
                int index = i < 9 ? 4 - PublicDefine.CenterBoardStandard : 5 - PublicDefine.CenterBoardStandard;
                ArrayList arraylist = FindExceptList(index);
                comGpioDir.Elements.ForEach(x => {
                    ComboBoxItem item = x as ComboBoxItem;
                    // Direction code 3 is hidden except on pin 3 or while direction 13 is shown.
                    // Code 13 is hidden on pins 13 and up unless it is the one shown. Codes up to
                    // 10 are hidden on pins in the except list, and on pin 4 when 3 is in that
                    // list.
                    if (3 != i && 13 != comGpioDir.SelectedIndex && 3 == item.Code || 13 <= i && 13 != comGpioDir.SelectedIndex && 13 == item.Code ||
                    ((arraylist.Contains(i) || (arraylist.Contains(3) && 4 == i)) && item.Code <= 10))
                        item.Visibility = Visibility.Collapsed;
                    else
                        item.Visibility = Visibility.Visible;
                });

                // The reset button is hidden for pins 3 to 6 here, and for pins 8 and 9 further
                // down.
                btnResetALL.Visibility = (3 <= i && i <= 6) ? Visibility.Hidden : Visibility.Visible;
                int count = -1;
                // Pins 5 and 6, and pins 2 and 3 on a special board, keep the direction list as it
                // stands. Every other pin rebuilds the list from its PublicDefine entry and
                // FixedArg, then translates each entry's text through languageMap, where each text
                // must be a key.
                if (!(PublicDefine.CenterBoardSpecial && (i == 2 || i == 3)) && !(i >= 5 && i < 7))
                {
                    string fixedArgArr = row["FixedArg"] + "";
                    comGpioDir.setItem2ComBox(PublicDefine.GPIONameAndDefineList[i].List, ref count, fixedArgArr);
                    foreach (var item in comGpioDir.Elements)
                    {
                        ComboBoxItem nfcItem = item as ComboBoxItem;
                        nfcItem.Content = languageMap[nfcItem.Content + ""];
                    }
                    // From standard 4 on, pin 13 hides its first four directions.
                    if (13 == i && 4 <= PublicDefine.CenterBoardStandard)
                    {
                        for (int j = 0; j <= 3; j++)
                        {
                            comGpioDir.Elements[j].SetValue(Grid.VisibilityProperty, Visibility.Collapsed);
                        }
                    }
                }
                if (PublicDefine.CenterBoardSpecial && i == 3)
                {
                    txtGPIONo.HorizontalAlignment = HorizontalAlignment.Left;
                    txtGPIONo.Margin = new Thickness(26, 40, 0, 0);
                    txtGPIONo.Height = 150; txtGPIONo.Width = 50;
                }
                else if(PublicDefine.CenterBoardSpecial && i == 2)
                {
                    txtGPIONo.HorizontalAlignment = HorizontalAlignment.Left;
                    txtGPIONo.Margin = new Thickness(22, 10, 0, 0);
                    txtGPIONo.Height = 170; txtGPIONo.Width = 60;
                }
                else
                {
                    txtGPIONo.HorizontalAlignment = HorizontalAlignment.Left;
                    txtGPIONo.Margin = new Thickness(30, 20, 0, 0);
                    txtGPIONo.Height = 150; txtGPIONo.Width = 50;
                }
                addOptions(comActType, i, row["FixedArg"] + "");
                if (i > 7 && i < 10)
                {
                    btnResetALL.Visibility = Visibility.Hidden;
                }
                loading = false;
            }
        }
        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            if (!check()) return;

            Dictionary<string, string> paraMap = (Dictionary<string, string>)App.MessageBag.GetMessage(currLanguage, this.GetType().Name);
            // The message text holds escaped \r\n sequences, and this turns them into real line
            // breaks.
            string msgLimitDSP2Enable = paraMap["ErrMaxDSPLevel2Enabled"].Replace("\\r\\n", "\r\n");
            int numDsp2ModeOn = DataMessage.GetNumLimitDsp2EnableGpios();
            // Submitting stops, with its message, when check2Err reports the DSP level mode.
            if (CenterBoardGpio.DspLevelMode == new DataMessage().check2Err(ParentDataRow, comGpioDir)) { new MyMessageBox(msgLimitDSP2Enable).ShowDialog(); return; }
            CenterBoardGpio gpioItem = PublicDefine.GPIONameAndDefineList[comGPIONo.SelectedIndex];
            // Once the count of level-2 GPIOs already on reaches MaxDspChLevel2Enabled, submitting
            // stops without a message and the window stays open.
            if (MyValues.MaxDspChLevel2Enabled < numDsp2ModeOn + 1) return;
            // This branch covers pins 0 to 7 set to direction 2 whose stored ParamValue has bit 2
            // clear, meaning ParamValue / 4 is even (3 passes, 5 does not). For these, the limit
            // also counts level outputs and this pin's input.
            if (comGPIONo.SelectedIndex <= 7 && 2 == gpioItem.Direction && (int.Parse("" + DataMessage.dataGpioParams[comGPIONo.SelectedIndex]["ParamValue"]) / 4) % 2 == 0)
            {
                int eqId = DataMessage.GetSelItem(ParentDataRow.Field<int?>("EquipmentID")).Field<int>("DeviceClassID");
                // Device classes 702 and 705 use a cycle of 6, and all others use 4.
                eqId = 702 == eqId || 705 == eqId ? 6 : 4;
                int numGpio4Out = DataMessage.GetNumGpio4LevelDspExTout();
                // The pin counts as an input when half its direction index leaves 1 modulo that
                // cycle. Direction 2 gives 1 % 4 = 1; direction 10 gives 5 % 4 = 1 but 5 % 6 = 5.
                int comGpio4In = (comGpioDir.SelectedIndex / 2) % eqId == 1 ? 1 : 0;
                if (MyValues.MaxDspChLevel2Enabled < numGpio4Out + numDsp2ModeOn + comGpio4In + 1)
                {
                    MyMessageBox win = new MyMessageBox(msgLimitDSP2Enable); win.ShowDialog(); combRegSetting(); return;
                }
            }
            MakeGPIOInfo(paraMap);
            oldParamRow = null;
            newParamRow = null;
            this.Close();
        }

        /// <summary>
        /// With no oldParamRow, a new row is added to dtGPIOTypeAndParam and queued as an add;
        /// otherwise oldParamRow is updated and queued as an update. Both paths append a line to
        /// the edit log and store action 0 as a null FixedArg.
        /// </summary>
        private void MakeGPIOInfo(Dictionary<string, string> paraMap)
        {
            if (oldParamRow == null)
            {
                User.Default.EditLog = User.Default.EditLog + paraMap["addGPIOParam"] + Environment.NewLine;
                newParamRow = dtGPIOTypeAndParam.NewRow();
                // The key comes from the incremented shared counter TempKeyId. ParamCode stores
                // the pin 1-based, so pin index 0 becomes code 1.
                newParamRow["DeviceParamKey"] = ++DataMessage.TempKeyId;
                newParamRow["ParentTypeAndParamKey"] = ParentDataRow["EquipmentTypeAndParamKey"];
                newParamRow["DeviceTypeKey"] = ParentDataRow["dk2"];
                newParamRow["ParamCode"] = comGPIONo.SelectedIndex + 1;
                newParamRow["ParamValue"] = comGpioDir.SelectedIndex;
                string ss = comActType.SelectedIndex == 0 ? null : comActType.SelectedIndex + "";
                newParamRow["FixedArg"] = ss;
                newParamRow["EquipmentID"] = ParentDataRow["EquipmentID"];
                newParamRow["ChannelID"] = ParentDataRow["dk3"];
                newParamRow.EndEdit();
                Ralleria.DeviceInfo tempInfo = new Ralleria.DeviceInfo(newParamRow, Ralleria.Operator.AddOper);
                dtGPIOTypeAndParam.Rows.Add(newParamRow);
                DataMessage.TempInfoList.Add(tempInfo);
            }
            else
            {
                User.Default.EditLog = User.Default.EditLog + paraMap["updateGPIOParam"] + Environment.NewLine;
                oldParamRow["ParamValue"] = comGpioDir.SelectedIndex;
                string ss = comActType.SelectedIndex == 0 ? null : comActType.SelectedIndex + "";
                oldParamRow["FixedArg"] = ss;
                oldParamRow.EndEdit();
                // A pending entry for this row is reused with its operation set to update, so this
                // path adds no second entry for a row it finds.
                Ralleria.DeviceInfo tempInfo = DataMessage.TempInfoList.Find(p => p.DeviceTypeKey == Convert.ToInt32(oldParamRow["DeviceParamKey"]));

                if (tempInfo != null)
                {
                    tempInfo.Operation = Ralleria.Operator.UpdateOper;
                }
                else
                {
                    tempInfo = new Ralleria.DeviceInfo(oldParamRow, Ralleria.Operator.UpdateOper);
                    DataMessage.TempInfoList.Add(tempInfo);
                }
            }
        }

        private void btnResetALL_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<string, string> paraMap = (Dictionary<string, string>)App.MessageBag.GetMessage(currLanguage, this.GetType().Name);
            string err = paraMap["ResoreDefault"];
            MyMessageBox messageBox = new MyMessageBox(err);
            messageBox.ShowDialog();
            // Only DialogResult true resets; a closed or refused box changes nothing.
            if (messageBox.DialogResult != null && messageBox.DialogResult == true)
            {
                for (int i = 0; i < comGpioDir.Elements.Count; i++)
                {
                    ComboBoxItem item = comGpioDir.Elements[i] as ComboBoxItem;
                    // If several entries have code 3, the last one wins. Action 0 is then
                    // selected, and both selections run through their handlers.
                    if (item.Code == 3) { comGpioDir.SelectedIndex = i; }
                }
                comActType.SelectedIndex = 0;
            }
        }
        void getAllChannelNames()
        {
            DataRow eqRowBean = DataMember.getBeanRow(ParentDataRow);
            // With no bean row, both name texts stay null.
            if (eqRowBean == null)
            {
                return;
            }
            DataTable dtEnumType = AcmMyDataMessage.getParamDafaultType(AcmMyDataMessage.dtEnumParam, Convert.ToInt32(eqRowBean["DeviceTypeKey"]));
            System.Data.DataTable dt = new System.Data.DataTable();
            dt = AcmMyDataMessage.getEqWithProcessorInstanceAllRows(eqRowBean);
            var rows = from r in dt.AsEnumerable()
                       orderby Convert.ToInt32(r["ChannelID"]) ascending
                       select r;
            dt = rows.CopyToDataTable();
            //输入通道开始输出通道
            string inFix = languageMap["Channel"];
            // Row 0 is the first input block, channels 1~8, and inIndex starts at row 9.
            InputChannelNames = string.Concat(dt.Rows[0]["ChannelName"] + "", ":\r\n\t\t ", inFix, "1~8"); int inIndex = 9;
            // Rows whose type ends in 7 are expansion input groups of eight, after inputs 1~8:
            // row 9 gives 9~16, row 10 gives 17~24. The loop stops before a row ending in 0 or 9.
            while (Convert.ToInt32(dt.Rows[inIndex]["ChannelTypeEnum"]) % 10 == 7)
            {
                int ss = 8 * (inIndex - 8) + 1;
                InputChannelNames += "\t\r\n" + dt.Rows[inIndex]["ChannelName"] + ":\r\n\t\t " + inFix + ss + "~" + (ss + 7); inIndex++;
                if (Convert.ToInt32(dt.Rows[inIndex]["ChannelTypeEnum"]) % 10 == 0 || Convert.ToInt32(dt.Rows[inIndex]["ChannelTypeEnum"]) % 10 == 9) { break; }
            }
            // Later rows whose type ends below 8 are single inputs, numbered by their place plus
            // one: row 11 gives channel 12.
            while (Convert.ToInt32(dt.Rows[inIndex]["ChannelTypeEnum"]) % 10 < 8)
            {
                InputChannelNames += "\t\r\n" + dt.Rows[inIndex]["ChannelName"] + ":\r\n\t\t " + inFix + (inIndex + 1); inIndex++;
            }
            //输出通道
            string outFix = languageMap["Channel"]; OutputChannelNames = "";
            // Outputs start at row 9, or at row 10 when any row has type 9, and skip one row more
            // when that row's type ends in 0.
            int outIndex = dt.AsEnumerable().Where(x => Convert.ToInt32(x["ChannelTypeEnum"]) == 09).Select(x => x).FirstOrDefault() == null ? 9 : 10;
            if (Convert.ToInt32(dt.Rows[outIndex]["ChannelTypeEnum"]) % 10 == 0) { outIndex++; }
            OutputChannelNames = string.Concat(dt.Rows[outIndex]["ChannelName"] + "", ":\r\n\t\t ", outFix, "1~8"); outIndex++;
            // Each row of type exactly 9 adds a block 9~16.
            while (Convert.ToInt32(dt.Rows[outIndex]["ChannelTypeEnum"]) == 9)
            {
                OutputChannelNames += "\t\r\n" + dt.Rows[outIndex]["ChannelName"] + ":\r\n\t\t " + outFix + "9~16"; outIndex++;
            }
            // The remaining rows are single outputs numbered by their place minus 7: row 12 gives
            // channel 5.
            while (outIndex < dt.Rows.Count)
            {
                OutputChannelNames += "\t\r\n" + dt.Rows[outIndex]["ChannelName"] + ":\r\n\t\t " + outFix + (outIndex - 7); outIndex++;
            }
        }
    }
}

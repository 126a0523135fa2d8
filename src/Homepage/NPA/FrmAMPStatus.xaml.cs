/*
 * Shows and edits the amplifier state of two sides with four channels each: power, current,
 * voltage and impedance boxes, temperatures, status lights, and limit and output-mode buttons.
 * ResetTextBox() has to run first, because it fills the key maps ("Chan10" … "Chan73") in which
 * SetText, TextToValue and the read handlers look up boxes, and the Loaded handler runs it before
 * any read. Device values from cAMP.WholeInstance come in through UpdateTextBox, the Reset…
 * methods and SetText on the UI dispatcher. Box, combo and button handlers send edits back after
 * checking the channel against the device's AMPDevId. SetLimit colours the lights and starts
 * single-parameter reads, which the DataReceive handlers finish through pending-key maps.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevOperate;
using System.Windows;
using System.Windows.Controls;
using AppHelper;
using WpfApp.Control;
using WpfApp.Form;
using System.Windows.Media;
using System.Windows.Input;
using WpfApp.Operation;
using WpfApp.Homepage.NPA;
using static WpfApp.Homepage.NPA.AmpKeys;

namespace WpfApp.Homepage.NPA
{
    /// <summary>
    /// FrmAMPStatus.xaml 的交互逻辑
    /// </summary>
    public partial class FrmAMPStatus : UserControl,ILanguage
    {
        /// <summary>
        /// These fields are static, so one value is shared by every instance of this control, and a
        /// write from anywhere changes it for all of them.
        /// </summary>
        public static double AMPMagnification = 1;
        /// <summary>
        /// TextToValue divides the impedance box's Tag by this value; for example, Tag 800 with
        /// deviceMag 2 gives a load impedance of 400.
        /// </summary>
        public static double deviceMag = 1;
        public static double AddValue = 1;
        public static double Offset = 1;
        public static double LightLimit = 100;
        #region TextBox对象
        /// <summary>
        /// Keys are the range figures 100 to 10000, and each value is its key times a factor: 1000
        /// for the three lowest keys and 2017 for the rest. For example, key 2000 maps to 4,034,000
        /// and key 500 to 500,000.
        /// </summary>
        private Dictionary<int, double> VoltageMaxMap = new Dictionary<int, double> {
            {100, 100 * 1000},
            {500, 500 * 1000},
            {1000, 1000 * 1000},
            {2000, 2000 * 2017},
            {5000, 5000 * 2017},
            {10000, 10000 * 2017},
        };
        /// <summary>
        /// Each value is its key times 0.42 times 10, that is the key times 4.2. For example, key
        /// 500 maps to about 2100 and key 10000 to about 42000.
        /// </summary>
        private Dictionary<int, double> BridgeVoltageMaxMap = new Dictionary<int, double> {
            {100, 100 * 0.42 *10},
            {500, 500 * 0.42 *10},
            {1000, 1000 * 0.42 *10},
            {2000, 2000 * 0.42 *10},
            {5000, 5000 * 0.42 *10},
            {10000, 10000 * 0.42 *10},
        };

        /// <summary>
        /// Each property below returns the underscore-named control of the same name, so callers
        /// can reach the controls but cannot replace the fields. The numbered 0–3 controls belong
        /// to the left keys (Chan10…, fed from LCHAN values), and the R-prefixed ones to the mirror
        /// keys fed from RCHAN values.
        /// </summary>
        public NumberTextBox tbxTemp0
        {
            get { return _tbxTemp0; }
        }
        public NumberTextBox tbxTemp1
        {
            get { return _tbxTemp1; }
        }
        public NumberTextBox tbxTemp2
        {
            get { return _tbxTemp2; }
        }
        public NumberTextBox tbxTemp3
        {
            get { return _tbxTemp3; }
        }
        public NumberTextBox tbxRTemp0
        {
            get { return _tbxRTemp0; }
        }
        public NumberTextBox tbxRTemp1
        {
            get { return _tbxRTemp1; }
        }
        public NumberTextBox tbxRTemp2
        {
            get { return _tbxRTemp2; }
        }
        public NumberTextBox tbxRTemp3
        {
            get { return _tbxRTemp3; }
        }
        public NumberTextBox tbxPower0
        {
            get { return _tbxPower0; }
        }
        public NumberTextBox tbxPower1
        {
            get { return _tbxPower1; }
        }
        public NumberTextBox tbxPower2
        {
            get { return _tbxPower2; }
        }
        public NumberTextBox tbxPower3
        {
            get { return _tbxPower3; }
        }
        public NumberTextBox tbxRPower0
        {
            get { return _tbxRPower0; }
        }
        public NumberTextBox tbxRPower1
        {
            get { return _tbxRPower1; }
        }
        public NumberTextBox tbxRPower2
        {
            get { return _tbxRPower2; }
        }
        public NumberTextBox tbxRPower3
        {
            get { return _tbxRPower3; }
        }
        public NumberTextBox tbxCurrent0
        {
            get { return _tbxCurrent0; }
        }
        public NumberTextBox tbxCurrent1
        {
            get { return _tbxCurrent1; }
        }
        public NumberTextBox tbxCurrent2
        {
            get { return _tbxCurrent2; }
        }
        public NumberTextBox tbxCurrent3
        {
            get { return _tbxCurrent3; }
        }
        public NumberTextBox tbxRCurrent0
        {
            get { return _tbxRCurrent0; }
        }
        public NumberTextBox tbxRCurrent1
        {
            get { return _tbxRCurrent1; }
        }
        public NumberTextBox tbxRCurrent2
        {
            get { return _tbxRCurrent2; }
        }
        public NumberTextBox tbxRCurrent3
        {
            get { return _tbxRCurrent3; }
        }
        public NumberTextBox tbxVoltage0
        {
            get { return _tbxVoltage0; }
        }
        public NumberTextBox tbxVoltage1
        {
            get { return _tbxVoltage1; }
        }
        public NumberTextBox tbxVoltage2
        {
            get { return _tbxVoltage2; }
        }
        public NumberTextBox tbxVoltage3
        {
            get { return _tbxVoltage3; }
        }
        public NumberTextBox tbxRVoltage0
        {
            get { return _tbxRVoltage0; }
        }
        public NumberTextBox tbxRVoltage1
        {
            get { return _tbxRVoltage1; }
        }
        public NumberTextBox tbxRVoltage2
        {
            get { return _tbxRVoltage2; }
        }
        public NumberTextBox tbxRVoltage3
        {
            get { return _tbxRVoltage3; }
        }
        /// <summary>
        /// comOmg_SelectionChanged casts a combo's SelectedIndex straight to Work_Mode, so the item
        /// order has to follow Work_Mode's numbering. SetLanguage relabels the voltage header as a
        /// bridge voltage when comOmg0 stands on index 2.
        /// </summary>
        public MyComboBox comOmg0
        {
            get { return _comOmg0; }
        }
        public MyComboBox comOmg1
        {
            get { return _comOmg1; }
        }
        public MyComboBox comOmg2
        {
            get { return _comOmg2; }
        }
        public MyComboBox comOmg3
        {
            get { return _comOmg3; }
        }
        public NumberTextBox tbxROmg0
        {
            get { return _tbxROmg0; }
        }
        public NumberTextBox tbxROmg1
        {
            get { return _tbxROmg1; }
        }
        public NumberTextBox tbxROmg2
        {
            get { return _tbxROmg2; }
        }
        public NumberTextBox tbxROmg3
        {
            get { return _tbxROmg3; }
        }
        public NumberTextBox tbxHighR
        {
            get { return _tbxHighR; }
        }
        public NumberTextBox tbxHighR2
        {
            get { return _tbxHighR2; }
        }
        /// <summary>
        /// These are the two items of the high-impedance range combo. Item one stands for range 0
        /// and item two for range 1, both in SetHighR and in ResetHighR.
        /// </summary>
        public ComboBoxItem cbiHighR
        {
            get { return _cbiHighR; }
        }
        public ComboBoxItem cbiHighR2
        {
            get { return _cbiHighR2; }
        }
        /// <summary>
        /// Limit buttons. ResetLimitEnabled selects them from CurStartLCHANLimit, SetLimit starts a
        /// limit read only when the button with the channel's last digit is selected, and
        /// btnLimit_Click sends the opposite of what the button shows.
        /// </summary>
        public SelectableButton btnLimit0
        {
            get { return _btnLimit0; }
        }
        public SelectableButton btnLimit1
        {
            get { return _btnLimit1; }
        }
        public SelectableButton btnLimit2
        {
            get { return _btnLimit2; }
        }
        public SelectableButton btnLimit3
        {
            get { return _btnLimit3; }
        }
        /// <summary>
        /// Output-mode buttons. UpdateTextBox ends by giving them the enabled state of the limit
        /// buttons, SetOutMode writes their caption, and ResetOutModeButton gives all four the same
        /// index from the device-wide OutputMode.
        /// </summary>
        public SelectableButton btnOutMode0
        {
            get { return _btnOutMode0; }
        }
        public SelectableButton btnOutMode1
        {
            get { return _btnOutMode1; }
        }
        public SelectableButton btnOutMode2
        {
            get { return _btnOutMode2; }
        }
        public SelectableButton btnOutMode3
        {
            get { return _btnOutMode3; }
        }
        /// <summary>
        /// Only four lights exist for all measurement kinds and both sides. LightMap routes every
        /// key with the same last digit to the same light, so the most recent SetLimit for any of
        /// those keys decides its colour.
        /// </summary>
        public StatusLight sl0
        {
            get { return _sl0; }
        }
        public StatusLight sl1
        {
            get { return _sl1; }
        }
        public StatusLight sl2
        {
            get { return _sl2; }
        }
        public StatusLight sl3
        {
            get { return _sl3; }
        }
        public Grid grdComOmg0
        {
            get { return _grdComOmg0; }
        }
        public Grid grdComOmg2
        {
            get { return _grdComOmg2; }
        }
        public Grid grdProtect
        {
            get { return _grdProtect; }
        }
        public Grid grdAMP
        {
            get { return _grdAMP; }
        }
        public Grid grdROmg0
        {
            get { return _grdROmg0; }
        }
        public Grid grdROmg1
        {
            get { return _grdROmg1; }
        }
        public Grid grdROmg2
        {
            get { return _grdROmg2; }
        }
        public Grid grdROmg3
        {
            get { return _grdROmg3; }
        }
        /// <summary>
        /// InfinityMap ties these grids to Chan70–Chan73. The "OMG_SETTING" branch of
        /// ResetTextBox(channel, type) acts only while grdInfinity0 is visible.
        /// </summary>
        public Grid grdInfinity0
        {
            get { return _grdInfinity0; }
        }
        public Grid grdInfinity1
        {
            get { return _grdInfinity1; }
        }
        public Grid grdInfinity2
        {
            get { return _grdInfinity2; }
        }
        public Grid grdInfinity3
        {
            get { return _grdInfinity3; }
        }
        public MyGrid myGrid
        {
            get { return _myGrid; }
        }
        public TextBlock txtProtect
        {
            get { return _txtProtect; }
        }
        public TextBlock txtTemp
        {
            get { return _txtTemp; }
        }
        public TextBlock txtPower
        {
            get { return _txtPower; }
        }
        public TextBlock txtVoltage
        {
            get { return _txtVoltage; }
        }
        public TextBlock txtCurrent
        {
            get { return _txtCurrent; }
        }
        public TextBlock txtResistance
        {
            get { return _txtResistance; }
        }
        public TextBlock txtLChan0
        {
            get { return _txtLChan0; }
        }
        public TextBlock txtLChan1
        {
            get { return _txtLChan1; }
        }
        public TextBlock txtLChan2
        {
            get { return _txtLChan2; }
        }
        public TextBlock txtLChan3
        {
            get { return _txtLChan3; }
        }
        public TextBlock txtRChan0
        {
            get { return _txtRChan0; }
        }
        public TextBlock txtRChan1
        {
            get { return _txtRChan1; }
        }
        public TextBlock txtRChan2
        {
            get { return _txtRChan2; }
        }
        public TextBlock txtRChan3
        {
            get { return _txtRChan3; }
        }
        /// <summary>
        /// These maps go from a channel key to its control and are filled only by ResetTextBox().
        /// Until it has run, an indexer lookup such as PMap["Chan10"] throws KeyNotFoundException.
        /// Power keys are Chan10–Chan13 and Chan20–Chan23.
        /// </summary>
        private Dictionary<string, NumberTextBox> PMap = new Dictionary<string, NumberTextBox>();
        private Dictionary<string, NumberTextBox> UMap = new Dictionary<string, NumberTextBox>();
        private Dictionary<string, NumberTextBox> IMap = new Dictionary<string, NumberTextBox>();
        /// <summary>
        /// Holds only the left voltage keys Chan50–Chan53. TextToValue returns its input unchanged
        /// for any channel missing here, which includes Chan60–Chan63.
        /// </summary>
        private Dictionary<string, MyComboBox> OmgMap = new Dictionary<string, MyComboBox>();
        private Dictionary<string, NumberTextBox> RPMap = new Dictionary<string, NumberTextBox>();
        private Dictionary<string, NumberTextBox> RUMap = new Dictionary<string, NumberTextBox>();
        private Dictionary<string, NumberTextBox> RIMap = new Dictionary<string, NumberTextBox>();
        /// <summary>
        /// Impedance boxes for Chan70–Chan73. TextToValue reads their Tag as the load impedance of
        /// the paired voltage channel.
        /// </summary>
        private Dictionary<string, NumberTextBox> ROmgMap = new Dictionary<string, NumberTextBox>();
        /// <summary>
        /// Status light per key, covering power, current, voltage and impedance keys alike. Only
        /// the last digit of the key picks the light.
        /// </summary>
        private Dictionary<string, StatusLight> LightMap = new Dictionary<string, StatusLight>();
        private Dictionary<string, SelectableButton> OutModeButtonMap = new Dictionary<string, SelectableButton>();
        private Dictionary<string, Grid> InfinityMap = new Dictionary<string, Grid>();
        /// <summary>
        /// Input voltage per voltage key, written by SetInputV and reset to 0 by ResetTextBox().
        /// TextToValue starts from it and returns it for the OP, OC, OR and SV output modes.
        /// </summary>
        private Dictionary<string, double> vuMap=new Dictionary<string,double>();
        /// <summary>
        /// Set for the whole run of ResetTextBox(channel, type). UpdateTextBox checks it first and
        /// returns at once while it is set, so a full refresh does not overwrite boxes in the
        /// middle of a reset.
        /// </summary>
        private bool reseting;
        /// <summary>
        /// Set while the high-impedance combo is set from the device, so that its handler sends
        /// nothing.
        /// </summary>
        private bool highRFromDevice;
        /// <summary>
        /// Box text captured when a limit read for that key finishes, and refreshed again by the
        /// impedance handler. ResetTextBox(channel, "U") and ("I") write the voltage and current
        /// entries back into a focusable box, to three decimals.
        /// </summary>
        private Dictionary<string, string> oldPowerValMap = new Dictionary<string, string>();
        private Dictionary<string, string> oldCurrentValMap = new Dictionary<string, string>();
        private Dictionary<string, string> oldVoltageValMap = new Dictionary<string, string>();
        #endregion
        #region 语言切换
        /// <summary>
        /// Refills every caption from the shared message table in the current language. The voltage
        /// header takes the bridge form only when comOmg0 is on index 2. For a bridge device group,
        /// ResetComboBox prepends the bridge word to whatever text the header has at that moment.
        /// </summary>
        public void SetLanguage()
        {
            this.txtProtect.Text = GetText("Protect");
            this.txtTemp.Text = GetText("Temp") + "(° C)";
            this.txtPower.Text = GetText("Power");
            this.txtVoltage.Text = GetText("Voltage");
            this.txtCurrent.Text = GetText("Current");
            if (comOmg0.SelectedIndex == 2)
            {
                this.txtVoltage.Text = GetText("Bridge") + GetText("Voltage");
            }
            this.txtResistance.Text = GetText("Impedance");
            // These generic captions are overwritten by the numbered captions written just below.
            this.txtLChan0.Text = this.txtLChan1.Text = this.txtLChan2.Text = this.txtLChan3.Text = GetText("LChan");
            this.txtRChan0.Text = this.txtRChan1.Text = this.txtRChan2.Text = this.txtRChan3.Text = GetText("RChan");
            // Casting to LeftRight and back to int leaves the number unchanged, so CHANXX becomes
            // 59 here and 60 to 66 on the following lines.
            txtLChan0.Text = SysMess.csSysMess.GetText("Lchan00").Replace("CHANXX", ((int)(LeftRight)59).ToString());
            txtLChan1.Text = SysMess.csSysMess.GetText("Lchan01").Replace("CHANXX", ((int)(LeftRight)60).ToString());
            txtLChan2.Text = SysMess.csSysMess.GetText("Lchan02").Replace("CHANXX", ((int)(LeftRight)61).ToString());
            txtLChan3.Text = SysMess.csSysMess.GetText("Lchan03").Replace("CHANXX", ((int)(LeftRight)62).ToString());
            txtRChan0.Text = SysMess.csSysMess.GetText("Rchan00").Replace("CHANXX", ((int)(LeftRight)63).ToString());
            txtRChan1.Text = SysMess.csSysMess.GetText("Rchan01").Replace("CHANXX", ((int)(LeftRight)64).ToString());
            txtRChan2.Text = SysMess.csSysMess.GetText("Rchan02").Replace("CHANXX", ((int)(LeftRight)65).ToString());
            txtRChan3.Text = SysMess.csSysMess.GetText("Rchan03").Replace("CHANXX", ((int)(LeftRight)66).ToString());
        }
        /// <summary>
        /// Thin wrapper over the shared message table, used for every caption and message-box text
        /// in this control; the key is passed through unchanged.
        /// </summary>
        public string GetText(string key)
        {
            return SysMess.csSysMess.GetText(key);
        }
        #endregion
        /// <summary>
        /// Loaded is hooked before InitializeComponent, but its handler only runs once WPF loads
        /// the control, and by then the named controls exist.
        /// </summary>
        public FrmAMPStatus()
        {
            this.Loaded += FrmAMPStatus_Loaded;
            InitializeComponent();
        }
        #region 读取参数的事件处理
        /// <summary>
        /// Keys of power reads still waiting for a reply, each with the value its handler will
        /// display. SetLimit adds entries with 0 and both power handlers remove them, so an empty
        /// map means the batch is finished.
        /// </summary>
        private Dictionary<string, double> powerLimitMap = new Dictionary<string, double>();
        /// <summary>
        /// The key most recently cleared in SetLimit's power branch; only the reply for this key
        /// refreshes oldPowerValMap.
        /// </summary>
        private string powerLimitKey;
        /// <summary>
        /// Completes one power-limit read, and the key must still be pending: the lookup at the top
        /// runs before the error check and throws KeyNotFoundException otherwise. On error, the key
        /// is dropped and the method returns before the batch check and the re-subscription. On
        /// success, any value other than 999 goes to the power box in W. The key is then dropped,
        /// and the last entry of a batch rebuilds the boxes if a power reset was waiting.
        /// </summary>
        private void DataReceive_ReadPowerLimitEvents(string key, uint err)
        {
            double d = powerLimitMap[key];
            if (err != (uint)Ret.Success)
            {
                AppControl.MyMessageBox msgbox = new AppControl.MyMessageBox(GetText("Read") + key + GetText("Error") + "!", "0", "0", "1", "500", "0");
                msgbox.ShowDialog();
                //获取失败时，已收到对应波道返回，也需要清除。 
                if (powerLimitMap.ContainsKey(key))
                {
                    powerLimitMap.Remove(key);
                }
                return;
            }
            if (d != 999)
            {
                // SetText does nothing while cSysMess.strCmd is empty, so in that state the reply
                // is used up without anything being shown.
                SetText(key, "W", d);
            }
            powerLimitMap.Remove(key);
            if (powerLimitKey == key)
            {
                // Only the key SetLimit cleared last records its box text, and it does so after
                // SetText has written the new value. For example, key Chan12 with powerLimitKey
                // Chan12 stores the new text of PMap["Chan12"].
                oldPowerValMap[key] = PMap[key].tx.Text;
            }
            // When no pending entry remains, the batch is finished: the map is cleared and, if a
            // reset was waiting, the boxes are rebuilt.
            if (powerLimitMap.Count == 0) //最后一次读取+
            {
                powerLimitMap.Clear();
                // The powerResetWorking flag holds back a full ResetTextBox until every pending
                // read has come in. It is cleared first, so a later batch does not repeat the
                // rebuild.
                if (powerResetWorking)
                {
                    powerResetWorking = false;
                    this.ResetTextBox();
                }
            }
            // Removing before adding leaves a single subscription from this step, so a handler
            // that is already attached is not added again with every reply.
            DataReceive.ReadPowerLimitEvents -= DataReceive_ReadPowerLimitEvents;
            DataReceive.ReadPowerLimitEvents += DataReceive_ReadPowerLimitEvents;
        }

        /// <summary>
        /// Pending voltage reads, keyed like powerLimitMap. SetLimit adds each voltage key with 0,
        /// and both voltage handlers remove it.
        /// </summary>
        private Dictionary<string, double> voltageLimitMap = new Dictionary<string, double>();
        /// <summary>
        /// The voltage key most recently cleared in SetLimit; only its reply refreshes
        /// oldVoltageValMap.
        /// </summary>
        private string voltageLimitKey;

        /// <summary>
        /// Completes one voltage-limit read the same way as the power-limit handler, with two
        /// differences. The value first goes to ResetVMAX and is written with the unit Unit(key)
        /// returns. The captured text goes to oldVoltageValMap, which ResetTextBox(channel, "U")
        /// restores later.
        /// </summary>
        private void DataReceive_ReadVoltageLimitEvents(string key, uint err)
        {
            double d = voltageLimitMap[key];
            if (err != (uint)Ret.Success)
            {
                AppControl.MyMessageBox msgbox = new AppControl.MyMessageBox(GetText("Read") + key + GetText("Error") + "!", "0", "0", "1", "500", "0");
                msgbox.ShowDialog();
                //获取失败时，已收到对应波道返回，也需要清除。 
                if (voltageLimitMap.ContainsKey(key))
                {
                    voltageLimitMap.Remove(key);
                }
                return;
            }
            if (d != 999)
            {
                // ResetVMAX gets the value before the box is written, which is the same order the
                // voltage-read handler uses.
                ResetVMAX(key, d);
                SetText(key, Unit(key), d);
            }
            voltageLimitMap.Remove(key);
            if (voltageLimitKey == key)
            {
                oldVoltageValMap[key] = UMap[key].tx.Text;//更新
            }
            if (voltageLimitMap.Count == 0) //最后一次读取
            {
                voltageLimitMap.Clear();
                if (voltageResetWorking)
                {
                    voltageResetWorking = false;
                    this.ResetTextBox();
                }
            }
            DataReceive.ReadVoltageLimitEvents -= DataReceive_ReadVoltageLimitEvents;
            DataReceive.ReadVoltageLimitEvents += DataReceive_ReadVoltageLimitEvents;
        }

        /// <summary>
        /// Pending current reads, keyed like powerLimitMap. SetLimit adds each current key with 0,
        /// and both current handlers remove it.
        /// </summary>
        private Dictionary<string, double> currentLimitMap = new Dictionary<string, double>();
        /// <summary>
        /// The current key most recently cleared in SetLimit; only its reply refreshes
        /// oldCurrentValMap.
        /// </summary>
        private string currentLimitKey;
        /// <summary>
        /// Completes one current-limit read like the power-limit handler. It passes the value to
        /// ResetIMAX before writing it in uA, and stores the box text in oldCurrentValMap for
        /// ResetTextBox(channel, "I").
        /// </summary>
        private void DataReceive_ReadCurrentLimitEvents(string key, uint err)
        {
            double d = currentLimitMap[key];
            if (err != (uint)Ret.Success)
            {
                AppControl.MyMessageBox msgbox = new AppControl.MyMessageBox(GetText("Read") + key + GetText("Error") + "!", "0", "0", "1", "500", "0");
                msgbox.ShowDialog();
                //获取失败时，已收到对应波道返回，也需要清除。 
                if (currentLimitMap.ContainsKey(key))
                {
                    currentLimitMap.Remove(key);
                }
                return;
            }
            if (d != 999)
            {
                ResetIMAX(key, d);
                SetText(key, "uA", d);
            }
            currentLimitMap.Remove(key);
            if (currentLimitKey == key)
            {
                oldCurrentValMap[key] = IMap[key].tx.Text;
            }
            if (currentLimitMap.Count == 0) //最后一次读取
            {
                currentLimitMap.Clear();
                if (currentResetWorking)
                {
                    currentResetWorking = false;
                    this.ResetTextBox();
                }
            }
            DataReceive.ReadCurrentLimitEvents -= DataReceive_ReadCurrentLimitEvents;
            DataReceive.ReadCurrentLimitEvents += DataReceive_ReadCurrentLimitEvents;
        }
        /// <summary>
        /// The left keys Chan10–Chan13 take Temperater and the right keys Chan20–Chan23 take
        /// RTemperater. In SetText, the Chan10 and Chan20 calls fill the four temperature boxes of
        /// their side, to two decimals with a °C suffix.
        /// </summary>
        internal void ResetTemperature()
        {
            SetText("Chan10", "°C", cAMP.WholeInstance.Temperater);
            SetText("Chan11", "°C", cAMP.WholeInstance.Temperater);
            SetText("Chan12", "°C", cAMP.WholeInstance.Temperater);
            SetText("Chan13", "°C", cAMP.WholeInstance.Temperater);
            SetText("Chan20", "°C", cAMP.WholeInstance.RTemperater);
            SetText("Chan21", "°C", cAMP.WholeInstance.RTemperater);
            SetText("Chan22", "°C", cAMP.WholeInstance.RTemperater);
            SetText("Chan23", "°C", cAMP.WholeInstance.RTemperater);
        }

        /// <summary>
        /// Completes a power reading rather than a limit, but it shares powerLimitMap and
        /// powerResetWorking with the power-limit handler, so both kinds count toward the same
        /// batch. It leaves oldPowerValMap alone and calls ResetVMAX with 0 after writing the box.
        /// </summary>
        private void DataReceive_ReadPowerEvents(string key, uint err)
        {
            double d = powerLimitMap[key];
            if (err != (uint)Ret.Success)
            {
                AppControl.MyMessageBox msgbox = new AppControl.MyMessageBox(GetText("ReadPower") + key + GetText("Error") + "!", "0", "0", "1", "500", "0");
                msgbox.ShowDialog();
                //获取失败时，已收到对应波道返回，也需要清除。 
                if (powerLimitMap.ContainsKey(key))
                {
                    powerLimitMap.Remove(key);
                }
                return;
            }
            if (d != 999)
            {
                SetText(key, "W", d);
                ResetVMAX(key, 0);//防止电压大于最大电压。
            }
            powerLimitMap.Remove(key);
            if (powerLimitMap.Count == 0) //最后一次读取+
            {
                powerLimitMap.Clear();
                if (powerResetWorking)
                {
                    powerResetWorking = false;
                    this.ResetTextBox();
                }
            }
            DataReceive.ReadPowerEvents -= DataReceive_ReadPowerEvents;
            DataReceive.ReadPowerEvents += DataReceive_ReadPowerEvents;
        }

        /// <summary>
        /// Completes a voltage reading using the voltage-limit handler's pending map and reset
        /// flag. It passes the value to ResetVMAX and writes it with Unit(key), but leaves
        /// oldVoltageValMap alone.
        /// </summary>
        private void DataReceive_ReadVoltageEvents(string key, uint err)
        {
            double d = voltageLimitMap[key];
            if (err != (uint)Ret.Success)
            {
                AppControl.MyMessageBox msgbox = new AppControl.MyMessageBox(GetText("ReadVoltage") + key + GetText("Error") + "!", "0", "0", "1", "500", "0");
                msgbox.ShowDialog();
                //获取失败时，已收到对应波道返回，也需要清除。 
                if (voltageLimitMap.ContainsKey(key))
                {
                    voltageLimitMap.Remove(key);
                }
                return;
            }
            if (d != 999)
            {
                ResetVMAX(key, d);
                SetText(key, Unit(key), d);
            }
            voltageLimitMap.Remove(key);
            if (voltageLimitMap.Count == 0) //最后一次读取
            {
                voltageLimitMap.Clear();
                if (voltageResetWorking)
                {
                    voltageResetWorking = false;
                    this.ResetTextBox();
                }
            }
            DataReceive.ReadVoltageEvents -= DataReceive_ReadVoltageEvents;
            DataReceive.ReadVoltageEvents += DataReceive_ReadVoltageEvents;
        }

        /// <summary>
        /// Completes a current reading using the current-limit map and flag. The box is written
        /// directly with d.ToString(), which skips SetText's strCmd check, dispatcher call and
        /// three-decimal format; for example, 0.5 shows as "0.5" rather than "0.500". IMap must
        /// already hold the key, or the write throws.
        /// </summary>
        private void DataReceive_ReadCurrentEvents(string key, uint err)
        {
            double d = currentLimitMap[key];
            if (err != (uint)Ret.Success)
            {
                AppControl.MyMessageBox msgbox = new AppControl.MyMessageBox(GetText("ReadCurrent") + key + GetText("Error") + "!", "0", "0", "1", "500", "0");
                msgbox.ShowDialog();
                //获取失败时，已收到对应波道返回，也需要清除。 
                if (currentLimitMap.ContainsKey(key))
                {
                    currentLimitMap.Remove(key);
                }
                return;
            }
            if (d != 999)
            {
                IMap[key].SetText(d.ToString());
                ResetIMAX(key, d);
            }
            currentLimitMap.Remove(key);
            if (currentLimitMap.Count == 0) //最后一次读取
            {
                currentLimitMap.Clear();
                if (currentResetWorking)
                {
                    currentResetWorking = false;
                    this.ResetTextBox();
                }
            }
            DataReceive.ReadCurrentEvents -= DataReceive_ReadCurrentEvents;
            DataReceive.ReadCurrentEvents += DataReceive_ReadCurrentEvents;
        }

        /// <summary>
        /// Completes an impedance reading from impeLimitMap and writes the value in Ω. It then
        /// refreshes each old-value map whose last key equals this key, reading the power, voltage
        /// or current box of that key. The last entry of a batch rebuilds the boxes when
        /// resistanceResetWorking is set.
        /// </summary>
        private void DataReceive_ReadImpedanceEvents(string key, uint err)
        {
            double d = impeLimitMap[key];
            if (err != (uint)Ret.Success)
            {
                AppControl.MyMessageBox msgbox = new AppControl.MyMessageBox(GetText("ReadImpedance") + key + GetText("Error") + "!", "0", "0", "1", "500", "0");
                msgbox.ShowDialog();
                //获取失败时，已收到对应波道返回，也需要清除。 
                if (impeLimitMap.ContainsKey(key))
                {
                    impeLimitMap.Remove(key);
                }
                return;
            }

            if (d != 999)
            {
                SetText(key, "Ω", d);
            }
            impeLimitMap.Remove(key);
            if (powerLimitKey == key)
            {
                oldPowerValMap[key] = PMap[key].tx.Text;
            }
            if (voltageLimitKey == key)
            {
                oldVoltageValMap[key] = UMap[key].tx.Text;//更新
            }
            if (currentLimitKey == key)
            {
                oldCurrentValMap[key] = IMap[key].tx.Text;
            }
            if (impeLimitMap.Count == 0) //最后一次读取+
            {
                impeLimitMap.Clear();
                if (resistanceResetWorking)
                {
                    resistanceResetWorking = false;
                    this.ResetTextBox();
                }
            }
            DataReceive.ReadImpedanceEvents -= DataReceive_ReadImpedanceEvents;
            DataReceive.ReadImpedanceEvents += DataReceive_ReadImpedanceEvents;
        }
        #endregion
        #region 接收界面更新的数据
        /// <summary>
        /// Pulls every displayed reading from cAMP.WholeInstance and writes it to the boxes. Power
        /// is read and passed to ResetVMAX on the calling thread. All box writes and button states
        /// happen inside Dispatcher.Invoke, which blocks the caller until the UI thread has run
        /// them.
        /// </summary>
        internal void UpdateTextBox()
        {
            if (reseting)
            {
                return;
            }

            // key grows to "AMP_-Chan10-Chan11…". By the first Invoke it holds all eight power
            // keys, so every Contains test there is true and all eight power boxes are written.
            string key = "AMP_";
            key = key + "-Chan10";
            // Left power Chan10–Chan13 comes from LCHAN10–LCHAN13, and right power Chan20–Chan23
            // from RCHAN10–RCHAN13.
            var ch10 = cAMP.WholeInstance.GetPower("LCHAN10");
            ResetVMAX("Chan10", ch10);
            key = key + "-Chan11";
            var ch11 = cAMP.WholeInstance.GetPower("LCHAN11");
            ResetVMAX("Chan11", ch11);
            key = key + "-Chan12";
            var ch12 = cAMP.WholeInstance.GetPower("LCHAN12");
            ResetVMAX("Chan12", ch12);
            key = key + "-Chan13";
            var ch13 = cAMP.WholeInstance.GetPower("LCHAN13");
            ResetVMAX("Chan13", ch13);
            key = key + "-Chan20";
            var ch20 = cAMP.WholeInstance.GetPower("RCHAN10");
            ResetVMAX("Chan20", ch20);
            key = key + "-Chan21";
            var ch21 = cAMP.WholeInstance.GetPower("RCHAN11");
            ResetVMAX("Chan21", ch21);
            key = key + "-Chan22";
            var ch22 = cAMP.WholeInstance.GetPower("RCHAN12");
            ResetVMAX("Chan22", ch22);
            key = key + "-Chan23";
            var ch23 = cAMP.WholeInstance.GetPower("RCHAN13");
            ResetVMAX("Chan23", ch23);
            App.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                if (key.Contains("Chan10"))
                {
                    SetText("Chan10", "W", ch10);
                }
                if (key.Contains("Chan11"))
                {
                    SetText("Chan11", "W", ch11);
                }
                if (key.Contains("Chan12"))
                {
                    SetText("Chan12", "W", ch12);
                }
                if (key.Contains("Chan13"))
                {
                    SetText("Chan13", "W", ch13);
                }
                if (key.Contains("Chan20"))
                {
                    SetText("Chan20", "W", ch20);
                }
                if (key.Contains("Chan21"))
                {
                    SetText("Chan21", "W", ch21);
                }
                if (key.Contains("Chan22"))
                {
                    SetText("Chan22", "W", ch22);
                }
                if (key.Contains("Chan23"))
                {
                    SetText("Chan23", "W", ch23);
                }
            }));
            key = key + "-Chan30";
            key = key + "-Chan31";
            key = key + "-Chan32";
            key = key + "-Chan33";
            key = key + "-Chan40";
            key = key + "-Chan41";
            key = key + "-Chan42";
            key = key + "-Chan43";

            key = key + "-Chan50";
            key = key + "-Chan51";
            key = key + "-Chan52";
            key = key + "-Chan53";
            key = key + "-Chan60";
            key = key + "-Chan61";
            key = key + "-Chan62";
            key = key + "-Chan63";
            key = key + "-Chan70";
            key = key + "-Chan71";
            key = key + "-Chan72";
            key = key + "-Chan73";

            App.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                // Current keys Chan30–Chan43 read LCHAN20–23 and RCHAN20–23. Voltage keys
                // Chan50–Chan63 read LCHAN30–33 and RCHAN30–33, with the unit taken from Unit.
                // Impedance is shown for the left side only: Chan70–Chan73 from LCHAN40–43.
                SetText("Chan30", "uA", cAMP.WholeInstance.GetCurrent("LCHAN20"));
                SetText("Chan31", "uA", cAMP.WholeInstance.GetCurrent("LCHAN21"));
                SetText("Chan32", "uA", cAMP.WholeInstance.GetCurrent("LCHAN22"));
                SetText("Chan33", "uA", cAMP.WholeInstance.GetCurrent("LCHAN23"));
                SetText("Chan40", "uA", cAMP.WholeInstance.GetCurrent("RCHAN20"));
                SetText("Chan41", "uA", cAMP.WholeInstance.GetCurrent("RCHAN21"));
                SetText("Chan42", "uA", cAMP.WholeInstance.GetCurrent("RCHAN22"));
                SetText("Chan43", "uA", cAMP.WholeInstance.GetCurrent("RCHAN23"));

                SetText("Chan50", Unit("CHAN50"), cAMP.WholeInstance.GetVoltage("LCHAN30"));
                SetText("Chan51", Unit("CHAN51"), cAMP.WholeInstance.GetVoltage("LCHAN31"));
                SetText("Chan52", Unit("CHAN52"), cAMP.WholeInstance.GetVoltage("LCHAN32"));
                SetText("Chan53", Unit("CHAN53"), cAMP.WholeInstance.GetVoltage("LCHAN33"));
                SetText("Chan60", Unit("CHAN60"), cAMP.WholeInstance.GetVoltage("RCHAN30"));
                SetText("Chan61", Unit("CHAN61"), cAMP.WholeInstance.GetVoltage("RCHAN31"));
                SetText("Chan62", Unit("CHAN62"), cAMP.WholeInstance.GetVoltage("RCHAN32"));
                SetText("Chan63", Unit("CHAN63"), cAMP.WholeInstance.GetVoltage("RCHAN33"));
                SetText("Chan70", "Ω", cAMP.WholeInstance.GetImpedance("LCHAN40"));
                SetText("Chan71", "Ω", cAMP.WholeInstance.GetImpedance("LCHAN41"));
                SetText("Chan72", "Ω", cAMP.WholeInstance.GetImpedance("LCHAN42"));
                SetText("Chan73", "Ω", cAMP.WholeInstance.GetImpedance("LCHAN43"));

                // The output-mode buttons are enabled here and then set a few lines later to the
                // limit buttons' state, so they end up with that state.
                btnOutMode0.IsEnabled = true;
                btnOutMode1.IsEnabled = true;
                btnOutMode2.IsEnabled = true;
                btnOutMode3.IsEnabled = true;
                // The limit buttons are enabled only when both side temperatures are non-zero
                // (absolute value at least 0.00001) and no entry of ch has isInRange false. For
                // example, a Temperater of 0 disables all eight buttons, whatever the other values
                // are.
                btnLimit0.IsEnabled =
                btnLimit1.IsEnabled =
                btnLimit2.IsEnabled =
                btnLimit3.IsEnabled = !(Math.Abs(cAMP.WholeInstance.Temperater) < 0.00001 ||
                    Math.Abs(cAMP.WholeInstance.RTemperater) < 0.00001 ||
                    cAMP.WholeInstance.ch.FirstOrDefault(c => !c.isInRange) != null);
                btnOutMode0.IsEnabled = btnLimit0.IsEnabled;
                btnOutMode1.IsEnabled = btnLimit1.IsEnabled;
                btnOutMode2.IsEnabled = btnLimit2.IsEnabled;
                btnOutMode3.IsEnabled = btnLimit3.IsEnabled;
            }));
        }

        #endregion
        
        /// <summary>
        /// Refreshes the captions when the shared language changes; the Loaded handler subscribes
        /// it.
        /// </summary>
        private void CSysMess_CurLanguageChanged()
        {
            SetLanguage();
        }

        /// <summary>
        /// On a device change, the combo boxes, limit buttons and boxes are reset and the new
        /// device's parameters read. The amplifier grid is shown only when the device group name
        /// contains both "AMP" and "Power".
        /// </summary>
        private void CSysMess_CurDeviceChanged(string guid, DataRow dr, DevOperate.DevMess dm)
        {
            // ResetTextBox refills the key maps before ReadAmplifier starts reading the new
            // device. With no current device, grdAMP keeps its current visibility.
            ResetComboBox();
            ResetLimitEnabled();
            ResetTextBox();
            ReadAmplifier();
            if (cSysMess.curDevice != null)
            {
                if (cSysMess.curDevice.DevG.Contains("AMP") && cSysMess.curDevice.DevG.Contains("Power"))
                {
                    App.Current.Dispatcher.Invoke(new System.Action(() =>
                    {
                        this.grdAMP.Visibility = System.Windows.Visibility.Visible;
                    }));
                }
                else
                {
                    App.Current.Dispatcher.Invoke(new System.Action(() =>
                    {
                        this.grdAMP.Visibility = System.Windows.Visibility.Collapsed;
                    }));
                }
            }
        }

        /// <summary>
        /// Shows the work-mode combos of channels 0 and 2 for groups containing "-AMP", and hides
        /// them for groups containing "Power" but not "-AMP"; any other group leaves them as they
        /// are. For a bridge group, the bridge word is prepended to the current voltage header. The
        /// high-impedance combo is re-read whenever the group name is set, and nothing happens for
        /// a null device or group.
        /// </summary>
        public void ResetComboBox()
        {
            if (cSysMess.curDevice != null)
            {
                if (cSysMess.curDevice.DevG != null)
                {
                    if (cSysMess.curDevice.DevG.Contains("-AMP"))
                    {
                        App.Current.Dispatcher.Invoke(new System.Action(() =>
                        {
                            this.grdComOmg0.Visibility = Visibility.Visible;
                            this.grdComOmg2.Visibility = Visibility.Visible;
                        }));
                        if (cSysMess.curDevice.DevG.Contains("Bridge"))
                        {
                            App.Current.Dispatcher.Invoke(new System.Action(() =>
                            {
                                txtVoltage.Text = GetText("Bridge") + txtVoltage.Text;
                            }));
                        }
                    }
                    else if (cSysMess.curDevice.DevG.Contains("Power"))
                    {
                        App.Current.Dispatcher.Invoke(new System.Action(() =>
                        {
                            this.grdComOmg0.Visibility = Visibility.Collapsed;
                            this.grdComOmg2.Visibility = Visibility.Collapsed;
                        }));
                    }
                    App.Current.Dispatcher.Invoke(new System.Action(ResetHighR));
                }
            }
        }

        /// <summary>Selects the high-impedance range item that matches each side's LCHAN39/RCHAN39 value.</summary>
        private void ResetHighR()
        {
            // The flag brackets the two assignments, so the SelectionChanged events they raise
            // send nothing back to the device.
            highRFromDevice = true;
            // In this single-selection combo the later assignment decides. LCHAN39 = 0 together
            // with RCHAN39 = 1 leaves item two selected, and with neither condition true both
            // items end up unselected.
            _cbiHighR.IsSelected = cAMP.WholeInstance.LCHAN39 == 0;
            _cbiHighR2.IsSelected = cAMP.WholeInstance.RCHAN39 == 1;
            highRFromDevice = false;
        }

        /// <summary>
        /// Writes the channel captions with CHANXX replaced by 60 to 67 in order; for example,
        /// Lchan00 gets 60 and Rchan03 gets 67.
        /// </summary>
        public void ResetChannelName()
        {
            txtLChan0.Text = SysMess.csSysMess.GetText("Lchan00").Replace("CHANXX", ((int)(LeftRight)60).ToString());
            txtLChan1.Text = SysMess.csSysMess.GetText("Lchan01").Replace("CHANXX", ((int)(LeftRight)61).ToString());
            txtLChan2.Text = SysMess.csSysMess.GetText("Lchan02").Replace("CHANXX", ((int)(LeftRight)62).ToString());
            txtLChan3.Text = SysMess.csSysMess.GetText("Lchan03").Replace("CHANXX", ((int)(LeftRight)63).ToString());
            txtRChan0.Text = SysMess.csSysMess.GetText("Rchan00").Replace("CHANXX", ((int)(LeftRight)64).ToString());
            txtRChan1.Text = SysMess.csSysMess.GetText("Rchan01").Replace("CHANXX", ((int)(LeftRight)65).ToString());
            txtRChan2.Text = SysMess.csSysMess.GetText("Rchan02").Replace("CHANXX", ((int)(LeftRight)66).ToString());
            txtRChan3.Text = SysMess.csSysMess.GetText("Rchan03").Replace("CHANXX", ((int)(LeftRight)67).ToString());
        }

        /// <summary>
        /// Selects each limit button from CurStartLCHANLimit indexes 0–3. Combo grids 0 and 2 and
        /// output-mode buttons 0 and 2 are enabled only while OutputStatus is false; buttons 1 and
        /// 3 are not touched. Everything runs on the UI thread through the dispatcher.
        /// </summary>
        public void ResetLimitEnabled()
        {
            App.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                btnLimit0.IsSelected = SysMess.csSysMess.CurStartLCHANLimit[0];
                btnLimit1.IsSelected = SysMess.csSysMess.CurStartLCHANLimit[1];
                btnLimit2.IsSelected = SysMess.csSysMess.CurStartLCHANLimit[2];
                btnLimit3.IsSelected = SysMess.csSysMess.CurStartLCHANLimit[3];
                grdComOmg0.IsEnabled
                = btnOutMode0.IsEnabled
                = grdComOmg2.IsEnabled
                = btnOutMode2.IsEnabled = !cAMP.WholeInstance.OutputStatus;
            }));
        }

        /// <summary>
        /// Writes the limit line under each box from the current maxima. Power and current use two
        /// decimals, so 12.5 shows as "12.50". Voltage is truncated toward zero by the int cast, so
        /// 123.9 shows as "123". The maps must already be filled by ResetTextBox().
        /// </summary>
        public void ResetTextBoxLimit()
        {
            PMap["Chan10"].limit.Text = SysMess.csSysMess.CurPowerMaxLCHAN[0].ToString("f2");
            PMap["Chan11"].limit.Text = SysMess.csSysMess.CurPowerMaxLCHAN[1].ToString("f2");
            PMap["Chan12"].limit.Text = SysMess.csSysMess.CurPowerMaxLCHAN[2].ToString("f2");
            PMap["Chan13"].limit.Text = SysMess.csSysMess.CurPowerMaxLCHAN[3].ToString("f2");
            PMap["Chan20"].limit.Text = SysMess.csSysMess.CurPowerMaxRCHAN[0].ToString("f2");
            PMap["Chan21"].limit.Text = SysMess.csSysMess.CurPowerMaxRCHAN[1].ToString("f2");
            PMap["Chan22"].limit.Text = SysMess.csSysMess.CurPowerMaxRCHAN[2].ToString("f2");
            PMap["Chan23"].limit.Text = SysMess.csSysMess.CurPowerMaxRCHAN[3].ToString("f2");

            UMap["Chan50"].limit.Text = ((int)SysMess.csSysMess.CurVoltageMaxLCHAN[0]).ToString();
            UMap["Chan51"].limit.Text = ((int)SysMess.csSysMess.CurVoltageMaxLCHAN[1]).ToString();
            UMap["Chan52"].limit.Text = ((int)SysMess.csSysMess.CurVoltageMaxLCHAN[2]).ToString();
            UMap["Chan53"].limit.Text = ((int)SysMess.csSysMess.CurVoltageMaxLCHAN[3]).ToString();
            UMap["Chan60"].limit.Text = ((int)SysMess.csSysMess.CurVoltageMaxRCHAN[0]).ToString();
            UMap["Chan61"].limit.Text = ((int)SysMess.csSysMess.CurVoltageMaxRCHAN[1]).ToString();
            UMap["Chan62"].limit.Text = ((int)SysMess.csSysMess.CurVoltageMaxRCHAN[2]).ToString();
            UMap["Chan63"].limit.Text = ((int)SysMess.csSysMess.CurVoltageMaxRCHAN[3]).ToString();

            IMap["Chan30"].limit.Text = SysMess.csSysMess.CurCurrentMaxLCHAN[0].ToString("f2");
            IMap["Chan31"].limit.Text = SysMess.csSysMess.CurCurrentMaxLCHAN[1].ToString("f2");
            IMap["Chan32"].limit.Text = SysMess.csSysMess.CurCurrentMaxLCHAN[2].ToString("f2");
            IMap["Chan33"].limit.Text = SysMess.csSysMess.CurCurrentMaxLCHAN[3].ToString("f2");
            IMap["Chan40"].limit.Text = SysMess.csSysMess.CurCurrentMaxRCHAN[0].ToString("f2");
            IMap["Chan41"].limit.Text = SysMess.csSysMess.CurCurrentMaxRCHAN[1].ToString("f2");
            IMap["Chan42"].limit.Text = SysMess.csSysMess.CurCurrentMaxRCHAN[2].ToString("f2");
            IMap["Chan43"].limit.Text = SysMess.csSysMess.CurCurrentMaxRCHAN[3].ToString("f2");
        }

        /// <summary>
        /// Stores the input voltage for any key without checking it. TextToValue starts from this
        /// value, and ResetTextBox() sets the eight voltage keys back to 0.
        /// </summary>
        public void SetInputV(string chan,double vu)
        {
            vuMap[chan] = vu;
        }

        #region show data
        /// <summary>
        /// Refreshes only the left impedance boxes, Chan70–Chan73, from LCHAN40–LCHAN43.
        /// </summary>
        private void ResetRText()
        {
            SetText("Chan70", "Ω", cAMP.WholeInstance.GetImpedance("LCHAN40"));
            SetText("Chan71", "Ω", cAMP.WholeInstance.GetImpedance("LCHAN41"));
            SetText("Chan72", "Ω", cAMP.WholeInstance.GetImpedance("LCHAN42"));
            SetText("Chan73", "Ω", cAMP.WholeInstance.GetImpedance("LCHAN43"));
        }
        /// <summary>
        /// Refreshes a single voltage box by key; any key outside Chan50–Chan63 does nothing.
        /// </summary>
        private void ResetUText(string chan)
        {
            switch (chan)
            {
                case "Chan50":
                    SetText("Chan50", Unit("CHAN50"), cAMP.WholeInstance.GetVoltage("LCHAN30"));
                    break;
                case "Chan51":
                    SetText("Chan51", Unit("CHAN51"), cAMP.WholeInstance.GetVoltage("LCHAN31"));
                    break;
                case "Chan52":
                    SetText("Chan52", Unit("CHAN52"), cAMP.WholeInstance.GetVoltage("LCHAN32"));
                    break;
                case "Chan53":
                    SetText("Chan53", Unit("CHAN53"), cAMP.WholeInstance.GetVoltage("LCHAN33"));
                    break;
                case "Chan60":
                    SetText("Chan60", Unit("CHAN60"), cAMP.WholeInstance.GetVoltage("RCHAN30"));
                    break;
                case "Chan61":
                    SetText("Chan61", Unit("CHAN61"), cAMP.WholeInstance.GetVoltage("RCHAN31"));
                    break;
                case "Chan62":
                    SetText("Chan62", Unit("CHAN62"), cAMP.WholeInstance.GetVoltage("RCHAN32"));
                    break;
                case "Chan63":
                    SetText("Chan63", Unit("CHAN63"), cAMP.WholeInstance.GetVoltage("RCHAN33"));
                    break;
            }
        }

        #endregion //show data
        #region InitInterface
        /// <summary>
        /// The order is: combo visibility and limit state, then the key maps, then the language and
        /// device-change subscriptions, then the first read. Loaded can fire again when the control
        /// re-enters the visual tree, so each event is unsubscribed before it is subscribed, which
        /// keeps a single handler.
        /// </summary>
        void FrmAMPStatus_Loaded(object sender, RoutedEventArgs e)
        {
            ResetComboBox();
            ResetLimitEnabled();
            ResetTextBox();
            CSysMess.CurLanguageChanged -= CSysMess_CurLanguageChanged;
            CSysMess.CurLanguageChanged += CSysMess_CurLanguageChanged;
            CSysMess.CurDeviceChanged -= CSysMess_CurDeviceChanged;
            CSysMess.CurDeviceChanged += CSysMess_CurDeviceChanged;
            ReadAmplifier();
        }

        /// <summary>
        /// Reads the current device's amplifier parameters in the background; they come to the
        /// page as they arrive (dm_DataGet).
        /// </summary>
        private void ReadAmplifier()
        {
            // Parameter table used for the read. Each filter below returns true, so the filters
            // let every parameter of this table through.
            var table = SysMess.dbSysMess.GetTable("AMP_Outline", 9);
            Predicate<DevOperate.ParamsDefine> lchanPowerLimit = delegate(DevOperate.ParamsDefine d)
            {
                return true;
            };
            Predicate<DevOperate.ParamsDefine> lchanVoltageLimit = delegate(DevOperate.ParamsDefine d)
            {
                return true;
            };
            Predicate<DevOperate.ParamsDefine> lchanCurrentLimit = delegate(DevOperate.ParamsDefine d)
            {
                return true;
            };
            Predicate<DevOperate.ParamsDefine> rchanPowerLimit = delegate(DevOperate.ParamsDefine d)
            {
                return true;
            };
            Predicate<DevOperate.ParamsDefine> rchanVoltageLimit = delegate(DevOperate.ParamsDefine d)
            {
                return true;
            };
            Predicate<DevOperate.ParamsDefine> rchanCurrentLimit = delegate(DevOperate.ParamsDefine d)
            {
                return true;
            };
            Predicate<DevOperate.ParamsDefine> hight = delegate(DevOperate.ParamsDefine d)
            {
                return true;
            };
            Predicate<DevOperate.ParamsDefine> status = delegate(DevOperate.ParamsDefine d)
            {
                return true;
            };
            Predicate<DevOperate.ParamsDefine> ProtectStatus = delegate(DevOperate.ParamsDefine d)
            {
                return true;
            };
            // A new WaveOut is built for every read and bound to cAMP.WholeInstance, and its
            // DataChanged feeds dm_DataGet. The power-limit, high, status and protect filters are
            // passed on, with the last two arguments null.
            SysMess.WaveOut dataOut = new SysMess.WaveOut();
            dataOut.DevOp = cAMP.WholeInstance;
            dataOut.DataChanged -= dm_DataGet;
            dataOut.DataChanged += dm_DataGet;
            SysMess.Para.GetInterfacePara(table, dataOut,lchanPowerLimit, rchanPowerLimit, hight, status, ProtectStatus, null, null);
        }
        /// <summary>
        /// Rebuilds every key map from scratch, so a repeated call produces the same maps; SetText,
        /// TextToValue and the read handlers rely on them. vuMap is not cleared: its eight voltage
        /// keys are set to 0, and any other key set through SetInputV stays.
        /// </summary>
        public void ResetTextBox()
        {
            PMap.Clear();
            UMap.Clear();
            IMap.Clear();
            OmgMap.Clear();
            RPMap.Clear();
            RUMap.Clear();
            RIMap.Clear();
            ROmgMap.Clear();
            LightMap.Clear();
            OutModeButtonMap.Clear();
            InfinityMap.Clear();
            PMap["Chan10"] = tbxPower0;
            PMap["Chan11"] = tbxPower1;
            PMap["Chan12"] = tbxPower2;
            PMap["Chan13"] = tbxPower3;
            PMap["Chan20"] = tbxRPower0;
            PMap["Chan21"] = tbxRPower1;
            PMap["Chan22"] = tbxRPower2;
            PMap["Chan23"] = tbxRPower3;
            UMap["Chan50"] = tbxVoltage0;
            UMap["Chan51"] = tbxVoltage1;
            UMap["Chan52"] = tbxVoltage2;
            UMap["Chan53"] = tbxVoltage3;
            UMap["Chan60"] = tbxRVoltage0;
            UMap["Chan61"] = tbxRVoltage1;
            UMap["Chan62"] = tbxRVoltage2;
            UMap["Chan63"] = tbxRVoltage3;
            IMap["Chan30"] = tbxCurrent0;
            IMap["Chan31"] = tbxCurrent1;
            IMap["Chan32"] = tbxCurrent2;
            IMap["Chan33"] = tbxCurrent3;
            IMap["Chan40"] = tbxRCurrent0;
            IMap["Chan41"] = tbxRCurrent1;
            IMap["Chan42"] = tbxRCurrent2;
            IMap["Chan43"] = tbxRCurrent3;
            OmgMap["Chan50"] = comOmg0;
            OmgMap["Chan51"] = comOmg1;
            OmgMap["Chan52"] = comOmg2;
            OmgMap["Chan53"] = comOmg3;
            ROmgMap["Chan70"] = tbxROmg0;
            ROmgMap["Chan71"] = tbxROmg1;
            ROmgMap["Chan72"] = tbxROmg2;
            ROmgMap["Chan73"] = tbxROmg3;
            // Lights are picked by the key's last digit only. For example, Chan21, Chan41, Chan61
            // and Chan71 all share sl1.
            LightMap["Chan10"] = sl0;
            LightMap["Chan11"] = sl1;
            LightMap["Chan12"] = sl2;
            LightMap["Chan13"] = sl3;
            LightMap["Chan20"] = sl0;
            LightMap["Chan21"] = sl1;
            LightMap["Chan22"] = sl2;
            LightMap["Chan23"] = sl3;
            LightMap["Chan30"] = sl0;
            LightMap["Chan31"] = sl1;
            LightMap["Chan32"] = sl2;
            LightMap["Chan33"] = sl3;
            LightMap["Chan40"] = sl0;
            LightMap["Chan41"] = sl1;
            LightMap["Chan42"] = sl2;
            LightMap["Chan43"] = sl3;
            LightMap["Chan50"] = sl0;
            LightMap["Chan51"] = sl1;
            LightMap["Chan52"] = sl2;
            LightMap["Chan53"] = sl3;
            LightMap["Chan60"] = sl0;
            LightMap["Chan61"] = sl1;
            LightMap["Chan62"] = sl2;
            LightMap["Chan63"] = sl3;
            LightMap["Chan70"] = sl0;
            LightMap["Chan71"] = sl1;
            LightMap["Chan72"] = sl2;
            LightMap["Chan73"] = sl3;
            // Only the left voltage keys have an output-mode button, which is why SetOutMode
            // accepts only these keys.
            OutModeButtonMap["Chan50"] = btnOutMode0;
            OutModeButtonMap["Chan51"] = btnOutMode1;
            OutModeButtonMap["Chan52"] = btnOutMode2;
            OutModeButtonMap["Chan53"] = btnOutMode3;
            InfinityMap["Chan70"] = grdInfinity0;
            InfinityMap["Chan71"] = grdInfinity1;
            InfinityMap["Chan72"] = grdInfinity2;
            InfinityMap["Chan73"] = grdInfinity3;
            vuMap["Chan50"] = 0;
            vuMap["Chan51"] = 0;
            vuMap["Chan52"] = 0;
            vuMap["Chan53"] = 0;
            vuMap["Chan60"] = 0;
            vuMap["Chan61"] = 0;
            vuMap["Chan62"] = 0;
            vuMap["Chan63"] = 0;
        }

        /// <summary>
        /// Converts a voltage-channel reading into a display value using the channel's work mode.
        /// Non-voltage channels, and channels with no mode box or one without a Tag, pass val
        /// through unchanged. A voltage channel's power and impedance are those of its channel.
        /// </summary>
        public double TextToValue(string channel, double val)
        {
            // Locks on the control, as SetText does, so the two never run together on different
            // threads. Monitor locks are re-entrant, so a nested call from the same thread does
            // not block.
            lock (this)
            {
                // OmgMap holds only Chan50–Chan53, so Chan60–Chan63 and every other key return val
                // here, and so does a combo with no Tag.
                if (!OmgMap.ContainsKey(channel) || OmgMap[channel].Tag == null)
                {
                    return val;
                }
                switch (channel)
                {
                    case "Chan50":
                    case "Chan51":
                    case "Chan52":
                    case "Chan53":
                    case "Chan60":
                    case "Chan61":
                    case "Chan62":
                    case "Chan63":
                        // v starts as the stored input voltage; vuMap must hold the key, which
                        // ResetTextBox() ensures. mv stays 0 when it is passed to VMAX.
                        double spower = 0, v = vuMap[channel], mv=0;//响应较慢？
                        // The reading comes from the power box that AmpKeys.BoxKey pairs with this
                        // channel. If its text does not parse, as with an empty box, the case
                        // breaks and the method returns 0 at the end.
                        var txt = PMap[AmpKeys.BoxKey(channel, AmpKeys.Power)].tx.Text;
                        if (global::System.Double.TryParse(txt, out spower))
                        {
                            // The combo's Tag must be a non-negative integer string, or uint.Parse
                            // throws.
                            var mode = (Work_Mode)uint.Parse(OmgMap[channel].Tag.ToString());
                            // Load impedance is the paired impedance box's Tag, or 0 when it has
                            // none, divided by deviceMag; for example, Tag 8 with deviceMag 1
                            // gives 8.
                            var res = double.Parse((ROmgMap[AmpKeys.BoxKey(channel, AmpKeys.Impedance)].Tag ?? "0").ToString()) / deviceMag;
                            // EUT is handled exactly like EPfunction, with a fixed impedance of
                            // 100.
                            if (mode == Work_Mode.EUT)
                            {
                                mode = Work_Mode.EPfunction;
                                res = 100;
                            }
                            // v depends on the mode. It is 0 for Transparent, Silent and
                            // BridgeOutput, and the power itself for the EP modes. Auto and the
                            // CC, CR and CV outputs give √(P·R); for example, 25 W into 8 gives
                            // √200 ≈ 14.14. OP, OC, OR and SV give the input voltage, and any
                            // other mode keeps it as well.
                            switch (mode)
                            {
                                case Work_Mode.Transparent:
                                case Work_Mode.Silent:
                                    v = 0;
                                    break;
                                case Work_Mode.BridgeOutput:
                                    v = 0;
                                    break;
                                case Work_Mode.EPOutput:
                                case Work_Mode.EPfunction:
                                    v = spower;
                                    break;
                                case Work_Mode.Auto:
                                case Work_Mode.CCOutput:
                                case Work_Mode.CROutput:
                                case Work_Mode.CVOutput:
                                    v = Math.Sqrt(spower * res);
                                    break;
                                case Work_Mode.OPOutput:
                                case Work_Mode.OCOutput:
                                case Work_Mode.OROutput:
                                case Work_Mode.SVOutput:
                                    v = vuMap[channel];
                                    break;
                            }
                            // VMAX receives the v chosen above, so for BridgeOutput it gets 0 even
                            // though the value returned below is √(P·R).
                            VMAX(Channel(channel), v, mv, res);
                            switch (mode)
                            {
                                case Work_Mode.Transparent:
                                case Work_Mode.Silent:
                                    return 0;
                                case Work_Mode.EPOutput:
                                case Work_Mode.EPfunction:
                                    // The EP modes return the channel's voltage divided by 100000,
                                    // scaled by 2.8, 0.7 or 14 for GetRagRange results 0, 1 and 2;
                                    // any other result leaves it unscaled. GetRagRange is asked
                                    // with Rs.LCHAN33 when Channel(channel) is "LCHAN50",
                                    // otherwise with Rs.RCHAN33. For example, voltage 200000 on
                                    // range 0 gives 2 × 2.8 = 5.6.
                                    var fact = GetVoltage(Channel(channel)) / 100000;
                                    switch (cAMP.WholeInstance.GetRagRange(Channel(channel) == "LCHAN50" ? (uint)Rs.LCHAN33 : (uint)Rs.RCHAN33))
                                    {
                                        case 0:
                                            fact *= 2.8;
                                            break;
                                        case 1:
                                            fact *= 0.7;
                                            break;
                                        case 2:
                                            fact *= 14;
                                            break;
                                    }
                                    return fact;
                                default:
                                    // BridgeOutput returns √(P·R); for example, 4 W and 8 give √32
                                    // ≈ 5.66. Every other mode returns the v chosen in the first
                                    // switch.
                                    return mode == Work_Mode.BridgeOutput ? Math.Sqrt(spower * res) : v;
                            }
                        }
                        break;
                    default:
                        return val;
                }
                return 0;
            }
        }
        /// <summary>
        /// Rewrites the box pair for one channel (this side and the mirror side; an impedance has
        /// one box, and the second slot stays empty). A focusable box keeps or restores its typed
        /// text; a locked box is briefly made focusable, filled from the device, then locked again.
        /// </summary>
        public void ResetTextBox(string channel, string type)
        {
            reseting = true;
            NumberTextBox[] tbxs = new NumberTextBox[2];
            switch (type.ToUpper())
            {
                case "P":
                    switch (channel)
                    {
                        case "Chan10":
                            tbxs[0] = tbxPower0;
                            tbxs[1] = tbxRPower0;
                            break;
                        case "Chan11":
                            tbxs[0] = tbxPower1;
                            tbxs[1] = tbxRPower1;
                            break;
                        case "Chan12":
                            tbxs[0] = tbxPower2; 
                            tbxs[1] = tbxRPower2;
                            break;
                        case "Chan13":
                            tbxs[0] = tbxPower3;
                            tbxs[1] = tbxRPower3;
                            break;
                        case "Chan20":
                            tbxs[0] = tbxRPower0;
                            tbxs[1] = tbxPower0;
                            break;
                        case "Chan21":
                            tbxs[0] = tbxRPower1;
                            tbxs[1] = tbxPower1;
                            break;
                        case "Chan22":
                            tbxs[0] = tbxRPower2;
                            tbxs[1] = tbxPower2;
                            break;
                        case "Chan23":
                            tbxs[0] = tbxRPower3;
                            tbxs[1] = tbxPower3;
                            break;
                    }
                    // A box the user can focus keeps its own text, trimmed at the end. A locked
                    // box is unlocked together with its pair, filled with the device value, then
                    // locked again.
                    foreach (var tbx in tbxs)
                    {
                        if (tbx.tx.Focusable == true)
                        {
                            tbx.SetText(tbx.tx.Text.TrimEnd());
                        }
                        else
                        {
                            tbx.tx.Focusable = true;
                            tbxs[0].tx.Focusable = true;
                            tbxs[1].tx.Focusable = true;
                            tbx.SetText(GetPower(channel).ToString());
                            tbx.tx.Focusable = false;
                        }
                        // Any space left in the text becomes a zero; for example, " 5" becomes
                        // "05".
                        tbx.tx.Text = tbx.tx.Text.Replace(' ', '0');
                    }
                    break;
                case "U":
                    switch (channel)
                    {
                        case "Chan50":
                            tbxs[0] = tbxVoltage0;
                            tbxs[1] = tbxRVoltage0;
                            break;
                        case "Chan51":
                            tbxs[0] = tbxVoltage1;
                            tbxs[1] = tbxRVoltage1;
                            break;
                        case "Chan52":
                            tbxs[0] = tbxVoltage2;
                            tbxs[1] = tbxRVoltage2;
                            break;
                        case "Chan53":
                            tbxs[0] = tbxVoltage3;
                            tbxs[1] = tbxRVoltage3;
                            break;
                        case "Chan60":
                            tbxs[0] = tbxRVoltage0;
                            tbxs[1] = tbxVoltage0;
                            break;
                        case "Chan61":
                            tbxs[0] = tbxRVoltage1;
                            tbxs[1] = tbxVoltage1;
                            break;
                        case "Chan62":
                            tbxs[0] = tbxRVoltage2;
                            tbxs[1] = tbxVoltage2;
                            break;
                        case "Chan63":
                            tbxs[0] = tbxRVoltage3;
                            tbxs[1] = tbxVoltage3;
                            break;
                    }
                    foreach (var tbx in tbxs)
                    {
                        // A focusable voltage box is refilled from the text the voltage-limit
                        // handler saved, reformatted to three decimals: "12.5" becomes "12.500",
                        // and unparseable text gives "0.000". With nothing saved for the key, the
                        // device value is used, just as for a locked box.
                        if (tbx.tx.Focusable == true && oldVoltageValMap.GetValueOrDefault(channel) != null)
                        {
                            double val = 0;
                            double.TryParse(oldVoltageValMap[channel], out val);
                            tbx.SetText(string.Format("{0:0.000}", val));
                        }                      
                        else
                        {
                            tbx.tx.Focusable = true;
                            tbxs[0].tx.Focusable = true;
                            tbxs[1].tx.Focusable = true;
                            tbx.SetText(GetVoltage(channel).ToString());
                            tbx.tx.Focusable = false;
                        }
                        tbx.tx.Text = tbx.tx.Text.Replace(' ', '0');
                    }
                    break;
                case "I":
                    switch (channel)
                    {
                        case "Chan30":
                            tbxs[0] = tbxCurrent0;
                            tbxs[1] = tbxRCurrent0;
                            break;
                        case "Chan31":
                            tbxs[0] = tbxCurrent1;
                            tbxs[1] = tbxRCurrent1;
                            break;
                        case "Chan32":
                            tbxs[0] = tbxCurrent2;
                            tbxs[1] = tbxRCurrent2;
                            break;
                        case "Chan33":
                            tbxs[0] = tbxCurrent3;
                            tbxs[1] = tbxRCurrent3;
                            break;
                        case "Chan40":
                            tbxs[0] = tbxRCurrent0;
                            tbxs[1] = tbxCurrent0;
                            break;
                        case "Chan41":
                            tbxs[0] = tbxRCurrent1;
                            tbxs[1] = tbxCurrent1;
                            break;
                        case "Chan42":
                            tbxs[0] = tbxRCurrent2;
                            tbxs[1] = tbxCurrent2;
                            break;
                        case "Chan43":
                            tbxs[0] = tbxRCurrent3;
                            tbxs[1] = tbxCurrent3;
                            break;
                    }
                    foreach (var tbx in tbxs)
                    {
                        // Same rule as the voltage branch, using the text the current-limit
                        // handler saved.
                        if (tbx.tx.Focusable == true && oldCurrentValMap.GetValueOrDefault(channel) != null)
                        {
                            double val = 0;
                            double.TryParse(oldCurrentValMap[channel], out val);
                            tbx.SetText(string.Format("{0:0.000}", val));//保留3位小数
                        }
                        else
                        {
                            tbx.tx.Focusable = true;
                            tbxs[0].tx.Focusable = true;
                            tbxs[1].tx.Focusable = true;
                            tbx.SetText(GetCurrent(channel).ToString());
                            tbx.tx.Focusable = false;
                        }
                        tbx.tx.Text = tbx.tx.Text.Replace(' ', '0');
                    }
                    break;
                // The impedance box for a voltage key Chan50–Chan53 has no pair, so the null
                // filter skips the empty second slot. Device values are shown to two decimals; for
                // example, 7.996 becomes "8.00".
                case "OMG":
                    switch (channel)
                    {
                        case "Chan50":
                            tbxs[0] =tbxROmg0;                            
                            break;
                        case "Chan51":
                            tbxs[0] =tbxROmg1;
                            break;
                        case "Chan52":
                            tbxs[0] =tbxROmg2;
                            break;
                        case "Chan53":
                            tbxs[0] = tbxROmg3;
                            break;
                    }
                    foreach (var tbx in tbxs.Where(t => t != null))
                    {
                        if (tbx.tx.Focusable == true)
                        {
                            tbx.SetText(tbx.tx.Text.TrimEnd());
                        }
                        else
                        {
                            tbx.tx.Focusable = true;
                            tbxs[0].tx.Focusable = true;
                            tbxs[1]?.tx.Focusable = true;
                            tbx.SetText(string.Format("{0:0.00}", GetImpedance(channel)));
                            tbx.tx.Focusable = false;
                        }
                        tbx.tx.Text = tbx.tx.Text.Replace(' ', '0');
                    }
                    break;
                // Like OMG, except that a locked box copies the text of the channel's work-mode
                // combo, looked up in OmgMap.
                case "OMGMIN":
                    switch (channel)
                    {
                        case "Chan50":
                            tbxs[0] = tbxROmg0;
                            break;
                        case "Chan51":
                            tbxs[0] = tbxROmg1;
                            break;
                        case "Chan52":
                            tbxs[0] = tbxROmg2;
                            break;
                        case "Chan53":
                            tbxs[0] = tbxROmg3;
                            break;
                    }
                    foreach (var tbx in tbxs.Where(t => t != null))
                    {
                        if (tbx.tx.Focusable == true)
                        {
                            tbx.SetText(tbx.tx.Text.TrimEnd());
                        }
                        else
                        {
                            tbx.tx.Focusable = true;
                            tbxs[0].tx.Focusable = true;
                            tbxs[1]?.tx.Focusable = true;
                            tbx.SetText(OmgMap[channel].Text);
                            tbx.tx.Focusable = false;
                        }
                        tbx.tx.Text = tbx.tx.Text.Replace(' ', '0');
                    }
                    break;
                // Acts only while grdInfinity0 is visible, and takes the impedance keys
                // Chan70–Chan73 instead of voltage keys.
                case "OMG_SETTING":
                    if (grdInfinity0.Visibility == Visibility.Visible)
                    {
                        switch (channel)
                        {
                            case "Chan70":
                                tbxs[0] = tbxROmg0;
                                break;
                            case "Chan71":
                                tbxs[0] = tbxROmg1;
                                break;
                            case "Chan72":
                                tbxs[0] = tbxROmg2;
                                break;
                            case "Chan73":
                                tbxs[0] = tbxROmg3;
                                break;
                        }
                        foreach (var tbxi in tbxs.Where(t => t != null))
                        {
                            if (tbxi.tx.Focusable == true)
                            {
                                tbxi.SetText(tbxi.tx.Text.TrimEnd());
                            }
                            else
                            {
                                tbxi.tx.Focusable = true;
                                tbxs[0].tx.Focusable = true;
                                tbxs[1]?.tx.Focusable = true;
                                tbxi.SetText(string.Format("{0:0.00}", GetImpedance("Chan" + channel)));
                                tbxi.tx.Focusable = false;
                            }
                            tbxi.tx.Text = tbxi.tx.Text.Replace(' ', '0');
                        }
                    }
                    break;
            }
            reseting = false;
        }
        /// <summary>
        /// OutputMode is a single value for the whole device, so all four buttons always show the
        /// same index.
        /// </summary>
        private void ResetOutModeButton()
        {
            this.btnOutMode0.SetIndex(cAMP.WholeInstance.OutputMode);
            this.btnOutMode1.SetIndex(cAMP.WholeInstance.OutputMode);
            this.btnOutMode2.SetIndex(cAMP.WholeInstance.OutputMode);
            this.btnOutMode3.SetIndex(cAMP.WholeInstance.OutputMode);           
        }
        #endregion
        #region 电源控制
        /// <summary>
        /// Each channel's fault comes from one bit of lastFault, since (value &gt;&gt; n) % 2 == 1
        /// tests bit n. Chan10–Chan13 use bits 5 down to 2, Chan20 bit 1, Chan21 bit 0, Chan22 bit
        /// 8 and Chan23 bit 7, and the remaining current and voltage keys bit 8. For example,
        /// lastFault 0x30 sets bits 4 and 5 and flags only Chan10 and Chan11.
        /// </summary>
        internal void ResetProtectStatus()
        {
            SetStatus("Chan10", ((cAMP.WholeInstance.lastFault >> 5) % 2) == 1);
            SetStatus("Chan11", ((cAMP.WholeInstance.lastFault >> 4) % 2) == 1);
            SetStatus("Chan12", ((cAMP.WholeInstance.lastFault >> 3) % 2) == 1);
            SetStatus("Chan13", ((cAMP.WholeInstance.lastFault >> 2) % 2) == 1);
            SetStatus("Chan20", ((cAMP.WholeInstance.lastFault >> 1) % 2) == 1);
            SetStatus("Chan21", ((cAMP.WholeInstance.lastFault) % 2) == 1);
            SetStatus("Chan22", ((cAMP.WholeInstance.lastFault >> 8) % 2) == 1);
            SetStatus("Chan23", ((cAMP.WholeInstance.lastFault >> 7) % 2) == 1);
            SetStatus("Chan30", ((cAMP.WholeInstance.lastFault >> 8) % 2) == 1);
            SetStatus("Chan31", ((cAMP.WholeInstance.lastFault >> 8) % 2) == 1);
            SetStatus("Chan32", ((cAMP.WholeInstance.lastFault >> 8) % 2) == 1);
            SetStatus("Chan33", ((cAMP.WholeInstance.lastFault >> 8) % 2) == 1);
            SetStatus("Chan50", ((cAMP.WholeInstance.lastFault >> 8) % 2) == 1);
            SetStatus("Chan51", ((cAMP.WholeInstance.lastFault >> 8) % 2) == 1);
            SetStatus("Chan52", ((cAMP.WholeInstance.lastFault >> 8) % 2) == 1);
            SetStatus("Chan53", ((cAMP.WholeInstance.lastFault >> 8) % 2) == 1);
        }

        /// <summary>
        /// Enter sends the box's value as the channel's power. Basic or dual Fcz systems accept
        /// only CHAN10, CHAN11, CHAN20 and CHAN21, and mark every Enter as handled. Other systems
        /// apply the AMPDevId check below and mark Enter handled only when the value is sent.
        /// </summary>
        private void tbxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                var ch = (Channel)((NumberTextBox)sender).Tag;
                if (cSysMess.curDevice.IsBasicFczSystem || cSysMess.curDevice.IsDualFczSystem)
                {
                    if (ch == Channel.CHAN10
                        || ch == Channel.CHAN11
                        || ch == Channel.CHAN20
                        || ch == Channel.CHAN21)
                    {
                        cAMP.WholeInstance.SetPower(ch, (double)(((NumberTextBox)sender).GetValue()), false);
                    }
                    e.Handled = true;
                }
                else
                {
                    // select keeps the channel's tens digit and puts AMPDevId in the units place.
                    // For example, channel value 22 with AMPDevId 1 gives 21 and is sent, while
                    // AMPDevId 4 gives 24 and nothing is sent. SetPower receives the original
                    // channel, not select.
                    uint index = (uint)ch % 10; //第二位为0-3的数
                    var select = (uint)ch - index + cSysMess.curDevice.AMPDevId;
                    switch (select)
                    {
                        case 10:
                        case 11:
                        case 12:
                        case 13:
                        case 20:
                        case 21:
                        case 22:
                        case 23:
                            cAMP.WholeInstance.SetPower(ch, (double)(((NumberTextBox)sender).GetValue()), false);
                            e.Handled = true;
                            break;
                    }
                }

            }
        }
        private void tbxPowerPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Digits, the decimal point (either key) and Backspace pass, as does every key whose
            // code is at or below Enter, including Tab. All other keys are swallowed.
            if (e.Key >= Key.D0 && e.Key <= Key.D9 || e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9 || e.Key == Key.OemPeriod || e.Key == Key.Decimal || e.Key == Key.Back || e.Key <= Key.Enter)
            {

            }
            else
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Same acceptance rule as the Enter path, applied when the box loses focus, so leaving an
        /// edited box also sends its value; no event is marked handled.
        /// </summary>
        private void tbxPowerLostFocus(object sender, RoutedEventArgs e)
        {
            var ch = (Channel)((NumberTextBox)sender).Tag;

            if (cSysMess.curDevice.IsBasicFczSystem || cSysMess.curDevice.IsDualFczSystem)
            {
                if (ch == Channel.CHAN10
                    || ch == Channel.CHAN11
                    || ch == Channel.CHAN20
                    || ch == Channel.CHAN21)
                {
                    cAMP.WholeInstance.SetPower(ch, (double)(((NumberTextBox)sender).GetValue()), false);
                }
            }
            else
            {
                uint index = (uint)ch % 10; //第二位为0-3的数
                var select = (uint)ch - index + cSysMess.curDevice.AMPDevId;
                switch (select)
                {
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                    case 20:
                    case 21:
                    case 22:
                    case 23:
                        cAMP.WholeInstance.SetPower(ch, (double)(((NumberTextBox)sender).GetValue()), false);
                        break;
                }
            }
        }
        /// <summary>
        /// Same key filter as tbxPowerPreviewKeyDown.
        /// </summary>
        private void tbxVoltagePreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key >= Key.D0 && e.Key <= Key.D9 || e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9 || e.Key == Key.OemPeriod || e.Key == Key.Decimal || e.Key == Key.Back || e.Key <= Key.Enter)
            {

            }
            else
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Sends the box value as a voltage. Fcz systems accept CHAN50, CHAN51, CHAN60 and CHAN61,
        /// and other systems accept a tens-plus-AMPDevId value of 50–53 or 60–63. The call goes
        /// through Dispatcher.Invoke, which runs inline when already on the UI thread.
        /// </summary>
        private void tbxVoltageLostFocus(object sender, RoutedEventArgs e)
        {
            var ch = (Channel)((NumberTextBox)sender).Tag;
            if (cSysMess.curDevice.IsBasicFczSystem || cSysMess.curDevice.IsDualFczSystem)
            {
                if (ch == Channel.CHAN50
                    || ch == Channel.CHAN51
                    || ch == Channel.CHAN60
                    || ch == Channel.CHAN61)
                {
                    App.Current.Dispatcher.Invoke(new System.Action(() =>
                    {
                        cAMP.WholeInstance.SetVoltage(ch, (double)(((NumberTextBox)sender).GetValue()));
                    }));
                }               
            }
            else
            {
                App.Current.Dispatcher.Invoke(new System.Action(() =>
                {
                    uint index = (uint)ch % 10; //第二位为0-3的数
                    var select = (uint)ch - index + cSysMess.curDevice.AMPDevId;
                    switch (select)
                    {
                        case 50:
                        case 51:
                        case 52:
                        case 53:
                        case 60:
                        case 61:
                        case 62:
                        case 63:
                            cAMP.WholeInstance.SetVoltage(ch, (double)(((NumberTextBox)sender).GetValue()));
                            break;
                    }
                }));
            }
        }
        /// <summary>
        /// Empties every box on the page, including the tbxChan10 … tbxChan73 summary boxes that
        /// SetText finds by name.
        /// </summary>
        public void ClearTextBox()
        {
            tbxTemp0.ClearText();
            tbxTemp1.ClearText();
            tbxTemp2.ClearText();
            tbxTemp3.ClearText();
            tbxRTemp0.ClearText();
            tbxRTemp1.ClearText();
            tbxRTemp2.ClearText();
            tbxRTemp3.ClearText();
            tbxPower0.ClearText();
            tbxPower1.ClearText();
            tbxPower2.ClearText();
            tbxPower3.ClearText();
            tbxRPower0.ClearText();
            tbxRPower1.ClearText();
            tbxRPower2.ClearText();
            tbxRPower3.ClearText();
            tbxCurrent0.ClearText();
            tbxCurrent1.ClearText();
            tbxCurrent2.ClearText();
            tbxCurrent3.ClearText();
            tbxRCurrent0.ClearText();
            tbxRCurrent1.ClearText();
            tbxRCurrent2.ClearText();
            tbxRCurrent3.ClearText();
            tbxVoltage0.ClearText();
            tbxVoltage1.ClearText();
            tbxVoltage2.ClearText();
            tbxVoltage3.ClearText();
            tbxRVoltage0.ClearText();
            tbxRVoltage1.ClearText();
            tbxRVoltage2.ClearText();
            tbxRVoltage3.ClearText();
            tbxROmg0.ClearText();
            tbxROmg1.ClearText();
            tbxROmg2.ClearText();
            tbxROmg3.ClearText();
            tbxChan10.ClearText();
            tbxChan11.ClearText();
            tbxChan12.ClearText();
            tbxChan13.ClearText();
            tbxChan20.ClearText();
            tbxChan21.ClearText();
            tbxChan22.ClearText();
            tbxChan23.ClearText();
            tbxChan30.ClearText();
            tbxChan31.ClearText();
            tbxChan32.ClearText();
            tbxChan33.ClearText();
            tbxChan40.ClearText();
            tbxChan41.ClearText();
            tbxChan42.ClearText();
            tbxChan43.ClearText();
            tbxChan50.ClearText();
            tbxChan51.ClearText();
            tbxChan52.ClearText();
            tbxChan53.ClearText();
            tbxChan60.ClearText();
            tbxChan61.ClearText();
            tbxChan62.ClearText();
            tbxChan63.ClearText();
            tbxChan70.ClearText();
            tbxChan71.ClearText();
            tbxChan72.ClearText();
            tbxChan73.ClearText();
        }
        /// <summary>
        /// Same key filter as tbxPowerPreviewKeyDown.
        /// </summary>
        private void tbxCurrentPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key >= Key.D0 && e.Key <= Key.D9 || e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9 || e.Key == Key.OemPeriod || e.Key == Key.Decimal || e.Key == Key.Back || e.Key <= Key.Enter)
            {

            }
            else
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Current counterpart of the voltage handler. Fcz systems accept CHAN30, CHAN31, CHAN40
        /// and CHAN41, and other systems accept a tens-plus-AMPDevId value of 30–33 or 40–43.
        /// </summary>
        private void tbxCurrentLostFocus(object sender, RoutedEventArgs e)
        {
            var ch = (Channel)((NumberTextBox)sender).Tag;
            if (cSysMess.curDevice.IsBasicFczSystem || cSysMess.curDevice.IsDualFczSystem)
            {
                if (ch == Channel.CHAN30
                    || ch == Channel.CHAN31
                    || ch == Channel.CHAN40
                    || ch == Channel.CHAN41)
                {
                    cAMP.WholeInstance.SetCurrent(ch, (double)(((NumberTextBox)sender).GetValue()));
                }
            }
            else
            {
                uint index = (uint)ch % 10; //第二位为0-3的数
                var select = (uint)ch - index + cSysMess.curDevice.AMPDevId;
                switch (select)
                {
                    case 30:
                    case 31:
                    case 32:
                    case 33:
                    case 40:
                    case 41:
                    case 42:
                    case 43:
                        cAMP.WholeInstance.SetCurrent(ch, (double)(((NumberTextBox)sender).GetValue()));
                        break;
                }
            }
        }
        /// <summary>
        /// Sends the chosen index as the channel's work mode, cast straight to Work_Mode, so index
        /// 3 sends (Work_Mode)3. Acceptance follows the voltage rule: CHAN50, CHAN51, CHAN60 and
        /// CHAN61 on Fcz systems, and a tens-plus-AMPDevId value of 50–53 or 60–63 elsewhere.
        /// </summary>
        private void comOmg_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var ch = (Channel)((MyComboBox)sender).Tag;
            // A mode the box was given from the device (ResetWorkMode) is not sent back.
            if ((int)cAMP.WholeInstance.GetWorkMode(ch) == ((MyComboBox)sender).SelectedIndex)
            {
                return;
            }
            if (cSysMess.curDevice.IsBasicFczSystem || cSysMess.curDevice.IsDualFczSystem)
            {
                if (ch == Channel.CHAN50
                    || ch == Channel.CHAN51
                    || ch == Channel.CHAN60
                    || ch == Channel.CHAN61)
                {
                    cAMP.WholeInstance.SetWorkMode(true, ch, (Work_Mode)(((MyComboBox)sender).SelectedIndex));
                }
            }
            else
            {
                uint index = (uint)ch % 10; //第二位为0-3的数
                var select = (uint)ch - index + cSysMess.curDevice.AMPDevId;
                switch (select)
                {
                    case 50:
                    case 51:
                    case 52:
                    case 53:
                    case 60:
                    case 61:
                    case 62:
                    case 63:
                        cAMP.WholeInstance.SetWorkMode(true, ch, (Work_Mode)(((MyComboBox)sender).SelectedIndex));
                        break;
                }
            }
        }

        /// <summary>
        /// Turns power limiting for the channel the other way from what its button shows, using the
        /// same last-digit device remapping as the text boxes.
        /// </summary>
        private void btnLimit_Click(object sender, RoutedEventArgs e)
        {
            var btn = (SelectableButton)sender;
            var dId = cSysMess.curDevice.AMPDevId;
            var ch = (Channel)btn.Tag;
            uint index = (uint)ch % 10; //第二位为0-3的数
            // For example, channel value 13 with AMPDevId 2 gives 12 and the change is sent; the
            // same channel with AMPDevId 6 gives 16 and the click does nothing.
            var select = (uint)ch - index + dId;
            switch (select)
            {
                case 10:
                case 11:
                case 12:
                case 13:
                case 20:
                case 21:
                case 22:
                case 23:
                    cAMP.WholeInstance.SetPowerEnabled(ch, !btn.IsSelected);
                    break;
            }
        }
        /// <summary>
        /// Only tens digit 5 with AMPDevId 0–3, giving 50–53, is accepted; the 60s are not among
        /// the cases.
        /// </summary>
        private void btnOutMode_Click(object sender, RoutedEventArgs e)
        {
            var btn = (SelectableButton)sender;
            var dId = cSysMess.curDevice.AMPDevId;
            var ch = (Channel)btn.Tag;
            uint index = (uint)ch % 10; //第二位为0-3的数
            var select = (uint)ch - index + dId;
            switch (select)
            {
                case 50:
                case 51:
                case 52:
                case 53:
                    // A single OutputMode flag is shared by the whole device, so every accepted
                    // output-mode button turns the same value the other way from what it shows.
                    cAMP.WholeInstance.OutputMode = !btn.IsSelected;
                    break;
            }
        }
        #endregion
        #region 状态更新过程
        /// <summary>
        /// Applies a limit status for a key such as "Chan21". A non-zero val turns the key's light
        /// red and switches power limiting off for its channel. Zero turns the light lime and, for
        /// power, voltage and current keys, may start a limit read. All of this runs synchronously
        /// on the UI thread.
        /// </summary>
        public void SetLimit(string ch,uint val)
        {
            var dId = cSysMess.curDevice.AMPDevId;
            // channel is AMPDevId plus the number after "Chan"; for example, "Chan21" with
            // AMPDevId 0 gives Channel value 21. Both parses need digits, so a key containing a
            // letter there throws FormatException.
            var channel = (Channel)dId + uint.Parse(ch.Substring(4));
            var selectIndex = uint.Parse(ch.Substring(5));
            // The switch key is the tens character followed by the parsed last digit, so "Chan21"
            // switches on "21".
            switch (ch.Substring(4,1)+selectIndex)
            {
                case "10":                   
                case "11":                    
                case "12":                    
                case "13":                    
                case "20":                                       
                case "21":                    
                case "22":                    
                case "23":
                    App.Current.Dispatcher.Invoke(new System.Action(() =>
            {	
					if (val != 0)
					{
						LightMap[ch].Light = Colors.Red;//状态灯
                        cAMP.WholeInstance.SetPowerEnabled(channel, false);
					}			
					else 
					{
						LightMap[ch].Light = Colors.Lime;
						// A read starts only when channel equals one of LCHAN70–LCHAN73 or
						// RCHAN70–RCHAN73 and the limit button with the same last digit is
						// selected. The key is then marked pending with 0, and that 0 is the value
						// DataReceive_ReadPowerLimitEvents writes when the reply arrives.
						powerLimitKey = ch;
						if (channel==Channel.LCHAN70&&btnLimit0.IsSelected)
						{
                            cAMP.WholeInstance.GetOneParams((int)Rs.LCHAN60);
							powerLimitMap[ch] = 0;
						}
						else if(channel == Channel.LCHAN71&&btnLimit1.IsSelected) 
						{
                            cAMP.WholeInstance.GetOneParams((int)Rs.LCHAN61);
							powerLimitMap[ch] = 0;
						}
						else if(channel == Channel.LCHAN72&&btnLimit2.IsSelected) 
						{
                            cAMP.WholeInstance.GetOneParams((int)Rs.LCHAN62);
							powerLimitMap[ch] = 0;
						}
						else if(channel == Channel.LCHAN73&&btnLimit3.IsSelected) 
						{
                            cAMP.WholeInstance.GetOneParams((int)Rs.LCHAN63);
							powerLimitMap[ch] = 0;
						}
						else if(channel == Channel.RCHAN70&&btnLimit0.IsSelected) 
						{
                            cAMP.WholeInstance.GetOneParams((int)Rs.RCHAN60);
							powerLimitMap[ch] = 0;
						}
						else if(channel == Channel.RCHAN71&&btnLimit1.IsSelected) 
						{
                            cAMP.WholeInstance.GetOneParams((int)Rs.RCHAN61);
							powerLimitMap[ch] = 0;
						}
						else if(channel == Channel.RCHAN72&&btnLimit2.IsSelected) 
						{
                            cAMP.WholeInstance.GetOneParams((int)Rs.RCHAN62);
							powerLimitMap[ch] = 0;
						}
						else if(channel == Channel.RCHAN73&&btnLimit3.IsSelected) 
						{
                            cAMP.WholeInstance.GetOneParams((int)Rs.RCHAN63);
							powerLimitMap[ch] = 0;
						}
					}
            }));
                    break;
                case "50":
                    
                case "51":
                    
                case "52":
                    
                case "53":
                    
                case "60":
                    
                case "61":
                    
                case "62":
                    
                case "63":
                    App.Current.Dispatcher.Invoke(new System.Action(() =>
                    {
					if (val != 0)
					{
						LightMap[ch].Light = Colors.Red;
                        cAMP.WholeInstance.SetPowerEnabled(channel, false);
					}			
					else 
					{
						LightMap[ch].Light = Colors.Lime;
						voltageLimitKey = ch;
						Channel chan = new Channel();
                        // ch[5] is the key's last digit, so this branch only sees '0'–'3'.
                        // "Chan51" and "Chan61" pick LCHAN113, "Chan52" picks LCHAN114, and
                        // "Chan50" picks RCHAN120.
                        switch (ch[5])
						{
							case '1':
								chan = Channel.LCHAN113;
								break;
							case '2':
								chan = Channel.LCHAN114;
								break;
							case '3':
								chan = Channel.LCHAN115;
								break;
							case '4':
								chan = Channel.LCHAN116;
								break;
							case '5':
								chan = Channel.LCHAN117;
								break;
							case '6':
								chan = Channel.LCHAN118;
								break;
							case '7':
								chan = Channel.LCHAN119;
								break;
                            case '8':
                                chan = Channel.LCHAN120;
                                break;
                            case '9':
                                chan = Channel.RCHAN110;
                                break;
                            case 'A':
                                chan = Channel.RCHAN111;
                                break;
                            case 'B':
                                chan = Channel.RCHAN112;
                                break;
                            case 'C':
                                chan = Channel.RCHAN113;
                                break;
                            case 'D':
                                chan = Channel.RCHAN114;
                                break;
                            case 'E':
                                chan = Channel.LCHAN115;
                                break;
                            case 'F':
                                chan = Channel.RCHAN116;
                                break;
                            case '0':
                                chan = Channel.RCHAN120;
                                break;
						}
						// The parameter requested is chan + 5 when chan's numeric value is above
						// 115, otherwise chan + 6. Unlike the power branch, the request is made
						// without any button check.
						if ((int)chan > 115)
						{
                            cAMP.WholeInstance.GetOneParams((int)(chan + 5));
						}
						else
						{
                            cAMP.WholeInstance.GetOneParams((int)(chan + 6));
						}
						voltageLimitMap[ch] = 0;
					}
            }));
                    break;
                case "70":
                    
                case "71":
                    
                case "72":
                    
                case "73":
                    
                case "80":
                    
                case "81":
                    
                case "82":
                    
                case "83":
                    
                case "90":
                    
                case "91":
                    
                case "92":
                    
                case "93":
                    
                case "B0":
                    
                case "B1":
                    
                case "B2":
                    
                case "B3":
                    
                case "C0":
                    
                case "C1":
                    
                case "C2":
                    
                case "C3":
                    App.Current.Dispatcher.Invoke(new System.Action(() =>
                    {
					// Keys in this branch only set the light and, on a non-zero val, switch power
					// limiting off; no read is started.
					if (val != 0)
					{
						LightMap[ch].Light = Colors.Red;
                        cAMP.WholeInstance.SetPowerEnabled(channel, false);
					}			
					else 
					{
						LightMap[ch].Light = Colors.Lime;
					}
            }));
                    break;
                case "30":
                    
                case "31":
                    
                case "32":
                    
                case "33":
                    
                case "40":
                    
                case "41":
                    
                case "42":
                    
                case "43":
                    App.Current.Dispatcher.Invoke(new System.Action(() =>
                    {
					if (val != 0)
					{
						LightMap[ch].Light = Colors.Red;
                        cAMP.WholeInstance.SetPowerEnabled(channel, false);
					}			
					else 
					{
						LightMap[ch].Light = Colors.Lime;
						// Works like the power branch, with the LCHAN30–33 and RCHAN30–33
						// channels, the Rs LCHAN160… parameters and currentLimitMap.
						currentLimitKey = ch;
						if (channel == Channel.LCHAN30 && btnLimit0.IsSelected) 
						{
                            cAMP.WholeInstance.GetOneParams((int)Rs.LCHAN160);
							currentLimitMap[ch] = 0;
						}
						else if(channel == Channel.LCHAN31 && btnLimit1.IsSelected) 
						{
                            cAMP.WholeInstance.GetOneParams((int)Rs.LCHAN161);
							currentLimitMap[ch] = 0;
						}
						else if(channel == Channel.LCHAN32 && btnLimit2.IsSelected) 
						{
                            cAMP.WholeInstance.GetOneParams((int)Rs.LCHAN162);
							currentLimitMap[ch] = 0;
						}
						else if(channel == Channel.LCHAN33 && btnLimit3.IsSelected) 
						{
                            cAMP.WholeInstance.GetOneParams((int)Rs.LCHAN163);
							currentLimitMap[ch] = 0;
						}
						else if(channel == Channel.RCHAN30 && btnLimit0.IsSelected) 
						{
                            cAMP.WholeInstance.GetOneParams((int)Rs.RCHAN160);
							currentLimitMap[ch] = 0;
						}
						else if(channel == Channel.RCHAN31 && btnLimit1.IsSelected) 
						{
                            cAMP.WholeInstance.GetOneParams((int)Rs.RCHAN161);
							currentLimitMap[ch] = 0;
						}
						else if(channel == Channel.RCHAN32 && btnLimit2.IsSelected) 
						{
                            cAMP.WholeInstance.GetOneParams((int)Rs.RCHAN162);
							currentLimitMap[ch] = 0;
						}
						else if(channel == Channel.RCHAN33 && btnLimit3.IsSelected) 
						{
                            cAMP.WholeInstance.GetOneParams((int)Rs.RCHAN163);
							currentLimitMap[ch] = 0;
						}
					}
            }));
                    break;
            }
        }
        /// <summary>
        /// Only the left voltage keys have output-mode buttons. A non-zero val shows the OutMode1
        /// caption and zero shows OutMode2; any other key is ignored.
        /// </summary>
        public void SetOutMode(string ch, uint val)
        {
            switch (ch)
            {
                case "Chan50":
                case "Chan51":
                case "Chan52":
                case "Chan53":
                    if (val != 0)
                    {
                        OutModeButtonMap[ch].Text = GetText("OutMode1");
                    }
                    else
                    {
                        OutModeButtonMap[ch].Text = GetText("OutMode2");
                    }
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Before editing starts, asks the device for the parameter 50 past the channel; for
        /// example, value 12 asks for 62. It uses the same acceptance rules as the power LostFocus
        /// handler.
        /// </summary>
        private void tbxPowerGotFocus(object sender, RoutedEventArgs e)
        {
            var ch = (Channel)((NumberTextBox)sender).Tag;

            if (cSysMess.curDevice.IsBasicFczSystem || cSysMess.curDevice.IsDualFczSystem)
            {
                if (ch == Channel.CHAN10
                    || ch == Channel.CHAN11
                    || ch == Channel.CHAN20
                    || ch == Channel.CHAN21)
                {
                    cAMP.WholeInstance.GetOneParams((int)(ch + 50));//获取文本框获焦前的初始最大最小值
                }
            }
            else
            {
                uint index = (uint)ch % 10; //第二位为0-3的数
                var select = (uint)ch - index + cSysMess.curDevice.AMPDevId;
                switch (select)
                {
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                    case 20:
                    case 21:
                    case 22:
                    case 23:
                        cAMP.WholeInstance.GetOneParams((int)(ch + 50));
                        break;
                }
            }
        }

        /// <summary>
        /// Asks for the parameter 60 past the channel when it is at or below CHAN70, and 50 past it
        /// otherwise; for example, value 51 asks for 111 in the first case.
        /// </summary>
        private void tbxVoltageGotFocus(object sender, RoutedEventArgs e)
        {
            var ch = (Channel)((NumberTextBox)sender).Tag;
            if (cSysMess.curDevice.IsBasicFczSystem || cSysMess.curDevice.IsDualFczSystem)
            {
                if (ch == Channel.CHAN50
                    || ch == Channel.CHAN51
                    || ch == Channel.CHAN60
                    || ch == Channel.CHAN61)
                {
                    if (ch <= Channel.CHAN70)
                    {
                        cAMP.WholeInstance.GetOneParams((int)ch + 60);
                    }
                    else
                    {
                        cAMP.WholeInstance.GetOneParams((int)ch + 50);
                    }
                }
            }
            else
            {
                uint index = (uint)ch % 10; //第二位为0-3的数
                var select = (uint)ch - index + cSysMess.curDevice.AMPDevId;
                switch (select)
                {
                    case 50:
                    case 51:
                    case 52:
                    case 53:
                    case 60:
                    case 61:
                    case 62:
                    case 63:
                        if (ch <= Channel.CHAN70)
                        {
                            cAMP.WholeInstance.GetOneParams((int)ch + 60);
                        }
                        else
                        {
                            cAMP.WholeInstance.GetOneParams((int)ch + 50);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Asks for the parameter 130 past the channel; for example, value 31 asks for 161.
        /// </summary>
        private void tbxCurrentGotFocus(object sender, RoutedEventArgs e)
        {
            var ch = (Channel)((NumberTextBox)sender).Tag;
            if (cSysMess.curDevice.IsBasicFczSystem || cSysMess.curDevice.IsDualFczSystem)
            {
                if (ch == Channel.CHAN30
                    || ch == Channel.CHAN31
                    || ch == Channel.CHAN40
                    || ch == Channel.CHAN41)
                {
                    cAMP.WholeInstance.GetOneParams((int)ch + 130);
 
                }
            }
            else
            {
                uint index = (uint)ch % 10; //第二位为0-3的数
                var select = (uint)ch - index + cSysMess.curDevice.AMPDevId;
                switch (select)
                {
                    case 30:
                    case 31:
                    case 32:
                    case 33:
                    case 40:
                    case 41:
                    case 42:
                    case 43:
                        cAMP.WholeInstance.GetOneParams((int)ch + 130);
                        break;
                }
            }
        }
        #region 阻抗低量程
        /// <summary>
        /// When the box loses focus, sends the combo's range for that box's side. Fcz systems
        /// accept LCHAN39 and RCHAN39, and other systems accept a tens-plus-AMPDevId value of 190
        /// or 200.
        /// </summary>
        private void tbxHighR_LostFocus(object sender, RoutedEventArgs e)
        {
            var ch = (Channel)((NumberTextBox)sender).Tag;
            if (cSysMess.curDevice.IsBasicFczSystem || cSysMess.curDevice.IsDualFczSystem)
            {
                if (ch == Channel.LCHAN39
                    || ch == Channel.RCHAN39)
                {
                    SetHighR(HighRParam(ch));
                }
            }
            else
            {
                uint index = (uint)ch % 10; //第二位为0-3的数
                var select = (uint)ch - index + cSysMess.curDevice.AMPDevId;
                switch (select)
                {
                    case 190:
                    case 200:
                        SetHighR(HighRParam(ch));
                        break;
                }
            }
        }

        /// <summary>
        /// Enter sends the range for the box's side without the system or AMPDevId check of the
        /// LostFocus path, and leaves the key unhandled.
        /// </summary>
        private void tbxHighR_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                SetHighR(HighRParam((Channel)((NumberTextBox)sender).Tag));
            }
        }

        /// <summary>The high-impedance range parameter of a box's side (LCHAN39 or RCHAN39).</summary>
        private static Rs HighRParam(Channel ch)
        {
            // Every channel other than RCHAN39 falls through to the left parameter.
            return ch == Channel.RCHAN39 ? Rs.RCHAN39 : Rs.LCHAN39;
        }

        /// <summary>
        /// The range chosen goes to both sides, as the combo shows both (ResetComboBox); nothing
        /// is sent while it is set from the device.
        /// </summary>
        private void comHighR_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (highRFromDevice)
            {
                return;
            }
            // The left side goes first, and each SetHighR call re-selects the item from what the
            // device reports for that side.
            SetHighR(Rs.LCHAN39);
            SetHighR(Rs.RCHAN39);
        }
        #endregion
        /// <summary>
        /// Writes one reading into its boxes on the UI thread, and does nothing while
        /// cSysMess.strCmd is null or empty. The value is formatted to three decimals (12.3456
        /// gives "12.346") and goes to the summary box found by name and to the key's map box. Keys
        /// outside the switch reach only the summary box, and the maps must already be filled by
        /// ResetTextBox().
        /// </summary>
        internal void SetText(string chan, string unit, double val)
        {
            // The lock is held across the synchronous Invoke, so a second caller waits until the
            // UI thread has written this value.
            lock (this)
            {
                if (!string.IsNullOrEmpty(cSysMess.strCmd))
                {
                    App.Current.Dispatcher.Invoke(new System.Action(() =>
                    {
                        var dm = val.ToString("0.000");
                        // The summary field of chan (tbxChan10 … tbxChan73) shows its latest value.
                        NumberTextBox latest = FindName("tbx" + chan) as NumberTextBox;
                        if (latest != null)
                        {
                            latest.txtCAMP.Text = dm;
                        }
                        // A °C reading for Chan10 or Chan20 fills the four temperature boxes of its
                        // side, to two decimals with a °C suffix.
                        if (unit == "°C" && chan.Contains("Chan10"))
                        {
                            tbxTemp0.txtCAMP.Text = val.ToString("0.00") + "°C";
                            tbxTemp1.txtCAMP.Text = val.ToString("0.00") + "°C";
                            tbxTemp2.txtCAMP.Text = val.ToString("0.00") + "°C";
                            tbxTemp3.txtCAMP.Text = val.ToString("0.00") + "°C";
                        }
                        else if (unit == "°C" && chan.Contains("Chan20"))
                        {
                            tbxRTemp0.txtCAMP.Text = val.ToString("0.00") + "°C";
                            tbxRTemp1.txtCAMP.Text = val.ToString("0.00") + "°C";
                            tbxRTemp2.txtCAMP.Text = val.ToString("0.00") + "°C";
                            tbxRTemp3.txtCAMP.Text = val.ToString("0.00") + "°C";
                        }
                        switch (chan)
                        {
                            case "Chan10":
                                PMap["Chan10"].SetText(dm);
                                break;
                            case "Chan11":
                                PMap["Chan11"].SetText(dm);
                                break;
                            case "Chan12":
                                PMap["Chan12"].SetText(dm);
                                break;
                            case "Chan13":
                                PMap["Chan13"].SetText(dm);
                                break;
                            case "Chan20":
                                PMap["Chan20"].SetText(dm);
                                break;
                            case "Chan21":
                                PMap["Chan21"].SetText(dm);
                                break;
                            case "Chan22":
                                PMap["Chan22"].SetText(dm);
                                break;
                            case "Chan23":
                                PMap["Chan23"].SetText(dm);
                                break;
                            case "Chan50":
                                UMap["Chan50"].SetText(dm);
                                break;
                            case "Chan51":
                                UMap["Chan51"].SetText(dm);
                                break;
                            case "Chan52":
                                UMap["Chan52"].SetText(dm);
                                break;
                            case "Chan53":
                                UMap["Chan53"].SetText(dm);
                                break;
                            case "Chan60":
                                UMap["Chan60"].SetText(dm);
                                break;
                            case "Chan61":
                                UMap["Chan61"].SetText(dm);
                                break;
                            case "Chan62":
                                UMap["Chan62"].SetText(dm);
                                break;
                            case "Chan63":
                                UMap["Chan63"].SetText(dm);
                                break;
                            case "Chan30":
                                IMap["Chan30"].SetText(dm);
                                break;
                            case "Chan31":
                                IMap["Chan31"].SetText(dm);
                                break;
                            case "Chan32":
                                IMap["Chan32"].SetText(dm);
                                break;
                            case "Chan33":
                                IMap["Chan33"].SetText(dm);
                                break;
                            case "Chan40":
                                IMap["Chan40"].SetText(dm);
                                break;
                            case "Chan41":
                                IMap["Chan41"].SetText(dm);
                                break;
                            case "Chan42":
                                IMap["Chan42"].SetText(dm);
                                break;
                            case "Chan43":
                                IMap["Chan43"].SetText(dm);
                                break;
                            case "Chan70":
                                ROmgMap["Chan70"].SetText(dm);
                                break;
                            case "Chan71":
                                ROmgMap["Chan71"].SetText(dm);
                                break;
                            case "Chan72":
                                ROmgMap["Chan72"].SetText(dm);
                                break;
                            case "Chan73":
                                ROmgMap["Chan73"].SetText(dm);
                                break;
                        }
                    }));
                }
            }
        }
        /// <summary>
        /// Sends range 0 or 1 for the selected item to the side's parameter reg, then re-selects
        /// the item that matches what the device keeps there, so the combo reflects the device
        /// state.
        /// </summary>
        private void SetHighR(Rs reg)
        {
            // With item one selected, range 0 is sent, and with item two, range 1. With neither
            // selected nothing is sent, but the re-selection below still runs.
            if (cAMP.WholeInstance != null)
            {
                if (_cbiHighR.IsSelected)
                {
                    cAMP.WholeInstance.SetH_Impedance(reg, 0);
                }
                else if (_cbiHighR2.IsSelected)
                {
                    cAMP.WholeInstance.SetH_Impedance(reg, 1);
                }
                // The selection is then set from the device's value for reg; any value other than
                // 0 or 1 leaves the selection as it is.
                if (cAMP.WholeInstance.GetParam(reg) == 0)
                {
                    _cbiHighR.IsSelected = true;
                }
                else if (cAMP.WholeInstance.GetParam(reg) == 1)
                {
                    _cbiHighR2.IsSelected = true;
                }
            }
        }
    }
}

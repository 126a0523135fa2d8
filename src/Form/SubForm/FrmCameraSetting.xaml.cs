/*
 * Lets the user set up camera tracking for the device whose channel equals the window's Title, and
 * drive that camera by hand. On load, the port, address, protocol and microphone selectors are
 * filled and set from the stored parameters, while the loading flag holds back the write-back
 * handlers. After that, each change is written to CamTrackProRegulator and pushed by Update. The
 * pan, tilt, zoom, focus and iris buttons store a command in a slot of the matching ParamsDefine
 * with Commd and send it through TcpOperate on a background thread. A press sends a direction and
 * a release sends 0, and presets go out the same way through slot 5.
 */
using WpfApp.Commonality;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using WpfApp.Control;
using CommonModule;
using DevOperate;
using System.Threading;
using WpfApp.Properties;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmCameraSetting.xaml 的交互逻辑
    /// </summary>
    public partial class FrmCameraSetting : FrmWinBase
    {
        /// <summary>
        /// Protocol values of the first camera as strings, in the same order as comProtocol's
        /// items, so an item index reads its protocol here. EnumMap fills it on load.
        /// </summary>
        private List<string> proList = new List<string>();
        /// <summary>
        /// The same list for comProtocol2, in comProtocol2's item order.
        /// </summary>
        private List<string> proList2 = new List<string>();
        private List<string> portList = new List<string>();
        /// <summary>
        /// True while FrmCameraSetting_Loaded sets selections in code. The mic-number and port
        /// handlers return at once during that time, so a half-set form is not written back.
        /// </summary>
        private bool loading = false;
        public FrmCameraSetting()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the port and protocol lists first, then takes the settings the device keeps
        /// (CamTrackProRegulator.Load) and selects them: the first camera's port, address and
        /// protocol from the ParamsDefine whose Channel matches this window's Title, the second
        /// camera's and the microphones' from CamTrackProRegulator.
        /// </summary>
        private void FrmCameraSetting_Loaded(object sender, RoutedEventArgs e)
        {;
            // Set before any selector is filled, since filling and selecting raise
            // SelectionChanged.
            loading = true;
            SerialPortType.EnumMap(this.comPort.ItemsSource);
            SerialPortType.EnumMap(this.comPort2.ItemsSource);
            // The second argument picks the camera's protocol set. The list receives the protocol
            // values in item order and is read by index in the selection lines below and in
            // UpdateCamTrackCommParamSet.
            CameraProtocol.EnumMap(this.comProtocol.ItemsSource, 1, this.proList);
            CameraProtocol.EnumMap(this.comProtocol2.ItemsSource, 2, this.proList2);
            try
            {
                this.Regulator?.Load();
                foreach (ParamsDefine d in CodeManage.g_DeviceParam.regulateParams)
                {
                    // Every ParamsDefine whose Channel equals the Title is applied in turn, so
                    // with duplicates the last one's values stay selected.
                    if (d.Channel == this.Title)
                    {
                        this.comDefault.SelectedValue = CodeMapping.Find(d.Port, this.comPort.CodeTable);
                        this.comDefault2.SelectedValue = CodeMapping.Find(CamTrackProRegulator.Port2, this.comPort2.CodeTable);
                        this.comPort.SelectedValue = CodeMapping.Find(d.Port, this.comPort.CodeTable);
                        this.comPort2.SelectedValue = CodeMapping.Find(CamTrackProRegulator.Port2, this.comPort2.CodeTable);
                        // The address list depends on the port, so it is rebuilt before an address
                        // is selected. The stored address is a position in that list, e.g. Address
                        // 2 selects the third entry.
                        this.comAddress.ItemsSource = InSetting.AddressSet(CodeMapping.Find(d.Port, this.comPort.CodeTable));
                        this.comAddress2.ItemsSource = InSetting.AddressSet(CodeMapping.Find(CamTrackProRegulator.Port2, this.comPort2.CodeTable));
                        this.comAddress.SelectedValue = InSetting.AddressSet(CodeMapping.Find(d.Port, this.comPort.CodeTable))[d.Address];
                        this.comAddress2.SelectedValue = InSetting.AddressSet(CodeMapping.Find(CamTrackProRegulator.Port2, this.comPort2.CodeTable))[CamTrackProRegulator.Address2];
                        // CodeMapping.Find turns the stored protocol code into a position in the
                        // combo's code table, and the proList string at that position is the value
                        // the combo selects.
                        this.comProtocol.SelectedValue = this.proList[CodeMapping.Find(d.Protocol, this.comProtocol.CodeTable)];
                        this.comProtocol2.SelectedValue = this.proList2[CodeMapping.Find(CamTrackProRegulator.Protocol2, this.comProtocol2.CodeTable)];
                        // Mic count and default mic are stored as item positions, so 0 selects the
                        // first entry.
                        this.comMicNum.SelectedIndex = CamTrackProRegulator.MicNum;
                        this.comDefMic.SelectedIndex = CamTrackProRegulator.DefaultMic;
                    }
                }
            }
            catch (System.Exception)
            {
            }
            // Cleared only after all selections are made, so later changes by the user reach the
            // handlers.
            loading = false;
        }

        private void BtnMicSettingOK_Click(object sender, RoutedEventArgs e)
        {
            // Writes the port, address and protocol of both cameras again from the selectors.
            this.UpdateCamTrackCommParamSet();
        }

        private void ComMicNum_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.loading)
            {
                return;
            }
            // Each regulator whose Title matches gets its own Update call, while the value itself
            // lands in CamTrackProRegulator.MicNum each time rather than in the indexed entry.
            for (int i = 0; i < CamTrackProRegulator.ReguParNum; i++)
            {
                if (CodeManage.g_CamTrackProRegulator[i].Title == this.Title)
                {
                    // The selected position becomes the mic count as a byte: the first item gives
                    // 0.
                    CamTrackProRegulator.MicNum = (byte)this.comMicNum.SelectedIndex;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Copies both cameras' settings from the selectors into CamTrackProRegulator and calls
        /// Update once per regulator whose Title equals the window's. It must run only when the
        /// selectors hold a full setting, which is why com_SelectionChanged picks an address first.
        /// </summary>
        private void UpdateCamTrackCommParamSet()
        {
            for (int i = 0; i < CamTrackProRegulator.ReguParNum; i++)
            {
                if (CodeManage.g_CamTrackProRegulator[i].Title == this.Title)
                {
                    // A port with nothing selected keeps its previous value, as a protocol does.
                    if (this.comPort.SelectedValue != null)
                        CamTrackProRegulator.Port = CodeMapping.Find((int)this.comPort.SelectedValue, this.comPort.CodeTable);
                    if (this.comPort2.SelectedValue != null)
                        CamTrackProRegulator.Port2 = CodeMapping.Find((int)this.comPort2.SelectedValue, this.comPort2.CodeTable);
                    // Addresses are kept as positions in the list InSetting.AddressSet gives for
                    // the port, the same form FrmCameraSetting_Loaded reads back.
                    CamTrackProRegulator.Address = (byte)this.comAddress.SelectedIndex;
                    CamTrackProRegulator.Address2 = (byte)this.comAddress2.SelectedIndex;
                    if (this.comProtocol.SelectedIndex >= 0)
                    {
                        // The protocol is the proList string at the chosen position, converted to
                        // a byte. For example, a list holding "0" and "5" with the second item
                        // chosen stores 5.
                        CamTrackProRegulator.Protocol = Convert.ToByte(this.proList[(int)this.comProtocol.SelectedIndex]);
                    }
                    if (this.comProtocol2.SelectedIndex >= 0)
                    {
                        CamTrackProRegulator.Protocol2 = Convert.ToByte(this.proList2[(int)this.comProtocol2.SelectedIndex]);
                    }
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Keeps the speed in slot 3 of the camera parameter; it goes with the next move. The
        /// sender is the inner slider of sliderSpeed.
        /// </summary>
        private void SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            foreach (ParamsDefine d in CodeManage.g_DeviceParam.regulateParams)
            {
                if (d.Channel == this.Title)
                {
                    // The slider value is truncated to an int, e.g. 12.7 becomes 12.
                    d.Commd(3, (int)this.sliderSpeed.SliderValue);
                }
            }
        }

        /// <summary>
        /// Has no loading check, so the selection made on load writes the just-read DefaultMic back
        /// unchanged. This handler calls no Update itself.
        /// </summary>
        private void comDefMic_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            byte num = (byte)this.comDefMic.SelectedIndex;
            CamTrackProRegulator.DefaultMic = num;
        }

        private void FrmCameraSetting_Closed(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Sends the CAMERA_PRESET command with type (0 save, 2 recall, 3 clear) in slot 5 of the
        /// camera parameter.
        /// </summary>
        private void SendPreset(byte type)
        {
            foreach (ParamsDefine d in CodeManage.g_DeviceParam.regulateParams)
            {
                if (d.Channel == this.Title)
                {
                    // Slot 5 is set before the thread starts, so the message carries this preset
                    // type.
                    d.Commd(5, type);
                    // The delegate captures d, which in a foreach is a fresh variable each pass,
                    // so each thread sends its own matching parameter. v stays unused because
                    // Start is called without an argument.
                    Thread thread = new Thread((ParameterizedThreadStart)delegate (object v)
                    {
                        TcpOperate.SendControlMessage(TcpOperate.ControlType.CAMERA_PRESET, d as ParamsDefine, this.Title);
                    });
                    // A background thread does not keep the process alive if the application exits
                    // during a slow send.
                    thread.IsBackground = true;
                    thread.Start();
                }
            }
        }

        private void btnUse_Click(object sender, RoutedEventArgs e)
        {
            this.SendPreset(2);
        }
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            this.SendPreset(0);
        }
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            this.SendPreset(3);
        }
        /// <summary>
        /// Slot 0 of the device value holds the iris command, slot 1 focus, slot 2 zoom, slot 3 the
        /// speed and slot 4 the motion direction; 0 stops.
        /// </summary>
        private void CamIrisSet(byte iris)
        {
            foreach (ParamsDefine d in CodeManage.g_DeviceParam.regulateParams)
            {
                if (d.Channel == this.Title)
                {
                    // Sends only on a change, so a repeated press or release of the same kind is
                    // not resent. A press after a release is always sent, because the release
                    // stored 0.
                    if (d.GetDevValue(0) != iris)
                    {
                        d.Commd(0, (int)iris);
                        Thread thread = new Thread((ParameterizedThreadStart)delegate (object v)
                        {
                            TcpOperate.SendControlMessage(TcpOperate.ControlType.MANUAL_ADJUST_CONTROL, d as ParamsDefine, this.Title);
                        });
                        thread.IsBackground = true;
                        thread.Start();
                    }
                }
            }
        }
        private void CamFocusSet(byte focus)
        {
            foreach (ParamsDefine d in CodeManage.g_DeviceParam.regulateParams)
            {
                if (d.Channel == this.Title)
                {
                    if (d.GetDevValue(1) != focus)
                    {
                        d.Commd(1, (int)focus);
                        Thread thread = new Thread((ParameterizedThreadStart)delegate (object v)
                        {
                            TcpOperate.SendControlMessage(TcpOperate.ControlType.MANUAL_ADJUST_CONTROL, d as ParamsDefine, this.Title);
                        });
                        thread.IsBackground = true;
                        thread.Start();
                    }
                }
            }
        }
        private void CamZoomSet(byte zoom)
        {
            foreach (ParamsDefine d in CodeManage.g_DeviceParam.regulateParams)
            {
                if (d.Channel == this.Title)
                {
                    if (d.GetDevValue(2) != zoom)
                    {
                        d.Commd(2, (int)zoom);
                        Thread thread = new Thread((ParameterizedThreadStart)delegate (object v)
                        {
                            TcpOperate.SendControlMessage(TcpOperate.ControlType.MANUAL_ADJUST_CONTROL, d as ParamsDefine, this.Title);
                        });
                        thread.IsBackground = true;
                        thread.Start();
                    }
                }
            }
        }
        private void CamMotionSet(byte motiondir)
        {
            foreach (ParamsDefine d in CodeManage.g_DeviceParam.regulateParams)
            {
                if (d.Channel == this.Title)
                {
                    // Up is 0x01, down 0x02, right 0x04 and left 0x08, one bit per button. A
                    // release writes 0 over whichever is stored.
                    if (d.GetDevValue(4) != motiondir)
                    {
                        d.Commd(4, (int)motiondir);
                        Thread thread = new Thread((ParameterizedThreadStart)delegate (object v)
                        {
                            TcpOperate.SendControlMessage(TcpOperate.ControlType.MANUAL_ADJUST_CONTROL, d as ParamsDefine, this.Title);
                        });
                        thread.IsBackground = true;
                        thread.Start();
                    }
                }
            }
        }
        /// <summary>
        /// The mouse-up handlers clear the button highlight and stop the camera's move (0).
        /// </summary>
        private void Motion_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The highlight is cleared only when the sender is a SelectableButton; the stop is
            // sent in every case.
            Control.SelectableButton selectableButton = sender as Control.SelectableButton;
            if (selectableButton != null)
            {
                selectableButton.IsSelected = false;
            }
            this.CamMotionSet(0);
        }
        private void btnLeft_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Control.SelectableButton selectableButton = sender as Control.SelectableButton;
            if (selectableButton != null)
            {
                selectableButton.IsSelected = true;
            }
            this.CamMotionSet(0x08);
        }

        private void btnRight_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Control.SelectableButton selectableButton = sender as Control.SelectableButton;
            if (selectableButton != null)
            {
                selectableButton.IsSelected = true;
            }
            this.CamMotionSet(0x04);
        }

        private void btnDown_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Control.SelectableButton selectableButton = sender as Control.SelectableButton;
            if (selectableButton != null)
            {
                selectableButton.IsSelected = true;
            }
            this.CamMotionSet(0x02);
        }
        private void btnUp_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Control.SelectableButton selectableButton = sender as Control.SelectableButton;
            if (selectableButton != null)
            {
                selectableButton.IsSelected = true;
            }
            this.CamMotionSet(0x01);
        }

        private void btnZoomIn_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Control.SelectableButton selectableButton = sender as Control.SelectableButton;
            if (selectableButton != null)
            {
                selectableButton.IsSelected = true;
            }
            // Zoom in is 1 and zoom out 2 in slot 2. Focus uses 1 and 2 in slot 1 the same way,
            // and iris uses open 1 and close 2 in slot 0.
            this.CamZoomSet(0x01);
        }

        private void btnZoomOut_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Control.SelectableButton selectableButton = sender as Control.SelectableButton;
            if (selectableButton != null)
            {
                selectableButton.IsSelected = true;
            }
            this.CamZoomSet(0x02);
        }
        private void Zoom_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Control.SelectableButton selectableButton = sender as Control.SelectableButton;
            if (selectableButton != null)
            {
                selectableButton.IsSelected = false;
            }
            this.CamZoomSet(0);
        }

        private void btnFocusIn_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Control.SelectableButton selectableButton = sender as Control.SelectableButton;
            if (selectableButton != null)
            {
                selectableButton.IsSelected = true;
            }
            this.CamFocusSet(0x01);
        }

        private void btnFocusOut_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Control.SelectableButton selectableButton = sender as Control.SelectableButton;
            if (selectableButton != null)
            {
                selectableButton.IsSelected = true;
            }
            this.CamFocusSet(0x02);
        }
        private void Focus_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Control.SelectableButton selectableButton = sender as Control.SelectableButton;
            if (selectableButton != null)
            {
                selectableButton.IsSelected = false;
            }
            this.CamFocusSet(0);
        }

        private void btnIrisClose_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Control.SelectableButton selectableButton = sender as Control.SelectableButton;
            if (selectableButton != null)
            {
                selectableButton.IsSelected = true;
            }
            this.CamIrisSet(0x02);
        }

        private void btnIrisOpen_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Control.SelectableButton selectableButton = sender as Control.SelectableButton;
            if (selectableButton != null)
            {
                selectableButton.IsSelected = true;
            }
            this.CamIrisSet(0x01);
        }
        private void Iris_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Control.SelectableButton selectableButton = sender as Control.SelectableButton;
            if (selectableButton != null)
            {
                selectableButton.IsSelected = false;
            }
            this.CamIrisSet(0);
        }

        /// <summary>
        /// Shared by the selectors: Tag "1" marks the first camera's port and "2" the second's. Any
        /// other Tag only writes the current settings.
        /// </summary>
        private void com_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.loading)
            {
                return;
            }
            Control.MyComboBox myComboBox = sender as Control.MyComboBox;
            if (myComboBox.Tag.ToString() == "1")
            {
                // Replacing ItemsSource clears the address selection, so the port's first address
                // is chosen before the parameters are written.
                this.comAddress.ItemsSource = InSetting.AddressSet((int)this.comPort.SelectedValue);
                this.comAddress.SelectedIndex = 0;
            }
            if (myComboBox.Tag.ToString() == "2")
            {
                this.comAddress2.ItemsSource = InSetting.AddressSet((int)this.comPort2.SelectedValue);
                this.comAddress2.SelectedIndex = 0;
            }
            // Runs after the address reset, so a new port is never written with an address from
            // the old port's list.
            this.UpdateCamTrackCommParamSet();
        }
        private void SaveSelection()
        {
        }
    }
}

/*
 * Shows one linked device as a row of cells. SetRow stores the device's DataRow, and SetItem fills
 * the name, the IP, the online light, the mute state and the gain box visibility from that row and
 * from the device interface. That interface is looked up again on every read of Interface, by the
 * row's ObjectGUID. Button handlers write mute, switch, mark and gain values to the device, or put
 * edit panels into the main window's staLinkIP panel. Renaming runs in steps: btnEditName_Click
 * hooks PreviewMouseDown, a later press or Enter ends the edit through tbxName_LostFocus, and that
 * method writes the name on a worker task and updates the models back on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Data;
using System.Windows.Media.Animation;
using System.Timers;
using DevOperate;
using DevOperate.UControl;
using DevOperate.MessageDefine;
using WpfApp.UControl;
using RENRORIX.IDE.UI.IOSetting;
using WpfApp.Infomation;

namespace WpfApp.LinkPage
{
    /// <summary>
    /// DeviceRow.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceRow : UserControl
    {
        /// <summary>
        /// Leaves GroupControl and ParentGrid null; only the constructor that takes a group sets
        /// them.
        /// </summary>
        public DeviceRow()
        {
            InitializeComponent();
        }

        GroupControl GroupControl;
        Grid ParentGrid;
        /// <param name="grp"></param>
        public DeviceRow(GroupControl grp)
        {
            InitializeComponent();

            GroupControl = grp;
            // 'as' gives null rather than throwing, so ParentGrid is null when the group is not
            // placed directly in a Grid.
            ParentGrid = grp.Parent as Grid;
        }

        /// <summary>
        /// The device's DataRow. Interface, SetItem, SetWidth and the rename handlers all read its
        /// columns, so SetRow must run before any of them.
        /// </summary>
        public DataRow Row;

        /// <param name="dr"></param>
        public void SetRow(DataRow dr, DevMess dm, Grid grd)
        {
            // Row is stored before SetItem because SetItem and the Interface getter both read it.
            // The dm and grd arguments are not kept.
            Row = dr;

            SetItem();
        }

        public DevInterface Interface
        {
            // Rebuilt on each access. A non-string ObjectGUID throws InvalidCastException and a
            // malformed one throws FormatException. The result can be null, which SetItem and the
            // mark, switch and gain handlers test for.
            get
            {
                Guid guid;
                guid = new Guid((string)Row["ObjectGUID"]);
                DevOperate.DevInterface DInterface = MainWindow.Ins.GetInterface(guid);

                return DInterface;
            }
        }

        public void SetItem()
        {
            txtDevName.Text = (string)Row["DevName"];
            txtIP.Text = (string)Row["IP"];

            // Equals compares the boxed column value with the string "1". Any other value,
            // including a boxed number 1, gives the ERR light.
            if (Row["Online"].Equals("1"))
                sOnline.SetState(WpfApp.Control.StatusLight.StateEnum.RUN);
            else
                sOnline.SetState(WpfApp.Control.StatusLight.StateEnum.ERR);

            DevInterface dInterface = Interface;
            if (dInterface != null)
            {
                // The mute button is refreshed only when an interface exists. SetMute also returns
                // early for a non-DevOperate interface or a role it does not handle.
                SetMute();

                if (!dInterface.SupportAudioDevice)
                {
                    // Hidden keeps the cells' layout space, unlike Collapsed, so the later cells
                    // of the row do not move.
                    ctrlInMute.Visibility = Visibility.Hidden;
                    ctrlOutMute.Visibility = Visibility.Hidden;
                }
                else
                {
                    ctrlInMute.Visibility = Visibility.Visible;
                    ctrlOutMute.Visibility = Visibility.Visible;
                }

                // WorkState is narrowed to ushort and cast to the enum. Zero is skipped, which
                // leaves the gain box as it was.
                DevParamDefine m = (DevParamDefine)((ushort)dInterface.WorkState);
                if (0 != m)
                {
                    SetWorkState((int)m);
                }
            }
            else
            {
                // Without an interface the gain box is hidden. It becomes visible again only when
                // SetWorkState receives the idle state.
                txtMainGain.Visibility = Visibility.Hidden;
            }
        }

        internal void SetWidth()
        {
            // Each width column is unboxed as a double. A missing column throws ArgumentException
            // and a value of another type throws InvalidCastException, so the row must carry all
            // 23 width columns.
            btnRefresh.Width = (double)Row["1DevMessWidth"];
            txtDevName.Width = (double)Row["2DevNameWidth"];
            btnEditName.Width = (double)Row["3EditNameWidth"];
            txtDanteName.Width = (double)Row["4DanteNameWidth"];
            txtLinkID.Width = (double)Row["5LinkIDWidth"];
            txtSwitch.Width = (double)Row["6SwitchWidth"];
            txtCall.Width = (double)Row["7CallWidth"];
            btnSwitch.Width = (double)Row["8BtnSwitchWidth"];
            btnCall.Width = (double)Row["9BtnCallWidth"];
            txtMainGain.Width = (double)Row["10MainGainWidth"];
            btnMute.Width = (double)Row["11BtnMuteWidth"];
            sOnline.Width = (double)Row["12StatusWidth"];
            txtTemp.Width = (double)Row["13TemperatureWidth"];
            txtPresent.Width = (double)Row["14PresenWidth"];
            txtFireware.Width = (double)Row["15FirewareVersionWidth"];
            txtIP.Width = (double)Row["16IPWidth"];
            btnEditIP.Width = (double)Row["17IPEditWidth"];
            txtP.Width = (double)Row["18PowerWidth"];
            txtV.Width = (double)Row["19VoltageWidth"];
            txtI.Width = (double)Row["20CurrentWidth"];
            txtR.Width = (double)Row["21ResistanceWidth"];
            ctrlInMute.Width = (double)Row["22InputMuteWidth"];
            ctrlOutMute.Width = (double)Row["23OutputMuteWidth"];
        }
        /// <summary>
        /// 设置ITEM静音
        /// </summary>
        public void btnMute_Click(object sender, RoutedEventArgs e)
        {
            // A non-DevOperate interface throws InvalidCastException here. A null interface casts
            // to null and makes the first SetParam throw.
            DevOperate.DevOperate Dev = (DevOperate.DevOperate)Interface;
            if (btnMute.IsCheck)
            {
                // All four role-specific input mutes are written whatever the device's role;
                // writes for parameters the device lacks are left to SetParam to handle.
                Dev.SetParam((ushort)DevParamDefine.A输入_静音, true);
                Dev.SetParam((ushort)DevParamDefine.Bibridge_输入静音, true);
                Dev.SetParam((ushort)DevParamDefine.Linker_输入静音, true);
                Dev.SetParam((ushort)DevParamDefine.Digital_输入静音, true);
            }
            else
            {
                // Unmuting mirrors the mute branch, writing false to the same four parameters.
                Dev.SetParam((ushort)DevParamDefine.A输入_静音, false);
                Dev.SetParam((ushort)DevParamDefine.Bibridge_输入静音, false);
                Dev.SetParam((ushort)DevParamDefine.Linker_输入静音, false);
                Dev.SetParam((ushort)DevParamDefine.Digital_输入静音, false);
            }
        }

        /// <summary>
        /// Enter commits the typed gain to the device. Any exception is written to the debug output
        /// or swallowed, so a failed commit shows nothing to the user.
        /// </summary>
        public void txtMainGain_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                {
                    try
                    {
                        double gain;
                        // TryParse uses the current culture and allows group separators. In en-US,
                        // "1,5" parses as 15; text that does not parse, such as "abc", makes
                        // SetGain restore the device's value.
                        if (!double.TryParse(txtMainGain.Text, out gain))
                        {
                            SetGain();
                            return;
                        }

                        var dm = ((DevOperate.DevOperate)Interface).DM;

                        // Picks the device's own gain parameters: attribute contains "GAIN" (a
                        // case- and culture-sensitive IndexOf) and ctrllevel equals "1".
                        List<ParamsDefine> paramlist = dm.Params.FindAll(
                            d =>
                            {
                                if (d.attribute.IndexOf("GAIN") >= 0 && "1" == d.ctrllevel)
                                {
                                    return true;
                                }
                                return false;
                            });

                        if (null == paramlist || 0 == paramlist.Count)
                        {
                            // && short-circuits, so writing stops at the first parameter whose
                            // Write returns true. For example, if A输出_增益 fails and Bibridge_输出增益
                            // succeeds, Linker and Digital are not written and the typed value
                            // stays. SetGain resets the box only when all four fail.
                            if (true != Interface.Write((ushort)DevParamDefine.A输出_增益, gain) &&
                                true != Interface.Write((ushort)DevParamDefine.Bibridge_输出增益, gain) &&
                                true != Interface.Write((ushort)DevParamDefine.Linker_输出增益, gain) &&
                                true != Interface.Write((ushort)DevParamDefine.Digital_输出增益, gain))
                            { SetGain(); }
                            return;
                        }

                        ParamsDefine pd = null;
                        // Every matching parameter receives the same gain, converted to the type
                        // its paramtype letter selects. Convert.ToInt32 rounds half to even, so
                        // with "I" the value 2.5 is sent as 2 and 3.5 as 4.
                        foreach (var p in paramlist)
                        {
                            pd = p;
                            switch (pd.paramtype)
                            {
                                case "S":
                                    // gain.ToString() uses the current culture, so the decimal
                                    // separator sent for "S" parameters follows it.
                                    Interface.Write(pd.code, gain.ToString());
                                    break;
                                case "I":
                                    Interface.Write(pd.code, Convert.ToInt32(gain));
                                    break;
                                case "F":
                                    Interface.Write(pd.code, Convert.ToSingle(gain));
                                    break;
                                case "D":
                                    Interface.Write(pd.code, Convert.ToDouble(gain));
                                    break;
                                default:
                                    Interface.Write(pd.code, gain);
                                    break;
                            }
                        }
                    }
                    catch (System.Exception e1)
                    {
                        System.Diagnostics.Debug.WriteLine("Update Ifor Error");
                    }
                }
            }
            catch (Exception)
            {}
        }
        /// <summary>
        /// txtMainGain.LostFocus
        /// </summary>
        public void txtMainGain_LostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving the box without Enter drops the edit. The text is compared with the device's
            // A output gain formatted with one decimal, and the box is reset on any difference.
            // For example, a device value of 3.27 gives "3.3", so a typed "3.30" is reset to
            // "3.3". Read must return a boxed double, or the cast throws.
            DevInterface dInterface = Interface;
            if (dInterface != null)
            {
                double temp = (double)dInterface.Read((ushort)DevParamDefine.A输出_增益);

                if (temp.ToString("F1") != txtMainGain.Text)
                { SetGain(); }
            }
            else
            {
                // SetGain also checks for an interface, so with none this call leaves the text as
                // typed.
                SetGain();
            }
        }
        #region // SetVal
        /// <summary>
        /// Reads the input mute for the first of the device's roles, tested in the order AMPCracow,
        /// Bibridge, Linker, Digital; a combined role uses the earliest one that matches. A
        /// non-DevOperate interface, or none of these roles, leaves the button untouched.
        /// </summary>
        internal void SetMute()
        {
            bool Mute;

            DevOperate.DevOperate dInterface = Interface as DevOperate.DevOperate;
            if (null == dInterface)
            {
                return;
            }
            DeviceRole Role = dInterface.Role;

            if (true == Role.HasFlag(DeviceRole.AMPCracow))
            {
                Mute = (bool)dInterface.Read((ushort)DevParamDefine.A输入_静音);
            }
            else if (true == Role.HasFlag(DeviceRole.Bibridge))
            {
                Mute = (bool)dInterface.Read((ushort)DevParamDefine.Bibridge_输入静音);
            }
            else if (true == Role.HasFlag(DeviceRole.Linker))
            {
                Mute = (bool)dInterface.Read((ushort)DevParamDefine.Linker_输入静音);
            }
            else if (true == Role.HasFlag(DeviceRole.Digital))
            {
                Mute = (bool)dInterface.Read((ushort)DevParamDefine.Digital_输入静音);
            }
            else
            {
                return;
            }
            // The button state is given as "1" or "0". GroupControl and LinkPage later read these
            // same codes from btnMute.Status as the chars '1' and '0'.
            if (Mute)
            {
                btnMute.SetState("1");
            }
            else
            {
                btnMute.SetState("0");
            }
        }
        internal void SetUValue(string chan, string text)
        {
            // Forwards one channel's text to the voltage cell, which resolves chan itself.
            // SetIValue and SetPValue do the same for current and power.
            txtV.SetText(chan, text);
        }
        internal void SetIValue(string chan, string text)
        {
            txtI.SetText(chan, text);
        }
        internal void SetPValue(string chan, string text)
        {
            txtP.SetText(chan, text);
        }
        #endregion
        /// <summary>
        /// item闪烁
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnMark_Click(object sender, RoutedEventArgs e)
        {
            DevInterface dInterface = Interface;
            // With an interface, the device is asked to mark itself, but only while it is online;
            // an offline device is sent nothing. Without an interface, the row blinks instead.
            if (dInterface != null)
            {
                if (dInterface.Online)
                    dInterface.SetMarkState(true, 10000);
            }
            else
            {
                // Ten countdown ticks at 1 s give ten opacity toggles. Each click stops any
                // earlier timer before starting a new one.
                if (timerMark != null)
                {
                    timerMark.Stop();
                    timerMark.Dispose();
                }
                this.Opacity = 1;
                // Ten is even, so the row is opaque again after the last toggle; the eleventh tick
                // stops the timer.
                timerCount = 10;
                timerMark = new Timer();
                timerMark.AutoReset = true;
                // A new handler is attached to each new timer, and the old timer is disposed
                // above, so only one timer drives the blinking.
                timerMark.Elapsed += new ElapsedEventHandler(TimerMark_Elapsed);
                timerMark.Interval = 1000;
                timerMark.Start();
            }
        }
        /// <summary>
        /// Set to a new timer by each blink click and stopped by the handler once the count runs
        /// out.
        /// </summary>
        System.Timers.Timer timerMark;
        /// <summary>
        /// Counts down the blink toggles still to run; each click resets it to 10.
        /// </summary>
        int timerCount;
        /// <summary>
        /// Holds the name from before a rename. btnEditName_Click sets it, tbxName_LostFocus
        /// compares the text with it to decide whether to write, and tbxName_KeyUp restores it on a
        /// duplicate.
        /// </summary>
        string oldname;

        void TimerMark_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Post-decrement means the test sees the old value. Counts 10 down to 1 each toggle
            // once, and 0 stops the timer, leaving timerCount at -1.
            if (timerCount-- == 0)
            {
                timerMark.Stop();
                return;
            }

            // System.Timers.Timer raises Elapsed on a thread-pool thread, and Opacity may only be
            // changed on the dispatcher's thread. The toggle is marshalled there, and Invoke
            // blocks the timer thread until it finishes.
            this.Dispatcher.Invoke((System.Windows.Threading.DispatcherOperationCallback)(arg =>
            {
                if (this.Opacity == 1)
                {
                    this.Opacity = 0;
                }
                else
                {
                    this.Opacity = 1;
                }
                return null;
            }), null);
        }
        /// <summary>
        /// 切换通知
        /// </summary>
        public void btnSwitch_Click(object sender, RoutedEventArgs e)
        {
            // For a plain DevInterface the row's CallType picks the parameter: "T" writes 本机_切换,
            // "S" writes 混音_切换, "M" writes nothing, and any other value writes 混音_切换R. A
            // non-string CallType throws.
            DevInterface dInterface = Interface;
            DevOperate.DevOperate Dev = dInterface as DevOperate.DevOperate;
            if (dInterface == null)
            {
                return;
            }
            if (Dev == null)
            {
                if ("T" == (string)Row["CallType"])
                {
                    dInterface.Write((ushort)DevParamDefine.本机_切换, true);
                }
                else if ("S" == (string)Row["CallType"])
                {
                    dInterface.Write((ushort)DevParamDefine.混音_切换, true);
                }
                else if ("M" != (string)Row["CallType"])
                {
                    dInterface.Write((ushort)DevParamDefine.混音_切换R, true);
                }
            }
            else switch (Dev.Role)
                {
                    case DeviceRole.AMPCracow:
                        dInterface.Write((ushort)DevParamDefine.A输出_切换, true);
                        break;
                    case DeviceRole.Bibridge:
                        dInterface.Write((ushort)DevParamDefine.Bibridge_输入切换, true);
                        break;
                    case DeviceRole.Linker:
                        dInterface.Write((ushort)DevParamDefine.Linker_输入切换, true);
                        break;
                }
        }
        /// <summary>
        /// SetWorkState
        /// </summary>
        public void SetWorkState(int workState)
        {
            // The int is narrowed to ushort before the cast, so 65537 is read as 1. Only three
            // states change the gain box: idle shows it, while switching and muting hide it. Any
            // other value leaves it as it is.
            switch ((DevParamDefine)(ushort)workState)
            {
                case DevParamDefine.设备状态_空闲:
                    txtMainGain.Visibility = Visibility.Visible;
                    break;
                case DevParamDefine.设备状态_执行切换:
                    txtMainGain.Visibility = Visibility.Hidden;
                    break;
                case DevParamDefine.设备状态_执行静音:
                    txtMainGain.Visibility = Visibility.Hidden;
                    break;
            }
        }

        private void btnInMute_Click(object sender, RoutedEventArgs e)
        {
            // Throws InvalidCastException when the interface is not a DevOperate.
            var dm = ((DevOperate.DevOperate)Interface).DM;

            List<ParamsDefine> paramlist = dm.Params.FindAll(
                d =>
                {
                    // Takes every parameter whose attribute contains "INPUT_A_MUTE" and whose
                    // ctrllevel is not "0". Only those with paramtype "O" receive the clicked
                    // button's check state; the others are skipped.
                    if (d.attribute.IndexOf("INPUT_A_MUTE") >= 0 && "0" != d.ctrllevel)
                    {
                        return true;
                    }
                    return false;
                });

            if (0 < paramlist.Count)
            {
                foreach (ParamsDefine pm in paramlist)
                {

                    switch (pm.paramtype)
                    {
                        case "O":
                            Interface.Write(pm.code, ((WpfApp.Control.SelectableButton)sender).IsCheck);
                            break;
                        default:
                            break;
                    }
                }
            }

        }

        private void btnEditIP_Click(object sender, RoutedEventArgs e)
        {
            MainWindow wnd = (MainWindow)Application.Current.MainWindow;

            // column1 is held at 99 while the IP editor is built. finally puts the earlier width
            // back even when construction throws, and the empty catch hides that exception.
            GridLength len = wnd.column1.Width;
            wnd.column1.Width = new GridLength(99);

            try
            {
                // The configured timing value is cast to TimingEnum for the editor, which then
                // replaces whatever staLinkIP held.
                DevIPEdit dev = new DevIPEdit((TimingEnum)MainWindow.Ins.getConfig().timing);
                dev.SetInterface((DevOperate.DevOperate)Interface);
                wnd.staLinkIP.Children.Clear();
                wnd.staLinkIP.Children.Add(dev);
            }
            catch (Exception)
            {}
            finally
            {
                wnd.column1.Width = len;
            }
        }
        private void btnEditName_Click(object sender, RoutedEventArgs e)
        {
            // Hooks the row's PreviewMouseDown so that the next press anywhere in the row can end
            // the edit; tbxName_LostFocus unhooks it. oldname is captured so that LostFocus can
            // tell whether the name changed.
            this.PreviewMouseDown += tbxName_GotFocus;
            btnEditName.Visibility = Visibility.Collapsed;
            txtDevName.Focus();
            oldname = txtDevName.Text;
        }

        #region SetGain

        internal void SetGain()
        {
            // Shows the device's A output gain with one decimal, so 3.27 appears as "3.3". With no
            // interface it does nothing. The typed-gain handlers and GroupControl.SetGain call it
            // to put the box back to the device's value.
            DevInterface dInterface = Interface;
            if (dInterface != null)
            {
                double temp = (double)dInterface.Read((ushort)DevParamDefine.A输出_增益);
                txtMainGain.Text = temp.ToString("F1");
            }
        }
        #endregion

        private void tbxName_KeyUp(object sender, KeyEventArgs e)
        {
            // Only Enter commits; other keys leave the edit open.
            if (e.Key == Key.Return)
            {
                MainWindow wnd = (MainWindow)Application.Current.MainWindow;
                // ItemsSource must be a ListCollectionView that holds DataRows, or these casts
                // throw.
                ListCollectionView lisView = (ListCollectionView)wnd.lvwDevices.ItemsSource;

                // The list holds the device rows, their name under ParameterField.Name. The
                // duplicate check runs only over rows that pass the list's current filter, so
                // a hidden device with the same name is not detected. The unchanged name also
                // matches itself, which leads to a revert to oldname, a no-op.
                DataRow[] rowsAtFilter = lisView.Cast<DataRow>().ToArray();

                string strState = "";
                foreach (DataRow dr in rowsAtFilter)
                {
                    if (txtDevName.Text == dr[DataBase.ParameterField.Name] as string)
                    {
                        //此名称已存在
                        strState = "此名称已存在";
                        break;
                    }
                }

                // On a duplicate, the old name is restored before tbxName_LostFocus runs.
                // LostFocus therefore sees no change and only shows the edit button again, and the
                // main window's status text shows the message.
                if ("此名称已存在" == strState)
                {
                    txtDevName.Text = oldname;
                    tbxName_LostFocus(null, null);
                    wnd.txtState.Text = strState;

                    return;
                }
                // A name that is not a duplicate goes to LostFocus, which writes it when it
                // differs from oldname.
                tbxName_LostFocus(sender, null);
            }
        }

        /// <summary>
        /// While a rename is open, this runs for every mouse press in the row, hooked by
        /// btnEditName_Click. w is the sender's width, and comparing it with the name box's width
        /// tells presses sent by the name box apart from presses sent by the whole row.
        /// </summary>
        private void tbxName_GotFocus(object sender, RoutedEventArgs e)
        {
            // White marks the box as being edited; the grey set below marks the edit as ended.
            txtDevName.Background = Brushes.White;
            FrameworkElement ctrl = sender as FrameworkElement;
            double w;
            w = ctrl == null ? 0 : ctrl.ActualWidth;
            if (e.OriginalSource != txtDevName)
            {
                this.PreviewMouseDown -= tbxName_GotFocus;
                txtDevName.Background = new SolidColorBrush(Color.FromRgb(0x7f, 0x7f, 0x7f));
                FrameworkElement lst = e.OriginalSource as FrameworkElement;
                FrameworkElement parent = lst;
                // A press on the edit button's pen icon (a Path in a Canvas inside btnEditName),
                // or a press with no FrameworkElement source, returns here. The handler is already
                // unhooked, and nothing is committed.
                if (null == lst || (lst is Path &&
                    lst.Parent is Canvas &&
                    ((Canvas)lst.Parent).Parent == btnEditName)
                    )
                {
                    return;
                }
                // Parent is the logical parent. The walk stops at the first DeviceRow or where the
                // logical tree ends, such as inside a template, and a press that stops there
                // counts as outside this row.
                while (parent.Parent is FrameworkElement &&
                    !(parent is DeviceRow)
                    )
                {
                    parent = (FrameworkElement)parent.Parent;
                }
                bool bGo = true;
                // A press inside this row is marked handled so it does not reach its target. For
                // example, a click on this row's IP cell arrives with the row as sender, so w is
                // the row's width. Unless that equals the name box's width, bGo becomes true and
                // the edit ends.
                if (this == parent || this == lst)
                {
                    e.Handled = true;
                    bGo = false;
                    if (txtDevName.ActualWidth != w)
                    {
                        bGo = true;
                    }
                }

                if (true == bGo)
                {
                    tbxName_LostFocus(sender, e);
                }
            }
            else
            {
                // A press on the name box itself ends the edit only when the sender's width
                // differs from the box's width.
                if (txtDevName.ActualWidth != w)
                {
                    tbxName_LostFocus(sender, e);
                }
            }

        }

        /// <summary>
        /// Ends an edit. If the text differs from oldname, the queued work below shows the edit
        /// button, updates the link XML and writes the device name; otherwise only the edit button
        /// comes back.
        /// </summary>
        private void tbxName_LostFocus(object sender, RoutedEventArgs e)
        {
            this.PreviewMouseDown -= tbxName_GotFocus;
            if (oldname != txtDevName.Text)
            {
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    // The first call after an edit finds the button collapsed, so only that call
                    // updates the XML. The device write below runs on every call that has a
                    // changed name.
                    if (btnEditName.Visibility == Visibility.Collapsed)
                    {
                        btnEditName.Visibility = Visibility.Visible;


                        // In link-ID switch format, the link-info XML is read and the entry
                        // matching this device's IP and GUID is renamed, with the input side tried
                        // before the output side. The file is written back only if an entry
                        // matched.
                        if (MainWindow.Ins.IsLinkIDSwitchFormat)
                        {
                            IOSettingXMLHelper ioSettingHelper = new IOSettingXMLHelper();
                            ioSettingHelper.ReadXML();

                            // Uses the row's ID column, as GroupControl.AddDevice does, not the
                            // ObjectGUID that Interface uses.
                            Guid guid = new Guid((string)Row["ID"]);
                            DevMess dm = MainWindow.Ins.GetDevMess(guid);

                            // guid.ToString() gives the lower-case, hyphenated form, so the stored
                            // data addresses must use that same form to match.
                            BiBridge_Linker_LinkInfo info = ioSettingHelper.Link_BiBridge_Linker.Infos.Find(i => i.InDevice_IP == dm.sMessIP && i.InDataAddress == guid.ToString());
                            if (info == null) info = ioSettingHelper.Link_BiBridge_Linker.Infos.Find(i => i.OutDevice_IP == dm.sMessIP && i.OutDataAddress == guid.ToString());

                            if (info != null)
                            {
                                info.Name = txtDevName.Text;
                                ioSettingHelper.WriteXML();
                            }
                        }
                    }
                    Guid g = new Guid((string)Row["ID"]);
                    // The new name is written to the device's name parameter in the background,
                    // and the device and its row in the device list (which this page reads its
                    // names from) go by it once it keeps it (as the device item's rename).
                    string name = txtDevName.Text;
                    DevMess dm1 = MainWindow.Ins.GetDevMess(g);
                    if (dm1 != null)
                        System.Threading.Tasks.Task.Run(() =>
                        {
                            if (dm1.Write(ScanNetWorkDev.NameKey, name))
                                Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    dm1.Name = name;
                                    if (dm1.Row != null)
                                        dm1.Row[DataBase.ParameterField.Name] = name;
                                }));
                        });
                }));
            }
            else
            {
                btnEditName.Visibility = Visibility.Visible;
            }
        }

        private void btnRefreshClick(object sender, RoutedEventArgs e)
        {
            // Window.GetWindow must return the MainWindow. The panel shows the 设备状态 parameter of
            // this row's device and replaces the content of staLinkIP.
            MainWindow w = (MainWindow)Window.GetWindow(this);
            ClearItemControl ctrl = new ClearItemControl(new[] { "设备状态" }, new[] { DevParamDefine.设备状态 }, (DevOperate.DevOperate)Interface);
            w.staLinkIP.Children.Clear();
            w.staLinkIP.Children.Add(ctrl);
        }

        private void txtMainGain_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            KeyboardHelper.txt_PreviewKeyDown(sender, e);
        }
    }
}

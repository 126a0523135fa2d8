/*
 * Shows a camera's state for the current device and writes changes back to it. The constructor
 * subscribes to the shared DataReceive camera status and camera setting events. A one-shot
 * five-second timer asks again for both if no channel-0 reply has come by then. Each reply from
 * the device's Address1 is acknowledged where needed and drawn on the window's thread: status
 * replies set the on/off button, the current value and the eight inputs, and setting replies set
 * the three sliders. Slider moves and button clicks are written straight to the device.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;
using Microsoft.Win32;
using WpfApp.Control;
using Base.AppHelper;
using System.Windows.Shapes;
using DevOperate;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmCamera.xaml 的交互逻辑
    /// </summary>
    public partial class FrmCamera : FrmWinBase
    {
        public FrmCamera()
            : base(FrmType.SubForm)
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(FrmWinBase_Loaded);
            // Both handlers are removed on close so the shared DataReceive.Instance no longer
            // calls into a closed window, and any wait still running is ended.
            this.Closed+=new EventHandler((s1, e1) =>
            {
                ThreadTimer.Instantce.DoWaitTimeEnd();
                DataReceive.Instance.ReadCameraEvent -= DataReceive_ReadCameraEvent;
                DataReceive.Instance.ReadCameraSetEvent -= DataReceive_ReadCameraSetEvent;
            });

            // The three arrays are indexed together: input i has button ButtonList[i] and dot
            // EllipseList[i], and BrushList holds one colour for each value 0 to 7 of the channel
            // nibble.
            ButtonList = new SelectableButton[] { btnIn0, btnIn1, btnIn2, btnIn3, btnIn4, btnIn5, btnIn6, btnIn7 };
            EllipseList = new Ellipse[] { ellipseIn0, ellipseIn1, ellipseIn2, ellipseIn3, ellipseIn4, ellipseIn5, ellipseIn6, ellipseIn7 };
            BrushList = new SolidColorBrush[]
             {
                 new SolidColorBrush(Color.FromRgb(135,206,250)),
                 Brushes.Red,
                 Brushes.Yellow,
                 Brushes.Blue,
                 Brushes.DarkRed,
                 Brushes.PaleVioletRed,
                 Brushes.DarkGoldenrod,
                 Brushes.Olive,

             };
            
            DataReceive.Instance.ReadCameraEvent += new ReadCameraHandler(DataReceive_ReadCameraEvent);
            DataReceive.Instance.ReadCameraSetEvent += new ReadCameraSetHandler(DataReceive_ReadCameraSetEvent);
            // If no channel-0 reply stops it within 5000 ms, the timer fires once; its handler
            // disables it before resending, so it does not fire again.
            timer = new System.Timers.Timer(5000);
            timer.Elapsed += new System.Timers.ElapsedEventHandler((s1, e1) =>
                {
                    // Elapsed runs on a pool thread, so the resend is queued on the window's
                    // thread; both reads go to the current Address with channel 0 and 0xFF.
                    this.BeginInvoke(new System.Windows.Threading.DispatcherOperationCallback(delegate(object s)
                    {
                        timer.Enabled = false;
                        DataReceive.Instance.ResendReadCameraStatus0(DevMess.GetCurInfo().Address, 0, 0xFF);
                        DataReceive.Instance.ResendReadCameraSetStatus0(DevMess.GetCurInfo().Address, 0, 0xFF);
                        return null;
                    }), null);
                });
            timer.Enabled = true;
            // A second Closed handler stops the timer so it cannot resend after the window is
            // gone.
            this.Closed += new EventHandler((s1, e1) =>
            {
                timer.Enabled = false;
            });
        }
        

        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Handles a camera status reply; replies from any address other than the current device's
        /// Address1 are ignored, and exceptions thrown before the drawing is queued are swallowed.
        /// </summary>
        void DataReceive_ReadCameraEvent(string key, ProCameraStatusRead status)
        {
            try
            {
                DevMess dm = DevMess.GetCurInfo();
                if (dm.Address1 != status.SrcAddr)
                    return;
                // A reply whose SrcReserved is not 4 is answered with an acknowledgement carrying
                // 4; one already carrying 4 gets no acknowledgement.
                if (status.SrcReserved != 4)
                {
                    status.SrcReserved = 4;
                    DataReceive.Instance.AckReadCameraStatus(status.SrcAddr, status.SrcReserved, 0);
                }
                // Only a channel-0 reply stops the resend timer and ends the wait; replies for
                // other channels are still drawn.
                if (status.SrcChannel == 0)
                {
                    timer.Stop();
                    if (ThreadTimer.Instantce.IsWaitDataReceive)
                    {
                        ThreadTimer.Instantce.DoWaitTimeEnd();
                    }
                }
                this.BeginInvoke(new System.Windows.Threading.DispatcherOperationCallback(delegate
                {
                    // All inputs are cleared first, so afterwards only bits set in byte 1 show.
                    // Example: byte 0 = 0x35 and byte 1 = 0x05 give the on/off button off (bit 7
                    // clear), txtSelect ending in 0, channel 3, and inputs 0 and 2 selected with
                    // BrushList[3] dots.
                    ResetButton();
                    // The masked value is appended, not a single bit: bit 7 set shows 128, clear
                    // shows 0.
                    txtSelect.Text = txtSelect.Tag + " " + (status.SrcStatus[0] & 0x80);
                    btnOnOff.IsSelected = (status.SrcStatus[0] & 0x80) != 0;
                    // Devices other than ProCamera show byte 1 as two hex digits; a ProCamera
                    // shows bytes 2 and 1 joined by ChannelHelper.IntegerToFloat, with two
                    // decimals.
                    txtNow.Text = (dm.GetDevGrade() != (int)DevGrade.ProCamera)
                        ? status.SrcStatus[1].ToString("X2")
                        : ChannelHelper.IntegerToFloat(status.SrcStatus[2], status.SrcStatus[1]).ToString("F2");
                    // The channel shown is the high nibble of byte 0, in decimal.
                    txtNowChannel.Text = (System.Convert.ToByte(status.SrcStatus[0]) >> 4) > 0x0f ? "ED" : System.Convert.ToString(System.Convert.ToByte(status.SrcStatus[0]) >> 4);
                    for (int i = 0; i < 8 && i < status.SrcStatus.Length; i++)
                    {
                        // Button i follows bit i of byte 1. Since ResetButton cleared every
                        // button, only set bits change one, and their dots take the colour for the
                        // channel nibble, masked to 0..7 so it stays inside BrushList.
                        bool val = (status.SrcStatus[1] & (1 << i)) != 0;
                        if (ButtonList[i].IsSelected != val)
                        {
                            ButtonList[i].IsSelected = val;
                            EllipseList[i].Fill = BrushList[(System.Convert.ToByte(status.SrcStatus[0]) >> 4) & 7];
                        }
                    }

                    return null;
                }), null);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Handles a camera setting reply with the same address filter, acknowledgement and
        /// channel-0 timer stop as the status handler; only channel nibbles 0 to 3 update the
        /// sliders, higher ones are acknowledged but not shown.
        /// </summary>
        void DataReceive_ReadCameraSetEvent(string key, ProCameraFunctionSet set)
        {
            try
            {
                DevMess dm = DevMess.GetCurInfo();
                if (dm.Address1 != set.SrcAddr)
                    return;
                if (set.SrcReserved != 4)
                {
                    set.SrcReserved = 4;
                    DataReceive.Instance.AckReadCameraSetStatus(set.SrcAddr, set.SrcReserved, 0);
                }
                if (set.SrcChannel == 0)
                {
                    timer.Stop();
                    if (ThreadTimer.Instantce.IsWaitDataReceive)
                    {
                        ThreadTimer.Instantce.DoWaitTimeEnd();
                    }
                }
                if ((System.Convert.ToByte(set.SrcStatus[0]) >> 4) < 4)
                {
                    this.BeginInvoke(new System.Windows.Threading.DispatcherOperationCallback(delegate
                    {
                        // Each sub-channel uses two bytes per field, after byte 0. For example,
                        // nibble 3 gives ch 7, so threshold is read from bytes 7/8, attack from
                        // 15/16 and release from 23/24.
                        int ch = ((System.Convert.ToByte(set.SrcStatus[0]) >> 4) << 1) + 1;
                        float thrd = ChannelHelper.IntegerToFloat(set.SrcStatus[ch + 1], set.SrcStatus[ch + 0]);
                        sliderThrd.SliderValue = thrd;
                        sliderThrd.ValueString = thrd.ToString();

                        // Attack is divided by 10 for display; the 0-10 case of
                        // slider_SliderValueChanged multiplies by 10 before sending, the inverse
                        // of this scale.
                        float attack = ChannelHelper.IntegerToFloat(set.SrcStatus[ch + 9], set.SrcStatus[ch + 8]) / 10;
                        sliderAttack.SliderValue = attack;
                        sliderAttack.ValueString = attack.ToString();

                        float release = ChannelHelper.IntegerToFloat(set.SrcStatus[ch + 17], set.SrcStatus[ch + 16]);
                        sliderRelease.SliderValue = release;
                        sliderRelease.ValueString = release.ToString();

                        return null;
                    }), null);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// The slider Tag picks the command. The digit before the dash is added to the channel
        /// nibble, and the part after the dash is the parameter code. The sender is the inner
        /// slider of the NewStyleSlider the handler is hung on.
        /// </summary>
        void slider_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                // The event comes from the inner slMainGain slider, so the owning NewStyleSlider
                // is found by matching it; an event from any other control is ignored.
                NewStyleSlider slider = Array.Find(new[] { sliderThrd, sliderAttack, sliderRelease }, s => s.slMainGain == sender);
                if (slider == null)
                    return;
                DevMess dm = DevMess.GetCurInfo();
                // Every case sends command 0x15 to Address1 with reserved 4, and the channel byte
                // holds ChannelNo in the high nibble plus a sub-channel: ChannelNo 1 with tag 2-0F
                // gives 0x12 and parameter code 0x0F.
                switch (slider.Tag.ToString())
                {
                    case "2-0F":
                        DataReceive.Instance.AckWaitReadCamera(dm.Address1, 4, (byte)((dm.ChannelNo << 4) + 2), 0x15, 0x0F, ChannelHelper.FloatToIntenger((float)slider.SliderValue));
                        break;
                    case "0-08":
                        DataReceive.Instance.AckWaitReadCamera(dm.Address1, 4, (byte)((dm.ChannelNo << 4) + 0), 0x15, 0x08, ChannelHelper.FloatToIntenger((float)slider.SliderValue));
                        break;
                    case "0-10":
                        // The value is multiplied by 10 before conversion, so a slider value of
                        // 2.5 is handed to FloatToIntenger as 25.
                        DataReceive.Instance.AckWaitReadCamera(dm.Address1, 4, (byte)((dm.ChannelNo << 4) + 0), 0x15, 0x10, ChannelHelper.FloatToIntenger((float)slider.SliderValue * 10));
                        break;
                    default:
                        // Other tags use sub-channel 2 and read the tag's first character as a
                        // decimal digit for the parameter code, so a tag starting with 3 sends
                        // code 3.
                        DataReceive.Instance.AckWaitReadCamera(dm.Address1, 4, (byte)((dm.ChannelNo << 4) + 2), 0x15, (byte)(slider.Tag.ToString()[0] - '0'), ChannelHelper.FloatToIntenger((float)slider.SliderValue));
                        break;
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>Turns the camera on or off (bit 7 of its status byte 0).</summary>
        private void btnOnOff_Click(object sender, RoutedEventArgs e)
        {
            // The button is flipped before the write, so the value written is the new state; any
            // later status reply redraws it from the device.
            btnOnOff.IsSelected = !btnOnOff.IsSelected;
            DataReceive.Instance.WriteCameraStatus(0, 0, 0x80, btnOnOff.IsSelected);
        }

        /// <summary>Turns an input on or off (bit i of the status byte 1 for ButtonList[i]).</summary>
        private void btnIn_Click(object sender, RoutedEventArgs e)
        {
            SelectableButton button = (SelectableButton)sender;
            button.IsSelected = !button.IsSelected;
            // The mask comes from the button's place in ButtonList: btnIn3 gives 1 << 3 = 0x08.
            DataReceive.Instance.WriteCameraStatus(0, 1, (byte)(1 << Array.IndexOf(ButtonList, button)), button.IsSelected);
        }

        SelectableButton[] ButtonList;
        Ellipse[] EllipseList;
        SolidColorBrush[] BrushList;
        /// <summary>
        /// Resend timer; stopped by a channel-0 reply or by closing the window.
        /// </summary>
        System.Timers.Timer timer;
        /// <summary>
        /// Clears every input button and makes every dot transparent; called before each status
        /// redraw.
        /// </summary>
        private void ResetButton()
        {
            foreach (var btn in ButtonList)
            {
                btn.IsSelected = false;
            }
            foreach (var eli in EllipseList)
            {
                eli.Fill = Brushes.Transparent;
            }
        }
    }
}

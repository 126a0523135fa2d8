/*
 * Drives automatic mic mixing on the connected mixers from sixteen input strips and sixteen output
 * buttons. Execute and Reset each choose one of three scopes, checked in order: the current input
 * channel (while no output was chosen), the current output channel, or every mixer. Execute is
 * also a toggle: if any device already has mixing on, it turns it off everywhere and stops. Four
 * values carry state between the handlers: mOutChosen is set by an output click, mOutSwitch is set
 * by the output branch of Execute and cleared by Reset, btnExcu.Tag holds the mic count as text,
 * and btnReset.Tag picks the reset kind; ResetButton restores both Tags.
 */
using DevOperate;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WpfApp.Control;

namespace WpfApp.Form
{
    /// <summary>
    /// Interaction logic for FrmAutoMix.xaml
    /// </summary>
    public partial class FrmAutoMix : FrmBase
    {
        /// <summary>
        /// Reads mOutSwitch, but writes through the setter are dropped, so only the Execute and
        /// Reset handlers change the flag.
        /// </summary>
        public bool OutSwitch { get { return mOutSwitch; } set { } }

        /// <summary>
        /// Ordered by place: index i is the output row index passed to GetCurrentRow when button i
        /// is clicked.
        /// </summary>
        private SelectableButton[] AutoOutList;
        private AutoMixChannel[] AutoInList;
        /// <summary>
        /// True while the output branch of Execute has set up a mixer that feeds OutChannel; Reset
        /// uses it to undo only that setup.
        /// </summary>
        private bool mOutSwitch = false;
        /// <summary>Whether an output was chosen on the page (btnOut_Click): Execute and Reset then act on it, not on the current input.</summary>
        private bool mOutChosen;
        public FrmAutoMix()
        {
            InitializeComponent();
            OutSwitch = false;
            grdSetting.Visibility = Visibility.Collapsed;
            sliderGain.SliderValueChanged += slider_SliderValueChanged;
            sliderRatio.SliderValueChanged += slider_SliderValueChanged;
            sliderTime.SliderValueChanged += slider_SliderValueChanged;
            btnSenior.IsSelectedChanged += btnSenior_IsSelectedChanged;
            // Filled after InitializeComponent, because the elements are the named controls it
            // creates.
            AutoInList = new AutoMixChannel[16] {
                amIn0 ,
                amIn1 ,
                amIn2 ,
                amIn3 ,
                amIn4 ,
                amIn5 ,
                amIn6 ,
                amIn7 ,
                amIn8 ,
                amIn9 ,
                amIn10 ,
                amIn11 ,
                amIn12 ,
                amIn13 ,
                amIn14 ,
                amIn15
            };
            AutoOutList = new SelectableButton[16] {
                btnOut1,
                btnOut2,
                btnOut3,
                btnOut4,
                btnOut5,
                btnOut6,
                btnOut7,
                btnOut8,
                btnOut9,
                btnOut10,
                btnOut11,
                btnOut12,
                btnOut13,
                btnOut14,
                btnOut15,
                btnOut16
            };
            // Only the highlight changes here; mOutChosen stays false, so Execute still acts on
            // the input until an output button is clicked.
            btnOut1.IsSelected = true;
            // Input strip n shows the device's channel IN<n+1>.
            for (int i = 0; i < AutoInList.Length; i++)
                AutoInList[i].Channel = "IN" + (i + 1);
        }

        /// <summary>An output button makes its output (the current device's output channel at the button's place) the current output channel, and only that button selected.</summary>
        private void btnOut_Click(object sender, RoutedEventArgs e)
        {
            // Exactly one button is left selected, the one that was clicked.
            foreach (SelectableButton b in AutoOutList)
                b.IsSelected = b == sender;
            mOutChosen = true;
            // The button's place gives the row, e.g. btnOut3 gives index 2. With no current device
            // the channel is null, so OutChannel is cleared; with mOutChosen true, Execute then
            // skips the input branch and falls through to the all-mixer branch.
            CurrentOutChanged(CurMess?.DM.GetCurrentRow("Out", Array.IndexOf(AutoOutList, sender))?["Name"] as string);
        }

        private void CSysMess_CurDeviceChanged(string guid, DataRow dr, DevMess dm)
        {
        }


        /// <summary>
        /// Runs from FrmBase on Loaded; a key with no resource gives an empty string.
        /// </summary>
        public override void SetLanguage()
        {
            Title = GetText("AutoMix");
            btnSenior.Contect = GetText("Senior");
            btnReset.Content= GetText("Reset");
            btnExcu.Content= GetText("Excu");
            btnSenior.Contect= GetText("Senior");
            sliderRatio.Text = GetText("Ratio"); ;
            sliderTime.Text = GetText("Time");
            grdAutoMix.ToolTip = GetText("ExpAutoMix");
            grdAutoMixIn.ToolTip = GetText("InAutoMix");
            grdAutoMixOut.ToolTip = GetText("OutAutoMix");
            
        }
        public void ResetHomePageAutoMix()
        {
            // Every device whose main control implements IAutoMix gets the same defaults, with
            // mixing left off.
            foreach (var item in DevMess.DevMessList.Where(d => d.Value.CurIMainCtr is IAutoMix).ToList())
            {
                var ctrl = item.Value.CurIMainCtr as IAutoMix;
                ctrl.EnableAM = false;
                // Eight mics when no input channel is current, otherwise zero.
                ctrl.MaxOpenMics = (byte)(InChannel == null ? 8 : 0);
                ctrl.Gain = 5;
                ctrl.Time = 500;
                ctrl.Ratio = 1.2;
                ctrl.EnableAM = false;
            }
        }
        private void btnExcu_Click(object sender, RoutedEventArgs e)
        {
            bool isflow = false;
            // The toggle step: any device with mixing on is switched off, and the click does
            // nothing more.
            foreach (var item in DevMess.DevMessList.Where(d => d.Value.CurIMainCtr is IAutoMix && ((IAutoMix)d.Value.CurIMainCtr).EnableAM ).ToList())
            {
                var ctrl = item.Value.CurIMainCtr as IAutoMix;
                ctrl.EnableAM = false;
                isflow = true;
            }
            if (isflow)
                return;
            // Input scope: only the first strip (amIn0) supplies gain, ratio and time.
            if(InChannel!=null && CurMess!=null && !mOutChosen)
            {
                // InChannel comes from DevMess.CurInChannel, a channel of the current device,
                // whose mixer is set.
                var ctrl = CurMess.CurControl as DevOperate.ProMixer;
                ctrl.Gain = amIn0.Gain;
                ctrl.Ratio = amIn0.Ratio;
                ctrl.Time = amIn0.Time;
                // The Tag holds the number of mics; ResetButton sets it back to 8 whenever the
                // slider handler has cleared it.
                ctrl.MaxOpenMics = byte.Parse(btnExcu.Tag.ToString());
                ctrl.EnableAM = true;
            }
            else  if(OutChannel!=null)
            {
                // Output scope: ratio and time come from the sliders, and each mixer gets them
                // whether or not it feeds OutChannel.
                foreach(var item in DevMess.DevMessList.Where(d=>d.Value.CurIMainCtr is DevOperate.ProMixer).ToList())
                {
                    var ctrl = item.Value.CurIMainCtr as DevOperate.ProMixer;
                    ctrl.Ratio = sliderRatio.Value;
                    ctrl.Time = (int)sliderTime.Value;
                    // Only a mixer that feeds OutChannel gets automatic mixing; every other mixer
                    // has it turned off.
                    if(ctrl.Output.Contains(OutChannel))
                    {
                        mOutSwitch = true;
                        // Mixing turns on only when an unselected mode entry names a connected
                        // device; with none it is turned off.
                        ctrl.EnableAM = !((Func<bool>)(() =>
                        {
                            foreach (var i in amIn0.AMInModeList)
                                if (!i.IsSelected && i.DeviceName != null && DevMess.DevMessList.ContainsKey(i.DeviceName))
                                    return false;
                            return true;

                        }))();
                        // Counts the unselected mode entries: all 16 unselected takes the mic
                        // count from the Tag ("8" after ResetButton), while 5 unselected gives
                        // MaxOpenMics 5.
                        if (amIn0.AMInModeList.Where(i=>!i.IsSelected).Count()==16)
                            ctrl.MaxOpenMics =  byte.Parse(btnExcu.Tag.ToString());
                        else
                            ctrl.MaxOpenMics = (byte)amIn0.AMInModeList.Where(i => !i.IsSelected).Count();
                    }
                    else
                    {
                        ctrl.EnableAM = false;
                    }
                }
            }
            else
            {
                // All-mixer scope: func writes the settings and always returns true, so the filter
                // keeps every ProMixer while setting each one.
                Func<ProMixer, bool> func = (ctrl ) =>
                {
                    ctrl.MaxOpenMics =  byte.Parse(btnExcu.Tag.ToString());
                    ctrl.Gain = amIn0.Gain;
                    ctrl.Ratio = amIn0.Ratio;
                    ctrl.Time = amIn0.Time;
                    return true;
                };
                var devlist = DevMess.DevMessList.Where(d => d.Value.CurIMainCtr is DevOperate.ProMixer && func((DevOperate.ProMixer)d.Value.CurIMainCtr) == true).ToList();
                // Runs after the settings are written and before the loop below, which writes them
                // again with mixing off.
                App.SynchDevList(devlist);

                devlist.ForEach((d) =>
                {
                    ((ProMixer)d.Value.CurIMainCtr).EnableAM = false;
                    ((ProMixer)d.Value.CurIMainCtr).MaxOpenMics = byte.Parse(btnExcu.Tag.ToString());
                    ((ProMixer)d.Value.CurIMainCtr).Gain = amIn0.Gain;
                    ((ProMixer)d.Value.CurIMainCtr).Ratio = amIn0.Ratio;
                    ((ProMixer)d.Value.CurIMainCtr).Time = amIn0.Time;

                });

            }

        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // Reset follows the same three scopes as Execute, in the same order.
            if(InChannel!=null && !mOutChosen)
            {
                CurMess?.CurIMainCtr.InputReset();
            }
            else if(OutChannel!=null)
            {
                // mOutSwitch is set only by the output branch of btnExcu_Click, so this path
                // undoes that per-output setup; otherwise the whole mixer of the current device
                // (whose output OutChannel is) is reset.
                if(mOutSwitch)
                {
                    // The flag is cleared inside the loop, so if no mixer feeds OutChannel it
                    // stays set.
                    foreach(var item in DevMess.DevMessList.Where(d=>d.Value.CurIMainCtr is DevOperate.ProMixer && ((DevOperate.ProMixer)d.Value.CurIMainCtr).Output.Contains(OutChannel)).ToList())
                    {
                        var ctrl = item.Value.CurIMainCtr as DevOperate.ProMixer;
                        ctrl.EnableAM = false;
                        ctrl.OutputReset(OutChannel);
                        mOutSwitch = false;
                    }
                }
                else
                {
                    var ctrl = CurMess?.CurIMainCtr as DevOperate.ProMixer;
                    ctrl?.ResetControl();
                }
                

            }
            else
            {
                // The Tag picks the reset kind, and ResetButton clears it, so after a reset the
                // default is InputReset; the name is also the text key for the prompt.
                string name = btnReset.Tag == null ? "InputReset" : "ResetControl";

                SelectFrmMess mess = null;
                // The lambda captures the variable mess, so if it runs after ShowFrmSelectMess
                // returns, it sees the result assigned below.
                System.Action action = () =>
                {
                    mOutSwitch=false;
                    foreach(var d in DevMess.DevMessList.Where(d=>d.Value.CurIMainCtr is DevOperate.ProMixer).ToList() )
                    {
                        using (var func = App.BeginLock(mess, d.Value.CurControl))
                        {
                            // Reflection reads the property, or calls the method, named
                            // "proc_InputReset" or "proc_ResetControl" on the mixer and expects a
                            // DevCommand array. Each command is sent inside the lock, which is
                            // released when the using block ends.
                            foreach (var ctrl in typeof(DevOperate.ProMixer).InvokeMember("proc_" + name, System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod, null, d.Value.CurIMainCtr, new object[0]) as DevOperate.DevCommand[])
                            {
                                ctrl.SendData(null);
                            }
                        }
                    } 
                    ResetButton();
                };
                mess = App.ShowFrmSelectMess(GetText(name), action);
            }
        }
        /// <summary>
        /// Puts the Execute and Reset buttons back to their defaults: mic count "8", InputReset as
        /// the reset kind, and the default caption.
        /// </summary>
        private void ResetButton()
        {
            btnExcu.Tag = "8";
            btnReset.Tag = null;
            btnExcu.Content = GetText("Excu");
        }
        private void slider_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The Tag is cleared only while the caption differs from the default text.
            if (btnExcu.Content.ToString() != GetText("Excu"))
                btnExcu.Tag = null;
           
            ((TextSlider)sender).Value = (Math.Round(((TextSlider)sender).Value * 10, 0)) / 10;
            // ResetButton sets the Tag back to "8" at once, so the null set above never lasts
            // past this handler.
            ResetButton();
        }
        private void btnSenior_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            // The button toggles (IsToggle): selected shows the settings.
            grdSetting.Visibility = e.NewValue ? Visibility.Visible : Visibility.Collapsed;
            // Scrolling of the output list follows the settings panel.
            msvOutPut.CanScroll = e.NewValue;
        }
    }
}

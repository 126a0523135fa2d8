/*
 * Shows and edits the current device's echo effect with seven sliders and a bypass button. When
 * the device changes, DataContext becomes that device's echo parameter definition, and
 * CDevOperate.Echo_TextUpdate refreshes the view. Every slider shares one handler. It finds the
 * slider's item in the definition's Set through the slider's MinLength index, shows the change,
 * writes it with CDevOperate.SetPara and then refreshes the view. EchoUpdateText copies the
 * device's echo values into the sliders while _showing is set, so those values are not written
 * back.
 */
namespace WpfApp.Control
{
  using AppHelper;
  using DevOperate;
  using System;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Data;
  using Resx = SysMess.SysResource;

  public partial class EchoControl : UserControl
  {
    public EchoControl()
    {
      InitializeComponent();
      CSysMess.CurDeviceChanged += CSysMess_CurDeviceChanged;
      SliderVolume.SliderValueChanged += slider_SliderValueChanged;
      SliderDry.SliderValueChanged += slider_SliderValueChanged;
      SliderHigh.SliderValueChanged += slider_SliderValueChanged;
      SliderLow.SliderValueChanged += slider_SliderValueChanged;
      SliderSDelay.SliderValueChanged += slider_SliderValueChanged;
      SliderDelayTime.SliderValueChanged += slider_SliderValueChanged;
      SliderRepeat.SliderValueChanged += slider_SliderValueChanged;
      // Each slider writes the value of its number (MinLength) in the echo's set, in the set's order;
      // the volume is written in dB, as EchoUpdateText shows it.
      TextSlider[] sliders = { SliderVolume, SliderDry, SliderHigh, SliderLow, SliderSDelay, SliderDelayTime, SliderRepeat };
      for (int i = 0; i < sliders.Length; i++)
        sliders[i].SetValue(TextSlider.MinLengthProperty, i);
      // The volume slider uses v0toN18db_ConvertBack as its SliderToText, the reverse half of the
      // converter pair that EchoUpdateText uses to show the volume.
      SliderVolume.SliderToText = TextSlider.v0toN18db_ConvertBack;
    }

    public DevMess CurMess
    {
      get
      {
        return CDevOperate.DevMess;
      }
    }
    public DataRow CurRow
    {
      get
      {
        // DataContext must be a ParamsDefine, since dc is used without a null check; the row must
        // match all four of Branch, DevID, Command and Function.
        var dc = DataContext as ParamsDefine;
        return dc.LS.F(a => a.Branch == dc.Branch&&a.DevID == dc.DevID&&a.Command == dc.Command &&a.Function == dc.Function);
      }
    }

    public virtual void SetLanguage()
    {
      txtEchoEffect.Text = Resx.GetSr(Resx.EchoEffect) + Resx.GetSr(Resx.s_switch);
      SliderVolume.Text = Resx.GetSr(Resx.sticker_volume);
      SliderDry.Text = Resx.GetSr(Resx.Dry);
      SliderHigh.Text = Resx.GetSr(Resx.HighPass);
      SliderLow.Text = Resx.GetSr(Resx.LowPass);
      SliderSDelay.Text = Resx.GetSr(Resx.spre_delay);
      SliderDelayTime.Text = Resx.GetSr(Resx.DelayTime);
      SliderRepeat.Text = Resx.GetSr(Resx.repeat);

      // Each of the seven sliders gets the same five dialog texts: the OK and cancel captions, the
      // invalid-input message, and the min and max labels, each label ending in a colon.
      SliderVolume.OK = Resx.GetSr(Resx.Okk);
      SliderVolume.Cancel = Resx.GetSr(Resx.cannel);
      SliderVolume.Msg = Resx.GetSr(Resx.illegal_input);
      SliderVolume.MiniText1 = Resx.GetSr(Resx.MIN) + ":";
      SliderVolume.MiniText2 = Resx.GetSr(Resx.MAX) + ":";
      SliderDry.OK = Resx.GetSr(Resx.Okk);
      SliderDry.Cancel = Resx.GetSr(Resx.cannel);
      SliderDry.Msg = Resx.GetSr(Resx.illegal_input);
      SliderDry.MiniText1 = Resx.GetSr(Resx.MIN) + ":";
      SliderDry.MiniText2 = Resx.GetSr(Resx.MAX) + ":";
      SliderHigh.OK = Resx.GetSr(Resx.Okk);
      SliderHigh.Cancel = Resx.GetSr(Resx.cannel);
      SliderHigh.Msg = Resx.GetSr(Resx.illegal_input);
      SliderHigh.MiniText1 = Resx.GetSr(Resx.MIN) + ":";
      SliderHigh.MiniText2 = Resx.GetSr(Resx.MAX) + ":";
      SliderLow.OK = Resx.GetSr(Resx.Okk);
      SliderLow.Cancel = Resx.GetSr(Resx.cannel);
      SliderLow.Msg = Resx.GetSr(Resx.illegal_input);
      SliderLow.MiniText1 = Resx.GetSr(Resx.MIN) + ":";
      SliderLow.MiniText2 = Resx.GetSr(Resx.MAX) + ":";
      SliderSDelay.OK = Resx.GetSr(Resx.Okk);
      SliderSDelay.Cancel = Resx.GetSr(Resx.cannel);
      SliderSDelay.Msg = Resx.GetSr(Resx.illegal_input);
      SliderSDelay.MiniText1 = Resx.GetSr(Resx.MIN) + ":";
      SliderSDelay.MiniText2 = Resx.GetSr(Resx.MAX) + ":";
      SliderDelayTime.OK = Resx.GetSr(Resx.Okk);
      SliderDelayTime.Cancel = Resx.GetSr(Resx.cannel);
      SliderDelayTime.Msg = Resx.GetSr(Resx.illegal_input);
      SliderDelayTime.MiniText1 = Resx.GetSr(Resx.MIN) + ":";
      SliderDelayTime.MiniText2 = Resx.GetSr(Resx.MAX) + ":";
      SliderRepeat.OK = Resx.GetSr(Resx.Okk);
      SliderRepeat.Cancel = Resx.GetSr(Resx.cannel);
      SliderRepeat.Msg = Resx.GetSr(Resx.illegal_input);
      SliderRepeat.MiniText1 = Resx.GetSr(Resx.MIN) + ":";
      SliderRepeat.MiniText2 = Resx.GetSr(Resx.MAX) + ":";
    }
    /// <summary>The echo writes through the device's definition of function 9 (its DataContext).</summary>
    internal void CSysMess_CurDeviceChanged(String guid, DataRow dr, DevMess dm)
    {
      // This is the first definition with Function 9 in the dictionary's order. It is null when dm
      // is null or has no such definition, and the slider handler then ignores every change.
      DataContext = dm?.DevParams.Values.FirstOrDefault(p => p.Function == 9);
      ResetButton();
      // Without a definition no refresh is done, and the sliders keep what they showed.
      if (DataContext != null)
        CDevOperate.Echo_TextUpdate(this);
    }

    /// <summary>Set while the sliders show the device's values, which are not written back.</summary>
    private bool _showing;

    private void slider_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
      var data = DataContext as ParamsDefine;
      var d = CDevOperate.DevMess;
      // Changes are dropped while EchoUpdateText fills the sliders, and also when there is no
      // device, no definition or no set to write.
      if (_showing || d == null || data == null || data.Set == null) return;
      // Only the echo definition (Function 9) is written here; any other function returns at once.
      switch (data.Function)
      {
        case 9:
          break;
        default:
          return;
      }
      var el = sender as TextSlider;
      long arg;
      // The slider's MinLength holds its index into data.Set, from 0 for volume to 6 for repeat,
      // as set in the constructor.
      if (el == null || !Convert.ToString(el.GetValue(TextSlider.MinLengthProperty)).ToLong(out arg)) return;
      var v2 = data.Set[arg];
      // A Step of 0 is rejected, since it would turn every movement into an increment of 0.
      if (v2 == null || !v2.CanWrite || v2.SendStrMIDI == null || (v2.Step == 0)) return;

      // The slider's movement is multiplied by the item's step: a move from 10 to 12 with Step 0.5
      // gives inc = 1.0.
      double inc = (e.NewValue - e.OldValue) * v2.Step.ToDouble();
      // For Command 0x0a the label is the item's own name; otherwise it is the definition's info
      // list joined with commas. Both are in English or Chinese according to CSysMess.IsEnglish.
      CDevOperate.ShowSetVal(data.Command == 0x0a ? (CSysMess.IsEnglish() ? v2.NameEN : v2.NameCN) :
        StringHelper.GetListString(",", CSysMess.IsEnglish() ? data.s_Info.s_InfoEN : data.s_Info.s_InfoCN, data.s_Info.s_Info), v2, inc);
      CDevOperate.SetPara(data.Function, data.DevID, el, data.Set, CSysMess.CmdType.Normal);
      // A failure while refreshing after the write is handed to SysException.InitColorException
      // and does not leave the handler.
      if (!DataContext.IsNull()) try
        {
          CDevOperate.Echo_TextUpdate(this);
        }
        catch
          (Exception ex)
        {
          SysException.InitColorException(ex);
        }
    }
    internal void ResetButton()
    {
      btnecho_bypass.SetSelect();
    }
    public void EchoUpdateText()
    {
      ControlExtend.SafeInvoke(() =>
      {
        // The assignments below may raise SliderValueChanged; with _showing set, the handler
        // returns before writing, so shown values are not sent back to the device.
        _showing = true;
        // Only the volume goes through the dB converter pair; the other six values are assigned as
        // they are.
        SliderVolume.Value = CSysMess.Device.Echo.Clip.volume.SliderConvert(TextSlider.v0toN18db_Convert, TextSlider.v0toN18db_ConvertBack);
        SliderDry.Value = CSysMess.Device.Echo.Clip.dry;
        SliderHigh.Value = CSysMess.Device.Echo.Clip.high_Pass;
        SliderLow.Value = CSysMess.Device.Echo.Clip.low_Pass;
        SliderSDelay.Value = CSysMess.Device.Echo.Clip.pre_Delay;
        SliderDelayTime.Value = CSysMess.Device.Echo.Clip.delay_Time;
        SliderRepeat.Value = CSysMess.Device.Echo.Clip.repeat;
        _showing = false;
      });
    }

    private void BtnEcho_ByPass_Click(object sender, RoutedEventArgs e)
    {
      // The button's Tag holds the command text; a null Tag passes null.
      CDevOperate.DoWriteCmd(((Button)sender).Tag?.ToString());
      CDevOperate.Echo_TextUpdate(this);
    }
  }
}

namespace WpfApp.Control
{
  using AppHelper;
  using DevOperate;
  using System;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media;
  using System.Windows.Input;
  using System.Windows.Media.Animation;
  using System.Windows.Shapes;
  using Resx = SysMess.SysResource;

  public partial class DIF440_Input : UserControl
  {
    public string Channel { get; private set; }
    /// <summary>
    /// Both timers are System.Timers timers, so their Elapsed handlers run off the UI thread and
    /// must marshal through the Dispatcher before touching controls.
    /// </summary>
    private System.Timers.Timer timer = new System.Timers.Timer();
    private System.Timers.Timer timerLight = new System.Timers.Timer();
    public DIF440_Input()
    {
      _link = new DIF440ChannelLink(this, () => Channel, UpdateButton, SetSignal, true);
      InitializeComponent();
      // The polling timer starts running as soon as the control is built, before Loaded has set
      // Channel.
      timer.AutoReset = true;
      timer.Enabled = true;
      timer.Interval = 500;
      timer.Elapsed += new System.Timers.ElapsedEventHandler(Timer_Elapsed);
      // The light timer fires once per enable; its handler switches it off again after refreshing.
      timerLight.AutoReset = false;
      timerLight.Enabled = false;
      timerLight.Interval = 1000;
      timerLight.Elapsed += new System.Timers.ElapsedEventHandler(TimerLight_Elapsed);
      Loaded += DIF440_Input_Loaded;
      CSysMess.CurLanguageChanged += CSysMess_CurLanguageChanged;
    }

    void TimerLight_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
      // Dispatcher.Invoke blocks this timer thread until SetSignal has run on the UI thread.
      this.Dispatcher.Invoke(new Action(() => SetSignal()));
      timerLight.Enabled = false;
    }

    void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
      this.Dispatcher.Invoke(new Action(() => SetSignal()));
      timer.Enabled = true;
    }
    private string _fixval;
    private ushort _line;
    private string[] SensitivityLevelList;

    /// <summary>The column's own input (its DataContext, set by UpdateButton); null while it shows none.</summary>
    private ChannelInput Input
    {
      get { return DataContext as ChannelInput; }
    }

    private void DIF440_Input_Loaded(object sender, RoutedEventArgs e)
    {
      // The page has given the column its channel (SetChannel): it shows that input of the
      // current device, its texts and its sensitivity levels.
      Reset(null, null, CDevOperate.DevMess);
    }

    void CSysMess_CurLanguageChanged()
    {
      // A column that shows no input yet has nothing to tell of.
      if (Input == null)
        return;
      string chanType;
      // A ChanNum of 1 is shown as Master and every other value as Aux.
      chanType = Input.ChanNum == 1 ? " Master" : " Aux";
      if (Input.IsPhantomPower)
        chanType += " " + Resx.GetSr(Resx.power) + Resx.GetSr(Resx.open);
      else
        chanType += " " + Resx.GetSr(Resx.power) + Resx.GetSr(Resx.close);
      SetChannel(Channel, chanType);
      var line = this.lstSensitivityLevel.SelectedIndex;
      // Items are only appended, never removed, so a shorter LineList leaves the extra entries in
      // place; the saved index is put back because adding items can disturb the selection.
      while (this.lstSensitivityLevel.Items.Count < Input.LineList.Count)
        this.lstSensitivityLevel.Items.Add("" + (this.lstSensitivityLevel.Items.Count + 1));
      this.lstSensitivityLevel.SelectedIndex = line;
      // The array is sized from LineList.Count, so GetComboStringList must not yield more strings
      // than that or the index runs past the end.
      SensitivityLevelList = new string[Input.LineList.Count];
      uint i = 0;
      foreach (var lvl in Input.LineList.GetComboStringList())
        SensitivityLevelList[i++] = lvl;
      SetSignal();
    }

    private void btn48V_Click(object sender, RoutedEventArgs e)
    {
      // Each click switches the phantom power the other way (btn48V_IsSelectedChanged writes it).
      btn48V.IsSelected = !btn48V.IsSelected;
    }

    private void btnMic_Click(object sender, RoutedEventArgs e)
    {
      // The column's own input (Input), whichever input is the current one.
      var mode_old = Input.Mode;
      var mode_new = CODEC.InputMode.Balance;
      // The third argument depends only on whether the mode is already Balance.
      CDevOperate.SetMode(Channel, mode_new, mode_new == mode_old ? CODEC.InputMode.Balance : CODEC.InputMode.UnBalance);
      UpdateButton();
    }

    private void btnLine_Click(object sender, RoutedEventArgs e)
    {
      var mode_old = Input.Mode;
      var mode_new = CODEC.InputMode.UnBalance;
      CDevOperate.SetMode(Channel, mode_new, mode_new == mode_old ? CODEC.InputMode.UnBalance : CODEC.InputMode.Balance);
      UpdateButton();
    }

    private void lstSensitivityLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Changing SelectedIndex in code also raises this handler, so SetSignal and UpdateButton
      // send the level back to the device.
      CDevOperate.SetLine(Input, (ushort)lstSensitivityLevel.SelectedIndex, CSysMess.CmdType.Normal);
    }

    internal void SetSignal()
    {
      if (!DataContext.IsNull())
      {
        // The light and level are refreshed only when Line or FixVal differ from the last values
        // seen, which keeps the 500 ms poll from resetting the list each tick.
        if (_line != Input.Line||_fixval!=Input.FixVal)
        {
          _fixval = Input.FixVal;
          _line = Input.Line;
          ellBG.Fill = ControlExtend.ColorList[Input.Color];
          lstSensitivityLevel.SelectedIndex = _line;
          ellOnline.Fill = CDevOperate.CheckSelect(Channel)
            ? ControlExtend.SelectList[0] : ControlExtend.SelectList[1];
        }
      }
    }
    internal void SetChannel(string channel, string chanType)
    {
      this.Channel = channel;
      this.txtChannel.Text = channel + chanType;
      this.btn48V.Content = channel + Resx.GetSr(Resx.power);
    }

    public void UpdateButton()
    {
      // The column's input as the device keeps it; its light and texts show it (Input), and its
      // levels are listed before one is chosen.
      var input = CDevOperate.LoadInput(Channel);
      DataContext = input;
      CSysMess_CurLanguageChanged();
      btnLine.IsSelected = input.IsLine;
      btnMic.IsSelected = input.IsMic;
      btn48V.IsSelected = input.IsPhantomPower;
      lstSensitivityLevel.SelectedIndex = input.Line;
    }
    private void btn48V_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
    {
      var input = CDevOperate.DevMess.Input[Channel];
      // Writes only when the button and the stored phantom-power state differ, so setting the
      // button to match the device sends nothing.
      if (input.IsPhantomPower != btn48V.IsSelected)
      {
        CDevOperate.SetPhantomPower(Channel, btn48V.IsSelected);
        SetSignal();
      }
    }

    #region For the DIF440 input page

    private readonly DIF440ChannelLink _link;

    /// <summary>Raised with the control's channel once it has taken it (when it is loaded).</summary>
    public event Action<string> ChannalChanged
    {
      add { _link.AddChannalChanged(value); }
      remove { _link.RemoveChannalChanged(value); }
    }

    /// <summary>Sets what is done when the user selects the control (presses on it).</summary>
    public void SetSelectSet(Action select)
    {
      _link.SetSelectSet(select);
    }

    /// <summary>Follows a (new) device: enabled only with one, and then showing its input's state (once it has a channel).</summary>
    public void Reset(string guid, System.Data.DataRow dr, DevMess mess)
    {
      _link.Reset(mess);
    }

    /// <summary>The device told of the channel's signal: the light is shown again (on the control's thread).</summary>
    public void ReceiveRefreash(string key)
    {
      _link.ReceiveRefreash();
    }

    /// <summary>The device is off line: the control is disabled until the next Reset.</summary>
    internal void SetOffLine()
    {
      _link.SetOffLine();
    }

    #endregion
  }
}

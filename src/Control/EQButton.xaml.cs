namespace WpfApp.Control
{
  using AppHelper;
  using System.Windows;
  using System.Windows.Controls;
  using Resx = SysMess.SysResource;

  public partial class EQButton : UserControl
  {
    #region 相关属性

    /// <summary>
    /// 按钮
    /// </summary>
    private SelectableButton _Btn;
    /// <summary>
    /// The button and the text of the view (EQButton.xaml), taken in the constructor.
    /// </summary>
    public SelectableButton Btn
    {
      get { return _Btn; }
    }
    /// <summary>
    /// 数值信息
    /// </summary>
    private TextBlock _Txt;
    public TextBlock Txt
    {
      get { return _Txt; }
    }

    #endregion 相关属性

    public EQButton()
    {
      this.InitializeComponent();
      StackPanel panel = (StackPanel)this.Content;
      this._Btn = (SelectableButton)panel.Children[0];
      this._Txt = (TextBlock)panel.Children[1];
    }
  }
}

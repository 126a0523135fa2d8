namespace WpfApp.Form.SubForm
{
    /// <summary>What kind of window a FrmWinBase is: a sub window of a page or the main form.</summary>
    public enum FrmType
    {
        SubForm,
        MainForm,
    }
}

namespace WpfApp.Form.MainForm
{
    /// <summary>Where the dialogs find the main window.</summary>
    public static class PromptMsg
    {
        public static FrmMain GetFrmMain()
        {
            return new FrmMain();
        }
    }
}

namespace WpfApp
{
    /// <summary>The program's main window, under the name the dialogs know it by.</summary>
    public static class FrmMain
    {
        public static MainWindow Instance
        {
            get { return MainWindow.Ins; }
        }
    }
}

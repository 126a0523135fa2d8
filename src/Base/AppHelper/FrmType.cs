namespace Base.AppHelper
{
    /// <summary>The kinds of window the program opens.</summary>
    public enum FrmType
    {
        /// <summary>The main window.</summary>
        MainForm,
        /// <summary>A dialog opened over another window.</summary>
        SubForm,
    }
}

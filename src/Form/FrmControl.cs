using DevOperate;

namespace WpfApp.Form
{
    /// <summary>The control pages' device: a view (MessViewer) of the current one.</summary>
    public static class FrmControl
    {
        public static MessViewer mess { get; } = new MessViewer();
    }
}

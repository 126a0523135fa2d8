using System.Windows;

namespace WpfApp.Form
{
    /// <summary>The program's interface state: the dialog the user works in now.</summary>
    public class If
    {
        public static If Instance { get; } = new If();

        /// <summary>The dialog the user works in now; null when none has said so.</summary>
        public Window FrmCurr { get; set; }
    }
}

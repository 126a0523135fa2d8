using System;
using System.Windows;

namespace WpfApp.Control
{
    /// <summary>
    /// The FIR panels' two tool windows: 0 for a "Left Fir" panel, 1 for the others. Display shows
    /// one (made when first asked for, owned by the main window); the tools of the panel clicked
    /// (WindowsPopGridControl) go into the one shown last, Current.
    /// </summary>
    public partial class ToolWin : Window
    {
        private static readonly ToolWin[] Wins = new ToolWin[2];
        private readonly int _index;

        private ToolWin(int index)
        {
            _index = index;
            InitializeComponent();
        }

        /// <summary>The tool window shown last; null before the first Display or once it is closed.</summary>
        public static ToolWin Current { get; private set; }

        /// <summary>Shows tool window index (0 or 1) and makes it Current.</summary>
        public static void Display(int index)
        {
            if (Wins[index] == null)
                Wins[index] = new ToolWin(index) { Owner = Application.Current?.MainWindow };
            Current = Wins[index];
            Current.Show();
            Current.Activate();
        }

        /// <summary>A closed window is dropped, so the next Display makes it again.</summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            Wins[_index] = null;
            if (Current == this)
                Current = null;
        }
    }
}

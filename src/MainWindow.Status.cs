namespace WpfApp
{
    public partial class MainWindow
    {
        /// <summary>The status area: the view on show, the channel notices and focus.</summary>
        public static PageStatus pageStatusControl { get; } = new PageStatus();
    }
}

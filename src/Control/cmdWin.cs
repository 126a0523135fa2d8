using System.Data;

namespace WpfApp.Control
{
    /// <summary>
    /// The command window's table (dt): a row per command it lists, its name, its value and the
    /// delay it takes in ms (the third column); LeftFirControl.ResetDelay shows the sum of the delays.
    /// </summary>
    public static class cmdWin
    {
        public static DataTable dt { get; } = MakeTable();

        private static DataTable MakeTable()
        {
            DataTable table = new DataTable("cmd");
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Value", typeof(string));
            table.Columns.Add("Delay", typeof(int));
            return table;
        }
    }
}

using System.Collections.Generic;
using DataBase;
using DevOperate;

namespace WpfApp.Control
{
    /// <summary>What the combo boxes filled from the program's tables need to know of those tables.</summary>
    public static class cmBox
    {
        /// <summary>The column that tells a table's rows apart, by table.</summary>
        public static Dictionary<string, string> dicTableKeyName { get; } = new Dictionary<string, string>
        {
            { DevMess.DBName, ParameterField.guid },
        };
    }
}

using System.IO;
using Microsoft.Data.Sqlite;

namespace Base.AppHelper
{
    /// <summary>
    /// The program's SQLite data files and their tables: ms_config (the preset slots: Type,
    /// Channel, Parameter, Comment), ms_params (a device's parameters: Key, Value as the device's
    /// frames encode it) and Present_Group (which presets a group preset takes: sour_address,
    /// selt_number).
    /// </summary>
    public static class DBHelper
    {
        public const string ConfigTable = "ms_config", ParamsTable = "ms_params", PresentGroupTable = "Present_Group";

        /// <summary>Makes the data file at path (and its folder), with the program's tables it lacks.</summary>
        public static void CreateDB(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            using (SqliteConnection con = SqliteHelper<object>.Connect(path))
            {
                SqliteCommand cmd = con.CreateCommand();
                cmd.CommandText =
                    "CREATE TABLE IF NOT EXISTS " + ConfigTable + " (Type INTEGER, Channel INTEGER, Parameter TEXT, Comment TEXT);" +
                    "CREATE TABLE IF NOT EXISTS " + ParamsTable + " (Key TEXT PRIMARY KEY, Value BLOB);" +
                    "CREATE TABLE IF NOT EXISTS " + PresentGroupTable + " (sour_address TEXT, selt_number TEXT);";
                cmd.ExecuteNonQuery();
            }
        }
    }
}

using System.Data;
using System.IO;
using System.Windows.Controls;
using Base.AppHelper;

namespace WpfApp.Form.SubForm
{
    /// <summary>Where the slots and the presets are kept, and the preset of the chosen slot.</summary>
    public partial class FrmEQPresent
    {
        /// <summary>The folder of the slot list and the slots' files: SaveParams in the data folder.</summary>
        private static string SaveParamsDir
        {
            get { return Path.Combine(PathHelper.DataPath, "SaveParams"); }
        }

        /// <summary>The slot list: SaveParams/presents.sqlite in the data folder.</summary>
        private static string PresetsDbPath
        {
            get { return Path.Combine(SaveParamsDir, "presents.sqlite"); }
        }

        /// <summary>The file of the preset named name: SaveParams/Pros/&lt;name&gt;.sqlite in the data folder.</summary>
        private static string PresetPath(string name)
        {
            return Path.Combine(SaveParamsDir, "Pros", name + ".sqlite");
        }

        /// <summary>
        /// The file of the chosen slot's preset, as SavePresent names it: SaveParams/Pros/&lt;name&gt;.sqlite
        /// in the data folder, the name being what follows "Bgm0N." in the slot's text
        /// ("Bgm01=Bgm01.Bgm01": Bgm01.sqlite). Null when the chosen slot holds none, or none is chosen.
        /// </summary>
        internal string SelectedPresetPath
        {
            get
            {
                string text = (lstBox.SelectedItem as ListBoxItem)?.Content as string;
                int eq = text == null ? -1 : text.IndexOf('=');
                int dot = eq < 0 ? -1 : text.IndexOf('.', eq);
                return dot < 0 ? null : PresetPath(text.Substring(dot + 1));
            }
        }
    }

    /// <summary>The EQ preset dialog's slot list: a row a slot in its file's ms_config, of Type 225, the first slot's Channel 9 and each next one's one more.</summary>
    internal static class PresetSlots
    {
        /// <summary>Every slot kept in the slot list at path, in the order they were first saved.</summary>
        public static DataTable Read(string path)
        {
            return SqliteHelper<DataTable>.Open(path).Select(DBHelper.ConfigTable, "Type", 225);
        }
    }
}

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
}

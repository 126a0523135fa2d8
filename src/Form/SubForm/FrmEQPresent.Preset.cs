using System.IO;
using System.Windows.Controls;
using Base.AppHelper;

namespace WpfApp.Form.SubForm
{
    /// <summary>Where the preset of the chosen slot is kept.</summary>
    public partial class FrmEQPresent
    {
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
                return dot < 0 ? null : Path.Combine(PathHelper.DataPath, "SaveParams", "Pros", text.Substring(dot + 1) + ".sqlite");
            }
        }
    }
}

using Microsoft.Win32;

namespace WpfApp.Services
{
    /// <summary>The file dialogs the program asks the user through.</summary>
    public static class Validate
    {
        public static bool CallOpenDialog(string filter, bool multiselect, out string path)
        {
            OpenFileDialog dlg = new OpenFileDialog { Filter = filter, Multiselect = multiselect };
            bool ok = dlg.ShowDialog() == true;
            path = ok ? dlg.FileName : null;
            return ok;
        }

        public static bool CallSaveDialog(string filter, out string path)
        {
            SaveFileDialog dlg = new SaveFileDialog { Filter = filter };
            bool ok = dlg.ShowDialog() == true;
            path = ok ? dlg.FileName : null;
            return ok;
        }
    }
}

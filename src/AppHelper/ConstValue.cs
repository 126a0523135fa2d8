using System.IO;
using WpfApp.Operation;

namespace AppHelper
{
    /// <summary>Fixed names the program keeps its settings and files under.</summary>
    public static class ConstValue
    {
        /// <summary>The registry key (with its root) the user's choices are kept under.</summary>
        public static readonly string IO_PelbeNoRegisterKeyPath = @"HKEY_CURRENT_USER\Software\" + (AppCommon.ProName ?? "WpfApp");

        /// <summary>The registry value that holds the user's language.</summary>
        public const string IO_USER_LANGUAGE = "Language";

        /// <summary>How long a preset's name may be, in characters of three bytes.</summary>
        public const int maxPresetLen = 10;

        /// <summary>The language used when the user has chosen none.</summary>
        public const string IO_DEFAULT_LANGUAGE = "English";

        /// <summary>The folder, in the program's folder, that holds a folder per language.</summary>
        public static readonly string Language = Path.Combine("system", "Language");
    }
}

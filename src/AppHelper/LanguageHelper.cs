using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace AppHelper
{
    /// <summary>
    /// The texts of the language in use: the .ini files of its folder (ConstValue.Language), read
    /// when the language is set or first asked for (then the user's choice in the registry, else
    /// the default language).
    /// </summary>
    public static class LanguageHelper
    {
        private static readonly object Sync = new object();
        private static IDictionary<string, string> _texts;
        private static string _language;

        /// <summary>The language in use: the name of its folder.</summary>
        public static string CurrentLanguage
        {
            get
            {
                lock (Sync)
                {
                    if (_language == null)
                        Load(UserLanguage());
                    return _language;
                }
            }
        }

        /// <summary>The folder of a language's files.</summary>
        public static string LanguageDir(string language)
        {
            return Path.Combine(PathExt.appDir, ConstValue.Language, language);
        }

        /// <summary>Takes language into use: its texts are read again.</summary>
        public static void SetLanguage(string language)
        {
            lock (Sync)
                Load(language);
        }

        /// <summary>
        /// The text under key in the language in use, from any section; the key itself when it has
        /// none. section is not read: every caller passes null.
        /// </summary>
        public static string TranslateString(string section, string key)
        {
            IDictionary<string, string> texts;
            lock (Sync)
            {
                if (_language == null)
                    Load(UserLanguage());
                texts = _texts;
            }
            return key != null && texts.TryGetValue(key, out string text) ? text : key;
        }

        private static void Load(string language)
        {
            _language = language;
            _texts = Read(language);
        }

        private static IDictionary<string, string> Read(string language)
        {
            IDictionary<string, string> texts = new Dictionary<string, string>();
            string dir = LanguageDir(language);
            if (Directory.Exists(dir))
                foreach (string file in Directory.GetFiles(dir, "*.ini"))
                    dictHelper.ReadDictHelper(file, true, texts, null);
            return texts;
        }

        private static string UserLanguage()
        {
            string language = OperatingSystem.IsWindows() ? Registry.GetValue(ConstValue.IO_PelbeNoRegisterKeyPath, ConstValue.IO_USER_LANGUAGE, null) as string : null;
            return string.IsNullOrEmpty(language) ? ConstValue.IO_DEFAULT_LANGUAGE : language;
        }
    }
}

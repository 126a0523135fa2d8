using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace AppHelper
{
    /// <summary>
    /// The texts the windows show, by language and section, read from the program's language files
    /// (system/Language/&lt;language&gt;.xml: Section elements named after the window, with a Text
    /// element per key). A language without a file, or without the section, shows the texts of
    /// the default language (en-US).
    /// </summary>
    public class MessageBag
    {
        public const string DefaultLanguage = "en-US";

        private readonly string _dir;
        private readonly Dictionary<string, XElement> _files = new Dictionary<string, XElement>();

        /// <summary>Reads the language files in dir.</summary>
        public MessageBag(string dir)
        {
            _dir = dir;
        }

        /// <summary>The texts of a section in the language, by key.</summary>
        public Dictionary<string, string> GetMessage(string language, string section)
        {
            Dictionary<string, string> texts = new Dictionary<string, string>();
            XElement s = Section(GetTranslateCode(null, language, section), section);
            if (s != null)
                foreach (XElement t in s.Elements("Text"))
                    texts[(string)t.Attribute("Key")] = t.Value;
            return texts;
        }

        /// <summary>The language the texts of a section are shown in for window: language when it has them, else the default.</summary>
        public string GetTranslateCode(object window, string language, string section)
        {
            return Section(language, section) != null ? language : DefaultLanguage;
        }

        private XElement Section(string language, string section)
        {
            XElement file;
            lock (_files)
            {
                if (!_files.TryGetValue(language ?? "", out file))
                {
                    string path = Path.Combine(_dir, (language ?? "") + ".xml");
                    file = File.Exists(path) ? XElement.Load(path) : null;
                    _files[language ?? ""] = file;
                }
            }
            if (file == null)
                return null;
            foreach (XElement s in file.Elements("Section"))
                if (string.Equals((string)s.Attribute("Name"), section, StringComparison.Ordinal))
                    return s;
            return null;
        }
    }
}

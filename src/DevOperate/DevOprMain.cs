using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using AppHelper;
using DataBase;

namespace DevOperate
{
    /// <summary>The program-wide device operations: the products it knows and the language it speaks.</summary>
    public static class DevOprMain
    {
        /// <summary>The products the program knows (system/device/devices.xml): model name → product ID.</summary>
        public static Dictionary<string, uint> HardWareInfoDict
        {
            get
            {
                Dictionary<string, uint> products = new Dictionary<string, uint>();
                foreach (XElement e in SqlDataFresh.New("system/device/").Definitions().Elements())
                    if (uint.TryParse((string)e.Attribute("ProID"), out uint id))
                        products[e.Name.LocalName] = id;
                return products;
            }
        }

        /// <summary>
        /// Takes a language into use: its texts, its culture (the "Culture" text, when it has one)
        /// for the texts the program makes itself, and tells the pages (CSysMess.CurLanguageChanged).
        /// </summary>
        public static void ExchangeLanguage(string language)
        {
            LanguageHelper.SetLanguage(language);
            string culture = LanguageHelper.TranslateString(null, "Culture");
            try
            {
                if (culture != "Culture")
                    CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CurrentUICulture = new CultureInfo(culture);
            }
            catch (CultureNotFoundException)
            {
                // A culture this system does not have leaves the one in use.
            }
            WpfApp.CSysMess.RaiseLanguageChanged();
        }
    }
}

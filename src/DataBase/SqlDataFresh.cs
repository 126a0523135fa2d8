using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace DataBase
{
    /// <summary>
    /// The product definitions in a folder of the program (devices.xml: an element per product,
    /// named after it, with its ProID and settings as attributes), and their copy in
    /// product.sqlite's product table.
    /// </summary>
    public class SqlDataFresh
    {
        /// <summary>The definitions read, by the path of their devices.xml: each file is parsed once.</summary>
        private static readonly Dictionary<string, XElement> _definitions = new Dictionary<string, XElement>();

        private readonly string _folder;

        private SqlDataFresh(string folder)
        {
            _folder = Path.Combine(AppContext.BaseDirectory, folder);
        }

        public static SqlDataFresh New(string folder)
        {
            return new SqlDataFresh(folder);
        }

        /// <summary>Every product definition (the folder's devices.xml, read on the first call; callers share it and do not change it).</summary>
        public XElement Definitions()
        {
            string path = Path.Combine(_folder, "devices.xml");
            lock (_definitions)
            {
                if (!_definitions.TryGetValue(path, out XElement definitions))
                    _definitions[path] = definitions = XElement.Load(path);
                return definitions;
            }
        }

        /// <summary>Copies each product's name, ProID and the setting named column into the product table.</summary>
        public void Refresh(string column)
        {
            SqlDataReadWrite.New("product.sqlite").Save("product", Definitions().Elements().Select(e => (IDictionary<string, object>)new Dictionary<string, object>
            {
                { "name", e.Name.LocalName },
                { "proid", (string)e.Attribute("ProID") },
                { column, (string)e.Attribute(column) },
            }));
        }

        /// <summary>Hands on the name of each product whose ProID is proid.</summary>
        public void GiveProduct(uint proid, Action<string> found)
        {
            foreach (XElement e in Definitions().Elements().Where(e => (string)e.Attribute("ProID") == proid.ToString()))
                found(e.Name.LocalName);
        }
    }
}

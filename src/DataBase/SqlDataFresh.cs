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
        private readonly string _folder;

        private SqlDataFresh(string folder)
        {
            _folder = Path.Combine(AppContext.BaseDirectory, folder);
        }

        public static SqlDataFresh New(string folder)
        {
            return new SqlDataFresh(folder);
        }

        /// <summary>Every product definition.</summary>
        public XElement Definitions()
        {
            return XElement.Load(Path.Combine(_folder, "devices.xml"));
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

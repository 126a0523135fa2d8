using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace RENRORIX.IDE.UI.IOSetting
{
    /// <summary>
    /// Reads and writes the IO settings file (system/IOSetting.xml beside the program): its
    /// links between Bibridge and Linker devices, under &lt;BiBridge_Linker&gt;. Writing keeps the
    /// rest of the file.
    /// </summary>
    public class IOSettingXMLHelper
    {
        private const string Root = "IOSetting", LinksName = "BiBridge_Linker", LinkName = "Link";
        private XDocument _doc;

        public string FilePath { get; set; } = Path.Combine(AppContext.BaseDirectory, "system", "IOSetting.xml");

        public BiBridge_Linker_Link Link_BiBridge_Linker { get; private set; } = new BiBridge_Linker_Link();

        /// <summary>Reads the file; no file, or none of its links, leaves the links empty.</summary>
        public void ReadXML()
        {
            _doc = File.Exists(FilePath) ? XDocument.Load(FilePath) : new XDocument(new XElement(Root));
            Link_BiBridge_Linker = new BiBridge_Linker_Link();
            XElement links = _doc.Root?.Element(LinksName);
            if (links == null)
                return;
            foreach (XElement e in links.Elements(LinkName))
                Link_BiBridge_Linker.Infos.Add(new BiBridge_Linker_LinkInfo
                {
                    Name = (string)e.Attribute(nameof(BiBridge_Linker_LinkInfo.Name)) ?? "",
                    InDevice_IP = (string)e.Attribute(nameof(BiBridge_Linker_LinkInfo.InDevice_IP)) ?? "",
                    InDataAddress = (string)e.Attribute(nameof(BiBridge_Linker_LinkInfo.InDataAddress)) ?? "",
                    OutDevice_IP = (string)e.Attribute(nameof(BiBridge_Linker_LinkInfo.OutDevice_IP)) ?? "",
                    OutDataAddress = (string)e.Attribute(nameof(BiBridge_Linker_LinkInfo.OutDataAddress)) ?? "",
                });
        }

        /// <summary>Writes the links to the file, in place of those it had.</summary>
        public void WriteXML()
        {
            if (_doc?.Root == null)
                _doc = new XDocument(new XElement(Root));
            _doc.Root.Element(LinksName)?.Remove();
            _doc.Root.Add(new XElement(LinksName, Link_BiBridge_Linker.Infos.Select(i => new XElement(LinkName,
                new XAttribute(nameof(i.Name), i.Name ?? ""),
                new XAttribute(nameof(i.InDevice_IP), i.InDevice_IP ?? ""),
                new XAttribute(nameof(i.InDataAddress), i.InDataAddress ?? ""),
                new XAttribute(nameof(i.OutDevice_IP), i.OutDevice_IP ?? ""),
                new XAttribute(nameof(i.OutDataAddress), i.OutDataAddress ?? "")))));
            string dir = Path.GetDirectoryName(FilePath);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            _doc.Save(FilePath);
        }
    }

    /// <summary>The links between Bibridge and Linker devices in the IO settings file.</summary>
    public class BiBridge_Linker_Link
    {
        public List<BiBridge_Linker_LinkInfo> Infos { get; } = new List<BiBridge_Linker_LinkInfo>();
    }

    /// <summary>One link: its name, and the input and output devices' addresses and data addresses.</summary>
    public class BiBridge_Linker_LinkInfo
    {
        public string Name { get; set; }
        public string InDevice_IP { get; set; }
        public string InDataAddress { get; set; }
        public string OutDevice_IP { get; set; }
        public string OutDataAddress { get; set; }
    }
}

using System.IO;
using System.Xml;

namespace WpfApp.Form.SubForm
{
    public partial class FrmChannelPreset
    {
        /// <summary>The text of a channel preset file (its Events); empty when there is no such file.</summary>
        private string GetChannelFile(string path)
        {
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }

        /// <summary>The first element of an XML text (a declaration before it, and what follows it, are passed over).</summary>
        private static XmlElement StrXmlToXmlEle(string xml)
        {
            xml = xml.TrimStart();
            if (xml.StartsWith("<?xml"))
                xml = xml.Substring(xml.IndexOf("?>") + 2);
            XmlDocument doc = new XmlDocument();
            using (XmlReader reader = XmlReader.Create(new StringReader(xml), new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment }))
            {
                reader.MoveToContent();
                return (XmlElement)doc.ReadNode(reader);
            }
        }
    }
}

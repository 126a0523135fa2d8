using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace DevOperate
{
    public static class DevCommon
    {
        /// <summary>
        /// The devices in a browse reply: one node per child element of the root. A node is read
        /// as node["child"] (the children of that name), [i] (the i-th of them; on a single
        /// element its i-th child, or for a text element its i-th comma-separated value) and
        /// Value (the text).
        /// </summary>
        public static List<dynamic> ParseXml(string xml)
        {
            List<dynamic> devices = new List<dynamic>();
            if (string.IsNullOrWhiteSpace(xml))
                return devices;
            foreach (XElement e in XDocument.Parse(xml).Root.Elements())
                devices.Add(new DevNode(new[] { e }, false));
            return devices;
        }

        /// <summary>Hex digits to binary digits, four to a hex digit: "A1" gives "10100001".</summary>
        public static string ConvertStrToBinString(string hex)
        {
            StringBuilder bin = new StringBuilder();
            foreach (char c in hex)
                bin.Append(Convert.ToString(Convert.ToInt32(c.ToString(), 16), 2).PadLeft(4, '0'));
            return bin.ToString();
        }
    }

    /// <summary>A node of a parsed browse reply: some elements of the same name, or one element.</summary>
    public class DevNode
    {
        private readonly List<XElement> _elements;
        private readonly bool _isSelection;

        internal DevNode(IEnumerable<XElement> elements, bool isSelection)
        {
            _elements = elements.ToList();
            _isSelection = isSelection;
        }

        public dynamic this[string name]
        {
            get { return new DevNode(_elements.SelectMany(e => e.Elements(name)), true); }
        }

        public dynamic this[int index]
        {
            get
            {
                if (_isSelection)
                    return new DevNode(_elements.Skip(index).Take(1), false);
                XElement e = _elements.FirstOrDefault();
                if (e == null)
                    return null;
                if (e.HasElements)
                    return new DevNode(e.Elements().Skip(index).Take(1), false);
                string[] values = e.Value.Split(',');
                return index < values.Length ? values[index].Trim() : null;
            }
        }

        public object Value
        {
            get { return _elements.FirstOrDefault()?.Value; }
        }
    }
}

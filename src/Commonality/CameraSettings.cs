using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WpfApp.Control;

namespace WpfApp.Commonality
{
    /// <summary>The kinds of serial port a camera can be on; an entry's value is its place.</summary>
    public static class SerialPortType
    {
        public static readonly string[] Names = { "RS232", "RS485", "RS422" };

        /// <summary>Fills a combo box's entries (a CodeItemList) with the ports.</summary>
        public static void EnumMap(IEnumerable items)
        {
            IList list = (IList)items;
            list.Clear();
            for (int i = 0; i < Names.Length; i++)
                list.Add(new CodeItem { Code = i, Name = Names[i], Value = i });
        }
    }

    /// <summary>The camera protocols of each port (1: the first camera's, 2: the second's), by their value on the device.</summary>
    public static class CameraProtocol
    {
        private static readonly Dictionary<int, KeyValuePair<int, string>[]> Groups = new Dictionary<int, KeyValuePair<int, string>[]>
        {
            { 1, new[] { new KeyValuePair<int, string>(1, "VISCA"), new KeyValuePair<int, string>(2, "PELCO-D"), new KeyValuePair<int, string>(3, "PELCO-P") } },
            { 2, new[] { new KeyValuePair<int, string>(1, "VISCA"), new KeyValuePair<int, string>(4, "VISCA over IP"), new KeyValuePair<int, string>(5, "ONVIF") } },
        };

        /// <summary>Fills a combo box's entries (a CodeItemList) with the group's protocols (value: the protocol's value as text), and values with those values.</summary>
        public static void EnumMap(IEnumerable items, int group, List<string> values)
        {
            IList list = (IList)items;
            list.Clear();
            values.Clear();
            foreach (KeyValuePair<int, string> p in Groups[group])
            {
                list.Add(new CodeItem { Code = p.Key, Name = p.Value, Value = p.Key.ToString() });
                values.Add(p.Key.ToString());
            }
        }
    }

    /// <summary>The addresses a camera can have on a port (an RS232 port takes 7, the others 255).</summary>
    public static class InSetting
    {
        public static List<string> AddressSet(int port)
        {
            return Enumerable.Range(1, port == 0 ? 7 : 255).Select(a => a.ToString()).ToList();
        }
    }

    /// <summary>Finding a code in a combo box's code table.</summary>
    public static class CodeMapping
    {
        /// <summary>The place of value in table; -1 when it is not there.</summary>
        public static int Find(int value, List<int> table)
        {
            return table.IndexOf(value);
        }
    }
}

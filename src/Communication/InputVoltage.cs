using System.Collections.Generic;

namespace WpfApp.Communication
{
    /// <summary>The input sensitivities a device's inputs can be set to, by their bit in the device's mask (CsDeviceFunction.dwInputSensMask).</summary>
    public static class INPUTVOLTAGE
    {
        /// <summary>The options: the text is the value sent and the key of the text shown.</summary>
        public static readonly Dictionary<int, string> inputChanged = new Dictionary<int, string>
        {
            { 0, "0.775V" },
            { 1, "1.0V" },
            { 2, "1.4V" },
        };
    }

    /// <summary>Looks up the descriptions of a device's options.</summary>
    public static class DES
    {
        /// <summary>The text of option index in map; the index itself (as text) when map has none.</summary>
        public static string GetMapValue(Dictionary<int, string> map, int index)
        {
            return map.TryGetValue(index, out string text) ? text : index.ToString();
        }
    }
}

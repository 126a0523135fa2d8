using System.Linq;
using DevOperate;

namespace WpfApp.Parse
{
    /// <summary>Product codes the pages treat apart.</summary>
    public enum BarCodeEnum
    {
        _0,
        _2036,
        _2041,
        _2059,
        _2060,
        _3099,
    }

    /// <summary>Reads the current device's description: its values and its special items.</summary>
    public class DevParse
    {
        public BarCodeEnum BarCodeEnum
        {
            get { return System.Enum.TryParse("_" + CSysMess.CurrencyBarCode, out BarCodeEnum code) ? code : BarCodeEnum._0; }
        }

        /// <summary>A value of the current device, as text; null when it has none.</summary>
        public string ParseValue(string key)
        {
            return CSysMess.CurDeviceMess?.Value(key)?.ToString();
        }

        /// <summary>Whether the current device, whose DSP reported unique, has the item named name.</summary>
        public bool CheckSpecialUItem(byte[] unique, string name)
        {
            DevMess dm = CSysMess.CurDeviceMess;
            return dm != null && unique != null && unique.Length > 0 && dm.DevParams.Values.Any(p => p.Name == name);
        }
    }
}

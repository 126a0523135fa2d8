using System;
using System.Globalization;

namespace DevOperate
{
    /// <summary>The two command bytes of a device answer (what it answers to).</summary>
    public class DataBufferStrut
    {
        public byte Cmd1 { get; set; }
        public byte Cmd2 { get; set; }
    }

    /// <summary>The function groups of the first command byte.</summary>
    public static class FunctionKey
    {
        /// <summary>Commands that act on a device's channels.</summary>
        public const byte CmdCode = 0x5A;
    }

    /// <summary>The commands of the CmdCode group (second command byte).</summary>
    public static class CmdCode
    {
        /// <summary>Copying a channel's settings to other channels.</summary>
        public const byte CopyTarget = 0x21;

        /// <summary>A channel's signal flow (its phase) changed; a source check follows.</summary>
        public const byte FluxPhase = 0x22;
    }

    /// <summary>
    /// The key an answer is reported under (DataReceive.RecAckEvents): the device's key and the two
    /// command bytes, "key/cmd1/cmd2" in hex.
    /// </summary>
    public static class DataParase
    {
        public static string MakeKey(string deviceKey, byte cmd1, byte cmd2)
        {
            return deviceKey + "/" + cmd1.ToString("X2") + "/" + cmd2.ToString("X2");
        }

        /// <summary>The command bytes of an answer's key; both 0 when the key has none.</summary>
        public static DataBufferStrut GetDataBufferStrut(string key)
        {
            string[] parts = (key ?? "").Split('/');
            DataBufferStrut dbs = new DataBufferStrut();
            if (parts.Length >= 3 && byte.TryParse(parts[parts.Length - 2], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out byte c1)
                && byte.TryParse(parts[parts.Length - 1], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out byte c2))
            {
                dbs.Cmd1 = c1;
                dbs.Cmd2 = c2;
            }
            return dbs;
        }
    }
}

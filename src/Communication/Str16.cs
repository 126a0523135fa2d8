using System.Globalization;

namespace WpfApp.Communication
{
    /// <summary>
    /// The commands of a device's input block, as hex text: each names a parameter of the block by
    /// its address (the device's algorithm and board, the side, channel, the device's index, the
    /// command and its sub-command, and the parameter's offset in the block). The text is the key
    /// the parameter is kept under on the device (DevMess.Read/Write).
    /// </summary>
    public static class Str16
    {
        /// <summary>The command of the block's miscellaneous parameters (gains, mutes, phases, sources).</summary>
        public const int EAI_ALG_CMD_MISC3 = 0x13;

        /// <summary>What ends each argument of a reply (CommonMethod.GetBuffData): three characters.</summary>
        public const string ArgEnd = ";\r\n";

        /// <summary>The command of the parameter at offset param of the block addressed so.</summary>
        public static Str16Cmd GetCmd(int algorithmID, int boardID, InOutBoundFlag flag, int channel, int index, int cmd, int sub, int param, AppendType append)
        {
            string key = string.Format(CultureInfo.InvariantCulture, "{0:X2}{1:X2}{2:X2}{3:X2}{4:X2}{5:X2}{6:X2}{7:X4}",
                algorithmID & 0xFF, boardID & 0xFF, (int)flag, channel & 0xFF, index & 0xFF, cmd & 0xFF, sub & 0xFF, param & 0xFFFF);
            return new Str16Cmd(key, append);
        }
    }

    /// <summary>A command of the input block: the parameter's key and, for a write, its value.</summary>
    public class Str16Cmd
    {
        public Str16Cmd(string key, AppendType append)
        {
            Key = key;
            Append = append;
        }

        public string Key { get; }

        /// <summary>What follows the address: the value.</summary>
        public AppendType Append { get; }

        /// <summary>The value a write gives the parameter.</summary>
        public object Value { get; set; }
    }

    /// <summary>Which side of the device a command addresses.</summary>
    public enum InOutBoundFlag
    {
        /// <summary>The line inputs.</summary>
        enuInBoundFlag_Line = 1,
    }

    /// <summary>What a command carries after its address.</summary>
    public enum AppendType
    {
        /// <summary>The parameter's value.</summary>
        Value,
    }

    /// <summary>The tables of parameter descriptors (their ranges) a device has.</summary>
    public enum StrEAIParaID
    {
        /// <summary>The input block's.</summary>
        PID_0420 = 0x0420,
    }
}

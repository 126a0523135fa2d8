using System;
using System.Collections.Generic;
using System.Globalization;
using DevOperate;

namespace WpfApp.Communication
{
    /// <summary>What making commands came to: whether the value can be sent, and the commands that send it.</summary>
    public class JudgeOpr
    {
        public bool IsSucceed { get; set; }
        public List<Str16Cmd> CmdList { get; } = new List<Str16Cmd>();
    }

    /// <summary>How the current device takes a change of an input's source.</summary>
    public class SourceOpl
    {
        /// <summary>Whether the device starts again when an input's source changes (so the user is warned first).</summary>
        public bool isReset { get; set; }

        /// <summary>What the source command carries.</summary>
        public AppendType Append { get; set; }
    }

    /// <summary>
    /// The input block's parameters by name, where they lie in the block (their offsets), and the
    /// commands (Str16) that set them on the current device. A channel's parameter lies two
    /// offsets past the channel before's; the master gain (GGAIN) lies at its own offset, past
    /// every channel's parameters.
    /// </summary>
    public static class AnalysisInputOffset
    {
        /// <summary>The block's parameters, by the offset of their first channel's.</summary>
        public enum ParamName
        {
            INPUT_GAIN = 0x10,
            INMUTE = 0x30,
            INPHASE = 0x40,
            /// <summary>An input's sensitivity, and its source: the value names the input ("02,&lt;option&gt;").</summary>
            INX_SENS = 0x50,
            INX_USE = 0x60,
            ALLINMUTE = 0x70,
            /// <summary>The master gain.</summary>
            GGAIN = 0x80,
        }

        /// <summary>The device's parameter that says it starts again when an input's source changes.</summary>
        public const string SourceResetKey = "INPUT_SOURCE_RESET";

        /// <summary>The number of a channel's key, its last digits ("03", "tbxGain3": 3); -1 when it has none.</summary>
        public static int ChannelIndex(string channel)
        {
            string digits = (channel ?? "").TrailingNumber();
            return digits.Length == 0 ? -1 : int.Parse(digits, CultureInfo.InvariantCulture);
        }

        /// <summary>Where a parameter of a channel (-1: none) lies in the block.</summary>
        public static int Offset(ParamName name, int channel)
        {
            return (int)name + Math.Max(channel, 0) * 2;
        }

        private static Str16Cmd Command(DevMess dm, InOutBoundFlag flag, ParamName name, int channel, int sub, AppendType append)
        {
            return Str16.GetCmd(dm.AlgorithmID, dm.BoardID, flag, 0, dm.Index, Str16.EAI_ALG_CMD_MISC3, sub, Offset(name, channel), append);
        }

        /// <summary>The key the parameter of a channel ("02"; none: null) lies under on the device dm: that of SetCommand's command.</summary>
        public static string Key(DevMess dm, ParamName name, string channel)
        {
            return Command(dm, InOutBoundFlag.enuInBoundFlag_Line, name, channel == null ? -1 : ChannelIndex(channel), 0, AppendType.Value).Key;
        }

        /// <summary>
        /// The command that sets the parameter (of the channel, when one is given) on the current
        /// device to value: a gain is a number (in the user's notation), a mute or phase "ON" or
        /// "OFF", a sensitivity or source text. It fails with no current device or a value the
        /// parameter does not take.
        /// </summary>
        public static JudgeOpr SetCommand(ParamName name, string value, string channel = null, int sub = 0, AppendType append = AppendType.Value)
        {
            JudgeOpr jopr = new JudgeOpr();
            DevMess dm = CSysMess.CurDeviceMess;
            object v = ValueOf(name, value);
            if (dm == null || v == null)
                return jopr;
            Str16Cmd cmd = Command(dm, InOutBoundFlag.enuInBoundFlag_Line, name, channel == null ? -1 : ChannelIndex(channel), sub, append);
            cmd.Value = v;
            jopr.CmdList.Add(cmd);
            jopr.IsSucceed = true;
            return jopr;
        }

        /// <summary>The commands that set a channel's gain (INPUT_GAIN) on the current device; none with no current device.</summary>
        public static IEnumerable<Str16Cmd> SetGainCommand(double value, string channel, AppendType append)
        {
            return SetCommand(ParamName.INPUT_GAIN, value.ToString(CultureInfo.CurrentCulture), channel, 0, append).CmdList;
        }

        private static object ValueOf(ParamName name, string value)
        {
            switch (name)
            {
                case ParamName.INPUT_GAIN:
                case ParamName.GGAIN:
                    return double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out double gain) ? (object)gain : null;
                case ParamName.INMUTE:
                case ParamName.INPHASE:
                case ParamName.ALLINMUTE:
                    return value == "ON" ? (object)true : value == "OFF" ? (object)false : null;
                default:
                    return value;
            }
        }

        /// <summary>
        /// The range of a parameter (its ParamName, as a number) of a channel, where the current
        /// device's definition of it (DevParams, in the descriptor table pid) gives one
        /// (MaxValue, MinValue); max and min keep what they hold otherwise.
        /// </summary>
        public static void GetSetDescriptor(InOutBoundFlag flag, StrEAIParaID pid, int name, int channel, ref double max, ref double min)
        {
            DevMess dm = CSysMess.CurDeviceMess;
            if (dm == null || !dm.DevParams.TryGetValue(Command(dm, flag, (ParamName)name, channel, 0, AppendType.Value).Key, out ParamsDefine p) || p.Row == null)
                return;
            if (p.Row.Table.Columns.Contains("MaxValue"))
                max = dm.DevParamValueMax(p.Row);
            if (p.Row.Table.Columns.Contains("MinValue"))
                min = Convert.ToDouble(p.Row["MinValue"], CultureInfo.InvariantCulture);
        }

        /// <summary>How the device takes a change of an input's source (SourceResetKey); no reset for no device.</summary>
        public static SourceOpl GetSourceOpl(DevMess dm)
        {
            return new SourceOpl { isReset = dm?.Value(SourceResetKey) as bool? == true, Append = AppendType.Value };
        }
    }
}

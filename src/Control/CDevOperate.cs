using System;
using System.Collections.Generic;
using System.Linq;
using AppHelper;
using DevOperate;

namespace WpfApp.Control
{
    /// <summary>
    /// What the control pages do to the current device (CSysMess.CurDev): its inputs' mode, level and
    /// phantom power, and its parameters' values, each written through DevMess.Write under the
    /// parameter's key.
    /// </summary>
    public static class CDevOperate
    {
        /// <summary>An input's parameters are kept under its channel and these names ("IN1_MODE" …).</summary>
        public const string ModeKey = "MODE", LineKey = "LINE", PhantomPowerKey = "PHANTOM_POWER";

        /// <summary>The current device; null when there is none (every device the program makes is a Dev_6C).</summary>
        public static Dev_6C DevMess
        {
            get { return CSysMess.CurDev as Dev_6C; }
        }

        /// <summary>Whether the channel is the current input channel.</summary>
        public static bool CheckSelect(string channel)
        {
            return channel != null && channel == global::DevOperate.DevMess.CurInChannel;
        }

        /// <summary>
        /// An input of the current device as the device keeps it: its mode, 48 V and level (held,
        /// else read while it answers), and its levels (the parts of its level's definition); null
        /// with no device or channel.
        /// </summary>
        public static ChannelInput LoadInput(string channel)
        {
            Dev_6C dm = DevMess;
            if (dm == null || channel == null)
                return null;
            ChannelInput input = dm.Input[channel];
            input.Mode = (CODEC.InputMode)Convert.ToInt32(dm.ValueOrReadLinked(channel + "_" + ModeKey) ?? input.Mode);
            input.IsPhantomPower = Convert.ToBoolean(dm.ValueOrReadLinked(channel + "_" + PhantomPowerKey) ?? input.IsPhantomPower);
            input.Line = Convert.ToUInt16(dm.ValueOrReadLinked(channel + "_" + LineKey) ?? input.Line);
            if (input.LineList.Count == 0 && dm.DevParams.TryGetValue(channel + "_" + LineKey, out ParamsDefine line))
                input.LineList.AddRange(line.defines.Select(d => d.Name));
            return input;
        }

        /// <summary>Sets an input to Mic (Balance) or Line (UnBalance); nothing is sent when oldMode, the mode it had, is already mode.</summary>
        public static void SetMode(string channel, CODEC.InputMode mode, CODEC.InputMode oldMode)
        {
            Dev_6C dm = DevMess;
            if (dm == null || channel == null || mode == oldMode)
                return;
            if (Write(dm, channel + "_" + ModeKey, (int)mode, CSysMess.CmdType.Normal))
                dm.Input[channel].Mode = mode;
        }

        /// <summary>Sets the sensitivity level of an input of the current device; a level the input does not offer is not sent.</summary>
        public static void SetLine(ChannelInput input, ushort line, CSysMess.CmdType type)
        {
            Dev_6C dm = DevMess;
            string channel = input == null ? null : dm?.Inputs.ChannelOf(input);
            if (channel == null || line >= input.LineList.Count)
                return;
            if (Write(dm, channel + "_" + LineKey, (int)line, type))
                input.Line = line;
        }

        /// <summary>Switches an input's 48 V phantom power on or off.</summary>
        public static void SetPhantomPower(string channel, bool on)
        {
            Dev_6C dm = DevMess;
            if (dm == null || channel == null)
                return;
            if (Write(dm, channel + "_" + PhantomPowerKey, on, CSysMess.CmdType.Normal))
                dm.Input[channel].IsPhantomPower = on;
        }

        /// <summary>Writes the value the current device's parameter definition cmd (its key) stands for; nothing when it has no such definition.</summary>
        public static void DoWriteCmd(string cmd)
        {
            Dev_6C dm = DevMess;
            if (dm != null && cmd != null && dm.DevParams.TryGetValue(cmd, out ParamsDefine p))
                p.Execute(dm);
        }

        /// <summary>
        /// Writes the value a slider shows (through its SliderToText when it has one) as the value
        /// of set numbered by the slider's MinLength, of the current device's parameter of that
        /// function and DevID, under DevHelper.ParamKey of the two.
        /// </summary>
        public static void SetPara(int function, int devID, TextSlider el, Dictionary<long, ParamSet> set, CSysMess.CmdType type)
        {
            Dev_6C dm = DevMess;
            ParamsDefine def = dm?.DevParams.Values.FirstOrDefault(p => p.Function == function && p.DevID == devID);
            if (def == null || el == null || set == null || !Convert.ToString(el.GetValue(TextSlider.MinLengthProperty)).ToLong(out long number)
                || !set.TryGetValue(number, out ParamSet value) || value == null || !value.CanWrite)
                return;
            Write(dm, DevHelper.ParamKey(def.sAddressName, value.NameEN), el.SliderToText != null ? el.SliderToText(el.Value) : el.Value, type);
        }

        /// <summary>Shows in the main window's status line the parameter being set and by how much, at the precision of its step.</summary>
        public static void ShowSetVal(string name, ParamSet set, double inc)
        {
            decimal change = Math.Round((decimal)inc, set.Step.Scale);
            ControlExtend.SafeInvoke(() =>
            {
                if (MainWindow.Ins != null)
                    MainWindow.Ins.txtState.Text = name + " " + change.ToString("+0.##########;-0.##########;0");
            });
        }

        /// <summary>Has the echo page show the current device's echo values again.</summary>
        public static void Echo_TextUpdate(EchoControl ctrl)
        {
            ctrl.EchoUpdateText();
        }

        /// <summary>Writes one value now: Normal on its own, RealTime with the device's other real-time parameters (CSysMess.WriteRealTime); true when the device holds the value afterwards.</summary>
        private static bool Write(global::DevOperate.DevMess dm, string key, object value, CSysMess.CmdType type)
        {
            if (type == CSysMess.CmdType.Normal)
                return dm.Write(key, value);
            lock (dm.CommandParam)
            {
                dm.CommandParam[key] = value;
                CSysMess.WriteRealTime(dm);
                dm.CommandParam.Remove(key);
            }
            return Equals(dm.Value(key), value);
        }
    }
}

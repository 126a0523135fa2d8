using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace DevOperate
{
    /// <summary>
    /// A command to a device: a value written under a parameter key (DevMess.Write). Its static
    /// members send the delay commands of the delay page to the current device, in the background
    /// one after another, and convert a delay between its units (ms, cm, ft).
    /// A channel's delay is kept under "&lt;channel&gt;_Delay" in ms (as CSysMess.GetDelay reads it), with
    /// "_DelayCm", "_DelayFt" and "_DelayBypass" beside it; the channel is its type in capitals and its
    /// number from 1 ("IN1" for input 0), with ".&lt;sub&gt;.&lt;sub&gt;" after it for sub-channels other than 1.1.
    /// </summary>
    public class DevCommand
    {
        public const string DelayName = "Delay", DelayCmName = "DelayCm", DelayFtName = "DelayFt", BypassName = "DelayBypass";

        public DevCommand(DevMess dm, string key, object value)
        {
            Mess = dm;
            Key = key;
            Value = value;
        }

        public DevMess Mess { get; }
        public string Key { get; }
        public object Value { get; }

        /// <summary>Sends the command: writes data, or the command's own value when data is null; true when the device kept it.</summary>
        public bool SendData(byte[] data)
        {
            return Mess != null && Mess.Write(Key, data ?? Value);
        }

        /// <summary>The key of a channel: "IN1" for input 0, "OUT3.2.1" for sub-channel 2.1 of output 2.</summary>
        public static string ChannelKey(string type, int ch, int sub1 = 1, int sub2 = 1)
        {
            string key = (type ?? "").ToUpperInvariant() + (ch + 1).ToString(CultureInfo.InvariantCulture);
            return sub1 == 1 && sub2 == 1 ? key : key + "." + sub1 + "." + sub2;
        }

        /// <summary>Sets input ch1's delay (sub-channels ch2.ch3) in ms, cm and ft, then hands done the delay the device holds.</summary>
        public static void SetDelay(byte ch1, byte ch2, byte ch3, string ms, string cm, string ft, Action<DelayStatus> done)
        {
            SendDelay(ChannelKey("In", ch1, ch2, ch3), ms, cm, ft, done);
        }

        /// <summary>
        /// Sets input ch1's delay once the channels in the middle of its link (middle, already set by
        /// SetDelayValue) are done, then hands done the delay the device holds.
        /// </summary>
        public static void SetInSignalDelay(byte ch1, List<BaseLinkData> middle, string ms, string cm, string ft, Action<DelayStatus> done)
        {
            SendDelay(ChannelKey("In", ch1), ms, cm, ft, done);
        }

        /// <summary>Sets the delay (ms) of channel ch of type type, then hands done the current device, whose Result is the delay it holds (a ParamsDefine).</summary>
        public static void SetDelayValue(int ch, string type, float ms, Action<DevMess> done)
        {
            DevMess dm = DevMess.CurDevMess;
            if (dm == null)
                return;
            string key = ChannelKey(type, ch);
            InOrder(() =>
            {
                dm.Write(key + "_" + DelayName, (double)ms);
                dm.Result = ReadDelay(dm, key);
                done?.Invoke(dm);
            });
        }

        /// <summary>Writes a channel's delay bypass to the current device; true when it kept it.</summary>
        public static bool SetDelayBypass(string channelKey, byte value)
        {
            DevMess dm = DevMess.CurDevMess;
            return dm != null && dm.Write(channelKey + "_" + BypassName, value);
        }

        private static readonly object SendLock = new object();

        /// <summary>The last delay command sent; the next one goes after it.</summary>
        private static Task _lastSent = Task.CompletedTask;

        /// <summary>Sends in the background after the delay commands made before, so that they (and their read-backs) come in the order made, the last one last.</summary>
        private static void InOrder(Action send)
        {
            lock (SendLock)
                _lastSent = _lastSent.ContinueWith(t => send(), TaskScheduler.Default);
        }

        private static void SendDelay(string key, string ms, string cm, string ft, Action<DelayStatus> done)
        {
            DevMess dm = DevMess.CurDevMess;
            if (dm == null)
                return;
            InOrder(() =>
            {
                dm.Write(key + "_" + DelayName, (double)ToNumber(ms));
                dm.Write(key + "_" + DelayCmName, (double)ToNumber(cm));
                dm.Write(key + "_" + DelayFtName, (double)ToNumber(ft));
                ParamsDefine held = ReadDelay(dm, key);
                done?.Invoke(new DelayStatus { Ms = held.Ms, Cm = held.Cm, Ft = held.Ft, Bypass = held.Bypass });
            });
        }

        /// <summary>The delay of the channel key as held, else read from the device while it answers: its values as texts, and its bypass.</summary>
        public static ParamsDefine ReadDelay(DevMess dm, string key)
        {
            Func<string, string> text = name => Convert.ToString(dm.ValueOrReadLinked(key + "_" + name) ?? 0.0);
            return new ParamsDefine
            {
                sAddressName = key + "_" + DelayName,
                Ms = text(DelayName),
                Cm = text(DelayCmName),
                Ft = text(DelayFtName),
                Bypass = Convert.ToByte(dm.ValueOrReadLinked(key + "_" + BypassName) ?? (byte)0),
            };
        }

        /// <summary> ** 按比例切换单位刷新UI，但精度会有损失 ** </summary>
        ///<param name="val"> ** 毫秒 ** </param>
        ///<returns> ** 厘米 ** </returns>
        public static double MsToCm(double val)
        {
            // Converts milliseconds to centimetres at the speed of sound, 0.00034320552083335 km
            // (about 34.32 cm) per ms. Example: 10 ms gives about 343.2 cm.
            return val*0.00034320552083335*100000;
        }

        public static double MsToFt(double val)
        {
            // One foot is 12 × 2.54 = 30.48 cm, so feet come from centimetres. Example: 10 ms ≈
            // 343.2 cm ≈ 11.26 ft.
            var i = MsToCm(val)/(12*2.54);
            return i;
        }

        public static double CmToMs(double val)
        {
            // Inverse of MsToCm, but the input and the constants are cast to float. A value
            // converted to cm and back therefore need not match the original double exactly.
            // Example: 343.2 cm gives about 10 ms.
            var f = (float) val/(0.00034320552083335f*100000);
            return f;
        }

        public static double FtToMs(double val)
        {
            // Feet go to centimetres (× 30.48) and then through CmToMs, so this inherits the float
            // rounding of CmToMs.
            var f = (float) CmToMs(val*12*2.54);
            return f;
        }

        /// <summary>
        /// Any unit other than cm or ft, including null, is returned unchanged as milliseconds.
        /// </summary>
        public static double OtherToMs(double currentV, string unit)
        {
            double temps;
            switch (unit)
            {
                case "cm":
                    return CmToMs(currentV);
                case "ft":
                    return FtToMs(currentV);
                default:
                    temps = currentV;
                    return temps;
            }
        }

        public static double MsToOther(double currentV, string unit)
        {
            double temps;
            switch (unit)
            {
                case "cm":
                    return MsToCm(currentV);
                case "ft":
                    return MsToFt(currentV);
                default:
                    temps = currentV;
                    return temps;
            }
        }

        private static float ToNumber(string text)
        {
            return AppHelper.GlobalClass.GetFloatFromStr(text);
        }
    }

    /// <summary>The delay a channel holds, as the delay commands report it: in ms, cm and ft (texts), and its bypass.</summary>
    public class DelayStatus
    {
        public string Ms { get; set; }
        public string Cm { get; set; }
        public string Ft { get; set; }
        public byte Bypass { get; set; }
    }

    /// <summary>One link between an input and an output: their channels and types.</summary>
    public class BaseLinkData
    {
        public int InCh { get; set; }
        public string InType { get; set; }
        public int OutCh { get; set; }
        public string OutType { get; set; }
    }
}

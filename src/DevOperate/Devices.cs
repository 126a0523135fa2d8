using System;
using System.Threading;

namespace DevOperate
{
    /// <summary>A device reached over IP; it reports its network settings with its identity.</summary>
    public class Dev_6C : DevMess
    {
        public Dev_6C(DevInterface link) : base(link)
        {
        }

        protected override void IdentityAnswered()
        {
            // Raised once for the handlers waiting at that moment.
            Action handlers = Interlocked.Exchange(ref NetSettingEvent, null);
            handlers?.Invoke();
        }

        /// <summary>Raised once, the next time the device reports its identity and network settings.</summary>
        public event Action NetSettingEvent;

        /// <summary>This device's inputs by channel (Inputs); DevMess.Input is the current device's current one.</summary>
        public new ChannelInputs Input
        {
            get { return Inputs; }
        }
    }

    /// <summary>The device families the program knows.</summary>
    public static class Devices
    {
        /// <summary>Devices on the audio network (the vendor's host software reaches them).</summary>
        public static class Dante
        {
            public class Dev_Dante : DevMess
            {
                public Dev_Dante(DevInterface link) : base(link)
                {
                }

                public DanteOpr DanteOpr { get; } = new DanteOpr();
            }

            /// <summary>A receiving device on the audio network.</summary>
            public class D6_Rx : Dev_Dante
            {
                public D6_Rx(DevInterface link) : base(link)
                {
                }
            }
        }

        /// <summary>DSP devices: how their channels are named with sub-channels.</summary>
        public static class Dsp
        {
            /// <summary>The channel number of a channel text ("3" or "3.2.1": 3).</summary>
            public static void GetMulitChn(string channel, out byte chn1)
            {
                GetMulitChn(channel, out chn1, out byte _, out byte _);
            }

            /// <summary>The channel and sub-channel numbers of a channel text ("3.2.1": 3, 2, 1); a missing sub-channel is 1.</summary>
            public static void GetMulitChn(string channel, out byte chn1, out byte chn2, out byte chn3)
            {
                string[] parts = (channel ?? "").Split('.', ',');
                byte Part(int i, byte missing) => i < parts.Length && byte.TryParse(parts[i].Trim(), out byte b) ? b : missing;
                chn1 = Part(0, 0);
                chn2 = Part(1, 1);
                chn3 = Part(2, 1);
            }
        }
    }

    /// <summary>The audio network host's calls back about a device.</summary>
    public class DanteOpr
    {
        public event Action DanteCallbackEvnet;

        /// <summary>Drops every handler of DanteCallbackEvnet.</summary>
        public void DisableDanteCallbackEvnet()
        {
            DanteCallbackEvnet = null;
        }
    }
}

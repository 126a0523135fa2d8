using System;
using System.Globalization;

namespace DevOperate
{
    /// <summary>
    /// A device as the module pages see it: its parameters read as typed values and written by
    /// key, handed on to the current device's DevMess. Without a device,
    /// reads give 0 (or empty text) and writes do nothing.
    /// </summary>
    public class MessViewer
    {
        /// <summary>A view of whichever device is the current one.</summary>
        public MessViewer()
        {
        }

        public DevMess Mess
        {
            get { return DevMess.CurDevMess; }
        }

        public static implicit operator DevMess(MessViewer viewer)
        {
            return viewer?.Mess;
        }

        public string PGuid
        {
            get { return Mess?.PGuid; }
        }

        /// <summary>The chip group the pages show (the device's FGroup).</summary>
        public byte FGroup
        {
            get { return Mess?.FGroup ?? 0; }
            set
            {
                if (Mess != null)
                    Mess.FGroup = value;
            }
        }

        private long Whole(string key)
        {
            object value = Mess?.ValueOrRead(key);
            return value == null ? 0 : Convert.ToInt64(Convert.ToDouble(value, CultureInfo.InvariantCulture));
        }

        public byte ReadUByte(string key)
        {
            return Mess?.ReadUByte(key) ?? 0;
        }

        public byte ReadBYTE(string key)
        {
            return ReadUByte(key);
        }

        /// <summary>A parameter as a signed byte (its low 8 bits).</summary>
        public sbyte ReadSBYTE(string key)
        {
            return unchecked((sbyte)Whole(key));
        }

        /// <summary>A parameter as a 16-bit value (its low 16 bits).</summary>
        public short ReadSHORT(string key)
        {
            return unchecked((short)Whole(key));
        }

        public ushort ReadUSHORT(string key)
        {
            return unchecked((ushort)Whole(key));
        }

        public float ReadFloat(string key)
        {
            object value = Mess?.ValueOrRead(key);
            return value == null ? 0f : Convert.ToSingle(value, CultureInfo.InvariantCulture);
        }

        public string ReadString(string key)
        {
            return Mess?.ReadNote(key) ?? "";
        }

        public string ReadNote(string key)
        {
            return ReadString(key);
        }

        /// <summary>Writes a 16-bit value (held to its range); true when the device keeps it.</summary>
        public bool WriteShort(string key, int value)
        {
            return Write(key, (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, value)));
        }

        public bool WriteString(string key, string value)
        {
            return Write(key, value);
        }

        private bool Write(string key, object value)
        {
            return Mess != null && Mess.Write(key, value);
        }

        /// <summary>Switches an input's noise gate ("ALNG_BYPASS&lt;channel&gt;"); gives the value written, for LinkCompLimit.</summary>
        public uint ALNGBypass(string inchannel, byte value)
        {
            Write("ALNG_BYPASS" + inchannel, value);
            return value;
        }

        /// <summary>Writes msg under the link parameter linkKey, so the device sets the channels linked to the changed one alike.</summary>
        public void LinkCompLimit(string linkKey, uint msg)
        {
            Write(linkKey, msg);
        }

        /// <summary>The key of an input's extender parameter: "EXTEND[&lt;channel&gt;] [&lt;name&gt;]".</summary>
        public static string ExtendKey(string channel, string name)
        {
            return "EXTEND[" + channel + "] [" + name + "]";
        }

        /// <summary>Switches an input's extender (bypass 0: on).</summary>
        public void ExtendBypass(string inchannel, byte value)
        {
            Write(ExtendKey(inchannel, "BYPASS"), value);
        }

        /// <summary>Writes the extender's threshold, given in thousandths of a dB; gives the given value, for LinkExtend.</summary>
        public uint ExtendCompThreshold(string channel, int milli)
        {
            Write(ExtendKey(channel, "COMP_THRESHOLD"), milli / 1000f);
            return unchecked((uint)milli);
        }

        /// <summary>Writes the extender's knee width, given in thousandths of a dB.</summary>
        public uint ExtendCompWidth(string channel, int milli)
        {
            Write(ExtendKey(channel, "COMP_WIDTH"), milli / 1000f);
            return unchecked((uint)milli);
        }

        /// <summary>Writes the extender's release, given in thousandths of a ms.</summary>
        public uint ExtendCompRelease(string channel, int milli)
        {
            Write(ExtendKey(channel, "COMP_RELEASE"), milli / 1000f);
            return unchecked((uint)milli);
        }

        /// <summary>Writes the extender's ratio, given in hundredths.</summary>
        public uint ExtendCompRatio(string channel, int hundredths)
        {
            Write(ExtendKey(channel, "COMP_RATIO"), hundredths / 100f);
            return unchecked((uint)hundredths);
        }

        /// <summary>Writes msg under the channel's extender link link ("EXTEND[&lt;channel&gt;] [LINK&lt;link&gt;]"), so the linked channels follow it.</summary>
        public void LinkExtend(int link, string channel, uint msg)
        {
            Write(ExtendKey(channel, "LINK" + link), msg);
        }
    }
}

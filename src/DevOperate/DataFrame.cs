using System;
using System.Collections.Generic;
using System.Text;

namespace DevOperate
{
    /// <summary>What a frame asks of the device. A reply carries the same command with <see cref="DataFrame.Reply"/> set.</summary>
    public enum FrameCmd : byte
    {
        /// <summary>Code: an Information item. Reply data: its text.</summary>
        Info = 1,
        /// <summary>Data: a parameter key. Reply data: the key and its value.</summary>
        Read = 2,
        /// <summary>Data: a parameter key and value. Reply: Code 0 when kept.</summary>
        Write = 3,
        /// <summary>Code: the chunk index. Data: the FIR header and the chunk's coefficients.</summary>
        FirWrite = 4,
        /// <summary>Code: the chunk index. Data: the FIR header. Reply data: header and coefficients.</summary>
        FirRead = 5,
    }

    /// <summary>
    /// One frame between the program and a device. On the wire:
    /// 0xA5, command, sequence (2 bytes), code (2 bytes), data length (2 bytes), data, checksum;
    /// numbers little-endian, the checksum the low byte of the sum of every byte after the head.
    /// </summary>
    public partial class DataFrame
    {
        public const byte Head = 0xA5;
        public const byte Reply = 0x80;
        /// <summary>Reply codes: kept / answered.</summary>
        public const ushort Ok = 0;
        /// <summary>Reply codes: the device has no such parameter or item.</summary>
        public const ushort Unknown = 1;
        private const int HeaderLen = 8;

        public byte Cmd { get; set; }
        public ushort Seq { get; set; }
        public ushort Code { get; set; }
        public byte[] Data { get; set; } = new byte[0];

        public bool IsReply
        {
            get { return (Cmd & Reply) != 0; }
        }

        public FrameCmd Command
        {
            get { return (FrameCmd)(Cmd & ~Reply); }
        }

        public DataFrame()
        {
        }

        public DataFrame(FrameCmd cmd, ushort code, byte[] data = null)
        {
            Cmd = (byte)cmd;
            Code = code;
            Data = data ?? new byte[0];
        }

        /// <summary>The reply to this frame: same command and sequence.</summary>
        public DataFrame Answer(ushort code, byte[] data = null)
        {
            return new DataFrame { Cmd = (byte)(Cmd | Reply), Seq = Seq, Code = code, Data = data ?? new byte[0] };
        }

        public byte[] ToBytes()
        {
            byte[] buf = new byte[HeaderLen + Data.Length + 1];
            buf[0] = Head;
            buf[1] = Cmd;
            buf[2] = (byte)Seq;
            buf[3] = (byte)(Seq >> 8);
            buf[4] = (byte)Code;
            buf[5] = (byte)(Code >> 8);
            buf[6] = (byte)Data.Length;
            buf[7] = (byte)(Data.Length >> 8);
            Array.Copy(Data, 0, buf, HeaderLen, Data.Length);
            buf[buf.Length - 1] = Checksum(buf, 1, buf.Length - 2);
            return buf;
        }

        private static byte Checksum(byte[] buf, int offset, int count)
        {
            int sum = 0;
            for (int i = offset; i < offset + count; i++)
                sum += buf[i];
            return (byte)sum;
        }

        /// <summary>
        /// Reads one frame from buf. Returns the bytes used: 0 when the frame is not complete yet.
        /// Bytes before a head are skipped, and a frame whose checksum is wrong is refused: frame is
        /// then null and only its head byte counts as used, so reading goes on after it.
        /// </summary>
        public static int Parse(byte[] buf, int offset, int count, out DataFrame frame)
        {
            frame = null;
            int start = Array.IndexOf(buf, Head, offset, count);
            if (start < 0)
                return count;
            int avail = offset + count - start;
            if (avail < HeaderLen + 1)
                return start - offset;
            int len = buf[start + 6] | (buf[start + 7] << 8);
            if (avail < HeaderLen + len + 1)
                return start - offset;
            if (Checksum(buf, start + 1, HeaderLen + len - 1) != buf[start + HeaderLen + len])
                return start - offset + 1;
            byte[] data = new byte[len];
            Array.Copy(buf, start + HeaderLen, data, 0, len);
            frame = new DataFrame
            {
                Cmd = buf[start + 1],
                Seq = (ushort)(buf[start + 2] | (buf[start + 3] << 8)),
                Code = (ushort)(buf[start + 4] | (buf[start + 5] << 8)),
                Data = data
            };
            return start - offset + HeaderLen + len + 1;
        }

        /// <summary>Reads the whole frames in buf's first count bytes into frames; returns the bytes used.</summary>
        public static int ReadFrames(byte[] buf, int count, List<DataFrame> frames)
        {
            int off = 0;
            while (off < count)
            {
                int used = Parse(buf, off, count - off, out DataFrame frame);
                if (used == 0)
                    break;
                off += used;
                if (frame != null)
                    frames.Add(frame);
            }
            return off;
        }

        #region Parameter data: a key, then a typed value

        private enum ValueType : byte { Null, Bool, Int, Float, Double, String, BoolArray, Bytes }

        public static byte[] EncodeParam(string key, object value)
        {
            List<byte> b = new List<byte>();
            byte[] k = Encoding.UTF8.GetBytes(key);
            b.Add((byte)k.Length);
            b.AddRange(k);
            if (value == null || value is DBNull)
                b.Add((byte)ValueType.Null);
            else if (value is bool)
            {
                b.Add((byte)ValueType.Bool);
                b.Add((bool)value ? (byte)1 : (byte)0);
            }
            else if (value is int || value is short || value is ushort || value is byte || value is sbyte)
            {
                b.Add((byte)ValueType.Int);
                b.AddRange(BitConverter.GetBytes(Convert.ToInt32(value)));
            }
            else if (value is float)
            {
                b.Add((byte)ValueType.Float);
                b.AddRange(BitConverter.GetBytes((float)value));
            }
            else if (value is double)
            {
                b.Add((byte)ValueType.Double);
                b.AddRange(BitConverter.GetBytes((double)value));
            }
            else if (value is bool[])
            {
                b.Add((byte)ValueType.BoolArray);
                foreach (bool x in (bool[])value)
                    b.Add(x ? (byte)1 : (byte)0);
            }
            else if (value is byte[])
            {
                b.Add((byte)ValueType.Bytes);
                b.AddRange((byte[])value);
            }
            else
            {
                b.Add((byte)ValueType.String);
                b.AddRange(Encoding.UTF8.GetBytes(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)));
            }
            return b.ToArray();
        }

        /// <summary>Splits parameter data into its key and value; the value is null when the data has none.</summary>
        public static string DecodeParam(byte[] data, out object value)
        {
            value = null;
            int klen = data[0];
            string key = Encoding.UTF8.GetString(data, 1, klen);
            int p = 1 + klen;
            if (p >= data.Length)
                return key;
            int n = data.Length - p - 1;
            switch ((ValueType)data[p++])
            {
                case ValueType.Bool: value = data[p] != 0; break;
                case ValueType.Int: value = BitConverter.ToInt32(data, p); break;
                case ValueType.Float: value = BitConverter.ToSingle(data, p); break;
                case ValueType.Double: value = BitConverter.ToDouble(data, p); break;
                case ValueType.String: value = Encoding.UTF8.GetString(data, p, n); break;
                case ValueType.BoolArray:
                    bool[] bits = new bool[n];
                    for (int i = 0; i < n; i++)
                        bits[i] = data[p + i] != 0;
                    value = bits;
                    break;
                case ValueType.Bytes:
                    byte[] bytes = new byte[n];
                    Array.Copy(data, p, bytes, 0, n);
                    value = bytes;
                    break;
            }
            return key;
        }

        #endregion
    }
}

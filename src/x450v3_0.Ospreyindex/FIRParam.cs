using System.Collections.Generic;
using System.Data;

namespace x450v3_0.Ospreyindex
{
    public enum Mode : byte
    {
        READ,
        WRITE,
    }

    public enum FilterType : byte
    {
        FIR,
    }

    /// <summary>
    /// One FIR block of a device: which set (channel) and bank (page), and its coefficients, four
    /// bytes a value, most significant first.
    /// </summary>
    public class FIRParam
    {
        public FIRParam()
        {
        }

        public FIRParam(Mode ops, FilterType type, byte bankNum, byte setNum, int coefLen)
        {
            Ops = ops;
            Type = type;
            BankNum = bankNum;
            SetNum = setNum;
            Coef = new byte[coefLen];
        }

        public Mode Ops { get; set; }
        public FilterType Type { get; set; }
        public byte BankNum { get; set; }
        public byte SetNum { get; set; }
        public byte[] Coef { get; set; }
        /// <summary>The length of a frame's FIR header: 6 on R1 devices, else 4.</summary>
        public byte Head_len { get; set; } = 4;
        public string DevPort { get; set; }

        /// <summary>Takes the bank (fpage) and set (port) from a device's row.</summary>
        public void Update(DataRow row)
        {
            BankNum = byte.Parse(row["fpage"].ToString());
            SetNum = byte.Parse(row["port"].ToString());
        }

        public List<float> GetFloat()
        {
            List<float> values = new List<float>();
            for (int i = 0; i + 4 <= Coef.Length; i += 4)
                values.Add(System.BitConverter.ToSingle(new[] { Coef[i + 3], Coef[i + 2], Coef[i + 1], Coef[i] }, 0));
            return values;
        }
    }
}

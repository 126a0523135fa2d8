using System;

namespace WpfApp.Operation
{
    /// <summary>
    /// The link fields of a lock string, packed in a number: a bit each for Looked and
    /// Distribution, then four bits for each mic.
    /// </summary>
    public class LinkPara
    {
        public enum Type
        {
            Looked,
            Distribution,
            Mic1,
            Mic2,
            Mic3,
            Mic4,
        }

        private uint _value;

        public LinkPara(uint value)
        {
            _value = value;
        }

        private static int Shift(Type t)
        {
            return t <= Type.Distribution ? (int)t : 2 + ((int)t - 2) * 4;
        }

        private static uint Mask(Type t)
        {
            return (t <= Type.Distribution ? 1u : 0xFu) << Shift(t);
        }

        private uint Field(Type t)
        {
            return (_value & Mask(t)) >> Shift(t);
        }

        public bool GetFiled(string name)
        {
            return Enum.TryParse(name, out Type t) && Field(t) != 0;
        }

        /// <summary>Sets or clears the field a checkbox stands for; only starred boxes named after a field count.</summary>
        public void Update(bool isChecked, string name, bool starred)
        {
            if (!starred || !Enum.TryParse(name, out Type t))
                return;
            _value = (_value & ~Mask(t)) | (isChecked ? 1u << Shift(t) : 0);
        }

        public bool LookedFiled
        {
            get { return Field(Type.Looked) != 0; }
        }

        /// <summary>The distribution field as a hex pair.</summary>
        public string Distribution
        {
            get { return Field(Type.Distribution).ToString("X2"); }
        }

        public string Mic1 { get { return Bits(Type.Mic1); } }
        public string Mic2 { get { return Bits(Type.Mic2); } }
        public string Mic3 { get { return Bits(Type.Mic3); } }
        public string Mic4 { get { return Bits(Type.Mic4); } }

        private string Bits(Type t)
        {
            return Convert.ToString(Field(t), 2).PadLeft(4, '0');
        }
    }
}

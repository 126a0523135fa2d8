using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;

namespace DevOperate
{
    /// <summary>FIR coefficients; as text, the values separated by commas.</summary>
    public class FirCoef
    {
        public FirCoef(float[] values)
        {
            Values = values;
        }

        public float[] Values { get; }

        public override string ToString()
        {
            return string.Join(",", Values.Select(v => v.ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// The coefficients from offset on, each times window[i] and scale[i] where they are given,
        /// scaled so that the largest magnitude is peak (when peak is above 0); as text.
        /// </summary>
        public void OfficeEquivalent(float[] window, float[] scale, float peak, int offset, out string data)
        {
            float[] v = Values.Skip(offset).ToArray();
            for (int i = 0; i < v.Length; i++)
            {
                if (window != null && i < window.Length) v[i] *= window[i];
                if (scale != null && i < scale.Length) v[i] *= scale[i];
            }
            float max = v.Length == 0 ? 0 : v.Max(x => Math.Abs(x));
            if (peak > 0 && max > 0)
                for (int i = 0; i < v.Length; i++)
                    v[i] = v[i] * peak / max;
            data = new FirCoef(v).ToString();
        }
    }

    /// <summary>One channel read from a FIR file.</summary>
    public class FirData
    {
        public FirCoef cof { get; set; }
        public float rate { get; set; }
    }

    /// <summary>
    /// FIR .bin files: the channel count (int32) and the sample rate (float32), then for each
    /// channel its value count (int32) and its values (float32, or float64 in DataFormat.Double).
    /// </summary>
    public static class AudioFile
    {
        public enum DataFormat
        {
            Float,
            Double,
        }

        /// <summary>Reads every channel of a FIR file into a row (coef, len, rate, chn) and hands each on with its index.</summary>
        public static void GetFir(string path, Action<DataRow, FirData, int> each, Action<int, int> progress = null, DataFormat dataFormat = DataFormat.Float)
        {
            List<FirData> channels = Read(path, dataFormat, int.MaxValue);
            for (int i = 0; i < channels.Count; i++)
            {
                each(NewRow(channels[i], i), channels[i], i);
                progress?.Invoke(i + 1, channels.Count);
            }
        }

        /// <summary>Reads the first channel of a FIR file.</summary>
        public static void GetLFirData(string path, Action<DataRow, FirData, int> each, Action<int> progress = null, DataFormat dataFormat = DataFormat.Float)
        {
            List<FirData> channels = Read(path, dataFormat, 1);
            if (channels.Count == 0)
                return;
            each(NewRow(channels[0], 0), channels[0], 0);
            progress?.Invoke(1);
        }

        /// <summary>Writes one channel of coefficients (float64, DataFormat.Double, as the FIR page's import reads them).</summary>
        public static void SetFir(string path, float rate, float[] coef, Action<int> progress = null)
        {
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                w.Write(1);
                w.Write(rate);
                w.Write(coef.Length);
                foreach (float v in coef)
                    w.Write((double)v);
            }
            progress?.Invoke(coef.Length);
        }

        /// <summary>Reads up to max channels from a FIR file's stream.</summary>
        public static List<FirData> Read(Stream stream, DataFormat dataFormat, int max)
        {
            List<FirData> channels = new List<FirData>();
            BinaryReader r = new BinaryReader(stream);
            int count = r.ReadInt32();
            float rate = r.ReadSingle();
            for (int c = 0; c < count && c < max; c++)
            {
                float[] values = new float[r.ReadInt32()];
                for (int i = 0; i < values.Length; i++)
                    values[i] = dataFormat == DataFormat.Double ? (float)r.ReadDouble() : r.ReadSingle();
                channels.Add(new FirData { cof = new FirCoef(values), rate = rate });
            }
            return channels;
        }

        private static List<FirData> Read(string path, DataFormat dataFormat, int max)
        {
            using (FileStream s = File.OpenRead(path))
                return Read(s, dataFormat, max);
        }

        private static DataRow NewRow(FirData data, int chn)
        {
            DataTable t = new DataTable("fir");
            t.Columns.Add("coef", typeof(object));
            t.Columns.Add("len", typeof(int));
            t.Columns.Add("rate", typeof(float));
            t.Columns.Add("chn", typeof(int));
            return t.Rows.Add(data.cof, data.cof.Values.Length, data.rate, chn);
        }
    }
}

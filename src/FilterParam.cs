using System;
using System.IO;
using System.Linq;
using DevOperate;

namespace WpfApp
{
    /// <summary>One FIR filter: its coefficients and what they are for.</summary>
    public class FilterParam
    {
        public string ExtendedString { get; set; }
        public string FilterType { get; set; }
        public float[] FilterData { get; set; }
        /// <summary>The filter's page (bank) on the device.</summary>
        public byte FilterPage { get; set; }

        /// <summary>The coefficients as read, as text.</summary>
        public string ReadWLData
        {
            get { return new FirCoef(FilterData).ToString(); }
        }

        public void OfficeEquivalent(float[] window, float[] scale, float peak, int offset, out string data)
        {
            new FirCoef(FilterData).OfficeEquivalent(window, scale, peak, offset, out data);
        }

        /// <summary>
        /// Reads the filters of a FIR .bin stream (AudioFile's layout), the page of each being its
        /// channel's index; false when the stream does not hold one.
        /// </summary>
        public static bool ReadLSIFilterFile(Stream stream, out int channels, Action<FilterParam> each)
        {
            channels = 0;
            try
            {
                var read = AudioFile.Read(stream, AudioFile.DataFormat.Float, int.MaxValue);
                channels = read.Count;
                for (int i = 0; i < read.Count; i++)
                    each(new FilterParam { FilterData = read[i].cof.Values, FilterPage = (byte)i });
                return channels > 0;
            }
            catch (EndOfStreamException)
            {
                return false;
            }
        }

        /// <summary>Writes a filter to a .wx001 file: its coefficients, as AudioFile.SetFir writes them, which the FIR page's import reads.</summary>
        public static void WriteLSIFilter(string path, FilterParam filter, uint version)
        {
            AudioFile.SetFir(path, 0, filter.FilterData);
        }
    }
}

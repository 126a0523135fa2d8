using System.IO;
using Base.AppHelper;

namespace Old.Control
{
    /// <summary>The FIRs a page designs for one channel type: where their .FIR files are kept.</summary>
    public class NewFIR
    {
        /// <summary>The channel type the FIRs are for ("InChannel" …).</summary>
        public string ChannelType { get; set; }

        /// <summary>The FIR of that type the page is on.</summary>
        public int NewFIRIndex { get; set; }

        private readonly string _filePath;

        /// <summary>Makes the folder of the .FIR files.</summary>
        public NewFIR()
        {
            string folder = Path.Combine(PathHelper.DataPath, "NewFIR");
            Directory.CreateDirectory(folder);
            _filePath = folder + Path.DirectorySeparatorChar;
        }

        /// <summary>The folder of the .FIR files (NewFIR/ in the data folder, LocalApplicationData/WpfApp), with its separator at the end.</summary>
        public string FilePath
        {
            get { return _filePath; }
        }
    }
}

using System;
using System.IO;

namespace Old.Control
{
    /// <summary>The FIRs a page designs for one channel type: where their .FIR files are kept.</summary>
    public class NewFIR
    {
        /// <summary>The channel type the FIRs are for ("InChannel" …).</summary>
        public string ChannelType { get; set; }

        /// <summary>The FIR of that type the page is on.</summary>
        public int NewFIRIndex { get; set; }

        /// <summary>The folder of the .FIR files (LocalApplicationData/WpfApp/NewFIR/), with its separator at the end; made when first asked for.</summary>
        public string FilePath
        {
            get
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WpfApp", "NewFIR");
                Directory.CreateDirectory(folder);
                return folder + Path.DirectorySeparatorChar;
            }
        }
    }
}

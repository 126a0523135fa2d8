using System.Collections.Generic;

namespace WpfApp.Form
{
    public partial class FrmALNG
    {
        /// <summary>The current input channel as this page counts channels: its number (Index) on the current device.</summary>
        private new static int InChannel
        {
            get { return InChannelIndex; }
        }

        /// <summary>The places (Index) of the gates that are on.</summary>
        private readonly List<int> openedIndexes = new List<int>();
    }
}

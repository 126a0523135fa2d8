using System.Collections.Generic;
using System.Windows;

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

        /// <summary>
        /// Each time the page is shown it reads the current device's gates. (The page is the noise
        /// gate page, FrmANG, which OnDeviceChanged leaves to whoever shows it.)
        /// </summary>
        private void FrmBase_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!IsVisible || CurMess == null)
                return;
            ResetButton();
            ResetSmallNG();
            ResetLine();
        }
    }
}

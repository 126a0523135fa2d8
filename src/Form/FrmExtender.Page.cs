using System.Windows;

namespace WpfApp.Form
{
    public partial class FrmExtender
    {
        /// <summary>The current input channel as this page counts channels: its number (Index) on the current device.</summary>
        private new static int InChannel
        {
            get { return InChannelIndex; }
        }

        /// <summary>Each time the page is shown it reads the current channel's extender from the device.</summary>
        private void FrmBase_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible)
                OnInChannelChanged();
        }
    }
}

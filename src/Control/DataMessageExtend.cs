using System.Data;
using System.Windows.Controls;
using DevOperate;

namespace WpfApp.Control
{
    /// <summary>The GPIO checks, for the direction chosen in a combo box.</summary>
    public static class DataMessageExtend
    {
        /// <summary>DataMessage.check2Err for the direction chosen in comDirection.</summary>
        public static int check2Err(this DataMessage message, DataRow parent, ComboBox comDirection)
        {
            return message.check2Err(parent, comDirection.SelectedIndex);
        }
    }
}

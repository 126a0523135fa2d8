using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Form.SubForm
{
    public partial class FrmChannelLock
    {
        /// <summary>Shows the password labels in the program's language.</summary>
        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            txtPwd.SetResourceReference(TextBlock.TextProperty, "Password1");
            txtConfirmPwd.SetResourceReference(TextBlock.TextProperty, "ConfirmPassword");
        }
    }
}

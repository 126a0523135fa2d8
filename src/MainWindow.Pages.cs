using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp
{
    /// <summary>The main window's pages: a tab each, beside the device list.</summary>
    public partial class MainWindow
    {
        /// <summary>Shows a page in a tab of its own, made the first time, and brings it to the front.</summary>
        public void ShowPage(string title, FrameworkElement page)
        {
            TabItem tab = tabPages.Items.OfType<TabItem>().FirstOrDefault(t => t.Content == page);
            if (tab == null)
            {
                tab = new TabItem { Header = title, Content = page };
                tabPages.Items.Add(tab);
            }
            tabPages.SelectedItem = tab;
        }

        /// <summary>Shows the page of type T, made the first time it is asked for.</summary>
        public T ShowPage<T>(string title) where T : FrameworkElement, new()
        {
            T page = tabPages.Items.OfType<TabItem>().Select(t => t.Content).OfType<T>().FirstOrDefault() ?? new T();
            ShowPage(title, page);
            return page;
        }

        private void mnuAutoMix_Click(object sender, RoutedEventArgs e)
        {
            ShowPage<WpfApp.Form.FrmAutoMix>("Automix");
        }

        private void mnuAmpStatus_Click(object sender, RoutedEventArgs e)
        {
            ShowPage<WpfApp.Homepage.NPA.FrmAMPStatus>("Amplifier status");
        }

        /// <summary>The amplifier settings show the current device's work state and buttons when opened.</summary>
        private void mnuAmpSetting_Click(object sender, RoutedEventArgs e)
        {
            WpfApp.Homepage.NPA.FrmDeviceSetting page = ShowPage<WpfApp.Homepage.NPA.FrmDeviceSetting>("Amplifier settings");
            page.ResetWorkStatus();
            page.ResetButton();
        }
    }
}

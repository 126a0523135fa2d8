using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmVirtualDeviceManage.xaml 的交互逻辑
    /// </summary>
    public partial class FrmVirtualDeviceManage : FrmWinBase
    {
        public FrmVirtualDeviceManage()
        {
            InitializeComponent();
        }

        /// <summary>The devices added to the program's list (their rows), set before the window is shown.</summary>
        public IEnumerable<DataRow> Devices { get; set; } = new DataRow[0];

        /// <summary>The devices whose box was cleared when OK was chosen: they are to be removed.</summary>
        public List<DataRow> Removed { get; } = new List<DataRow>();

        /// <summary>Lists the devices, a ticked box each: a device is kept while its box is ticked.</summary>
        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            foreach (DataRow row in Devices)
            {
                CheckBox box = new CheckBox { Content = row[DataBase.ParameterField.Name] + " (" + row["ip"] + ")", IsChecked = true, Tag = row, Margin = new Thickness(4) };
                gridDeviceList.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                Grid.SetRow(box, gridDeviceList.Children.Count);
                gridDeviceList.Children.Add(box);
            }
        }

 
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Removed.AddRange(gridDeviceList.Children.OfType<CheckBox>().Where(b => b.IsChecked != true).Select(b => (DataRow)b.Tag));
            // True tells the ShowDialog caller to accept; setting DialogResult already closes a
            // modal window, and it throws if the window was opened with Show.
            this.DialogResult = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

    }
}

using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevOperate;

namespace WpfApp.Control
{
    /// <summary>
    /// The channels (of every known device) a change made on one channel is also made on: those
    /// picked in the list (selRows), or all of them (AllRows) when btnSelectAll is checked.
    /// </summary>
    public partial class WpfChannelSelectionControl : UserControl
    {
        /// <summary>Every channel of every known device (their channel tables' rows).</summary>
        public static List<DataRow> AllRows
        {
            get { return GetDataState.allHardWare.Values.SelectMany(t => t.Rows.Cast<DataRow>()).ToList(); }
        }

        /// <summary>The channels picked in the list.</summary>
        public static List<DataRow> selRows { get; } = new List<DataRow>();

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            lstChannels.ItemsSource = AllRows;
        }

        private void lstChannels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            selRows.Clear();
            selRows.AddRange(lstChannels.SelectedItems.Cast<DataRow>());
        }
    }
}

/*
 * Shows one check box per column in collist, ticked as visible says, plus an ALL box that sets all
 * of them at once. OK fills ColumnsVisible with each column key and its ticked state. Cancel sets
 * ColumnsVisible to null, so the caller can tell the two outcomes apart.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmColumns.xaml 的交互逻辑
    /// </summary>
    public partial class FrmColumns : FrmWinBase
    {
        /// <summary>
        /// After OK, key -1 mapped to false is also present when ALL is not ticked; when ALL is
        /// ticked, only the column keys are present.
        /// </summary>
        public Dictionary<int, bool> ColumnsVisible = new Dictionary<int, bool>();
        private Dictionary<int, System.Windows.Controls.CheckBox> CheckBoxMap = new Dictionary<int, System.Windows.Controls.CheckBox>();
        public FrmColumns(Dictionary<int, string> collist, Dictionary<int, bool> visible)
        {
            InitializeComponent();
            this.AddColumns(collist, visible);
            this.Loaded += new RoutedEventHandler(FrmWinBase_Loaded);
        }
        //***************************************************************************************
        //增加列
        private void AddColumns(Dictionary<int, string> collist, Dictionary<int, bool> visible)
        {
            string allname = "ALL";
            cbxAll.Tag = allname;
            // Any hidden column unticks ALL, before the column boxes exist, so that its Unchecked
            // handler unticks none of them.
            if (visible.ContainsValue(false))
                cbxAll.IsChecked = false;
            int i = 0;
            foreach (KeyValuePair<int, string> each in collist)
            {
                // Boxes stack 15 pixels apart from a top of 15, so the third column (i = 2) sits
                // at 45.
                CheckBox cbx = new CheckBox
                {
                    Margin=new Thickness(15,15*(1+i),0,0),
                    Content = each.Value,
                    Tag = each.Key,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                    VerticalAlignment = System.Windows.VerticalAlignment.Top,
                    Width = this.grd.Width-60,
                    Height = 15,
                    IsChecked = true,
                };
                // The key must be present in visible, otherwise the indexer throws.
                if (visible[each.Key] == false)
                {
                    cbx.IsChecked = false;
                }
                this.grd.Children.Add(cbx);
                CheckBoxMap[each.Key] = cbx;
                i++;
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a bool?. Ticked makes the test true and clears the map; unticked or
            // indeterminate goes to the else branch.
            if (!cbxAll.IsChecked == false)
            {
                this.ColumnsVisible.Clear();
            }
            else
            {
                this.ColumnsVisible[-1] = false;
            }
            // Add throws on a repeated key, and IsChecked.Value assumes each column box is either
            // ticked or unticked.
            this.CheckBoxMap.AsEnumerable().ToList().ForEach(
                (KeyValuePair<int, System.Windows.Controls.CheckBox> d) => 
                    ColumnsVisible.Add(d.Key, d.Value.IsChecked.Value));
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.ColumnsVisible = null;
            this.Close();
        }
        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            this.Width = grd.Width + 10;
        }
        private void cbxAll_Checked(object sender, RoutedEventArgs e)
        {
            this.CheckBoxMap.AsEnumerable().ToList().ForEach(
                item =>
                {
                    // Each column box copies the sender's state, whether ticked or not.
                    item.Value.IsChecked = (sender as CheckBox).IsChecked;
                });
        }  
    }
}

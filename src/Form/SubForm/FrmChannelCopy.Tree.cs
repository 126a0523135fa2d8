using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevOperate;

namespace WpfApp.Form.SubForm
{
    /// <summary>The channel and parameter lists of the copy dialog.</summary>
    public partial class FrmChannelCopy
    {
        /// <summary>The kinds of channel a copy key names, in the order their number (hex) follows this list in a group's Tag.</summary>
        private const string ChannelKinds = "aux,input,fm,link,out,zone,";

        /// <summary>
        /// The source device's channels of one kind: a check box for the kind, which checks its
        /// channels, then a check box per channel (key: prefix and its number in hex), kept in
        /// _checkBoxMap.
        /// </summary>
        private StackPanel SetTreeDRO(int count, string prefix)
        {
            StackPanel sp = new StackPanel();
            CheckBox group = new CheckBox { Content = prefix };
            sp.Children.Add(group);
            List<CheckBox> channels = new List<CheckBox>();
            for (int i = 0; i < count; i++)
            {
                string key = prefix + i.ToString("X2");
                CheckBox cbx = new CheckBox { Content = prefix + " " + (i + 1), Tag = key, Margin = new Thickness(16, 0, 0, 0) };
                _checkBoxMap[key] = cbx;
                channels.Add(cbx);
                sp.Children.Add(cbx);
            }
            RoutedEventHandler changed = (s, e) =>
            {
                channels.ForEach(c => c.IsChecked = group.IsChecked);
                ResetChecked(gridIn, cbxSelectAll);
            };
            group.Checked += changed;
            group.Unchecked += changed;
            return sp;
        }

        /// <summary>
        /// The parameters that can be copied to one kind of target (key: the kind and its number):
        /// a choice that stands for them (Tag: ChannelKinds and the kind's place in it, in hex),
        /// then the definitions' names.
        /// </summary>
        private StackPanel SetTreeDRO(string text, List<DataRow> defs, string key)
        {
            string kind = new string(key.TakeWhile(char.IsLetter).ToArray());
            int place = ChannelKinds.TrimEnd(',').Split(',').ToList().IndexOf(kind);
            StackPanel sp = new StackPanel();
            sp.Children.Add(new RadioButton { Content = text.Length > 0 ? text : key, Tag = ChannelKinds + place.ToString("X2"), GroupName = "params" });
            foreach (DataRow d in defs)
                sp.Children.Add(new TextBlock { Text = d.Table.Columns.Contains("Name") ? d["Name"].ToString() : d[0].ToString(), Margin = new Thickness(16, 0, 0, 0) });
            return sp;
        }

        /// <summary>Whether the group's key is locked on the current device (GetChannelIsLock); a locked group's choice is disabled.</summary>
        private bool SetKeyIsLock(StackPanel sp, string key)
        {
            bool locked = GetChannelIsLock(DevMess.GetCurInfo(), key);
            sp.Children[0].IsEnabled = !locked;
            return locked;
        }
    }
}

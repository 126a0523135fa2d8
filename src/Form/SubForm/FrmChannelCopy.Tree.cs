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

        /// <summary>The current device's name as the source device list shows it: its row's, which a rename of the device leaves as it was.</summary>
        private static string CurRowName
        {
            get { return System.Convert.ToString(DevMess.GetCurInfo().Row?["name"]); }
        }

        /// <summary>
        /// The source channel list: a choice for each kind of channel (input, aux, fm) the source
        /// device has (counts, in that order), its value "input" and the kind's place in hex, as OK reads it.
        /// </summary>
        private void SetSrcChannels(params int[] counts)
        {
            comSrcChannel.Items.Clear();
            for (int i = 0; i < iarr.Length; i++)
                if (counts[i] > 0)
                    comSrcChannel.Items.Add(new ComboBoxItem { Content = iarr[i], Tag = iarr[0] + i.ToString("X2") });
        }

        /// <summary>The source device's (row dr's) number of channels of a kind of target (link, out, zone), which a copy command carries as its source kind.</summary>
        private static byte KindValue(DataRow dr, string kind)
        {
            DevMess dm = mAudio.Fonts.ConvertDevMessByDataRow(dr);
            return (byte)(kind == "link" ? dm.LinkNo : kind == "out" ? dm.Out : dm.Zone);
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

using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevOperate;

namespace WpfApp.Form.SubForm
{
    /// <summary>The channel names of the current device: kept on the device under "&lt;channel&gt;_Name".</summary>
    public partial class FrmChannelNames
    {
        /// <summary>
        /// The names of the current device's channels of a type ("In", "Out"), by channel: the one
        /// the device keeps, else the channel's label (Annotation); none without a current device.
        /// </summary>
        private static Dictionary<string, string> ReadNames(string type)
        {
            DevMess dm = DevMess.CurDevMess;
            Dictionary<string, string> names = new Dictionary<string, string>();
            foreach (DataRow row in dm == null ? Enumerable.Empty<DataRow>() : dm.DM.Table.Rows.Cast<DataRow>().Where(r => (string)r["Type"] == type))
                names[(string)row["Name"]] = System.Convert.ToString(dm.ValueOrReadLinked(row["Name"] + "_Name") ?? row["Annotation"]);
            return names;
        }

        /// <summary>Adds a name box for each channel (Tag: the channel) to the panel, with the side's handlers.</summary>
        private static void AddNameBoxes(Panel panel, Dictionary<string, string> names, RoutedEventHandler gotFocus, KeyEventHandler keyDown)
        {
            foreach (KeyValuePair<string, string> n in names)
            {
                TextBox box = new TextBox { Text = n.Value, Tag = n.Key, Height = 22, Margin = new Thickness(4) };
                box.GotFocus += gotFocus;
                box.KeyDown += keyDown;
                panel.Children.Add(box);
            }
        }

        /// <summary>Writes the names changed in the panel's boxes to the current device, in the background.</summary>
        private static void WriteNames(Panel panel, Dictionary<string, string> names)
        {
            DevMess dm = DevMess.CurDevMess;
            Dictionary<string, string> writes = panel.Children.OfType<TextBox>().Where(b => names[(string)b.Tag] != b.Text)
                .ToDictionary(b => (string)b.Tag + "_Name", b => b.Text);
            if (dm != null && writes.Count > 0)
                Task.Run(() =>
                {
                    foreach (KeyValuePair<string, string> w in writes)
                        dm.Write(w.Key, w.Value);
                });
        }
    }
}

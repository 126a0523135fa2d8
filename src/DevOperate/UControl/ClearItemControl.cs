using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using WpfApp.Control;
using WpfApp.LinkPage;

namespace DevOperate.UControl
{
    /// <summary>
    /// The refresh panel the link page shows beside its rows: a check box for each item (device
    /// rows, or parameters of one device with their values) and a Refresh button that reads the
    /// checked items from their devices again.
    /// </summary>
    public class ClearItemControl : UserControl
    {
        private readonly StackPanel _items = new StackPanel { Orientation = Orientation.Horizontal };
        private readonly List<Tuple<CheckBox, Action>> _refresh = new List<Tuple<CheckBox, Action>>();

        /// <summary>A panel that refreshes device rows: their state, mute and gain.</summary>
        public ClearItemControl(List<KeyValuePair<string, DeviceRow>> rows)
        {
            foreach (KeyValuePair<string, DeviceRow> kvp in rows)
            {
                DeviceRow dr = kvp.Value;
                CheckBox box = Add(dr.txtDevName.Text);
                _refresh.Add(Tuple.Create(box, new Action(() =>
                {
                    dr.SetItem();
                    dr.SetGain();
                })));
            }
            Build();
        }

        /// <summary>A panel that reads parameters of one device (names[i] for codes[i]) and shows their values.</summary>
        public ClearItemControl(string[] names, DevParamDefine[] codes, DevOperate dev)
        {
            for (int i = 0; i < names.Length && i < codes.Length; i++)
            {
                string name = names[i];
                ushort code = (ushort)codes[i];
                CheckBox box = Add(name);
                Action read = () => box.Content = name + ": " + (dev == null ? "" : Convert.ToString(dev.Read(code)));
                _refresh.Add(Tuple.Create(box, read));
                read();
            }
            Build();
        }

        private CheckBox Add(string text)
        {
            CheckBox box = new CheckBox { Content = text, IsChecked = true, Margin = new Thickness(4, 0, 4, 0), VerticalAlignment = VerticalAlignment.Center };
            _items.Children.Add(box);
            return box;
        }

        private void Build()
        {
            SelectableButton btn = new SelectableButton { Content = "Refresh", ClickToSelect = false, Margin = new Thickness(4, 0, 4, 0) };
            btn.Click += (s, e) =>
            {
                foreach (Tuple<CheckBox, Action> item in _refresh)
                    if (item.Item1.IsChecked == true)
                        item.Item2();
            };
            _items.Children.Add(btn);
            Content = _items;
        }
    }
}

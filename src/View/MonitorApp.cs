using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using DevOperate;
using WpfApp.Control;

namespace WpfApp.View
{
    /// <summary>
    /// The device monitor: each device as a DeviceItem in the GroupDeviceBox of its model, and the
    /// rights that apply to them.
    /// </summary>
    public class MonitorApp : UserControl
    {
        private readonly StackPanel _groups = new StackPanel();

        public MonitorApp()
        {
            Content = new ScrollViewer { Content = _groups, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        }

        public AppRightControl AppRightControl { get; } = new AppRightControl();

        public IEnumerable<DeviceItem> Items
        {
            get { return _groups.Children.OfType<GroupDeviceBox>().SelectMany(g => g.DeviceMap.Values); }
        }

        /// <summary>
        /// Shows a device, once, in the group of its model, with the network entry it was found
        /// under; choosing its item makes it the current device. Returns its item.
        /// </summary>
        public DeviceItem AddDevice(DevMess dm, NetDev netDev)
        {
            DeviceItem item = Items.FirstOrDefault(i => i.Guid == dm.Key);
            if (item != null)
                return item;
            DataRow row = dm.Row;
            string model = row?["model"] as string;
            string group = string.IsNullOrEmpty(model) ? "DSP" : model;
            GroupDeviceBox box = _groups.Children.OfType<GroupDeviceBox>().FirstOrDefault(g => g.GroupText == group);
            if (box == null)
            {
                box = new GroupDeviceBox { GroupText = group, IsOpen = false };
                _groups.Children.Add(box);
            }
            item = new DeviceItem { Row = row, Guid = dm.Key, Index = box.Count.ToString(), FactName = dm.DevName };
            item.SetValue(DeviceItem.MessProperty, dm);
            item.NetDevics = netDev;
            item.IsSelectedChanged += (s, e) =>
            {
                if (e.NewValue)
                    DevMess.CurDevMess = dm;
            };
            box.AddItem(item);
            return item;
        }

        /// <summary>Takes a device's item out of its group.</summary>
        public void DeleteDevice(DeviceItem item)
        {
            foreach (GroupDeviceBox box in _groups.Children.OfType<GroupDeviceBox>().Where(g => g.DeviceMap.ContainsKey(item.Guid)).ToList())
                box.RemoveItem(item);
        }
    }

    /// <summary>The rights and lock settings of the monitored devices.</summary>
    public class AppRightControl
    {
        public List<object> ParamsDefine { get; } = new List<object>();
    }

    /// <summary>A lock setting: which option (Name) a lock stands for, and whether it lets the device through.</summary>
    public class LockStatusParam
    {
        public string Name { get; set; }
        public bool IsThrough { get; set; }
    }
}

using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Media;
using DevOperate;
using WpfApp.Control;

namespace WpfApp.Form
{
    /// <summary>The devices the module pages can show (in the order the program knows them) and the look the pages share.</summary>
    public class Set
    {
        public static Set Instance { get; } = new Set();

        /// <summary>The devices the program knows (DevMess.DevMessList), in order.</summary>
        public static List<SetDevice> DevList
        {
            get
            {
                lock (DevMess.DevMessList)
                    return DevMess.DevMessList.Values.Select(dm => new SetDevice(dm)).ToList();
            }
        }

        /// <summary>The place of the device with the key in DevList; -1 when there is none.</summary>
        public static int IndexOfClass(string guid)
        {
            return Adaptor.Instance.GetID(guid);
        }

        /// <summary>The channels' background brushes, by channel number.</summary>
        public ChannelBrushes BackBrushes { get; } = new ChannelBrushes();
    }

    /// <summary>A device of Set.DevList; Option is its model.</summary>
    public class SetDevice
    {
        public SetDevice(DevMess dm)
        {
            Mess = dm;
        }

        public DevMess Mess { get; }

        /// <summary>The device's model (its row's "model"); null when its row has none.</summary>
        public string Option
        {
            get { return Mess.Model; }
        }
    }

    /// <summary>A channel's colour (ControlExtend.ColorList), by channel number; the colours repeat after the last.</summary>
    public class ChannelBrushes
    {
        public Brush this[int channel]
        {
            get
            {
                int n = ControlExtend.ColorList.Length;
                return ControlExtend.ColorList[((channel % n) + n) % n];
            }
        }
    }
}

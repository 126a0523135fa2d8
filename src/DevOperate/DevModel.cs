using System.Data;

namespace DevOperate
{
    /// <summary>A known device as the device information pages see it: its DevMess, row and name.</summary>
    public class DevModel
    {
        public DevModel(DevMess dm)
        {
            DevMess = dm;
        }

        public DevMess DevMess { get; }

        public DataRow Row
        {
            get { return DevMess.Row; }
        }

        /// <summary>The device's name (DevMess.Name).</summary>
        public string Name
        {
            get { return DevMess.Name; }
            set { DevMess.Name = value; }
        }
    }
}

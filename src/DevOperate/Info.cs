namespace DevOperate
{
    /// <summary>The rights and options a device's information is read against.</summary>
    public static class Info
    {
        /// <summary>What the user may do with a device.</summary>
        public enum Right
        {
            None,
            Read,
            All,
        }

        /// <summary>The options a lock setting can stand for.</summary>
        public enum ParamOptions
        {
            ChannelStatus = 1,
        }
    }

    /// <summary>A device's information: how it is reached.</summary>
    public class DevInfo
    {
        private readonly DevInterface _link;

        public DevInfo(DevInterface link)
        {
            _link = link;
        }

        /// <summary>The kind of link (DevInterface.IP, DevInterface.Serial …).</summary>
        public DevInterface DevInterface
        {
            get { return _link.Kind; }
        }
    }
}

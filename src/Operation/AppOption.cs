using x450v3_0.Ospreyindex;

namespace WpfApp.Operation
{
    /// <summary>The program's link options: the port the devices take frames on over TCP and UDP (App.config DevicePort).</summary>
    public class AppOption
    {
        public int TCP_Port
        {
            get { return Const.SocketPort; }
        }

        public int UDP_Port
        {
            get { return Const.SocketPort; }
        }
    }
}

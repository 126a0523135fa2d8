using System.Configuration;

namespace x450v3_0.Ospreyindex
{
    public static class Const
    {
        /// <summary>The UDP port devices listen on (App.config "DevicePort").</summary>
        public static int SocketPort = int.Parse(ConfigurationManager.AppSettings["DevicePort"] ?? "5050");
    }
}

extern alias sim;

using System.Net;
using System.Threading;
using DevOperate;
using Xunit;
using DeviceServer = sim::DeviceSim.DeviceServer;

namespace WpfApp.Tests
{
    /// <summary>Devices (DevMess) whose link reaches the stand-in device on the loopback address.</summary>
    internal static class TestDevice
    {
        /// <summary>A device reaching the stand-in at its port, under key (none when null).</summary>
        public static DevMess Of(DeviceServer device, string key = null)
        {
            return new DevMess(new DevInterface { Key = key, IPEndPoint = new IPEndPoint(IPAddress.Loopback, device.Port) });
        }

        /// <summary>As Of, once the device has answered (MainLinkStatus).</summary>
        public static DevMess Online(DeviceServer device, string key)
        {
            DevMess dm = Of(device, key);
            dm.Pro_GetSignalAliveBatch();
            Assert.True(SpinWait.SpinUntil(() => dm.MainLinkStatus, 5000));
            return dm;
        }
    }
}

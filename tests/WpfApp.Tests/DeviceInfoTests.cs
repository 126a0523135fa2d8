extern alias sim;

using System.Net;
using DevOperate;
using WpfApp.Communication;
using Xunit;
using DeviceServer = sim::DeviceSim.DeviceServer;

namespace WpfApp.Tests
{
    /// <summary>What the device information page keeps: a new address on the device.</summary>
    public class DeviceInfoTests
    {
        [Fact]
        public void ANewAddressIsWrittenToTheDeviceAndFailsWhereNoDeviceAnswers()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevMess present = TestDevice.Of(device);
                DevMess absent = new DevMess(new DevInterface { IPEndPoint = new IPEndPoint(IPAddress.Parse("127.0.0.3"), device.Port) });

                Assert.True(COperationManager.GetInstance().WriteNetWork(ParamNetWorkCommource.GetStrIP(" 192.168.1.20 "), 2000, present, 0).Succ);
                Assert.Equal("192.168.1.20", device[ParamNetWorkCommource.IPKey]);

                Assert.False(COperationManager.GetInstance().WriteNetWork(ParamNetWorkCommource.GetStrIP("192.168.1.21"), 100, absent, 1).Succ);
                Assert.Equal(500, absent.ThisCom.Timeout);
            }
        }
    }
}

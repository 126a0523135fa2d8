extern alias sim;

using System.Threading;
using DevOperate;
using Xunit;
using DeviceServer = sim::DeviceSim.DeviceServer;

namespace WpfApp.Tests
{
    /// <summary>What the home page's blocks send, against the stand-in device.</summary>
    public class HomePageTests
    {
        [Fact]
        public void TheAutomixBlockSwitchesTheMixerTheAutomixPageReads()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevMess dm = TestDevice.Of(device);
                dm.SetAutoMix(true, 0u);
                Assert.True(SpinWait.SpinUntil(() => dm.CurIMainCtr.EnableAM, 5000));
                Assert.Equal(true, device["AM_ENABLE"]);
            }
        }
    }
}

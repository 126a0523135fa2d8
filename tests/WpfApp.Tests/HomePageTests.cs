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
        public void TheAutomixBlockSwitchesTheMixerWhoseSettingsTheAutomixPageSets()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevMess dm = TestDevice.Of(device);
                IAutoMix mixer = dm.CurIMainCtr;
                mixer.Gain = 5;
                mixer.MaxOpenMics = 8;
                dm.SetAutoMix(true, 0u);
                Assert.True(SpinWait.SpinUntil(() => mixer.EnableAM, 5000));
                Assert.Equal(5.0, device["AM_GAIN"]);
                Assert.Equal(8, device["AM_MAX_OPEN_MICS"]);
                Assert.Equal(true, device["AM_ENABLE"]);

                dm.CurControl.ResetControl();
                Assert.Equal(true, device["AM_RESET"]);
            }
        }
    }
}

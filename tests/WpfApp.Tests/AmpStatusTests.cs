extern alias sim;

using DevOperate;
using WpfApp.Homepage.NPA;
using Xunit;
using DeviceServer = sim::DeviceSim.DeviceServer;

namespace WpfApp.Tests
{
    /// <summary>The amplifier status page's settings, against the stand-in device.</summary>
    public class AmpStatusTests
    {
        [Fact]
        public void AChannelSettingGoesUnderItsDeviceKeyAndReadsBack()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevMess before = DevMess.CurDevMess;
                DevMess.CurDevMess = TestDevice.Of(device);
                try
                {
                    cAMP amp = cAMP.WholeInstance;

                    // Box Chan21 is the right side's power of channel 1; Chan60 the right side's voltage of channel 0.
                    amp.SetPower(Channel.CHAN21, 12.5, true);
                    Assert.Equal(12.5, device["RCHAN11"]);
                    Assert.Equal(12.5, amp.GetPower("Chan21"));

                    amp.SetWorkMode(true, Channel.CHAN60, Work_Mode.CVOutput);
                    Assert.Equal((int)Work_Mode.CVOutput, device["RCHAN30_MODE"]);
                    Assert.Equal(Work_Mode.CVOutput, amp.GetWorkMode(Channel.CHAN60));

                    // The right side's high-impedance range goes to RCHAN39 only, and the page reads it back there.
                    amp.SetH_Impedance(Rs.RCHAN39, 1);
                    Assert.Equal(1, device["RCHAN39"]);
                    Assert.Equal(1, amp.GetParam(Rs.RCHAN39));
                    Assert.Null(device["LCHAN39"]);
                }
                finally
                {
                    DevMess.CurDevMess = before;
                }
            }
        }
    }
}

extern alias sim;

using System.Data;
using System.Net;
using System.Threading;
using DevOperate;
using WpfApp.Homepage.NPA;
using WpfApp.Operation;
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

        [Fact]
        public void TheSettingsPagesLedResetMarkAndWorkStatusAreReadWithTheDevice()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevMess writer = TestDevice.Of(device);
                Assert.True(writer.Write(_DisplayKeys8.DK_sPWRled, CDevice8.PWROpen));
                Assert.True(writer.ReSystem(true));
                Assert.True(writer.Write(_DisplayKeys8.DK_Mark, 8));
                Assert.True(writer.Write("WORK_STATUS", 1));

                // A device read as it comes online (DeviceItem) reads them, as its description
                // defines them; the page shows them from its row (ResetButton, ResetWorkStatus).
                DataRow row = DevDataOpr.Inst.AddDevice("127.0.0.23");
                DevMess dm = DevMess.OfRow(row);
                dm.GetAskMode().IPEndPoint = new IPEndPoint(IPAddress.Loopback, device.Port);
                DevDataOpr.Describe(dm, "DSP");
                dm.ReadDev(row);
                Assert.True(SpinWait.SpinUntil(() => CDevice8.GetWorkStatus(row) == 1
                    && row.GetValueDefault(_DisplayKeys8.DK_sPWRled, -1) == CDevice8.PWROpen
                    && row.GetValueDefault(_DisplayKeys8.DK_SysStatus, -1) == CDevice8.InitOpen
                    && row.GetValueDefault(_DisplayKeys8.DK_Mark, 0) == 8, 5000));
            }
        }
    }
}

extern alias sim;

using System.Threading.Tasks;
using AppHelper;
using DevOperate;
using WpfApp.Operation;
using Xunit;
using DeviceServer = sim::DeviceSim.DeviceServer;

namespace WpfApp.Tests
{
    /// <summary>The delay page's device path and its units, against the stand-in device.</summary>
    public class DelayPageTests
    {
        [Fact]
        public void AChannelsDelayIsWrittenAndReadBackFromTheDevice()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevMess dm = TestDevice.Of(device, "delay-page-write");
                DevDataOpr.Describe(dm, "DSP");
                DevMess.CurDevMess = dm;
                try
                {
                    // As a slider of input 2 sends it; the reply holds what was written.
                    TaskCompletionSource<DevMess> done = new TaskCompletionSource<DevMess>();
                    DevCommand.SetDelayValue(2, AppConst.Input, 12.5f, m => done.TrySetResult(m));
                    Assert.True(done.Task.Wait(5000));
                    Assert.Equal(12.5f, GlobalClass.GetFloatFromStr(((ParamsDefine)done.Task.Result.Result).Ms));

                    // As the page's first read on a device: what the device holds, not what was kept.
                    DevMess reader = TestDevice.Online(device, "delay-page-read");
                    Assert.Equal(12.5f, GlobalClass.GetFloatFromStr(DevCommand.ReadDelay(reader, "IN3").Ms));
                }
                finally
                {
                    DevMess.CurDevMess = null;
                }
            }
        }

        [Fact]
        public void MillisecondsGoToCentimetresAndFeetAtTheSpeedOfSoundAndBack()
        {
            Assert.Equal(343.2, DevCommand.MsToOther(10, "cm"), 1);
            Assert.Equal(11.26, DevCommand.MsToOther(10, "ft"), 2);
            Assert.Equal(10, DevCommand.OtherToMs(DevCommand.MsToOther(10, "ft"), "ft"), 3);
        }
    }
}

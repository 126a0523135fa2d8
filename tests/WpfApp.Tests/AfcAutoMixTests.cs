extern alias sim;

using System;
using System.Linq;
using System.Threading;
using DevOperate;
using WpfApp.Operation;
using Xunit;
using DeviceServer = sim::DeviceSim.DeviceServer;

namespace WpfApp.Tests
{
    /// <summary>What the AFC and automix pages send and read back, against the stand-in device.</summary>
    public class AfcAutoMixTests
    {
        [Fact]
        public void TheAfcModeOfAChannelComesBackWhenThePageShowsItAgain()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                // The reference mode is sent as 2 under the channel's key (AFCControl.SetAFCBypass).
                Assert.True(TestDevice.Of(device).ControlParam("AFC_Bypass", 2, "IN3"));

                // A page shown later, by a program that holds nothing yet, reads it from the device (AFCControl.UpdateClip).
                Assert.Equal(2L, Convert.ToInt64(TestDevice.Of(device).ValueOrRead("IN3_AFC_Bypass")));
            }
        }

        [Fact]
        public void TheMixersOutputsAreReadBackSoExecuteFindsTheMixerOfTheChosenOutput()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                Assert.True(TestDevice.Of(device).Write("AM_OUTPUT", "OUT1,OUT3"));

                // A device read as registering reads it: its description defines the mixer's keys.
                DevMess dm = TestDevice.Online(device, "automix-" + Guid.NewGuid());
                DevDataOpr.Describe(dm, "DSP");
                dm.ReadDev(null);
                Assert.True(SpinWait.SpinUntil(() => dm.CurIMainCtr.Output.Contains("OUT3"), 5000));
            }
        }

        [Fact]
        public void TheEchoValuesAreWrittenWhereTheEchoPageReadsThemBack()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                // The echo page writes its n-th slider through the description's definition of function 9,
                // under the key and the n-th value's name (EchoControl, CDevOperate.SetPara).
                DevMess dm = TestDevice.Of(device);
                DevDataOpr.Describe(dm, "DSP");
                ParamsDefine echo = dm.DevParams.Values.Single(p => p.Function == 9);
                foreach (var value in echo.Set)
                    Assert.True(dm.Write(DevHelper.ParamKey(echo.sAddressName, value.Value.NameEN), (double)value.Key));

                // It shows them again from the values the current device holds (EchoUpdateText), read
                // from it by a program started later, which holds none of them.
                DevMess.CurDevMess = TestDevice.Online(device, "echo-" + Guid.NewGuid());
                try
                {
                    EchoClip clip = new EchoClip();
                    Assert.Equal(new double[] { 0, 1, 2, 3, 4, 5, 6 }, new[] { clip.volume, clip.dry, clip.high_Pass, clip.low_Pass, clip.pre_Delay, clip.delay_Time, clip.repeat });
                }
                finally
                {
                    DevMess.CurDevMess = null;
                }
            }
        }
    }
}

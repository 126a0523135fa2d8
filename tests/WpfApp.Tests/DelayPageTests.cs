extern alias sim;

using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AppHelper;
using DevOperate;
using WpfApp.Control.sysDefine;
using Xunit;
using DeviceServer = sim::DeviceSim.DeviceServer;

namespace WpfApp.Tests
{
    /// <summary>The delay page's device path and its units, against the stand-in device.</summary>
    public class DelayPageTests
    {
        [Fact]
        public void AChannelsDelaysAreSentInTheOrderMadeAndReadBackFromTheDevice()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevMess.CurDevMess = TestDevice.Of(device, "delay-page-write");
                try
                {
                    // As a drag of input 3's slider sends them: each reply holds its own change, the last one last.
                    List<double> sent = Enumerable.Range(1, 60).Select(i => i * 0.25).ToList(), held = new List<double>();
                    using (CountdownEvent done = new CountdownEvent(sent.Count))
                    {
                        sent.ForEach(ms => DevCommand.SetDelay(2, 1, 1, ms.ToString("f2"), "0", "0", s => { lock (held) held.Add(GlobalClass.GetFloatFromStr(s.Ms)); done.Signal(); }));
                        Assert.True(done.Wait(10000));
                    }
                    Assert.Equal(sent, held);
                    Assert.Equal(15.0, device["IN3_Delay"]);

                    // As the page's first read on a device: what the device holds, not what was kept.
                    DevMess reader = TestDevice.Online(device, "delay-page-read");
                    Assert.Equal(15f, GlobalClass.GetFloatFromStr(DevCommand.ReadDelay(reader, "IN3").Ms));

                    // byte.MaxValue stands for every channel of the page.
                    Assign.SetInSignalDelay_Bypass(byte.MaxValue, 1, false);
                    Assert.True(SpinWait.SpinUntil(() => Equals(device["IN16_DelayBypass"], 1), 5000));
                    Assert.Equal(1, device["IN1_DelayBypass"]);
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

extern alias sim;

using System;
using System.IO;
using System.Threading;
using AppHelper;
using DevOperate;
using WpfApp.Control.sysDefine;
using Xunit;
using DeviceServer = sim::DeviceSim.DeviceServer;

namespace WpfApp.Tests
{
    /// <summary>What the delay and FIR pages send and keep, against the stand-in device where one is needed.</summary>
    public class ModulePageTests
    {
        [Fact]
        public void TheDelayPageSendsAChannelsDelayAndEveryChannelsBypass()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevMess dm = TestDevice.Of(device);
                DevMess.CurDevMess = dm;
                try
                {
                    DelayStatus held = null;
                    using (ManualResetEventSlim done = new ManualResetEventSlim())
                    {
                        DevCommand.SetDelay(2, 1, 1, "12.5", "0.42", "0.01", s => { held = s; done.Set(); });
                        Assert.True(done.Wait(5000));
                    }
                    Assert.Equal(12.5, device["IN3_Delay"]);
                    Assert.Equal(12.5, GlobalClass.GetFloatFromStr(held.Ms));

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
        public void RecordedViewStatesAreKeptInTheirFile()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            try
            {
                new StrRecorder(path).SetRecords2Str(0, 2, "True");
                new StrRecorder(path).SetRecords2Str(0, 4, "False");
                Assert.Equal(new[] { "\t\tTrue\t\tFalse" }, File.ReadAllLines(path));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}

extern alias sim;

using System;
using System.IO;
using DevOperate;
using WpfApp.Control;
using Xunit;
using DeviceServer = sim::DeviceSim.DeviceServer;

namespace WpfApp.Tests
{
    /// <summary>What the dynamics pages (extender, compressor, limiter, noise gate) send, keep and draw, against the stand-in device.</summary>
    public class DynamicsPageTests
    {
        [Fact]
        public void ExtenderAndNoiseGateValuesReachTheDeviceUnderTheKeysTheyAreReadBackFrom()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                // The page's view of the current device, as FrmBase.MessProperty gives it.
                DevMess.CurDevMess = TestDevice.Of(device);
                MessViewer mess = new MessViewer();
                try
                {
                    // The page gives thousandths of a dB (hundredths for the ratio).
                    Assert.Equal(unchecked((uint)-12500), mess.ExtendCompThreshold("2", -12500));
                    mess.ExtendCompRatio("2", 250);
                    mess.LinkExtend(11, "2", 7);

                    Assert.Equal(-12.5f, device["EXTEND[2] [COMP_THRESHOLD]"]);
                    Assert.Equal(2.5f, device["EXTEND[2] [COMP_RATIO]"]);
                    Assert.Equal(-12.5f, mess.ReadFloat("EXTEND[2] [COMP_THRESHOLD]"));
                    Assert.Equal(7, mess.ReadUSHORT("EXTEND[2] [LINK11]"));

                    // The noise gate's threshold handler writes it as the gate's ResetButton reads it.
                    Assert.True(mess.WriteShort("ALNG_GROUP3_THRESHOLD_VALUE2", Convert.ToInt32(-12.5 * 1000)));
                    DevMess.CurDevMess = TestDevice.Of(device);
                    Assert.Equal(-12.5, mess.ReadSHORT("ALNG_GROUP3_THRESHOLD_VALUE2") / 1000.0);
                }
                finally
                {
                    DevMess.CurDevMess = null;
                }
            }
        }

        [Fact]
        public void APageOpenedAfreshShowsTheCompressorTheDeviceHolds()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                // What the limiter or compressor page wrote earlier (CommandSender, WriteSlider) …
                Assert.True(TestDevice.Of(device).Write("OUT3_" + ALLimitControl.CompThreshold, -20.0));

                // … a page holding nothing yet reads from the device (ResetSmallComp, ShowValues).
                DevMess fresh = TestDevice.Online(device, "dynamics-fresh");
                Assert.Null(fresh.Value("OUT3_" + ALLimitControl.CompThreshold));
                Assert.Equal(-20.0, fresh.ValueOrReadLinked("OUT3_" + ALLimitControl.CompThreshold));
            }
        }

        [Fact]
        public void TheCompressorCurveGoesToTheChartAsInputOutputPairs()
        {
            Curve.Extender curve = Curve.Extender.Get();
            curve.Run(-20, 4, 0, 10, 100, 3, 8);
            // Below the threshold the level passes; above it, it rises by a quarter.
            Assert.Equal(new double[] { -28, -28, -20, -20, -12, -18 }, curve.ToDoubleArr());
        }

        [Fact]
        public void TheLimiterMemoryKeepsTheSentValuesOfEachChannel()
        {
            string folder = MemCache.Folder;
            MemCache.Folder = Path.Combine(Path.GetTempPath(), "WpfApp.Tests." + Guid.NewGuid().ToString("N"));
            try
            {
                using (DeviceServer device = new DeviceServer(0))
                {
                    DevMess dm = TestDevice.Of(device, "limiter");
                    Assert.True(dm.Write("OUT1_" + ParamsDefine.OutCompBypass, "1"));
                    Assert.True(dm.Write("OUT2_" + ParamsDefine.OutLimitRelease, "0.50"));

                    MemCache.SaveMemory(dm, "OUT1", ParamsDefine.OutCompBypass);
                    MemCache.SaveMemory(dm, "OUT2", ParamsDefine.OutLimitRelease, ParamsDefine.OutLimitBypass);

                    DevFactory memory = DevFactory.Load(MemCache.PathOf(dm));
                    Assert.Equal("1", memory.Params["OUT1_OutCompBypass"]);
                    Assert.Equal("0.50", memory.Params["OUT2_OutLimitRelease"]);
                    Assert.False(memory.Params.ContainsKey("OUT2_OutLimitBypass"));
                }
            }
            finally
            {
                if (Directory.Exists(MemCache.Folder))
                    Directory.Delete(MemCache.Folder, true);
                MemCache.Folder = folder;
            }
        }
    }
}

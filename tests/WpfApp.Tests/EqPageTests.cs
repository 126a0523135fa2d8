extern alias sim;

using DevOperate;
using WpfApp.Operation;
using Xunit;
using DeviceServer = sim::DeviceSim.DeviceServer;

namespace WpfApp.Tests
{
    /// <summary>What the EQ page sends and shows: a band's values on the stand-in device, and the curve it draws.</summary>
    public class EqPageTests
    {
        [Fact]
        public void ABandsValuesGoToTheDeviceUnderTheChannelsKeysAndComeBack()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevMess dm = TestDevice.Of(device);
                DevDataOpr.Describe(dm, "DSP");
                Peq band = new Peq { Type = 1, Freq = 2500f, Gain = -4.5f, Q = 2f };
                foreach (string param in new[] { "Type", "Freq", "Gain", "Q" })
                {
                    Assert.True(dm.DevParams.ContainsKey(Peq.Key("OUT2", 2, param)));
                    Assert.True(band.Write(dm, "OUT2", 2, param));
                }
                Assert.Equal(2500f, device["OUT2_EQ3_Freq"]);

                Peq back = Peq.Read(TestDevice.Of(device), "OUT2", 2);
                Assert.Equal(new object[] { 1, 2500f, -4.5f, 2f }, new object[] { back.Type, back.Freq, back.Gain, back.Q });
            }
        }

        [Fact]
        public void TheCurveHasEachBandsGainAtItsFrequency()
        {
            AppControl.MyEqualizer eq = new AppControl.MyEqualizer();
            eq.Peqs.Add(new AppControl.MyEqualizer.Peq { Freq = 1000, Gain = 6, Q = 2 });
            eq.Peqs.Add(new AppControl.MyEqualizer.Peq { Type = 1, Freq = 100, Gain = -9 });
            Assert.Equal(6, eq.Response(1000), 1);
            Assert.Equal(-9, eq.Response(20), 0);
        }
    }
}

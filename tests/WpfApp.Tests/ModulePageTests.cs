extern alias sim;

using System;
using System.IO;
using AppHelper;
using DevOperate;
using Xunit;
using DeviceServer = sim::DeviceSim.DeviceServer;

namespace WpfApp.Tests
{
    /// <summary>What the automix and FIR pages send and keep, against the stand-in device where one is needed.</summary>
    public class ModulePageTests
    {
        [Fact]
        public void TheAutomixSettingsAreTheDevicesMixerParameters()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevMess dm = TestDevice.Of(device);
                IAutoMix mixer = dm.CurIMainCtr;
                mixer.Gain = 5;
                mixer.MaxOpenMics = 8;
                mixer.EnableAM = true;
                Assert.Equal(5.0, device["AM_GAIN"]);
                Assert.Equal(8, device["AM_MAX_OPEN_MICS"]);
                Assert.Equal(true, device["AM_ENABLE"]);
                Assert.True(mixer.EnableAM);

                dm.CurControl.ResetControl();
                Assert.Equal(true, device["AM_RESET"]);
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

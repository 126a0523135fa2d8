extern alias sim;

using System.IO;
using System.Net;
using DevOperate;
using WpfApp.Communication;
using WpfApp.Doc;
using Xunit;
using DeviceServer = sim::DeviceSim.DeviceServer;

namespace WpfApp.Tests
{
    /// <summary>What the device information page keeps: a new name in the device database, a new address on the device.</summary>
    public class DeviceInfoTests
    {
        [Fact]
        public void ANewNameReplacesTheDevicesLineInTheDeviceDatabaseAndKeepsTheRest()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string path = Path.Combine(dir, "device", "devices.ini");
            try
            {
                using (CfgINIFile ini = new CfgINIFile())
                {
                    Assert.True(ini.OpenIni(path));
                    ini.WriteIniData("DEVICEINFO", "dev1", "Hall");
                    ini.WriteIniData("OTHER", "x", "1");
                    Assert.True(ini.UpdateFile());
                }
                using (CfgINIFile ini = new CfgINIFile())
                {
                    Assert.True(ini.OpenIni(path));
                    ini.WriteIniData("DEVICEINFO", "DEV1", "Stage");
                    ini.WriteIniData("DEVICEINFO", "dev2", "Foyer");
                    Assert.True(ini.UpdateFile());
                }
                Assert.Equal(new[] { "[DEVICEINFO]", "DEV1=Stage", "dev2=Foyer", "[OTHER]", "x=1" }, File.ReadAllLines(path));
            }
            finally
            {
                if (Directory.Exists(dir))
                    Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ANewAddressIsWrittenToTheDeviceAndFailsWhereNoDeviceAnswers()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevMess present = TestDevice.Of(device);
                DevMess absent = new DevMess(new DevInterface { IPEndPoint = new IPEndPoint(IPAddress.Parse("127.0.0.3"), device.Port) });

                Assert.True(COperationManager.GetInstance().WriteNetWork(ParamNetWorkCommource.GetStrIP(" 192.168.1.20 "), 2000, present, 0).Succ);
                Assert.Equal("192.168.1.20", device[ParamNetWorkCommource.IPKey]);

                Assert.False(COperationManager.GetInstance().WriteNetWork(ParamNetWorkCommource.GetStrIP("192.168.1.21"), 100, absent, 1).Succ);
                Assert.Equal(500, absent.ThisCom.Timeout);
            }
        }
    }
}

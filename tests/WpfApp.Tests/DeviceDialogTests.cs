extern alias sim;

using System;
using System.Collections.Generic;
using System.Linq;
using DevOperate;
using Xunit;
using DeviceServer = sim::DeviceSim.DeviceServer;

namespace WpfApp.Tests
{
    /// <summary>The connection, network and device dialogs' paths to the device, against the stand-in.</summary>
    public class DeviceDialogTests
    {
        [Fact]
        public void TheDeviceManagementsGroupAndFactoryNameAreWrittenAndReadBackAndAFailedSaveIsReported()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevMess dm = TestDevice.Of(device, "device-dialog-group-test");
                lock (DevMess.DevMessList)
                    DevMess.DevMessList[dm.Key] = dm;
                List<byte[]> replies = new List<byte[]>();
                Action<byte[]> replied = replies.Add;
                ScanNetWorkDev.NetDeviceSaveParaCallBackEvents += replied;
                try
                {
                    string at = dm.GetAskMode().IPEndPoint.ToString();
                    // As the device management's name button sends them: the group at place 10, the factory name at 11.
                    new ScanNetWorkDev().SendNetDeviceSetPara(new NetDev { Address = at }, null, null, null, null, null, null, null, null, null, null, "7");
                    new ScanNetWorkDev().SendNetDeviceSetPara(new NetDev { Address = at }, null, null, null, null, null, null, null, null, null, null, null, "Maker");
                    // No device is there: the reply tells that nothing was kept.
                    new ScanNetWorkDev().SendNetDeviceSetPara(new NetDev { Address = "127.0.0.9" }, null, null, null, null, null, null, null, null, null, null, "8");

                    Assert.Equal(new byte[] { 1, 1, 0 }, replies.Select(r => r[3]));
                    NetDev read = new NetDev { Address = at };
                    Assert.True(new ScanNetWorkDev().ReadNetDevicePara(read));
                    Assert.Equal("7", read.Group);
                    Assert.Equal("Maker", read.FactoryName);
                }
                finally
                {
                    ScanNetWorkDev.NetDeviceSaveParaCallBackEvents -= replied;
                    lock (DevMess.DevMessList)
                        DevMess.DevMessList.Remove(dm.Key);
                }
            }
        }
    }
}

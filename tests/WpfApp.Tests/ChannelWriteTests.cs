extern alias sim;

using System.Data;
using DevOperate;
using Xunit;
using DeviceServer = sim::DeviceSim.DeviceServer;

namespace WpfApp.Tests
{
    /// <summary>GetDataState's channel writes, against the stand-in device.</summary>
    public class ChannelWriteTests
    {
        [Fact]
        public void AChannelWriteGoesUnderTheChannelNameAndIsHeldToItsLimit()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevMess dm = TestDevice.Of(device);
                DataRow row = dm.DM.Table.NewRow();
                row["Name"] = "IN1";
                row["Limit"] = 6.0;
                dm.DM.Table.Rows.Add(row);

                Assert.True(GetDataState.WriteCMDByRow(row, dm, "GGain", row["Limit"], 10.0));
                Assert.Equal(6.0, device["IN1_GGain"]);
                Assert.True(GetDataState.WriteCMDByRow(row, dm, "GGain", row["Limit"], -3.0));
                Assert.Equal(-3.0, device["IN1_GGain"]);
            }
        }
    }
}

extern alias sim;

using System.Net;
using DevOperate;
using WpfApp.Operation;
using Xunit;
using DeviceServer = sim::DeviceSim.DeviceServer;

namespace WpfApp.Tests
{
    /// <summary>The link page's rows reach their devices by parameter code, against the stand-in device.</summary>
    public class LinkPageDeviceTests
    {
        [Fact]
        public void ARowsMuteGainAndChannelMutesReachTheDeviceByCodeAndReadBackInTheirKind()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevOperate.DevOperate link = new DevOperate.DevOperate { IPEndPoint = new IPEndPoint(IPAddress.Loopback, device.Port) };
                DevMess dm = new DevMess(link);
                lock (DevMess.DevMessList)
                    DevMess.DevMessList["link-page-test"] = dm;
                try
                {
                    // Nothing kept yet: a gain reads 0.0 and a mute false, not null.
                    Assert.Equal(0.0, link.Read((ushort)DevParamDefine.A输出_增益));
                    Assert.Equal(false, link.Read((ushort)DevParamDefine.A输入_静音));

                    // The row's mute button.
                    Assert.True(link.SetParam((ushort)DevParamDefine.A输入_静音, true));
                    Assert.Equal(true, device["A输入_静音"]);
                    Assert.Equal(true, link.Read((ushort)DevParamDefine.A输入_静音));

                    // A gain written as a float ("F" parameter) reads back as the double the row shows.
                    Assert.True(link.Write((ushort)DevParamDefine.A输出_增益, -3.5f));
                    Assert.Equal(-3.5, link.Read((ushort)DevParamDefine.A输出_增益));

                    // The input mute control's channel C, and the channels' mutes it shows.
                    Assert.True(link.Write((ushort)DevParamDefine.A输入_静音, new[] { true }, 2));
                    Assert.Equal(true, device["A输入_静音[2]"]);
                    bool[] mutes = link.GetMuteState();
                    Assert.Equal(16, mutes.Length);
                    Assert.True(mutes[2]);
                    Assert.False(mutes[0]);
                }
                finally
                {
                    lock (DevMess.DevMessList)
                        DevMess.DevMessList.Remove("link-page-test");
                }
            }
        }

        [Fact]
        public void WithItsModelsDefinitionsTheRowsInAndTheGroupsGainFindTheirKeysByCode()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevOperate.DevOperate link = new DevOperate.DevOperate { IPEndPoint = new IPEndPoint(IPAddress.Loopback, device.Port) };
                DevMess dm = new DevMess(link);
                DevDataOpr.Describe(dm, "DSP");
                lock (DevMess.DevMessList)
                    DevMess.DevMessList["link-page-defined"] = dm;
                try
                {
                    // The row's "In" (and the footer's Mute): the INPUT_A_MUTE definitions it may set, by their code.
                    ParamsDefine mute = link.DM.Params.Find(d => d.attribute.IndexOf("INPUT_A_MUTE") >= 0 && "0" != d.ctrllevel && d.paramtype == "O");
                    Assert.True(link.Write(mute.code, true));
                    Assert.Equal(true, device["INPUT_A_MUTE"]);
                    Assert.Equal(true, link.Read((ushort)DevParamDefine.A输入_静音));

                    // The group's gain: the OUTPUT_A_GAIN definitions of control level 1, as a double.
                    ParamsDefine gain = link.DM.Params.Find(d => d.attribute.IndexOf("OUTPUT_A_GAIN") >= 0 && "1" == d.ctrllevel);
                    Assert.Equal("D", gain.paramtype);
                    Assert.True(link.Write(gain.code, -6.0));
                    Assert.Equal(-6.0, link.Read((ushort)DevParamDefine.A输出_增益));
                }
                finally
                {
                    lock (DevMess.DevMessList)
                        DevMess.DevMessList.Remove("link-page-defined");
                }
            }
        }
    }
}

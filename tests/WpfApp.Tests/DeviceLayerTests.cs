extern alias sim;

using System;
using System.Collections.Concurrent;
using System.Data;
using System.IO;
using System.Net;
using System.Threading;
using DataBase;
using DevOperate;
using WpfApp.Operation;
using x450v3_0.Ospreyindex;
using Xunit;
using DeviceServer = sim::DeviceSim.DeviceServer;

namespace WpfApp.Tests
{
    /// <summary>The device layer, against the stand-in device on a free loopback port.</summary>
    public class DeviceLayerTests
    {
        [Fact]
        public void RefreshFillsTheRowFromTheDeviceOrEndsInTimeOut()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                Const.SocketPort = device.Port;
                BlockingCollection<Tuple<DataRow, ErrorCode>> reports = new BlockingCollection<Tuple<DataRow, ErrorCode>>();
                Action<DataRow> refreshed = r => reports.Add(Tuple.Create(r, (ErrorCode)r["_ECODE"]));
                DevDataOpr.Inst.Refrshed += refreshed;
                try
                {
                    DataRow row = DevDataOpr.Inst.AddDevice("127.0.0.1");
                    DevDataOpr.Inst.Refresh(row);
                    Assert.True(WaitFor(reports, row, ErrorCode.Normal));
                    Assert.Equal("DSP-Sim", row["name"]);
                    Assert.Equal("DSP", row["model"]);
                    Assert.Equal("DSP0 1.2.0", row["versiondsp0"]);
                    Assert.Equal("DSP1 1.2.0", row["versiondsp1"]);
                    // The model it reported gives it the model's channels and parameter definitions.
                    DevMess dm = DevMess.OfRow(row);
                    Assert.Equal(16, dm.InputNum);
                    Assert.Equal(16, dm.Out);
                    Assert.Equal("IN2", dm.DevParams["IN2_Delay"].Channel);
                    Assert.NotEmpty(new DevSpecs()["DSP"].paramsDefine[0].defines);

                    // Nothing listens at 127.0.0.2.
                    DataRow silent = DevDataOpr.Inst.AddDevice("127.0.0.2");
                    DevDataOpr.Inst.Refresh(silent);
                    Assert.True(WaitFor(reports, silent, ErrorCode.TimeOut));
                    Assert.Equal("", silent["name"]);
                }
                finally
                {
                    DevDataOpr.Inst.Refrshed -= refreshed;
                }
            }
        }

        [Fact]
        public void TheRefreshOfTwoDevicesCompletesBoth()
        {
            using (DeviceServer first = new DeviceServer(0))
            using (DeviceServer second = new DeviceServer(0))
            {
                // Two spellings of 127.0.0.1, where both stand-ins listen: two devices to the program,
                // each reached at the port set when its refresh is sent.
                DataRow a = DevDataOpr.Inst.AddDevice("127.1");
                DataRow b = DevDataOpr.Inst.AddDevice("127.0.1");
                Const.SocketPort = first.Port;
                DevDataOpr.Inst.Refresh(a);
                Const.SocketPort = second.Port;
                DevDataOpr.Inst.Refresh(b);
                Assert.True(SpinWait.SpinUntil(() => ErrorCode.Normal.Equals(a["_ECODE"]) && ErrorCode.Normal.Equals(b["_ECODE"]), 5000));
            }
        }

        [Fact]
        public void APresetSavedRightAfterStartHoldsTheDevicesParameters()
        {
            string path = Path.Combine(Path.GetTempPath(), "preset-" + Guid.NewGuid().ToString("N") + ".xml");
            using (DeviceServer device = new DeviceServer(0))
            {
                Assert.True(TestDevice.Of(device).Write("OUT3_Delay", 12.5));
                DevMess dm = TestDevice.Of(device);
                DevDataOpr.Describe(dm, "DSP");
                try
                {
                    Assert.True(DevPreset.SaveFactory(dm, path, 0).Wait(5000));
                    Assert.Equal(12.5, DevFactory.Load(path).Params["OUT3_Delay"]);
                }
                finally
                {
                    File.Delete(path);
                }
            }
        }

        private static bool WaitFor(BlockingCollection<Tuple<DataRow, ErrorCode>> reports, DataRow row, ErrorCode code)
        {
            while (reports.TryTake(out Tuple<DataRow, ErrorCode> r, 5000))
                if (r.Item1 == row && r.Item2 == code)
                    return true;
            return false;
        }

        [Fact]
        public void AWrittenParameterReachesTheDeviceAndReadsBack()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevMess writer = TestDevice.Of(device);

                Assert.True(writer.Write("IN1.gain", -3.5));
                Assert.Equal(-3.5, device["IN1.gain"]);
                Assert.Equal(-3.5, writer.Params["IN1.gain"]);

                DevMess reader = TestDevice.Of(device);
                Assert.Equal(-3.5, reader.Read("IN1.gain"));
                Assert.Null(reader.Read("IN1.none"));
            }
        }

        [Fact]
        public void AFrameWithAWrongChecksumIsRefused()
        {
            byte[] bytes = new DataFrame(FrameCmd.Write, 7, DataFrame.EncodeParam("mute", true)).ToBytes();
            Assert.Equal(bytes.Length, DataFrame.Parse(bytes, 0, bytes.Length, out DataFrame good));
            Assert.Equal(7, good.Code);

            bytes[bytes.Length - 1] ^= 0x5A;
            Assert.Equal(1, DataFrame.Parse(bytes, 0, bytes.Length, out DataFrame bad));
            Assert.Null(bad);
        }

        [Fact]
        public void TheDeviceItemMuteButtonMutesAndUnmutesEveryOutput()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevMess dm = TestDevice.Of(device);
                Assert.False(dm.IsAllMute);

                dm.AllSpeakersOn();
                Assert.True(SpinWait.SpinUntil(() => dm.IsAllMute, 5000));
                Assert.Equal(true, device[DevMess.AllMuteKey]);

                dm.AllSpeakersOff();
                Assert.True(SpinWait.SpinUntil(() => !dm.IsAllMute, 5000));
                Assert.Equal(false, device[DevMess.AllMuteKey]);
            }
        }

        [Fact]
        public void TheLinkStatusFollowsWhetherTheDeviceAnswers()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevMess present = TestDevice.Of(device);
                DevMess absent = new DevMess(new DevInterface { IPEndPoint = new IPEndPoint(IPAddress.Parse("127.0.0.3"), device.Port), Timeout = 100 });

                present.Pro_GetSignalAliveBatch();
                absent.Pro_GetSignalAliveBatch();

                Assert.True(SpinWait.SpinUntil(() => present.MainLinkStatus, 5000));
                Thread.Sleep(300);
                Assert.False(absent.MainLinkStatus);
            }
        }

        [Fact]
        public void NetworkSettingsOpenOnTheDevicesAnswerToItsIdentityQuestionOffTheLinksThread()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                // As the device item's Network settings waits, and the two-second check asks.
                Dev_6C dm = new Dev_6C(new DevInterface { IPEndPoint = new IPEndPoint(IPAddress.Loopback, device.Port) });
                string thread = null;
                dm.NetSettingEvent += () => thread = Thread.CurrentThread.Name ?? "";
                dm.Pro_GetSignalAliveBatch();
                Assert.True(SpinWait.SpinUntil(() => thread != null, 5000));
                Assert.NotEqual("UdpHub", thread);
            }
        }
    }
}

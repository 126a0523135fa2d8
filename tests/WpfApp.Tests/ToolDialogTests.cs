extern alias sim;

using System;
using System.Threading;
using DevOperate;
using WpfApp.Commonality;
using WpfApp.Operation;
using Xunit;
using DeviceServer = sim::DeviceSim.DeviceServer;

namespace WpfApp.Tests
{
    /// <summary>What the test signal and camera dialogs write to a device and read back, against the stand-in.</summary>
    public class ToolDialogTests
    {
        [Fact]
        public void ATestSignalStartsAndStopsOnTheDeviceItIsTitledWith()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevMess dm = TestDevice.Of(device, "test-signal-key");
                dm.Name = "test-signal-device";
                lock (DevMess.DevMessList)
                    DevMess.DevMessList[dm.Key] = dm;
                try
                {
                    TestSignal.StartOrStopRegulator(dm.Name, 2);
                    Assert.True(SpinWait.SpinUntil(() => Equals(device["TEST_SIGNAL_TYPE"], 2), 5000));
                    TestSignal.StartOrStopRegulator(dm.Name, null);
                    Assert.True(SpinWait.SpinUntil(() => Equals(device["TEST_SIGNAL_TYPE"], -1), 5000));
                }
                finally
                {
                    lock (DevMess.DevMessList)
                        DevMess.DevMessList.Remove(dm.Key);
                }
            }
        }

        [Fact]
        public void ATestSignalSourceChosenForAnInputIsSentAsItsNumber()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevMess dm = TestDevice.Of(device, "test-signal-source");
                dm.Name = "test-signal-source";
                DevDataOpr.Describe(dm, "DSP");
                DevMess.CurDevMess = dm;
                try
                {
                    // As the selector of input 2 lists the device's inputs and IN5 is chosen in it.
                    Assert.Contains("IN5", TestSignal.ListSources(dm.Name));
                    Assert.NotNull(TestSignal.SendInputSource(dm.Name, "IN2", "IN5"));
                    Assert.True(SpinWait.SpinUntil(() => Equals(Convert.ToString(device["IN2_ChosenValue_COMMON_CONTROL_test-signal-source"]), "5"), 5000));
                }
                finally
                {
                    DevMess.CurDevMess = null;
                }
            }
        }

        [Fact]
        public void TheSecondCameraAndTheMicrophonesAreReadBackFromTheDevice()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                CamTrackProRegulator.Port2 = 1;
                CamTrackProRegulator.Address2 = 5;
                CamTrackProRegulator.Protocol2 = 4;
                CamTrackProRegulator.MicNum = 3;
                CamTrackProRegulator.DefaultMic = 2;
                Assert.True(new CamTrackProRegulator(new DevOperateUnracked(TestDevice.Online(device, "cam-write"), 0)).Send());

                CamTrackProRegulator.Port2 = CamTrackProRegulator.Address2 = CamTrackProRegulator.MicNum = CamTrackProRegulator.DefaultMic = 0;
                CamTrackProRegulator.Protocol2 = 1;
                DevMess read = TestDevice.Online(device, "cam-read");
                CamTrackProRegulator regulator = new CamTrackProRegulator(new DevOperateUnracked(read, 0));
                // Renamed after its regulator was made: the dialog (titled with the name now) still finds the first camera.
                read.Name = "cam-renamed";
                regulator.Load();
                Assert.Equal(new[] { 1, 5, 4, 3, 2 }, new[] { CamTrackProRegulator.Port2, CamTrackProRegulator.Address2, CamTrackProRegulator.Protocol2, CamTrackProRegulator.MicNum, CamTrackProRegulator.DefaultMic });
                Assert.Equal("cam-renamed", regulator.Param.Channel);
            }
        }

        [Fact]
        public void ACameraSettingGoesIntoTheSettingsTheReportReads()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevMess dm = TestDevice.Online(device, "camera-set");
                DevMess.CurDevMess = dm;
                try
                {
                    // As the release slider sends 300 for channel 1.
                    DataReceive.Instance.AckWaitReadCamera(dm.Address1, 4, 1 << 4, 0x15, 0x08, 300);
                    Assert.True(SpinWait.SpinUntil(() => device[DataReceive.CameraSetKey(0)] != null, 5000));
                }
                finally
                {
                    DevMess.CurDevMess = null;
                }
                byte[] set = (byte[])TestDevice.Online(device, "camera-report").Read(DataReceive.CameraSetKey(0));
                Assert.Equal(1, set[0] >> 4);
                Assert.Equal(300f, ChannelHelper.IntegerToFloat(set[17 + 3], set[17 + 2]));
            }
        }

        [Fact]
        public void ACameraThresholdOfTheCurrentInputKeepsItsValueInItsCameraChannelAndIsReportedForIt()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevMess dm = TestDevice.Online(device, "camera-threshold");
                DevMess.CurDevMess = dm;
                string input = DevMess.CurInChannel;
                ProCameraFunctionSet report = null;
                ReadCameraSetHandler reported = (key, set) => { if (key == dm.Key) report = set; };
                DataReceive.Instance.ReadCameraSetEvent += reported;
                try
                {
                    // As the threshold slider sends 8 with IN2 current, then 5 with IN5 current.
                    foreach (var (channel, threshold) in new[] { ("IN2", 8f), ("IN5", 5f) })
                    {
                        DevMess.CurInChannel = channel;
                        DataReceive.Instance.AckWaitReadCamera(dm.Address1, 4, (byte)((dm.ChannelNo << 4) + 2), 0x15, 0x0F, ChannelHelper.FloatToIntenger(threshold));
                        Assert.True(SpinWait.SpinUntil(() => device[DataReceive.CameraSetKey(0)] is byte[] b && ChannelHelper.IntegerToFloat(b[2 * dm.ChannelNo + 2], b[2 * dm.ChannelNo + 1]) == threshold, 5000));
                    }
                    // IN5 is the first of the next four inputs: camera channel 0, its threshold in bytes 1 and 2.
                    byte[] held = (byte[])TestDevice.Online(device, "camera-threshold-report").Read(DataReceive.CameraSetKey(0));
                    Assert.Equal(0, held[0] >> 4);
                    Assert.Equal(5f, ChannelHelper.IntegerToFloat(held[2], held[1]));

                    // With IN2 current again, the dialog's report names IN2's channel (1), whose threshold is 8.
                    DevMess.CurInChannel = "IN2";
                    DataReceive.Instance.ResendReadCameraSetStatus0(dm.Address, 0, 0xFF);
                    Assert.True(SpinWait.SpinUntil(() => report != null, 5000));
                    Assert.Equal(1, report.SrcStatus[0] >> 4);
                    Assert.Equal(8f, ChannelHelper.IntegerToFloat(report.SrcStatus[4], report.SrcStatus[3]));
                }
                finally
                {
                    DataReceive.Instance.ReadCameraSetEvent -= reported;
                    DevMess.CurDevMess = null;
                    DevMess.CurInChannel = input;
                }
            }
        }
    }
}

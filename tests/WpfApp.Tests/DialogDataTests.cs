extern alias sim;

using System;
using System.IO;
using System.Linq;
using System.Threading;
using AppControl.Device;
using AppHelper;
using DevOperate;
using Xunit;
using DeviceServer = sim::DeviceSim.DeviceServer;

namespace WpfApp.Tests
{
    /// <summary>What the GPIO and noise gate dialogs read from and write to a device, against the stand-in; and the texts the GPIO dialog shows.</summary>
    public class DialogDataTests
    {
        [Fact]
        public void GpioPinsAreReadFromTheDeviceAndTheSubmittedSettingsSentBack()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                TestDevice.Online(device, "writer").Write(DataMessage.DirKey(3), 12);
                DevMess dm = TestDevice.Online(device, "gpio-test");
                lock (DevMess.DevMessList)
                    DevMess.DevMessList[dm.Key] = dm;
                try
                {
                    var pins = DataMessage.LoadGpioParams(DataMessage.GetParentRow(dm)).Rows.Cast<System.Data.DataRow>().ToList();
                    Assert.Equal(PublicDefine.GPIONameAndDefineList.Count, pins.Count);
                    Assert.Equal(12, pins[2]["ParamValue"]);
                    Assert.Equal(3, pins[4]["ParamValue"]);

                    pins[4]["ParamValue"] = 7;
                    pins[4]["FixedArg"] = "2";
                    DataMessage.TempInfoList.Add(new Ralleria.DeviceInfo(pins[4], Ralleria.Operator.UpdateOper));
                    Assert.True(DataMessage.SendTempInfo(dm));
                    Assert.Equal(7, device[DataMessage.DirKey(5)]);
                    Assert.Equal("2", device[DataMessage.ArgKey(5)]);
                    Assert.Empty(DataMessage.TempInfoList);
                }
                finally
                {
                    lock (DevMess.DevMessList)
                        DevMess.DevMessList.Remove(dm.Key);
                }
            }
        }

        [Fact]
        public void TheNoiseGatesWrittenAsAWholeAreWhatTheDeviceGivesBack()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevOpr opr = new DevOpr(TestDevice.Online(device, "ng-1"));
                opr.GeneralAnalogAudioNGList[1].OpenState = true;
                opr.GeneralAnalogAudioNGList[1].OpenThreshold = -42.5f;
                opr.MicAudioNGList[1].CloseThreshold = -77;
                opr.WriteCmdBuffer(DataReadWrite.ReceipChannelParams, DevOpr.GatesTag, "", true);
                Assert.True(SpinWait.SpinUntil(() => device[DevOpr.GeneralGatesKey] != null && device[DevOpr.MicGatesKey] != null, 5000));

                DevOpr again = new DevOpr(TestDevice.Online(device, "ng-2"));
                Assert.True(again.GeneralAnalogAudioNGList[1].OpenState);
                Assert.Equal(-42.5f, again.GeneralAnalogAudioNGList[1].OpenThreshold);
                Assert.Equal(-77f, again.MicAudioNGList[1].CloseThreshold);
                Assert.False(again.GeneralAnalogAudioNGList[0].OpenState);
            }
        }

        [Fact]
        public void EveryDirectionOfAPinHasATextInTheLanguageFile()
        {
            MessageBag bag = new MessageBag(Path.Combine(AppContext.BaseDirectory, "system", "Language"));
            var gpio = bag.GetMessage("xx-XX", "frmGPIO");
            var common = bag.GetMessage("en-US", "common");

            Assert.Equal("GPIO", gpio["frmTitle"]);
            Assert.All(CenterBoardGpio.DirItemNames, key => Assert.True(gpio.ContainsKey(key) && common.ContainsKey(key), key));
        }
    }
}

extern alias sim;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using AppControl;
using AppControl.Device;
using AppHelper;
using DevOperate;
using Xunit;
using DeviceServer = sim::DeviceSim.DeviceServer;

namespace WpfApp.Tests
{
    /// <summary>What the device dialogs do, against the stand-in device where one is needed.</summary>
    public class DialogTests
    {
        [Fact]
        public async System.Threading.Tasks.Task TheFirmwareFileReachesTheDeviceInChunks()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                byte[] firmware = Enumerable.Range(0, 2500).Select(i => (byte)(i * 7)).ToArray();
                string path = Path.GetTempFileName();
                File.WriteAllBytes(path, firmware);
                try
                {
                    UpdateOpr opr = new UpdateOpr(TestDevice.Of(device)) { BindFilePath = path };
                    await opr.UpdateFirmWare(16, "DSP-Sim");

                    Assert.Equal(BtnUpdate.ButtonText[UpdateBtnState.Done], opr.UpdateText);
                    Assert.Equal(16, device[UpdateOpr.ProIdKey]);
                    Assert.Equal(2500, device[UpdateOpr.SizeKey]);
                    Assert.Equal(3, device[UpdateOpr.EndKey]);
                    byte[] kept = Enumerable.Range(0, 3).SelectMany(i => (byte[])device[UpdateOpr.ChunkKey + i]).ToArray();
                    Assert.Equal(firmware, kept);
                }
                finally
                {
                    File.Delete(path);
                }
            }
        }

        [Fact]
        public void NetworkSettingsAreWrittenToTheDeviceAndReadBack()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevMess dm = TestDevice.Of(device, "net-settings-test");
                lock (DevMess.DevMessList)
                    DevMess.DevMessList[dm.Key] = dm;
                List<byte[]> replies = new List<byte[]>();
                Action<byte[]> replied = replies.Add;
                ScanNetWorkDev.NetDeviceSaveParaCallBackEvents += replied;
                try
                {
                    string at = dm.GetAskMode().IPEndPoint.ToString();
                    // Mode 2, the mask, the gateway and the name; the IP and port are left as they are.
                    new ScanNetWorkDev().SendNetDeviceSetPara(new NetDev { Address = at }, (ushort)2, null, "255.255.0.0", "192.168.1.1", null, "Hall");

                    Assert.Equal(2, device[ScanNetWorkDev.ModeKey]);
                    Assert.Equal("255.255.0.0", device[ScanNetWorkDev.MaskKey]);
                    Assert.Equal("192.168.1.1", device[ScanNetWorkDev.GatewayKey]);
                    Assert.Equal("Hall", device[ScanNetWorkDev.NameKey]);
                    Assert.Null(device[ScanNetWorkDev.IPKey]);
                    Assert.Equal(new byte[] { ScanNetWorkDev.ModePara, ScanNetWorkDev.StandPara, ScanNetWorkDev.StandPara, ScanNetWorkDev.StandPara }, replies.Select(r => r[1]));
                    Assert.All(replies, r => Assert.Equal(1, r[3]));

                    NetDev read = new NetDev { Address = at };
                    Assert.True(new ScanNetWorkDev().ReadNetDevicePara(read));
                    Assert.Equal(2, read.Mode);
                    Assert.Equal("255.255.0.0", read.Subnetmask);
                    Assert.Equal("Hall", read.Name);

                    // Where no device is there, the reply tells that nothing was kept (the dialogs' "save failed").
                    new ScanNetWorkDev().SendNetDeviceSetPara(new NetDev { Address = "127.0.0.9" }, null, null, null, null, null, null, null, null, null, null, "8");
                    Assert.Equal(0, replies.Last()[3]);
                }
                finally
                {
                    ScanNetWorkDev.NetDeviceSaveParaCallBackEvents -= replied;
                    lock (DevMess.DevMessList)
                        DevMess.DevMessList.Remove(dm.Key);
                }
            }
        }

        [Fact]
        public void TheDeviceKeepsItsLockAndAloneUnlocksIt()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevMess dm = TestDevice.Of(device);
                Assert.True(DevLock.Lock(dm, "1234"));
                Assert.Equal("1234", device[DevLock.PasswordKey]);
                Assert.Equal(true, device[DevMess.LockOutKey]);

                // The device unlocks on its own password only; the program counts what it reports.
                Assert.False(DevLock.Unlock(dm, "4321"));
                Assert.True(dm.GetIsLockOut());
                Assert.True(DevLock.Unlock(dm, "1234"));
                // The held value follows the reply as the link hands it on, just after Unlock returns.
                Assert.True(SpinWait.SpinUntil(() => !dm.GetIsLockOut(), 5000));
            }
        }

        [Fact]
        public void TheChosenLinkGoesOutFromTheChosenCardToTheChosenPort()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevMess dm = new DevMess(new DevInterface { IPEndPoint = new IPEndPoint(IPAddress.Loopback, 1) });
                UCom.Property = new UComProperty { ComType = UComType.UDP, ServerAddr = "7F000001", Port = device.Port.ToString() };
                try
                {
                    UCom.Apply(dm);
                    Assert.Equal(IPAddress.Loopback, dm.GetAskMode().LocalAddress);
                    Assert.True(dm.Write("IN1_GGain", -3.0));
                    Assert.Equal(-3.0, device["IN1_GGain"]);
                }
                finally
                {
                    UCom.Property = null;
                }
            }
        }

        [Fact]
        public void DeviceAddressesKeepToTheirRules()
        {
            Assert.True(NetCard.IsValidAddress("192.168.1.10", 1, 4));
            Assert.False(NetCard.IsValidAddress("192.168.1.255", 1, 4));
            Assert.True(NetCard.IsValidAddress("192.168.1.255", 0, 4));
            Assert.False(NetCard.IsValidAddress("224.0.0.1", 1, 4));
            Assert.False(NetCard.IsValidAddress("127.0.0.1", 0, 4));
            Assert.False(NetCard.IsValidAddress("192.168.1", 1, 4));
            Assert.True(NetCard.IsValidAddress("0.0.0.0", 0, 4));
            Assert.False(NetCard.IsValidAddress("0.0.0.0", 1, 4));
            Assert.True(NetCard.IsValidAddress("255.255.255.0", 1, 2));
            Assert.False(NetCard.IsValidAddress("255.0.255.0", 1, 2));
        }

        [Fact]
        public void ALanguageTakesItsTextsFromItsFolder()
        {
            CultureInfo ui = CultureInfo.CurrentUICulture, defaultUi = CultureInfo.DefaultThreadCurrentUICulture;
            try
            {
                DevOprMain.ExchangeLanguage("Chinese");
                Assert.Equal("Chinese", LanguageHelper.CurrentLanguage);
                Assert.Equal("提示信息", LanguageHelper.TranslateString(null, "t008"));
                Assert.Equal("m999", LanguageHelper.TranslateString(null, "m999"));
                DevOprMain.ExchangeLanguage("English");
                Assert.Equal("Information", LanguageHelper.TranslateString(null, "t008"));
            }
            finally
            {
                CultureInfo.CurrentUICulture = ui;
                CultureInfo.DefaultThreadCurrentUICulture = defaultUi;
            }
        }
    }
}

extern alias sim;

using System;
using System.Collections.Concurrent;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using Base.AppHelper;
using DevOperate;
using WpfApp.Communication;
using WpfApp.Control;
using WpfApp.Form.SubForm;
using WpfApp.Operation;
using Xunit;
using DeviceServer = sim::DeviceSim.DeviceServer;

namespace WpfApp.Tests
{
    /// <summary>The EQ preset dialog's slot list and presets, the input setting page's commands and reads (and the home strips' gain), the input columns' mode and level and the output strips' mute, against the stand-in device.</summary>
    public class PresetAndInputPageTests
    {
        [Fact]
        public void PresetSlotsComeBackInTheListAndAPresetKeepsTheChannelsEQToWriteBack()
        {
            string dir = Path.Combine(Path.GetTempPath(), "eq-presets-" + Guid.NewGuid().ToString("N"));
            using (DeviceServer device = new DeviceServer(0))
            {
                try
                {
                    // The slot list (FrmEQPresent's presents.sqlite): two slots as Save keeps them (Type 225,
                    // Channel 9 + the slot), the first renamed, come back in the list.
                    string cf = Path.Combine(dir, "SaveParams", "presents.sqlite");
                    DBHelper.CreateDB(cf);
                    SqliteHelper<DataTable> db = SqliteHelper<DataTable>.Open(cf);
                    DataTable dt = db.Select(DBHelper.ConfigTable, "Type", 225);
                    for (int idx = 0; idx < 2; idx++)
                        dt.Rows.Add(225, 16 - 7 + idx, "Bgm0" + (idx + 1), "Bgm0" + (idx + 1) + "=Bgm0" + (idx + 1) + ".Bgm0" + (idx + 1));
                    db.Update(dt, dt.Columns["Type"], dt.Columns["Channel"]);
                    dt = db.Select(DBHelper.ConfigTable, "Type", 225, "Channel", 9);
                    dt.Rows[0]["Comment"] = "Bgm01=Bgm01.Hall";
                    db.Update(dt, dt.Columns["Type"], dt.Columns["Channel"]);
                    Assert.Equal(new[] { "Bgm01=Bgm01.Hall", "Bgm02=Bgm02.Bgm02" }, PresetSlots.Read(cf).Rows.Cast<DataRow>().Select(r => (string)r["Comment"]));

                    // The preset: the device holds IN1's EQ (as the EQ page writes it) and its name; Save in a
                    // new session keeps the EQ read from the device, and Use writes back that alone.
                    DevMess page = TestDevice.Of(device);
                    string[] parts = { "Type", "Freq", "Gain", "Q" };
                    Peq band = new Peq { Type = 1, Freq = 250f, Gain = -6.5f, Q = 2f };
                    Assert.All(parts, p => Assert.True(band.Write(page, "IN1", 2, p)));
                    Assert.True(page.Write("IN1_EQ_BYPASS", true) && page.Write(ScanNetWorkDev.NameKey, "Hall"));
                    DevMess dm = TestDevice.Of(device);
                    DevDataOpr.Describe(dm, "DSP");
                    DevMess.CurDevMess = dm;
                    string preset = Path.Combine(dir, "SaveParams", "Pros", "Hall.sqlite");
                    Assert.True(OdbcBase.Instance.UpdateToDB(preset, "IN1").Wait(5000));
                    Assert.Equal(parts.Select(p => Peq.Key("IN1", 2, p)).Append("IN1_EQ_BYPASS").OrderBy(k => k),
                        SqliteHelper<DataTable>.Open(preset).Select(DBHelper.ParamsTable).Rows.Cast<DataRow>().Select(r => (string)r["Key"]).OrderBy(k => k));

                    Assert.True(page.Write(Peq.Key("IN1", 2, "Gain"), 0f) && page.Write(ScanNetWorkDev.NameKey, "Stage"));
                    Assert.True(OdbcBase.Instance.UpdateFromDB(preset).Wait(5000));
                    Assert.Equal(-6.5f, device[Peq.Key("IN1", 2, "Gain")]);
                    Assert.Equal("Stage", device[ScanNetWorkDev.NameKey]);
                }
                finally
                {
                    DevMess.CurDevMess = null;
                    Directory.Delete(dir, true);
                }
            }
        }

        [Fact]
        public void TheMasterGainIsWrittenWhereThePageReadsItBack()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevMess dm = TestDevice.Of(device);
                DevMess.CurDevMess = dm;
                try
                {
                    JudgeOpr gain = AnalysisInputOffset.SetCommand(AnalysisInputOffset.ParamName.GGAIN, (-4.5).ToString());
                    JudgeOpr mute = AnalysisInputOffset.SetCommand(AnalysisInputOffset.ParamName.INMUTE, "ON", "01");
                    Assert.True(gain.IsSucceed && mute.IsSucceed);
                    gain.CmdList.ForEach(COperationManager.GetInstance().Write);
                    mute.CmdList.ForEach(COperationManager.GetInstance().Write);

                    // As FrmInputSetting.GetGGain reads it: at its own offset, whatever the device's inputs.
                    BlockingCollection<CmdEventArgs> done = new BlockingCollection<CmdEventArgs>();
                    CommonMethod.Read(Str16.GetCmd(dm.AlgorithmID, dm.BoardID, InOutBoundFlag.enuInBoundFlag_Line, 0, dm.Index, Str16.EAI_ALG_CMD_MISC3, 0,
                        (int)AnalysisInputOffset.ParamName.GGAIN, AppendType.Value), (o, e) => done.Add(e));
                    Assert.True(done.TryTake(out CmdEventArgs read, 5000));
                    Assert.Equal((uint)ErrCode.SUCCESS, read.Err);
                    string s = CommonMethod.GetBuffData(read.Key)[0].Args[0];
                    Assert.Equal(-4.5, double.Parse(s.Substring(0, s.Length - 3)));

                    // The second channel's mute lies two offsets past the first's.
                    Assert.Equal(true, device[Str16.GetCmd(0, 0, InOutBoundFlag.enuInBoundFlag_Line, 0, 1, Str16.EAI_ALG_CMD_MISC3, 0,
                        (int)AnalysisInputOffset.ParamName.INMUTE + 2, AppendType.Value).Key]);
                }
                finally
                {
                    DevMess.CurDevMess = null;
                }
            }
        }

        [Fact]
        public void TheInputPageReadsTheDeviceUnderItsDefinitionsWhereItWrites()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevMess dm = TestDevice.Of(device);
                DevDataOpr.Describe(dm, "DSP");
                DevMess.CurDevMess = dm;
                try
                {
                    // As the page's second mute button, gain box and source box write.
                    AnalysisInputOffset.SetCommand(AnalysisInputOffset.ParamName.INMUTE, "ON", "01").CmdList
                        .Concat(AnalysisInputOffset.SetGainCommand(-6.5, "tbxGain1", AppendType.Value))
                        .Concat(AnalysisInputOffset.SetCommand(AnalysisInputOffset.ParamName.INX_USE, "01,Dante", "comSource1").CmdList)
                        .ToList().ForEach(c => Assert.True(dm.Write(c.Key, c.Value)));
                    Assert.True(dm.Write(CsDeviceFunction.IsVoltageKey, 1) && dm.Write(CsDeviceFunction.InputSensMaskKey, 7u));

                    // As ResetButton reads them, on a device the program holds nothing of yet.
                    DevMess fresh = TestDevice.Online(device, "input-page");
                    DevDataOpr.Describe(fresh, "DSP");
                    // The device item reads the device as it comes online (ReadDev); the sensitivity is held then.
                    fresh.ReadDev(null);
                    Assert.True(SpinWait.SpinUntil(() => fresh.Value(CsDeviceFunction.IsVoltageKey) != null && fresh.Value(CsDeviceFunction.InputSensMaskKey) != null, 5000));
                    CsDeviceFunction func = CsDeviceFunction.Of(fresh);
                    Assert.Equal(1, func.bIsVoltage);
                    Assert.Equal(7u, func.dwInputSensMask);
                    Assert.Equal(true, fresh.ValueOrReadLinked(func.MuteBtns.Single(d => d.strName == "INMUTE" && d.strChannel == "01").sAddressName));
                    Assert.Equal(-6.5, fresh.ValueOrReadLinked(func.SetOutGain.Single(d => d.strChannel == "01").sAddressName));
                    ParamsDefine source = func.INSENS.Single(d => d.strName == "INX_USE" && d.strChannel == "01");
                    Assert.Equal("01,Dante", fresh.ValueOrReadLinked(source.sAddressName));
                    Assert.Contains(source.defines, p => p.Value == "Dante");

                    // As the home page's strip of input 2 shows its gain.
                    DevMess.CurDevMess = fresh;
                    Assert.Equal(-6.5, CSysMess.GetGGain("IN2"));
                }
                finally
                {
                    DevMess.CurDevMess = null;
                }
            }
        }

        [Fact]
        public void AnOutputStripsMuteIsReadBackForItsChannel()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                // As DIF440_Channel's mute button writes it.
                Assert.True(TestDevice.Of(device).ControlParam(DIF440_Channel.MuteName, 1u, "OUT2"));

                // As the output page reads the strip's channel when it takes it, and UpdateButton shows it.
                DevMess dm = TestDevice.Of(device);
                DevDataOpr.Describe(dm, "DSP");
                DevMess.CurDevMess = dm;
                try
                {
                    GetDataState.StartGetData("OUT2");
                    Assert.True(SpinWait.SpinUntil(() => Convert.ToInt32(dm.AccessParamValue(DIF440_Channel.MuteName, "OUT2") ?? 0) == 1, 5000));
                }
                finally
                {
                    DevMess.CurDevMess = null;
                }
            }
        }

        [Fact]
        public void AnInputColumnsLineAndLevelAreWrittenForItsOwnInputAndShownFromTheDevice()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                Dev_6C dm = new Dev_6C(new DevInterface { IPEndPoint = new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, device.Port) });
                DevDataOpr.Describe(dm, "DSP");
                DevMess.CurDevMess = dm;
                try
                {
                    // As DIF440_Input's Line button sends it: from the column's own input's mode (Mic).
                    CDevOperate.SetMode("IN3", CODEC.InputMode.UnBalance, dm.Input["IN3"].Mode);
                    Assert.Equal((int)CODEC.InputMode.UnBalance, device["IN3_" + CDevOperate.ModeKey]);

                    // As a column shows the input on a device the program holds nothing of yet, and its level list sends a level.
                    Dev_6C fresh = new Dev_6C(new DevInterface { IPEndPoint = new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, device.Port) });
                    DevDataOpr.Describe(fresh, "DSP");
                    fresh.Pro_GetSignalAliveBatch();
                    Assert.True(SpinWait.SpinUntil(() => fresh.MainLinkStatus, 5000));
                    DevMess.CurDevMess = fresh;
                    ChannelInput input = CDevOperate.LoadInput("IN3");
                    Assert.True(input.IsLine);
                    Assert.Equal(3, input.LineList.Count);
                    CDevOperate.SetLine(input, 2, CSysMess.CmdType.Normal);
                    Assert.Equal(2, device["IN3_" + CDevOperate.LineKey]);
                }
                finally
                {
                    DevMess.CurDevMess = null;
                }
            }
        }
    }
}

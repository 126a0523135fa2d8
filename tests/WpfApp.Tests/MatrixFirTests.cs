extern alias sim;

using System;
using System.Data;
using System.Linq;
using System.Threading;
using DataBase;
using DevOperate;
using WpfApp.Control;
using WpfApp.Operation;
using x450v3_0.Ospreyindex;
using Xunit;
using DeviceServer = sim::DeviceSim.DeviceServer;

namespace WpfApp.Tests
{
    /// <summary>What the matrix, work mode and FIR pages write to the device and read back, against the stand-in device.</summary>
    public class MatrixFirTests
    {
        [Fact]
        public void ARouteAndTheWorkModeAreWrittenAndReadBack()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevMess dm = TestDevice.Of(device);
                DevDataOpr.Describe(dm, "DSP");
                // An output takes the input chosen (MatrixMixControl.Btn_Click, defined for the model),
                // and the mode chosen is written (SmallWorkMode.comMode_SelectionChanged).
                string route = "OUT3" + MatrixMixControl.RouteName;
                Assert.True(dm.DevParams.ContainsKey(route));
                Assert.True(dm.Write(route, "IN2"));
                Assert.True(dm.Write(DevMess.WorkModeKey, (int)ProWorkMode.Split));

                // A device that holds neither reads them as the pages show them (ValueOrReadLinked).
                DevMess other = TestDevice.Online(device, "matrix-fir");
                Assert.Equal("IN2", other.ValueOrReadLinked(route));
                Assert.Equal((int)ProWorkMode.Split, other.ValueOrReadLinked(DevMess.WorkModeKey));
            }
        }

        [Fact]
        public void FirCoefficientsGoInBigEndianChunksAndAreReadBackAfterARefresh()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                // Another spelling of 127.0.0.1, where the stand-in listens: a device of its own,
                // whose link first sends the refresh's four questions at once.
                Const.SocketPort = device.Port;
                DataRow row = DevDataOpr.Inst.AddDevice("127.0.0.01");
                DevMess dm = DevMess.OfRow(row);
                DevDataOpr.Inst.Refresh(row);
                Assert.True(SpinWait.SpinUntil(() => ErrorCode.Normal.Equals(row["_ECODE"]), 5000));
                // The row holds the filter as the FIR page puts it on a channel (LeftFirControl.FirRow).
                float[] values = Enumerable.Range(0, 130).Select(i => i * 0.25f - 1).ToArray();
                row["chn"] = "IN3";
                row["port"] = "3";
                row["fpage"] = "2";
                row["coef"] = new FirCoef(values).ToString();
                // Not R1: a 4-byte header, so 60 values a chunk and ceil(130 / 60) chunks, as WriteFir counts.
                DataFrame[] frames = DevDataOpr.GetWriteFirFrame(row).ToArray();
                Assert.Equal(3, frames.Length);
                Assert.All(frames, f => Assert.Equal(new byte[] { (byte)Mode.WRITE, (byte)FilterType.FIR, 2, 3 }, f.Data.Take(4)));
                byte[] coef = frames.SelectMany(f => f.Data.Skip(4)).ToArray();
                Assert.Equal(130 * 4, coef.Length);
                Assert.Equal(new byte[] { 0xBF, 0x80, 0, 0 }, coef.Take(4));
                Assert.Equal(new byte[] { 0x3F, 0x80, 0, 0 }, coef.Skip(8 * 4).Take(4));
                using (ManualResetEventSlim written = new ManualResetEventSlim())
                {
                    Action<DataRow> finished = r => { if (r == row) written.Set(); };
                    DevDataOpr.Inst.ReadDevFinished += finished;
                    try
                    {
                        DevDataOpr.WriteFir(row);
                        Assert.True(written.Wait(5000));
                    }
                    finally
                    {
                        DevDataOpr.Inst.ReadDevFinished -= finished;
                    }
                }

                // Read back as a freshly opened page reads a channel's filter when it is chosen (as long as
                // a filter may be, NewFirControl.MaxOrder + 1: 35 chunks, all but three refused), then again
                // in its three chunks once the page holds it (ten times: a read told of too early is not
                // short every time): when the read is told of, the row holds every value.
                row["len"] = 2048 + 1;
                foreach (string held in new[] { "" }.Concat(Enumerable.Repeat(row["coef"].ToString(), 10)))
                {
                    row["coef"] = held;
                    string[] atFinish = null;
                    using (ManualResetEventSlim read = new ManualResetEventSlim())
                    {
                        Action<DataRow> finished = r => { if (r == row) { atFinish = row["coef"].ToString().Split(','); read.Set(); } };
                        DevDataOpr.Inst.ReadDevFinished += finished;
                        try
                        {
                            DevDataOpr.Inst.ReadFIRData(row, dm, (string)row["guid"]);
                            Assert.True(read.Wait(5000));
                        }
                        finally
                        {
                            DevDataOpr.Inst.ReadDevFinished -= finished;
                        }
                    }
                    Assert.Equal(values, atFinish.Select(float.Parse));
                }
                Assert.Equal(ErrorCode.Normal, row["_ECODE"]);
            }
        }
    }
}

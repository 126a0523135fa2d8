extern alias sim;

using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Threading;
using DevOperate;
using WpfApp.Control;
using WpfApp.Operation;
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
        public void FirCoefficientsWrittenToAChannelAreReadBack()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DataRow row = DevDataOpr.Inst.AddDevice("127.0.0.19");
                DevMess dm = DevMess.OfRow(row);
                dm.GetAskMode().IPEndPoint = new IPEndPoint(IPAddress.Loopback, device.Port);
                // The row holds the filter as the FIR page puts it on a channel (LeftFirControl.FirRow).
                float[] values = Enumerable.Range(0, 130).Select(i => i * 0.25f - 1).ToArray();
                row["chn"] = "IN3";
                row["port"] = "3";
                row["coef"] = new FirCoef(values).ToString();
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

                // Read back in its three chunks, as the page reads a channel's filter when it is chosen.
                row["coef"] = "";
                DevDataOpr.Inst.ReadFIRData(row, dm, (string)row["guid"]);
                Assert.True(SpinWait.SpinUntil(() => row["coef"].ToString().Split(',').Length == values.Length, 5000));
                Assert.Equal(values, row["coef"].ToString().Split(',').Select(float.Parse));
            }
        }
    }
}

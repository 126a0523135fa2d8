using System;
using System.Data;
using System.IO;
using AppHelper;
using WpfApp.Control;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>The view-state record written several cells at once, and the device descriptions read once.</summary>
    public class RecordAndDescriptionTests
    {
        [Fact]
        public void SeveralCellsSetAtOnceLeaveTheFileTheyLeaveOneByOne()
        {
            string one = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            string all = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            try
            {
                StrRecorder byOne = new StrRecorder(one);
                byOne.SetRecord2Str(1, 0, "x");
                byOne.SetRecord2Str(0, 2, "True");
                byOne.SetRecord2Str(0, 3, null);
                byOne.SetRecord2Str(0, 4, "a\tb");
                StrRecorder atOnce = new StrRecorder(all);
                atOnce.SetRecord2Str(1, 0, "x");
                atOnce.SetRecords2Str(0, 2, "True", null, "a\tb");
                Assert.Equal(File.ReadAllLines(one), File.ReadAllLines(all));
                Assert.Equal(new[] { "\t\tTrue\t\ta b", "x" }, File.ReadAllLines(all));
            }
            finally
            {
                File.Delete(one);
                File.Delete(all);
            }
        }

        [Fact]
        public void AModelsDescriptionIsReadOnceAndItsTablesFound()
        {
            string model = "test-" + Guid.NewGuid().ToString("N");
            string dir = Path.Combine(AppContext.BaseDirectory, "system", "device");
            string path = Path.Combine(dir, model + ".xml");
            Directory.CreateDirectory(dir);
            File.WriteAllText(path, "<Device><AUDIO_NC_CHANNEL><Name>IN1</Name></AUDIO_NC_CHANNEL><AUDIO_NC_CHANNEL><Name>IN2</Name></AUDIO_NC_CHANNEL></Device>");
            try
            {
                DataTable first = XmlHelper.GetXmlAsDataTable(model, 2, "AUDIO_NC_CHANNEL");
                Assert.Equal(2, first.Rows.Count);
                Assert.Equal("IN2", first.Rows[1]["Name"]);
                Assert.Same(first, XmlHelper.GetXmlAsDataTable(model, 2, "AUDIO_NC_CHANNEL"));
                Assert.Null(XmlHelper.GetXmlAsDataTable(model, 2, "AUDIO_LINE_IN_CHANNEL"));
                Assert.Null(XmlHelper.GetXmlAsDataTable(null, 2, "AUDIO_NC_CHANNEL"));
                Assert.Null(XmlHelper.GetXmlAsDataTable("test-missing", 2, "AUDIO_NC_CHANNEL"));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}

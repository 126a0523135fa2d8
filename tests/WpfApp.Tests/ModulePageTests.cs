using System;
using System.IO;
using AppHelper;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>What the FIR page keeps, in its file.</summary>
    public class ModulePageTests
    {
        [Fact]
        public void RecordedViewStatesAreKeptInTheirFile()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            try
            {
                new StrRecorder(path).SetRecords2Str(0, 2, "True");
                new StrRecorder(path).SetRecords2Str(0, 4, "False");
                Assert.Equal(new[] { "\t\tTrue\t\tFalse" }, File.ReadAllLines(path));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}

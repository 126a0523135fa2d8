using DevOperate;
using Xunit;

namespace WpfApp.Tests
{
    public class CollectionExtendTests
    {
        [Fact]
        public void ByteArrayCloneIsACopySoClearingItKeepsTheOriginal()
        {
            // TotalControl's mute clears the clone of a channel's gains; the kept gains must stay.
            byte[] gains = { 10, 20, 30 };

            byte[] copy = gains.ByteArrayClone();
            System.Array.Clear(copy, 0, copy.Length);

            Assert.Equal(new byte[] { 10, 20, 30 }, gains);
            Assert.Equal(new byte[3], copy);
            Assert.Null(((byte[])null).ByteArrayClone());
        }
    }
}

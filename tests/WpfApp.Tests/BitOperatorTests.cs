using WpfApp.Control;
using Xunit;

namespace WpfApp.Tests
{
    public class BitOperatorTests
    {
        [Fact]
        public void MaskHasTheBitOfEachSelectedButtonAndOfTheClickedOneByPosition()
        {
            var buttons = new[] { ("btnIn0", false), ("btnIn1", true), ("btnIn2", false), ("btnIn3", false) };

            Assert.Equal(0b1010u, BitOperator.Mask(buttons, "btnIn3"));
            Assert.Equal(0b0010u, BitOperator.Mask(buttons, null));
        }
    }
}

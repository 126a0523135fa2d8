using DevOperate;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>The names and keys DevHelper builds for channels and parameter values.</summary>
    public class DevHelperTests
    {
        [Fact]
        public void ParamKeyJoinsTheKeyAndTheValueNameInCapitals()
        {
            Assert.Equal("ECHO_PRE_DELAY", DevHelper.ParamKey("ECHO", " Pre  Delay"));
            Assert.Equal("ECHO", DevHelper.ParamKey("ECHO", null));
            Assert.Equal("CONTROL", DevHelper.EncodeChannel(DevChannelName.CONTROL, -1));
        }
    }
}

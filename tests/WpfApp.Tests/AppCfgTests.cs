using WpfApp.Operation;
using Xunit;

namespace WpfApp.Tests
{
    public class AppCfgTests
    {
        [Fact]
        public void ShippedConfigIsFoundUnderTheProductName()
        {
            AppCfg cfg = AppCfg.GetAppConfig(AppCommon.ProName);

            Assert.NotNull(cfg);
            Assert.Equal(1u, cfg.ProID);
            // The shipped config has no Ver, so it takes the root's MainVer.
            Assert.Equal("1.0.0", AppCfg.MainVersion);
            Assert.Equal(AppCfg.MainVersion, cfg.Ver);
            // Protocol="ON" is what AllowVirtual is read from.
            Assert.True(cfg.AllowVirtual);
            Assert.Null(AppCfg.GetAppConfig("NoSuchProduct"));
        }
    }
}

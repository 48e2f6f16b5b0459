using System.IO;
using Xunit;

namespace DRAVEVIO.DTM500.Library.Tests
{
    public class ConfigFilePathTests
    {
        [Fact]
        public void ConfigFilePath_IsTheConfigFileBesideTheLoadedDll()
        {
            string dll = typeof(DTGSetupHelper).Assembly.Location;

            // ABBDTM500Config.xml is CONFIG_FILE_NAME.
            Assert.Equal(Path.Combine(Path.GetDirectoryName(dll), "ABBDTM500Config.xml"), DTGSetupHelper.configFilePath);
        }
    }
}

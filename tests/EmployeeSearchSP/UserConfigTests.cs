using System.IO;
using Xunit;

namespace EmployeeSearchSP.Tests
{
    [Collection("User.config")]
    public class UserConfigTests
    {
        [Fact]
        public void ShippedConfigGivesTheLocalServiceUrl()
        {
            UserConfig config = UserConfig.GetConfig();

            Assert.Equal("http://localhost:8080/HRSystem/Employee Services/FindEmployeeService.asmx", config.Url);
        }

        [Fact]
        public void OptionsSaveThenReloadKeepsTheNewUrl()
        {
            string path = Path.Combine(Path.GetDirectoryName(typeof(UserConfig).Assembly.Location), "User.config");
            string shipped = File.ReadAllText(path);
            try
            {
                UserConfig config = UserConfig.GetConfig();
                config.Url = "http://127.0.0.1:9/Other.asmx";
                config.SaveConfig();

                Assert.Equal("http://127.0.0.1:9/Other.asmx", UserConfig.GetConfig().Url);
            }
            finally
            {
                File.WriteAllText(path, shipped);
            }
        }
    }
}

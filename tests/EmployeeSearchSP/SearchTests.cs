using System.IO;
using System.Linq;
using Ellavio.Tests;
using Xunit;

namespace EmployeeSearchSP.Tests
{
    [Collection("User.config")]
    public class SearchTests : IClassFixture<BluePrintServerFixture>
    {
        readonly BluePrintServerFixture server;

        public SearchTests(BluePrintServerFixture server) { this.server = server; }

        // The search form's client, pointed at the local server through User.config as Options does.
        FindEmployeeProxy.FindEmployeeResponse Search(string text)
        {
            string path = Path.Combine(Path.GetDirectoryName(typeof(UserConfig).Assembly.Location), "User.config");
            string shipped = File.ReadAllText(path);
            try
            {
                UserConfig config = UserConfig.GetConfig();
                config.Url = server.BaseUrl + "/HRSystem/Employee Services/FindEmployeeService.asmx";
                config.SaveConfig();
                return new ServiceClient().Search(text);
            }
            finally
            {
                File.WriteAllText(path, shipped);
            }
        }

        [Fact]
        public void NameSearchListsSeveralShowsOneOrFindsNone()
        {
            FindEmployeeProxy.FindEmployeeResponse several = Search("smith"), one = Search("OKAFOR"), none = Search("zzz");

            Assert.Null(several.Employee);
            Assert.Equal(new[] { "Smith", "Smithson" }, several.Employees.Select(e => e.LastName));
            Assert.Null(one.Employees);
            Assert.Equal("Daniel", one.Employee.FirstName);
            Assert.Equal(new[] { 3, 4, 5 }, one.Employee.Reportees.Select(e => e.ID));
            Assert.Null(none.Employee);
            Assert.Null(none.Employees);
            Assert.Equal(9, Search("").Employees.Length);
        }

        [Fact]
        public void IdSearchGivesThatEmployeeWithDepartmentAndManager()
        {
            FindEmployeeProxy.FindEmployeeResponseEmployee employee = Search("6").Employee;

            Assert.Equal("Smith", employee.LastName);
            Assert.Equal("Human Resources", employee.Department.Name);
            Assert.Equal("Grace Whitfield", employee.Manager.Name);
        }
    }
}

/*
 * Exercises a ServiceAgentProxy end to end against the server that BluePrintServerFixture starts:
 * logon and logoff announcements, XML and DataSet answers that agree, message delivery per client,
 * exception types, and COM+ installers. xUnit builds a fresh instance per test, so the constructor
 * gives each test a main client that has a caller id, has its OnMessage events collected, and is
 * configured for the fixture's port. Dispose logs the shared EllavioRemoteObject off if it is
 * still online, then disposes both proxies. The second proxy is initialized only by the messaging
 * test. Messages are kept as MessageEventArgs in ArrayLists and filtered by category and action.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Xml;
using Ellavio.Common;
using Ellavio.SOA.ServiceAgent;
using Ellavio.SOA.ServiceAgent.Tests;
using Ellavio.Tests;
using NetComAdmin;
using Xunit;

namespace Ellavio.ServiceAgent.Client.Tests
{
    /// <summary>
    /// The Office clients' path: client proxy (007) -> COM+ component (009) -> the service agent
    /// (010) -> the local server, and messages back through the COM+ event class (008).
    /// </summary>
    [Collection("ServiceAgent")]
    public class ClientProxyTests : IClassFixture<BluePrintServerFixture>, IDisposable
    {
        /// <summary>
        /// Dispose disposes both proxies even in tests that never initialize the second one.
        /// </summary>
        readonly ServiceAgentProxy client = new ServiceAgentProxy(), other = new ServiceAgentProxy();
        /// <summary>
        /// One list per proxy, so a test can tell which client heard which announcement.
        /// </summary>
        readonly ArrayList messages = new ArrayList(), otherMessages = new ArrayList();
        readonly int port;

        public ClientProxyTests(BluePrintServerFixture server)
        {
            // Only the port is kept, and AgentFixture.PointAt turns it into a configuration.
            port = new Uri(server.BaseUrl).Port;
            client.Initialize("Excel.ExpenseReport");
            // The handler is attached before any call, so the first logon message is already
            // captured.
            client.OnMessage += (sender, e) => messages.Add(e);
            client.SetConfiguration(AgentFixture.PointAt(port));
        }

        public void Dispose()
        {
            // Logs off only while still online, so tests that logged off themselves, or never
            // logged on, are not logged off twice.
            if (EllavioRemoteObject.Instance.IsOnline)
                EllavioRemoteObject.Instance.Logoff("test");
            client.Dispose();
            other.Dispose();
        }

        /// <summary>
        /// Logoff messages share the Login category, so the action filter keeps only logons in the
        /// count.
        /// </summary>
        static int Logins(ArrayList received) { return received.Cast<MessageEventArgs>().Count(m => m.Category == RequestCategory.Login && m.Action == RequestAction.LoginPressed); }

        static XmlDocument Xml(DataSet data)
        {
            XmlDocument doc = new XmlDocument();
            // The XML form is rebuilt from DataSet.GetXml, so both forms are compared in one
            // serialization.
            doc.LoadXml(data.GetXml());
            return doc;
        }

        /// <summary>Both forms of a call answer with the same data, and there is some.</summary>
        static void SameBothWays(Func<XmlDocument> xml, Func<DataSet> dataSet)
        {
            DataSet data = dataSet();
            // At least one table must have a row, so two empty answers cannot pass as equal.
            Assert.Contains(data.Tables.Cast<DataTable>(), table => table.Rows.Count > 0);
            // OuterXml is compared as a string, so element order and values must match exactly.
            Assert.Equal(Xml(data).OuterXml, xml().OuterXml);
        }

        [Fact]
        public void LoginAndLogoffGoThroughAndAreAnnounced()
        {
            client.Login("praman", "priya-03");

            Assert.True(client.IsOnline);
            // Single requires exactly one Login-category message after logon, and on success its
            // FailureReason is the empty string.
            MessageEventArgs login = messages.Cast<MessageEventArgs>().Single(m => m.Category == RequestCategory.Login);
            Assert.Equal("Excel.ExpenseReport", login.CallerId);
            Assert.Equal(string.Empty, login.FailureReason);

            client.Logoff();

            Assert.False(client.IsOnline);
            // After logoff, the latest Login-category message must carry LogoffPressed.
            Assert.Equal(RequestAction.LogoffPressed, messages.Cast<MessageEventArgs>().Last(m => m.Category == RequestCategory.Login).Action);
        }

        [Fact]
        public void ConfigurationEmployeesAndRolesComeBackAsXmlAndAsDataSets()
        {
            ServiceAgentConfiguration config = AgentFixture.PointAt(port);
            // Setting the product system's expiration to 45 and reading it back checks that
            // SetConfiguration and GetConfiguration round trip.
            config.CacheInfo.FindBySystemId(DefaultSystemIndentifiers.ProductSystem).CacheExpiration = 45;
            client.SetConfiguration(config);
            Assert.Equal(45, client.GetConfiguration().CacheInfo.FindBySystemId(DefaultSystemIndentifiers.ProductSystem).CacheExpiration);
            client.Login("dokafor", "daniel-02");
            // The cache is cleared after logon so the answers below come from the server for this
            // account.
            client.ClearCache();

            // For this account the current employee's ID is 2, and a search for "smith" finds two
            // employees.
            Assert.Equal(2, client.GetCurrentEmployeeInfoDS().EmployeeInfo[0].ID);
            SameBothWays(client.GetCurrentEmployeeInfo, client.GetCurrentEmployeeInfoDS);
            Assert.Equal(2, client.FindEmployeesDS("smith").Employee.Count);
            SameBothWays(() => client.FindEmployees("smith"), () => client.FindEmployeesDS("smith"));
            Assert.Equal("Raman", client.GetEmployeeInfoDS(3).Employee[0].LastName);
            SameBothWays(() => client.GetEmployeeInfo(3), () => client.GetEmployeeInfoDS(3));
            Assert.Contains(client.GetRoles(), r => r.RoleId == (int)EmployeeRole.Manager);
        }

        [Fact]
        public void CatalogTasksReviewsAndExpenseCallsAnswerAlikeAsXmlAndDataSet()
        {
            client.Login("dokafor", "daniel-02");
            client.ClearCache();
            // A review and an expense report are saved first, so the review and expense lists have
            // rows for SameBothWays to accept.
            client.SaveReview(Xml(ReviewTests.Form(client.GetCurrentReviewId())));
            client.SaveExpenseReport(Xml(ExpenseReportTests.NewReport(-1, "Client dinner")));

            SameBothWays(client.GetCategories, client.GetCategoriesDS);
            // Products are requested for category "1" in both forms.
            SameBothWays(() => client.GetProducts("1"), () => client.GetProductsDS("1"));
            SameBothWays(client.GetTasks, client.GetTasksDS);
            SameBothWays(client.GetReviews, client.GetReviewsDS);
            SameBothWays(client.GetExpenseReports, client.GetExpenseReportsDS);
            SameBothWays(client.GetExpenseReportItemTypes, client.GetExpenseReportItemTypesDS);
            SameBothWays(client.GetExpenseReportTransactions, client.GetExpenseReportTransactionsDS);
        }

        [Fact]
        public void EachClientGetsTheMessagesUntilItIsDisposed()
        {
            // The second proxy gets its own caller id and its own message list.
            other.Initialize("NotificationApp");
            other.OnMessage += (sender, e) => otherMessages.Add(e);

            client.Login("praman", "priya-03");
            client.Logoff();
            client.Dispose();
            other.Login("praman", "priya-03");

            // Before it was disposed, the main client heard only its own logon; the other proxy
            // heard both logons, so every live proxy hears every announcement.
            Assert.Equal(1, Logins(messages));
            Assert.Equal(2, Logins(otherMessages));

            // Disposed components leave the shared agent, so its own listeners hear it again.
            other.Dispose();
            // The list is emptied and reused for a listener attached to the shared remote object
            // itself.
            messages.Clear();
            MessageEventHandler listener = (sender, e) => messages.Add(e);
            EllavioRemoteObject.Instance.OnMessage += listener;
            // The remote object is still online from the second proxy's logon, so this logoff is
            // announced.
            EllavioRemoteObject.Instance.Logoff("test");
            // The listener is removed right away so it does not outlive this check.
            EllavioRemoteObject.Instance.OnMessage -= listener;
            Assert.Contains(messages.Cast<MessageEventArgs>(), m => m.Action == RequestAction.LogoffPressed);
        }

        [Fact]
        public void AgentErrorsKeepTheirTypeOtherFailuresAreDatabase()
        {
            // A wrong password keeps the InvalidCredentials type, and a logoff without a logon
            // keeps NotLoggedIn.
            Assert.Equal(ServiceAgentExceptionType.InvalidCredentials, Assert.Throws<ServiceAgentException>(() => client.Login("praman", "wrong")).ExceptionType);
            Assert.Equal(ServiceAgentExceptionType.NotLoggedIn, Assert.Throws<ServiceAgentException>(() => client.Logoff()).ExceptionType);

            client.Dispose();

            // After Dispose, a call fails with a NullReferenceException, which is wrapped as a
            // Database-type ServiceAgentException.
            ServiceAgentException e = Assert.Throws<ServiceAgentException>(() => client.GetCategoriesDS());
            Assert.Equal(ServiceAgentExceptionType.Database, e.ExceptionType);
            Assert.IsType<NullReferenceException>(e.InnerException);
        }

        [Fact]
        public void InstallersRegisterAndRemoveTheirApplications()
        {
            // The Hashtables serve as installer state, and the events installer records its AppID
            // in it.
            Hashtable events = new Hashtable(), server = new Hashtable();

            new Ellavio.ServiceAgent.Events.CustomInstaller().Install(events);
            new Ellavio.ServiceAgent.Server.CustomInstaller().Install(server);

            // The catalog must list exactly these two applications, compared after sorting by
            // name.
            Assert.Equal(new[] { "Ellavio.ServiceAgent.Events", "SoaServiceAgent" }, Applications());
            Assert.Equal("Ellavio.ServiceAgent.Events", events["AppID"]);

            new Ellavio.ServiceAgent.Events.CustomInstaller().Uninstall(events);
            new Ellavio.ServiceAgent.Server.CustomInstaller().Uninstall(server);

            // After both uninstalls the catalog has no applications left.
            Assert.Empty(Applications());
        }

        static string[] Applications()
        {
            ICatalogCollection applications = (ICatalogCollection)new COMAdminCatalogClass().GetCollection("Applications");
            // Populate loads the collection from the catalog, and Count and indexing read what it
            // loaded.
            applications.Populate();
            return Enumerable.Range(0, applications.Count).Select(i => (string)((ICatalogObject)applications[i]).Name).OrderBy(n => n).ToArray();
        }
    }
}

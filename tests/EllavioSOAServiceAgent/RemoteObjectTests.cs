/*
 * Checks login, logoff, refused calls, the employee directory and its cache, and a dropped
 * connection, all through the shared agent singleton. The handler queues every message the agent
 * raises during a test, and Messages filters them by category into an array so that assertions can
 * demand exactly one with Single. A concurrent queue lets Messages enumerate while the handler may
 * still be adding, which the WaitFor loops rely on.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using Ellavio.Common;
using Ellavio.Tests;
using Microsoft.ApplicationBlocks.SmartClient.Offline;
using Xunit;

namespace Ellavio.SOA.ServiceAgent.Tests
{
    /// <summary>
    /// Login, settings, the current employee and the employee directory, through the remote
    /// object every client reaches, against the local server.
    /// </summary>
    [Collection("ServiceAgent")]
    public class RemoteObjectTests : IClassFixture<BluePrintServerFixture>, IDisposable
    {
        readonly EllavioRemoteObject agent = EllavioRemoteObject.Instance;
        readonly ConcurrentQueue<MessageEventArgs> messages = new ConcurrentQueue<MessageEventArgs>();
        readonly BluePrintServerFixture server;

        public RemoteObjectTests(BluePrintServerFixture server)
        {
            this.server = server;
            agent.ConfigSettings = AgentFixture.PointAt(new Uri(server.BaseUrl).Port);
            agent.OnMessage += OnMessage;
        }

        public void Dispose()
        {
            agent.OnMessage -= OnMessage;
            if (agent.IsOnline)
                agent.Logoff("test");
        }

        void OnMessage(object sender, MessageEventArgs e) { messages.Enqueue(e); }

        MessageEventArgs[] Messages(RequestCategory category) { return messages.Where(m => m.Category == category).ToArray(); }

        [Fact]
        public void LoginReadsTheEmployeeAndRolesAndLogoffGoesOffline()
        {
            agent.Login("test", "anasser", "ahmed-08");

            Assert.True(agent.IsOnline);
            // A successful login produces exactly one Connection message, and it is a Connect.
            Assert.Equal(RequestAction.Connect, Messages(RequestCategory.Connection).Single().Action);
            // A successful login reports an empty failure reason, not null.
            Assert.Equal(string.Empty, Messages(RequestCategory.Login).Single().FailureReason);
            CurrentEmployeeInfo me = agent.GetCurrentEmployeeInfo("test");
            Assert.Equal(8, me.EmployeeInfo[0].ID);
            Assert.Equal("Nasser", me.EmployeeInfo[0].LastName);
            CurrentEmployeeRole accountant = agent.GetRoles("test").Single(r => r.RoleId == (int)EmployeeRole.Accountant);
            Assert.Equal("Accountant", accountant.Name);
            Assert.Equal(6, accountant.SystemId);

            agent.Logoff("test");

            Assert.False(agent.IsOnline);
            // Logoff adds a Disconnect as the latest Connection message.
            Assert.Equal(RequestAction.Disconnect, Messages(RequestCategory.Connection).Last().Action);
        }

        [Fact]
        public void WrongPasswordIsRefusedAndReported()
        {
            ServiceAgentException e = Assert.Throws<ServiceAgentException>(() => agent.Login("test", "anasser", "wrong"));

            Assert.Equal(ServiceAgentExceptionType.InvalidCredentials, e.ExceptionType);
            // A refused login leaves the agent offline and reports LoginPressed with the
            // exception's own text.
            Assert.False(agent.IsOnline);
            MessageEventArgs refused = Messages(RequestCategory.Login).Single();
            Assert.Equal(RequestAction.LoginPressed, refused.Action);
            Assert.Equal(e.Message, refused.FailureReason);
        }

        [Fact]
        public void LogoffWithoutLoginIsRefused()
        {
            ServiceAgentException e = Assert.Throws<ServiceAgentException>(() => agent.Logoff("test"));

            Assert.Equal(ServiceAgentExceptionType.NotLoggedIn, e.ExceptionType);
            Assert.Equal(e.Message, Messages(RequestCategory.Login).Single().FailureReason);
        }

        [Fact]
        public void FindEmployeesFiltersTheDirectoryAndGetEmployeeGivesTheDetails()
        {
            agent.Login("test", "praman", "priya-03");

            // The lower-case filter matches two capitalised last names; sorting keeps the check
            // independent of the server's order.
            Assert.Equal(new[] { "Smith", "Smithson" }, agent.FindEmployees("test", "smith").Employee.Cast<EmployeeSummaryInfo.EmployeeRow>().Select(e => e.LastName).OrderBy(n => n));
            Assert.Equal(2, agent.FindEmployees("test", "Okafor").Employee.Cast<EmployeeSummaryInfo.EmployeeRow>().Single().ID);
            // No match gives an empty table, not null.
            Assert.Empty(agent.FindEmployees("test", "nobody").Employee);

            EmployeeDetailInfo detail = agent.GetEmployee("test", 2);
            Assert.Equal("Sales Manager", detail.Employee[0].Title);
            Assert.Equal("Sales", detail.Department[0].Name);
            Assert.Equal("Grace Whitfield", detail.Manager[0].Name);
        }

        [Fact]
        public void ClearCacheMakesTheNextCallAskTheServerAgain()
        {
            agent.Login("test", "praman", "priya-03");
            // An empty filter reads the whole directory, which the agent caches under Employees.
            agent.FindEmployees("test", "");
            Assert.NotNull(OfflineBlockBuilder.Instance.ReferenceDataCache.Retrieve("Employees"));

            agent.ClearCache("test");

            Assert.Null(OfflineBlockBuilder.Instance.ReferenceDataCache.Retrieve("Employees"));
            // Nine employees confirm that the whole directory came back from the server, and the
            // next line confirms it was cached again.
            Assert.Equal(9, agent.FindEmployees("test", "").Employee.Count);
            Assert.NotNull(OfflineBlockBuilder.Instance.ReferenceDataCache.Retrieve("Employees"));
        }

        [Fact]
        public void DroppedConnectionIsReportedAndCachedDataStillServed()
        {
            agent.Login("test", "praman", "priya-03");
            agent.FindEmployees("test", "");

            server.Stop();

            // WaitFor polls until the agent's latest Connection message is ConnectionLost.
            BluePrintServerFixture.WaitFor(() => Messages(RequestCategory.Connection).Last().Action == RequestAction.ConnectionLost);
            Assert.False(agent.IsOnline);
            // While offline, the cached directory still answers a search, but details of an
            // employee not read in this test come back as null.
            Assert.Equal(3, agent.FindEmployees("test", "Raman").Employee[0].ID);
            Assert.Null(agent.GetEmployee("test", 5));

            server.Start();

            // Waiting for ConnectionRestored leaves the server and the agent online for the next
            // test.
            BluePrintServerFixture.WaitFor(() => Messages(RequestCategory.Connection).Last().Action == RequestAction.ConnectionRestored);
            Assert.True(agent.IsOnline);
        }
    }
}

/*
 * These tests drive the Outlook add-in through its connection events against the local server, for
 * one user logged in through the shared agent. They check that the task folder and home page
 * follow the server, and that changes made in the folder reach it. Each test logs in with As, then
 * Start connects the add-in. Dispose disconnects it, disposes the wrappers' shared proxy and
 * clears the Today wrapper's initialized flag through reflection, so the next test's wrappers
 * start a proxy of their own. Server state is read back through the agent after clearing its user
 * cache, so the answers are not cached ones.
 */
using System;
using System.Linq;
using System.Reflection;
using Ellavio.Common;
using Ellavio.OutlookAddin.Today;
using Ellavio.SOA.ServiceAgent;
using Ellavio.SOA.ServiceAgent.Tests;
using Ellavio.Tests;
using Extensibility;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace Ellavio.OutlookAddin.Tests
{
    /// <summary>
    /// The add-in as Outlook starts it, for a user logged in through the agent (as the tray program
    /// does), against the local server: praman has tasks 1-3, jmeyer 6 and 7, dokafor manages praman.
    /// </summary>
    [Collection("ServiceAgent")]
    public class OutlookAddinTests : IClassFixture<BluePrintServerFixture>, IDisposable
    {
        /// <summary>
        /// The Today wrapper's private static flag for whether the service agent proxy started.
        /// Tests set it to false to make the add-in act as if the proxy had failed, and Dispose
        /// resets it.
        /// </summary>
        static readonly FieldInfo Initialized = typeof(TodayProxyWrapper).GetField("_serviceAgentInitialized", BindingFlags.NonPublic | BindingFlags.Static);
        /// <summary>
        /// The agent is one instance for the whole process, which is why these tests run in the
        /// ServiceAgent collection, one after another with the agent's own tests.
        /// </summary>
        readonly EllavioRemoteObject agent = EllavioRemoteObject.Instance;
        readonly EllavioOutlookAddin addin = new EllavioOutlookAddin();
        /// <summary>
        /// Passed by reference to each add-in event, as Outlook passes its custom array; it stays
        /// empty here.
        /// </summary>
        Array custom = new object[0];

        public OutlookAddinTests(BluePrintServerFixture server)
        {
            // Points every system at the fixture's port before any login. PointAt also makes this
            // the process-wide configuration.
            agent.ConfigSettings = AgentFixture.PointAt(new Uri(server.BaseUrl).Port);
        }

        public void Dispose()
        {
            addin.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
            // The wrappers' shared proxy leaves the agent (whose first listener alone hears a
            // message), and the next wrapper starts one of its own.
            EllavioOutlookAddin.ServiceAgentProxyWrapper?.serviceAgentProxy.Dispose();
            Initialized.SetValue(null, false);
            if (agent.IsOnline)
                agent.Logoff("test");
        }

        void As(string user, string password)
        {
            // Clearing the user cache right after login makes this user's first reads come from
            // the server, not from answers cached earlier.
            agent.Login("test", user, password);
            agent.ClearUserCache("test");
        }

        Outlook.Application Start(Outlook.Application outlook = null)
        {
            // Passing the same Application back in lets a test restart the add-in in the Outlook
            // it closed, as the first test's second start does.
            outlook = outlook ?? new Outlook.Application();
            addin.OnConnection(outlook, ext_ConnectMode.ext_cm_Startup, null, ref custom);
            addin.OnStartupComplete(ref custom);
            return outlook;
        }

        static Outlook.TaskItem[] Folder() { return EllavioOutlookAddin.EllavioTaskFolder.Items.Cast<Outlook.TaskItem>().ToArray(); }

        /// <summary>
        /// The server's task id is kept in each item's SOATaskId user property. Item and the
        /// assertions match folder items to server tasks by it.
        /// </summary>
        static int Id(Outlook.TaskItem task) { return Convert.ToInt32(task.UserProperties["SOATaskId"].Value); }

        static Outlook.TaskItem Item(int taskId) { return Folder().Single(t => Id(t) == taskId); }

        /// <summary>The task as the server has it, or null.</summary>
        TaskInfo.TaskRow OnServer(int taskId)
        {
            // Cleared first so that GetTasks asks the server. SingleOrDefault gives null once the
            // task has been deleted there.
            agent.ClearUserCache("test");
            return agent.GetTasks("test").Task.Cast<TaskInfo.TaskRow>().SingleOrDefault(r => r.TaskId == taskId);
        }

        static void Synchronize()
        {
            // Calls the add-in's message handler directly with a Synchronize message from the
            // notification application, as the agent would raise it. This triggers a resync
            // without any change on the server.
            ServiceAgentProxyEvents.proxy_OnMessage(null, new MessageEventArgs("", "", RequestCategory.SystemInformation,
                RequestAction.Synchronize, 0, null, MessageType.Information, "NotificationApp"));
        }

        [Fact]
        public void StartMakesTheFoldersWithTheUsersTasksAndKeepsThemInStep()
        {
            As("jmeyer", "julia-05");
            Outlook.Application outlook = Start();

            Assert.Equal(@"\\Mailbox\Ellavio\Ellavio Tasks", EllavioOutlookAddin.EllavioTaskFolder.FolderPath);
            // In the seed data jmeyer has tasks 6 and 7, so the folder must hold exactly those two
            // ids.
            Assert.Equal(new[] { 6, 7 }, Folder().Select(Id).OrderBy(i => i));
            Assert.Equal("Update the customer list", Item(6).Subject);
            Assert.Equal(new DateTime(2025, 3, 18), Item(6).DueDate);
            Assert.True(EllavioOutlookAddin.EllavioRootFolder.WebViewOn);

            // Outlook closes; task 7 is deleted elsewhere; the next start finds the folders again.
            addin.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
            // Deleted through the agent while the add-in is disconnected, so only the restart's
            // own load can drop task 7 from the folder.
            agent.DeleteTask("test", 7);
            Start(outlook);

            Assert.Equal(new[] { 6 }, Folder().Select(Id));
        }

        [Fact]
        public void TasksAddedChangedAndDeletedInTheFolderReachTheServer()
        {
            As("praman", "priya-03");
            Start();

            // Adding and saving an item in the folder is what creates the task on the server;
            // after that the item carries the new server id.
            Outlook.TaskItem task = (Outlook.TaskItem)EllavioOutlookAddin.EllavioTaskFolder.Items.Add(Outlook.OlItemType.olTaskItem);
            task.Subject = "Send the renewal quote";
            task.DueDate = new DateTime(2025, 4, 1);
            task.Save();
            int id = Id(task);
            Assert.Equal("Send the renewal quote", OnServer(id).Subject);
            // Single also checks that saving left no duplicate item in the folder.
            Assert.Single(Folder(), t => t.Subject == "Send the renewal quote");

            task.Status = Outlook.OlTaskStatus.olTaskInProgress;
            task.Save();
            Assert.Equal((int)TaskStatus.InProgress, OnServer(id).Status);

            // Goes through the wrapper's own update rather than the item, to check that this path
            // changes the server's description too.
            EllavioOutlookAddin.ServiceAgentProxyWrapper.UpdateTaskFolderTask(id, task.Subject, "Sent", task.DueDate,
                Outlook.OlTaskStatus.olTaskComplete, new DateTime(2025, 3, 31));
            Assert.Equal("Sent", OnServer(id).Description);

            task.Delete();
            Assert.Null(OnServer(id));
            // Task 1 remains, so deleting the item removed only its own task.
            Assert.NotNull(OnServer(1));
        }

        [Fact]
        public void TasksChangedThroughTheServiceReachTheFolder()
        {
            As("praman", "priya-03");
            Start();

            // These changes go through the agent, not the folder. The assertions follow at once,
            // so the add-in must have applied them by the time these calls return.
            agent.UpdateTask("test", 1, "Call Lakeside about the renewal", "Signed", new DateTime(2025, 3, 20), TaskStatus.Completed, new DateTime(2025, 3, 19));
            int added = agent.AddTask("test", "Visit the Portland store", "", new DateTime(2025, 4, 2), TaskStatus.NotStarted);
            agent.DeleteTask("test", 2);

            Assert.Equal("Call Lakeside about the renewal", Item(1).Subject);
            Assert.Equal(Outlook.OlTaskStatus.olTaskComplete, Item(1).Status);
            Assert.Equal("Visit the Portland store", Item(added).Subject);
            // Task 2 is gone and the new id joins 1 and 3, since praman's seed tasks were 1, 2 and
            // 3.
            Assert.Equal(new[] { 1, 3, added }, Folder().Select(Id).OrderBy(i => i));
        }

        [Fact]
        public void TodayPageListsTheManagersTasksReviewsAndExpenseReports()
        {
            As("dokafor", "daniel-02");
            // A saved review and a submitted expense report give the manager's page one entry of
            // each to list.
            agent.SaveReview("test", ReviewTests.Form(agent.GetCurrentReviewId("test")));
            agent.SubmitExpenseReport("test", ExpenseReportTests.NewReport(agent.GetCurrentExpenseReportId("test"), "Client dinner"));
            Start();

            TodayProxyWrapper page = new TodayProxyWrapper();
            int id = page.EmployeeId;
            Assert.EndsWith(@"htm\manager.htm", EllavioOutlookAddin.EllavioRootFolder.WebViewURL);
            Assert.Contains("Rate the team&#39;s reviews", page.GetTasksAsHtml());
            // With true the review list holds Priya Raman and with false it does not. The expense
            // report calls below show the opposite, with the report under false only.
            Assert.Contains(">Priya Raman</a>", page.GetReviewsAsHtml(id, true, "manager"));
            Assert.DoesNotContain("Priya Raman", page.GetReviewsAsHtml(id, false, "manager"));
            Assert.Contains(">Client dinner</a>", page.GetExpenseReportsAsHtml(id, false, "manager"));
            Assert.DoesNotContain("Client dinner", page.GetExpenseReportsAsHtml(id, true, "manager"));
        }

        [Theory]
        [InlineData("praman", "priya-03", "employee.htm")]
        [InlineData("msantos", "miguel-07", "humanresources.htm")]
        [InlineData("ksmithson", "karen-09", "accountant.htm")]
        [InlineData("lsmith", "laura-06", "manager.htm")]
        public void TheHomePageIsTheOneOfTheUsersRole(string user, string password, string page)
        {
            As(user, password);
            Start();

            // The home page file depends only on the user's role; the four users above cover four
            // roles.
            Assert.EndsWith(@"htm\" + page, EllavioOutlookAddin.EllavioRootFolder.WebViewURL);
        }

        [Fact]
        public void WithoutTheServiceAgentAResyncShowsTheUnavailablePageAndKeepsTheFolder()
        {
            As("praman", "priya-03");
            Start();
            int items = Folder().Length;

            // Clearing the flag, without stopping the proxy, is enough for the resync to treat the
            // agent as unavailable.
            Initialized.SetValue(null, false); // as when the proxy failed to start
            Synchronize();

            Assert.EndsWith(@"htm\unavailable.htm", EllavioOutlookAddin.EllavioRootFolder.WebViewURL);
            // The unavailable page replaces the home page, but the folder keeps every item it had.
            Assert.Equal(items, Folder().Length);
        }

        [Fact]
        public void AResyncThatFailsLeavesMessagesOn()
        {
            // With no root folder the resync throws; afterwards the handler must still leave task
            // events enabled.
            TodayProxyWrapper.ellavioRootFolder = null; // not started: the resync throws

            Synchronize();

            Assert.True(ServiceAgentProxyEvents.ellavioTaskEventsEnabled);
        }
    }
}

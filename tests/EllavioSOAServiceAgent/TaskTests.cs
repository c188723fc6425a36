/*
 * Tests the logged-in employee's tasks through the shared agent: reading, adding, updating and
 * deleting, plus writes made while the server is down. ShownAndOnServer reads the agent's cached
 * tasks, clears the user cache, reads again from the server and asserts both match. Rows flattens
 * either list into sorted strings for comparison. Message requires exactly one Task message for an
 * action. The offline test moves the handler onto a ServiceAgentProxy and checks queued writes
 * against the cache and, after reconnecting, against the server.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using Ellavio.Common;
using Ellavio.ServiceAgent.Client;
using Ellavio.Tests;
using Microsoft.ApplicationBlocks.SmartClient.Offline;
using Xunit;

namespace Ellavio.SOA.ServiceAgent.Tests
{
    /// <summary>
    /// The logged-in employee's tasks through the remote object, online and across a dropped
    /// connection, against the local server (each test works on another employee's tasks).
    /// </summary>
    [Collection("ServiceAgent")]
    public class TaskTests : IClassFixture<BluePrintServerFixture>, IDisposable
    {
        readonly EllavioRemoteObject agent = EllavioRemoteObject.Instance;
        readonly ConcurrentQueue<MessageEventArgs> messages = new ConcurrentQueue<MessageEventArgs>();
        readonly BluePrintServerFixture server;

        public TaskTests(BluePrintServerFixture server)
        {
            this.server = server;
            agent.ConfigSettings = AgentFixture.PointAt(new Uri(server.BaseUrl).Port);
            agent.OnMessage += OnMessage;
        }

        public void Dispose()
        {
            agent.OnMessage -= OnMessage;
            try { agent.Logoff("test"); } catch (ServiceAgentException) { } // also after a dropped connection
        }

        void OnMessage(object sender, MessageEventArgs e) { messages.Enqueue(e); }

        /// <summary>
        /// Single throws on zero or several matches, so each test may raise only one Task message
        /// per action it checks.
        /// </summary>
        MessageEventArgs Message(RequestAction action) { return messages.Single(m => m.Category == RequestCategory.Task && m.Action == action); }

        void LoginAs(string user, string password)
        {
            agent.Login("test", user, password);
            agent.ClearUserCache("test");
        }

        static string[] Rows(TaskInfo tasks)
        {
            // Each task becomes id|subject|description|due|completed|type|status, with null fields
            // empty and dates as yyyy-MM-dd. Ordering by TaskId makes the cached and server lists
            // comparable.
            return tasks.Task.Cast<TaskInfo.TaskRow>().OrderBy(t => t.TaskId).Select(t => string.Join("|", t.TaskId, t.Subject, t.IsDescriptionNull() ? "" : t.Description,
                t.IsDueDateNull() ? "" : t.DueDate.ToString("yyyy-MM-dd"), t.IsCompletionDateNull() ? "" : t.CompletionDate.ToString("yyyy-MM-dd"), t.Type, (TaskStatus)t.Status)).ToArray();
        }

        /// <summary>The tasks the agent shows from its cache, checked against a fresh read from the server.</summary>
        string[] ShownAndOnServer()
        {
            string[] shown = Rows(agent.GetTasks("test"));
            agent.ClearUserCache("test");
            // The server list is the expected value and the cached list the actual one.
            Assert.Equal(Rows(agent.GetTasks("test")), shown);
            return shown;
        }

        [Fact]
        public void GetTasksGivesTheEmployeesTasksAndCachesThem()
        {
            LoginAs("praman", "priya-03");

            Assert.Equal(new[] {
                "1|Call Lakeside Outfitters about the renewal|Ask for the signed order form|2025-03-14||Personal|InProgress",
                "2|Confirm review criteria|Read and confirm the criteria of this year's review|2025-03-21||Review|NotStarted",
                "3|Submit February expenses|Hotel and mileage for the Portland trip|2025-03-03|2025-03-02|ExpenseReport|Completed" }, Rows(agent.GetTasks("test")));
            // The list is cached under Tasks after the read.
            Assert.NotNull(OfflineBlockBuilder.Instance.ReferenceDataCache.Retrieve("Tasks"));
        }

        [Fact]
        public void AddTaskReturnsTheServersIdAndTheTaskIsListed()
        {
            LoginAs("tbecker", "tom-04");

            int id = agent.AddTask("test", "Book travel", "Flights to Portland", new DateTime(2025, 5, 2), TaskStatus.InProgress);

            // These tests already see tasks 1 to 7 among the employees they use, so a new id is
            // above 7.
            Assert.True(id > 7);
            // The Add message carries the new id as a string in ObjectNewId.
            Assert.Equal(id.ToString(), Message(RequestAction.Add).ObjectNewId);
            Assert.Equal(new[] { "4|Prepare the quarterly forecast|Pipeline by account|2025-03-28||Personal|NotStarted",
                id + "|Book travel|Flights to Portland|2025-05-02||Personal|InProgress" }, ShownAndOnServer());
        }

        [Fact]
        public void UpdateTaskChangesItOnTheServerAndInTheCache()
        {
            LoginAs("praman", "priya-03");
            // Read first so the cache holds task 2; ShownAndOnServer then shows the update reached
            // the cache as well as the server.
            agent.GetTasks("test");

            Assert.True(agent.UpdateTask("test", 2, "Confirm review criteria", "Confirmed with Daniel", new DateTime(2025, 3, 20), TaskStatus.Completed, new DateTime(2025, 3, 19)));

            Assert.Contains("2|Confirm review criteria|Confirmed with Daniel|2025-03-20|2025-03-19|Review|Completed", ShownAndOnServer());
        }

        [Fact]
        public void DeleteTaskRemovesItOnTheServerAndFromTheCache()
        {
            LoginAs("dokafor", "daniel-02");
            Assert.Single(agent.GetTasks("test").Task);

            // Task 5 is this employee's only task, so both lists end empty.
            Assert.True(agent.DeleteTask("test", 5));

            Assert.Empty(ShownAndOnServer());
        }

        /// <summary>The whole path of a dropped connection, as an Office client sees it through its
        /// client proxy.</summary>
        [Fact]
        public void WritesWhileOfflineAreShownAtOnceAndReplayedOnReconnect()
        {
            // The agent hands a message to its first listener only: here that is the client's
            // component. The client has no message loop, so it is called on the caller's thread.
            agent.OnMessage -= OnMessage;
            SynchronizationContext.SetSynchronizationContext(null);
            // The proxy is initialized with the same name the agent calls take as their first
            // argument. It then logs in and reads the tasks into the cache before the server
            // stops.
            ServiceAgentProxy client = new ServiceAgentProxy();
            client.Initialize("test");
            client.OnMessage += OnMessage;
            client.Login("jmeyer", "julia-05");
            client.ClearUserCache();
            client.GetTasksDS();
            server.Stop();
            // Waits until the agent has noticed the loss, so the writes below go to the queue.
            BluePrintServerFixture.WaitFor(() => messages.Any(m => m.Action == RequestAction.ConnectionLost));

            int tempId = client.AddTask("Order samples", "For the trade show", new DateTime(2025, 6, 10), TaskStatus.NotStarted);
            client.UpdateTask(6, "Update the customer list", "Contacts added", new DateTime(2025, 3, 18), TaskStatus.InProgress, DateTime.MinValue);
            client.DeleteTask(7);

            // An offline add gets a negative temporary id, and all three writes wait in the queue.
            Assert.True(tempId < 0);
            Assert.Equal(3, OfflineBlockBuilder.Instance.QueueManager.Size);
            // The cache already shows the writes: the new task under its temporary id, task 6
            // changed and task 7 gone. DateTime.MinValue as the completion date lists as empty.
            Assert.Equal(new[] { tempId + "|Order samples|For the trade show|2025-06-10||Personal|NotStarted",
                "6|Update the customer list|Contacts added|2025-03-18||Personal|InProgress" }, Rows(client.GetTasksDS()));

            server.Start();
            // The delete is the last of the three queued writes, so its message means the replay
            // has run.
            BluePrintServerFixture.WaitFor(() => messages.Any(m => m.Category == RequestCategory.Task && m.Action == RequestAction.Delete));
            Assert.Equal(0, OfflineBlockBuilder.Instance.QueueManager.Size);

            MessageEventArgs added = Message(RequestAction.Add);
            // The replayed add reports the temporary id in ObjectId and the server's id in
            // ObjectNewId.
            Assert.Equal(tempId.ToString(), added.ObjectId);
            int id = int.Parse(added.ObjectNewId);
            // Task 6 sorts before the new task, whose server id is larger.
            Assert.Equal(new[] { "6|Update the customer list|Contacts added|2025-03-18||Personal|InProgress",
                id + "|Order samples|For the trade show|2025-06-10||Personal|NotStarted" }, ShownAndOnServer());
            client.Dispose();
        }

        [Fact]
        public void WritesToATaskTheServerDoesNotHaveFailAndAreReported()
        {
            LoginAs("lsmith", "laura-06");

            // This employee has no task 1, so the update is refused with the server's text in
            // InnerException.
            ServiceAgentException update = Assert.Throws<ServiceAgentException>(() => agent.UpdateTask("test", 1, "Not mine", null, DateTime.MinValue, TaskStatus.NotStarted, DateTime.MinValue));
            ServiceAgentException delete = Assert.Throws<ServiceAgentException>(() => agent.DeleteTask("test", 99));

            Assert.Contains("Employee 6 has no task 1.", update.InnerException.Message);
            // The failed update is reported as an Error message, and the failed delete's message
            // carries the server's text as its failure reason.
            Assert.Equal(MessageType.Error, Message(RequestAction.Update).Type);
            Assert.Contains("Employee 6 has no task 99.", Message(RequestAction.Delete).FailureReason);
            Assert.Contains("Employee 6 has no task 99.", delete.InnerException.Message);
        }
    }
}

using System;
using System.Collections;
using Ellavio.Common;
using Ellavio.SOA.ServiceAgent;
using Microsoft.ApplicationBlocks.SmartClient.Offline;
using Xunit;

namespace Ellavio.SOA.ServiceAgent.Tests
{
    [Collection("ServiceAgent")]
    public class OfflineBlockPathTests
    {
        // Nothing listens on port 1, so every online proxy fails for want of a server.
        public OfflineBlockPathTests() { AgentFixture.PointAt(1); }

        // The offline block calls back the last agent made of a type, so these tests' agents have a
        // type of their own and leave the remote object's agents in place.
        class OwnCategoryAgent : CategoryServiceAgent { }
        class OwnTasksAgent : TasksServiceAgent { }

        [Fact]
        public void RequestInfoPoolGivesEachLeaseANewNumberAndMarksReturnedRecords()
        {
            RequestInfoPool pool = new RequestInfoPool();

            RequestInfo first = pool.Lease(7);
            RequestInfo second = pool.Lease(7);
            Assert.Equal(new[] { 10, 11 }, new[] { first.RequestNumber, second.RequestNumber });
            Assert.Equal(7, first.CallingUserId);

            pool.Return(first);
            Assert.Equal(-1, first.RequestNumber);
            Assert.True(first.Finished);

            RequestInfo third = pool.Lease(8);
            Assert.Equal(12, third.RequestNumber);
            Assert.False(third.Finished);
        }

        [Fact]
        public void DataRequestRunsTheOnlineProxyAndReportsItsFailureToTheWaitingCaller()
        {
            CategoryServiceAgent agent = new OwnCategoryAgent();
            ArrayList messages = new ArrayList();
            agent.OnMessage += delegate(object sender, MessageEventArgs e) { messages.Add(e); };
            OfflineBlockBuilder.Instance.ConnectionManager.GoOnline();

            RequestInfo request = agent.GetRequestInfo();
            request.Action = RequestAction.Retrieve;
            request.CallerId = "test";
            request.CacheKey = "Categories";
            request.OnlineProxyAssemblyName = "Ellavio.SOA.ServiceAgent";
            request.OnlineProxyClassName = "Ellavio.SOA.ServiceAgent.CategoryOnlineProxy";
            request.OnlineProxyMethodName = "GetCategories";
            request.ConnectionStateIsOnline = true;

            ServiceAgentException e = Assert.Throws<ServiceAgentException>(() => agent.RequestData(request));

            Assert.False(request.Success);
            Assert.Equal(request.FailureReason, e.Message);
            MessageEventArgs message = (MessageEventArgs)Assert.Single(messages);
            Assert.Equal(MessageType.Error, message.Type);
            Assert.Equal("test", message.CallerId);
        }

        [Fact]
        public void WriteIsQueuedWhileOfflineAndReplayedThroughTheOnlineProxyOnReconnect()
        {
            TasksServiceAgent agent = new OwnTasksAgent();
            ArrayList messages = new ArrayList();
            agent.OnMessage += delegate(object sender, MessageEventArgs e) { messages.Add(e); };
            OfflineBlockBuilder.Instance.ConnectionManager.GoOffline();
            agent.ClearCache("test");
            int queued = OfflineBlockBuilder.Instance.QueueManager.Size;

            int taskId = agent.AddTask("test", "Write report", "Quarterly", DateTime.Today, TaskStatus.NotStarted);

            Assert.True(taskId < 0);
            Assert.Equal(queued + 1, OfflineBlockBuilder.Instance.QueueManager.Size);
            Assert.Null(agent.GetTasks("test")); // with no list cached, one row would pass for the whole list
            Assert.Empty(messages);

            OfflineBlockBuilder.Instance.ConnectionManager.GoOnline();

            Assert.Equal(0, OfflineBlockBuilder.Instance.QueueManager.Size);
            MessageEventArgs message = (MessageEventArgs)messages[messages.Count - 1];
            Assert.Equal(RequestAction.Create, message.Action);
            Assert.Equal(taskId.ToString(), message.ObjectId);
            Assert.Equal(MessageType.Error, message.Type);
            Assert.False(string.IsNullOrEmpty(message.FailureReason));
        }
    }
}

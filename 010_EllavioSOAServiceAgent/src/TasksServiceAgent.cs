using System;
using System.Diagnostics;
using System.Globalization;
using Microsoft.ApplicationBlocks.SmartClient.Offline;

using Ellavio.Common;

namespace Ellavio.SOA.ServiceAgent
{
	/// <summary>
	/// Service agent for the user's tasks. Reads come from the cache, filled through
	/// TaskOnlineProxy.GetTasks; writes go through the offline queue, and while offline the cache
	/// shows them at once, a new task under a temporary negative id until the server gives its id.
	/// </summary>
	public class TasksServiceAgent : EllavioServiceAgent
	{
		private const string CacheKey = "Tasks";
		private int nextTaskId;

		public TasksServiceAgent() : base("Ellavio.SOA.ServiceAgent.TaskOnlineProxy")
		{
			// Temporary ids count down from -100, apart from the ids the server gives.
			nextTaskId = -100;
		}

		public TaskInfo GetTasks(string callerName)
		{
			TaskInfo taskInfo = null;
			RequestInfo requestInfo = null;
			try
			{
				lock (cacheLock)
				{
					taskInfo = (TaskInfo)offlineBlockBuilderInstance.ReferenceDataCache.Retrieve(CacheKey);
				}

				// Offline with nothing cached, nothing is requested and null is returned.
				if (taskInfo == null && loginInstance.IsOnline)
				{
					requestInfo = GetRequestInfo();
					SetRequestInfo(requestInfo, true, RequestAction.List, null, "GetTasks", CacheKey, callerName);
					RequestData(requestInfo);

					lock (cacheLock)
					{
						taskInfo = (TaskInfo)offlineBlockBuilderInstance.ReferenceDataCache.Retrieve(CacheKey);
					}
				}
			}
			catch (Exception e)
			{
				throw new ServiceAgentException("GetTasks failed", e, ServiceAgentExceptionType.ServiceFailure);
			}
			finally
			{
				if (requestInfo != null)
					ReturnRequestInfo(requestInfo);
			}

			return taskInfo;
		}

		public int AddTask(string callerName, string subject, string description, DateTime dueDate, TaskStatus status)
		{
			int taskId;
			lock (this)
				taskId = nextTaskId--;

			TaskInfo taskInfo = CreateTaskInfo(taskId, subject, description, dueDate, status, DateTime.MinValue);
			RequestInfo result = SendTask(callerName, RequestAction.Create, "AddTask", taskInfo, taskId);

			return result == null ? taskId : (int)result.NewId;
		}

		public bool UpdateTask(string callerName, int taskId, string subject, string description, DateTime dueDate, TaskStatus status, DateTime completionDate)
		{
			TaskInfo taskInfo = CreateTaskInfo(taskId, subject, description, dueDate, status, completionDate);
			SendTask(callerName, RequestAction.Update, "UpdateTask", taskInfo, taskId);

			return true;
		}

		public bool DeleteTask(string callerName, int taskId)
		{
			TaskInfo taskInfo = CreateTaskInfo(taskId, null, null, DateTime.MinValue, TaskStatus.NotStarted, DateTime.MinValue);
			SendTask(callerName, RequestAction.Delete, "DeleteTask", taskInfo, taskId);

			return true;
		}

		/// <summary>
		/// Sends one task write. Online it waits for the server and returns its RequestInfo, and a
		/// failure the server reports is raised; offline the cache takes the change at once and
		/// the queued request is sent when the connection returns.
		/// </summary>
		private RequestInfo SendTask(string callerName, RequestAction action, string methodName, TaskInfo taskInfo, int taskId)
		{
			RequestInfo requestInfo = null;
			RequestInfo result = null;
			try
			{
				bool isOnline = loginInstance.IsOnline;
				requestInfo = GetRequestInfo();
				SetRequestInfo(requestInfo, isOnline, action, new object[] { taskInfo }, methodName, CacheKey, callerName);
				requestInfo.NewId = taskId;

				if (!isOnline)
				{
					lock (cacheLock)
					{
						if (action == RequestAction.Create)
							AddToCache(requestInfo);
						else
							UpdateCacheEntry(requestInfo, action == RequestAction.Update);
					}
				}

				result = (RequestInfo)SendData(requestInfo);
			}
			catch (Exception e)
			{
				throw new ServiceAgentException(methodName + " failed", e, ServiceAgentExceptionType.ServiceFailure);
			}
			finally
			{
				if (requestInfo != null)
					ReturnRequestInfo(requestInfo);
			}

			if (result != null && !result.Success)
				throw new ServiceAgentException(result.FailureReason, null, ServiceAgentExceptionType.ServiceFailure);

			return result;
		}

		private static TaskInfo CreateTaskInfo(int taskId, string subject, string description, DateTime dueDate, TaskStatus status, DateTime completionDate)
		{
			TaskInfo taskInfo = new TaskInfo();
			TaskInfo.TaskListRow taskList = taskInfo.TaskList.NewTaskListRow();
			taskInfo.TaskList.AddTaskListRow(taskList);

			TaskInfo.TaskRow task = taskInfo.Task.NewTaskRow();
			task.TaskListRow = taskList;
			task.TaskId = taskId;
			task.Type = "Personal";
			task.Status = (int)status;
			if (subject != null)
				task.Subject = subject;
			if (description != null)
				task.Description = description;
			if (dueDate != DateTime.MinValue)
				task.DueDate = dueDate;
			if (completionDate != DateTime.MinValue)
				task.CompletionDate = completionDate;
			taskInfo.Task.AddTaskRow(task);

			return taskInfo;
		}

		public override void ClearCache(string callerName)
		{
			try
			{
				lock (cacheLock)
				{
					offlineBlockBuilderInstance.ReferenceDataCache.Remove(CacheKey);
				}
			}
			catch
			{
				// the cache is already empty
			}
		}

		protected override MessageEventArgs FormatMessage(RequestInfo requestInfo)
		{
			string taskId = "";
			string newId = "";
			MessageType messageType = requestInfo.Success ? MessageType.Information : MessageType.Error;

			// A write names its task (the old id) and the id the server gave; a list names none.
			if (requestInfo.Arguments != null)
			{
				taskId = ((TaskInfo)requestInfo.Arguments[0]).Task[0].TaskId.ToString(CultureInfo.InvariantCulture);
				if (requestInfo.NewId != null)
					newId = requestInfo.NewId.ToString();
			}

			return new MessageEventArgs(taskId, newId, RequestCategory.Task, requestInfo.Action,
				requestInfo.RequestSubAction, requestInfo.FailureReason, messageType, requestInfo.CallerId);
		}

		protected override void RefreshCache(RequestInfo requestInfo)
		{
			TaskInfo taskInfo = (TaskInfo)requestInfo.Results;
			if (taskInfo != null)
			{
				try
				{
					ClearCache(requestInfo.CallerId);
					offlineBlockBuilderInstance.ReferenceDataCache.Store(CreateCacheDefinition(), taskInfo);
				}
				catch (Exception e)
				{
					Trace.WriteLine("Error putting the tasks into the cache: " + e.Message);
				}
			}
		}

		/// <summary>
		/// A new task replaces its row under the temporary id with one under the server's id.
		/// </summary>
		protected override void AddToCache(RequestInfo requestInfo)
		{
			UpdateCacheEntry(requestInfo, true);
		}

		/// <summary>
		/// Takes the task's row out of the cached list by its old id and, when replacing, puts the
		/// sent row back under NewId.
		/// </summary>
		protected override void UpdateCacheEntry(RequestInfo requestInfo, bool replacing)
		{
			if (!requestInfo.Success && requestInfo.ConnectionStateIsOnline)
				return;

			try
			{
				TaskInfo.TaskRow sent = ((TaskInfo)requestInfo.Arguments[0]).Task[0];
				TaskInfo cached = (TaskInfo)offlineBlockBuilderInstance.ReferenceDataCache.Retrieve(CacheKey);
				// With no list cached there is nothing to keep in step; one row would pass for the whole list.
				if (cached == null)
					return;

				// The server keeps a task's type on update.
				string type = sent.Type;
				foreach (TaskInfo.TaskRow row in cached.Task.Select("TaskId = " + sent.TaskId.ToString(CultureInfo.InvariantCulture)))
				{
					type = row.Type;
					cached.Task.RemoveTaskRow(row);
				}

				if (replacing)
				{
					TaskInfo.TaskRow row = cached.Task.NewTaskRow();
					// By name: a TaskInfo read back from the cache or queue holds its columns in another order.
					foreach (System.Data.DataColumn column in sent.Table.Columns)
						row[column.ColumnName] = sent[column];
					row.TaskListRow = cached.TaskList[0];
					row.TaskId = (int)requestInfo.NewId;
					row.Type = type;
					cached.Task.AddTaskRow(row);
				}

				offlineBlockBuilderInstance.ReferenceDataCache.Store(CreateCacheDefinition(), cached);
			}
			catch (Exception e)
			{
				Trace.WriteLine("Error updating the cached tasks: " + e.Message);
			}
		}

		/// <summary>
		/// The cached list is refreshed from the server through GetTasks.
		/// </summary>
		private ReferenceDataDefinition CreateCacheDefinition()
		{
			RequestInfo refreshRequest = new RequestInfo();
			SetRequestInfo(refreshRequest, true, RequestAction.List, null, "GetTasks", CacheKey, "Cache");

			return new ReferenceDataDefinition(CacheKey,
				SystemConfigurationInfo.Instance.GetRefreshExpiration(DefaultSystemIndentifiers.TaskSystem),
				new OnlineProxyContext(refreshRequest.OnlineProxyAssemblyName, refreshRequest.OnlineProxyClassName, refreshRequest.OnlineProxyMethodName),
				refreshRequest);
		}
	}
}

/*
 * Carries task create, update, delete and list operations from the client's TaskInfo data sets to
 * the task system's web services, and writes each outcome back into the RequestInfo carried by the
 * payload. AddTask, UpdateTask and DeleteTask read the RequestInfo from the payload's RequestData
 * and take the first Task row of the TaskInfo in Arguments[0]. They return the same payload with
 * Results set to the request. GetTasks instead works on a ReferenceCacheDataPayload: it lists the
 * user's tasks, then calls GetTask once per listed id to build a new TaskInfo. Every call targets
 * the TaskSystem server URL with a UsernameToken built from the logged-in user's id and auth
 * token, and service failures are recorded as Success false with the exception message.
 */
using System;
using System.Diagnostics;
using System.Globalization;

using Microsoft.ApplicationBlocks.SmartClient.Offline;
using Microsoft.Web.Services2.Security.Tokens;

using Ellavio.Common;


namespace Ellavio.SOA.ServiceAgent
{
	public class TaskOnlineProxy
	{
		private UserLogin			loginInstance;
		private SystemConfigurationInfo config;


		/// <summary>
		/// Both singletons are captured once at construction and reused by every call on this
		/// instance.
		/// </summary>
		public TaskOnlineProxy()
		{
			loginInstance = UserLogin.Instance;
			config = SystemConfigurationInfo.Instance;
		}


		#region AddTask


		/// <summary>
		/// Creates a task on the server from the first Task row and records the server's new id in
		/// request.NewId.
		/// </summary>
		public Payload AddTask( Payload refDataPayload ) 
		{

			RequestInfo request = null;
			TaskInfo			taskInfo = null;
			TaskInfo.TaskRow	taskRow = null;

			try
			{
				request = (RequestInfo)refDataPayload.RequestData;

				// Only Arguments[0] is read, and only its first Task row, so any further rows are
				// not sent.
				taskInfo = (TaskInfo)request.Arguments[0];

				taskRow = taskInfo.Task[0];


				Ellavio.SOA.ServiceAgent.BluePrintAddTask.AddTaskRequest soAddTaskRequest = new Ellavio.SOA.ServiceAgent.BluePrintAddTask.AddTaskRequest();
				soAddTaskRequest.Task = new Ellavio.SOA.ServiceAgent.BluePrintAddTask.AddTaskRequestTask();

				// Optional columns are copied only when set, and DueDateSpecified false keeps
				// DueDate out of the serialized request.
				if (!taskRow.IsDescriptionNull() )
					soAddTaskRequest.Task.Description = taskRow.Description;

				if (!taskRow.IsDueDateNull() )
				{
					soAddTaskRequest.Task.DueDate = taskRow.DueDate;
					soAddTaskRequest.Task.DueDateSpecified = true;
				}
				else
					soAddTaskRequest.Task.DueDateSpecified = false;

				// Status is stored as an int, so it is cast to TaskStatus and its name parsed into
				// the service enum; a name with no exact match there makes Enum.Parse throw, and
				// the add fails.
				soAddTaskRequest.Task.Status = (Ellavio.SOA.ServiceAgent.BluePrintAddTask.AddTaskRequestTaskStatus) Enum.Parse ( typeof( Ellavio.SOA.ServiceAgent.BluePrintAddTask.AddTaskRequestTaskStatus) , ((TaskStatus)taskRow.Status).ToString());
				
				// Type is a string column, parsed case-sensitively into the service enum; an
				// unknown name throws and ends in the failure branch.
				soAddTaskRequest.Task.Type = (Ellavio.SOA.ServiceAgent.BluePrintAddTask.AddTaskRequestTaskType) Enum.Parse(typeof(Ellavio.SOA.ServiceAgent.BluePrintAddTask.AddTaskRequestTaskType), taskRow.Type);
				soAddTaskRequest.Task.Subject = taskRow.Subject;
				soAddTaskRequest.Employee = new Ellavio.SOA.ServiceAgent.BluePrintAddTask.AddTaskRequestEmployee();
				soAddTaskRequest.Employee.Id = loginInstance.UserId;
				
				Ellavio.SOA.ServiceAgent.BluePrintAddTask.AddTaskServiceWse service = new Ellavio.SOA.ServiceAgent.BluePrintAddTask.AddTaskServiceWse();
				service.Url = UrlConverter.UpdateUrl(service.Url, config.GetServerUrl(DefaultSystemIndentifiers.TaskSystem));
				
				// The user id, in current-culture format, acts as user name and the auth token as
				// password, sent in plain text; Clear leaves this the only token on the request.
				UsernameToken utoken = new UsernameToken( loginInstance.UserId.ToString(NumberFormatInfo.CurrentInfo), loginInstance.AuthToken, PasswordOption.SendPlainText);
				service.RequestSoapContext.Security.Tokens.Clear();
				service.RequestSoapContext.Security.Tokens.Add(utoken);
				service.PreAuthenticate = true;

				Ellavio.SOA.ServiceAgent.BluePrintAddTask.AddTaskResponse serviceResponse = service.AddTask(soAddTaskRequest);
				
				// Only NewId carries the server's id; Results is the caller's TaskInfo as passed
				// in, with its TaskId unchanged.
				request.NewId = serviceResponse.Task.Id;
				request.Success = true;
				request.FailureReason = null;
				request.Results = taskInfo;
			}
			catch(Exception e)
			{
				// A missing argument or Task row lands here and is recorded as a failure with the
				// exception message.
				request.Success = false;
				request.FailureReason = e.Message;
			}


			// Results is set on the payload in both outcomes, so the caller reads the outcome from
			// request.Success.
			refDataPayload.Results = request;
			return refDataPayload;
		}
		#endregion

		#region UpdateTask

		/// <summary>
		/// Sends the first Task row's id, subject, optional description and due date, status and
		/// completion date for the logged-in user.
		/// </summary>
		public Payload UpdateTask( Payload refDataPayload ) 
		{
			RequestInfo request = null;
			TaskInfo			taskInfo = null;
			TaskInfo.TaskRow	taskRow = null;

			try
			{
				request = (RequestInfo)refDataPayload.RequestData;

				taskInfo = (TaskInfo)request.Arguments[0];

				taskRow = taskInfo.Task[0];



				Ellavio.SOA.ServiceAgent.BluePrintUpdateTask.UpdateTaskRequest soUpdateTaskRequest = new Ellavio.SOA.ServiceAgent.BluePrintUpdateTask.UpdateTaskRequest();
				soUpdateTaskRequest.Task = new Ellavio.SOA.ServiceAgent.BluePrintUpdateTask.UpdateTaskRequestTask();
				soUpdateTaskRequest.Task.Id = taskRow.TaskId;
				soUpdateTaskRequest.Task.Subject = taskRow.Subject;
				
				if (!taskRow.IsDescriptionNull() )
					soUpdateTaskRequest.Task.Description = taskRow.Description;

				if (!taskRow.IsDueDateNull() )
				{
					soUpdateTaskRequest.Task.DueDate = taskRow.DueDate;
					soUpdateTaskRequest.Task.DueDateSpecified = true;
				}
				else
					soUpdateTaskRequest.Task.DueDateSpecified = false;

				// Unlike AddTask, the status goes to the service as the TaskStatus name string,
				// not as a service enum.
				soUpdateTaskRequest.Task.Status = ((TaskStatus)taskRow.Status).ToString();
				
				// A Completed row must have CompletionDate set, because the typed row getter
				// throws on a null column. Other statuses send no completion date: the
				// DateTime.Now placeholder is dropped because CompletedDateSpecified is false.
				if  ( soUpdateTaskRequest.Task.Status == TaskStatus.Completed.ToString())
				{
					soUpdateTaskRequest.Task.CompletedDate = taskRow.CompletionDate;
					soUpdateTaskRequest.Task.CompletedDateSpecified = true;
				}
				else
				{
					soUpdateTaskRequest.Task.CompletedDate = DateTime.Now;
					soUpdateTaskRequest.Task.CompletedDateSpecified = false;
				}
				
				soUpdateTaskRequest.Employee = new Ellavio.SOA.ServiceAgent.BluePrintUpdateTask.UpdateTaskRequestEmployee();
				soUpdateTaskRequest.Employee.Id = loginInstance.UserId;
				
				Ellavio.SOA.ServiceAgent.BluePrintUpdateTask.UpdateTaskServiceWse service = new Ellavio.SOA.ServiceAgent.BluePrintUpdateTask.UpdateTaskServiceWse();
				service.Url = UrlConverter.UpdateUrl(service.Url, config.GetServerUrl(DefaultSystemIndentifiers.TaskSystem));
			
				UsernameToken utoken = new UsernameToken( loginInstance.UserId.ToString(NumberFormatInfo.CurrentInfo), loginInstance.AuthToken, PasswordOption.SendPlainText);
				service.RequestSoapContext.Security.Tokens.Clear();
				service.RequestSoapContext.Security.Tokens.Add(utoken);
				service.PreAuthenticate = true;

				Ellavio.SOA.ServiceAgent.BluePrintUpdateTask.UpdateTaskResponse serviceResponse = service.UpdateTask(soUpdateTaskRequest);
				
				// The response body is not inspected; reaching this line counts as success, and
				// Results is the unchanged TaskInfo.
				request.Success = true;
				request.FailureReason = null;
				request.Results = taskInfo;
			}
			catch(Exception e)
			{
				request.Success = false;
				request.FailureReason = e.Message;

			}


			refDataPayload.Results = request;
			return refDataPayload;
		}

		#endregion

		#region DeleteTask

		/// <summary>
		/// Deletes the task whose id is on the first Task row; only that id and the user's id go to
		/// the service.
		/// </summary>
		public Payload DeleteTask( Payload refDataPayload ) 
		{
			TaskInfo				taskInfo = null;
			TaskInfo.TaskRow	taskRow = null;
			RequestInfo request = null;

			try
			{
				request = (RequestInfo)refDataPayload.RequestData;
				taskInfo = (TaskInfo)request.Arguments[0];
				taskRow = taskInfo.Task[0];
				
				int						taskId = taskRow.TaskId;

				// Ids of zero or below are refused without a network call; for example, TaskId 0
				// ends with FailureReason "Invalid TaskId".
				if (taskId > 0)
				{
					Ellavio.SOA.ServiceAgent.BluePrintDeleteTask.DeleteTaskRequest soDeleteTaskRequest = new Ellavio.SOA.ServiceAgent.BluePrintDeleteTask.DeleteTaskRequest();
					soDeleteTaskRequest.Task = new Ellavio.SOA.ServiceAgent.BluePrintDeleteTask.DeleteTaskRequestTask();
					soDeleteTaskRequest.Task.Id = taskId;
					soDeleteTaskRequest.Employee = new Ellavio.SOA.ServiceAgent.BluePrintDeleteTask.DeleteTaskRequestEmployee();
					soDeleteTaskRequest.Employee.Id = loginInstance.UserId;
					
					Ellavio.SOA.ServiceAgent.BluePrintDeleteTask.DeleteTaskServiceWse service = new Ellavio.SOA.ServiceAgent.BluePrintDeleteTask.DeleteTaskServiceWse();
					service.Url = UrlConverter.UpdateUrl(service.Url, config.GetServerUrl(DefaultSystemIndentifiers.TaskSystem));
					
					UsernameToken utoken = new UsernameToken( loginInstance.UserId.ToString(NumberFormatInfo.CurrentInfo), loginInstance.AuthToken, PasswordOption.SendPlainText);
					service.RequestSoapContext.Security.Tokens.Clear();
					service.RequestSoapContext.Security.Tokens.Add(utoken);
					service.PreAuthenticate = true;

					// Nothing from the call is used, so success means only that it did not throw.
					service.DeleteTask(soDeleteTaskRequest);
					request.Success = true;
					request.FailureReason = null;
					request.Results = taskInfo;
				}
				else
				{
					request.Success = false;
					request.FailureReason = "Invalid TaskId";
				}
			}
			catch(Exception e)
			{
				request.Success = false;
				request.FailureReason = e.Message;
			}


			refDataPayload.Results = request;
			return refDataPayload;

		}

		#endregion

		#region GetTasks

		/// <summary>
		/// Lists the user's tasks for the cache: the RequestInfo comes from the cache payload's
		/// data definition, and the built TaskInfo is returned through UpdateDataToReturn.
		/// </summary>
		public Payload GetTasks( Payload refPayload ) 
		{
			RequestInfo request      = null;
			ReferenceCacheDataPayload cachePayload = refPayload as ReferenceCacheDataPayload;

			try
			{
				request = (RequestInfo)cachePayload.DataDefinition.AssociatedRequestData;

				Ellavio.SOA.ServiceAgent.BluePrintGetTasks.GetTasksServiceWse service = new Ellavio.SOA.ServiceAgent.BluePrintGetTasks.GetTasksServiceWse();
				// Unlike the add, update and delete calls, the list and detail calls also send the
				// process's default network credentials.
				service.Credentials = System.Net.CredentialCache.DefaultCredentials;
				service.Url = UrlConverter.UpdateUrl(service.Url, config.GetServerUrl(DefaultSystemIndentifiers.TaskSystem));
				
				UsernameToken utoken = new UsernameToken( loginInstance.UserId.ToString(NumberFormatInfo.CurrentInfo), loginInstance.AuthToken, PasswordOption.SendPlainText);
				service.RequestSoapContext.Security.Tokens.Clear();
				service.RequestSoapContext.Security.Tokens.Add(utoken);
				service.PreAuthenticate = true;
			
				Ellavio.SOA.ServiceAgent.BluePrintGetTasks.GetTasksRequestEmployee soRequestEmployee = new Ellavio.SOA.ServiceAgent.BluePrintGetTasks.GetTasksRequestEmployee();
				soRequestEmployee.Id = loginInstance.UserId;			
				// All three statuses are requested, so completed tasks are listed alongside open
				// ones.
				soRequestEmployee.Status = new string[]{TaskStatus.NotStarted.ToString(),TaskStatus.InProgress.ToString(), TaskStatus.Completed.ToString()};

				Ellavio.SOA.ServiceAgent.BluePrintGetTasks.GetTasksRequest soRequest = new Ellavio.SOA.ServiceAgent.BluePrintGetTasks.GetTasksRequest();
				soRequest.Employee = soRequestEmployee;	

				Ellavio.SOA.ServiceAgent.BluePrintGetTasks.GetTasksResponse response = service.GetTasks(soRequest);

				// Of each listed task only its Id is used here; the details come from one GetTask
				// call per id.
				Ellavio.Common.TaskInfo results = GetTaskInfoFromTasksResponse(response, request);
				Trace.WriteLine("Get Tasks Success");
				
				request.Results = results;
				request.Success = true;
				

			}
			catch(Exception e)
			{
				Trace.WriteLine("Get Tasks Error: " + e.Message );
				request.Success = false;
				request.FailureReason = e.Message;
				
			}

			// Results is set only on success; on failure the request keeps whatever Results it
			// already held, with Success false.
			cachePayload.UpdateDataToReturn(request);

			return cachePayload;
		}

		/// <summary>
		/// A task whose detail fetch fails fails the whole GetTasks request, and an empty response
		/// still yields one TaskList row.
		/// </summary>
		private Ellavio.Common.TaskInfo GetTaskInfoFromTasksResponse( Ellavio.SOA.ServiceAgent.BluePrintGetTasks.GetTasksResponse response, RequestInfo request)
		{
			Ellavio.Common.TaskInfo results = null;

			results = new TaskInfo();
			// Every Task row built below links to this single parent TaskList row.
			TaskInfo.TaskListRow taskList = results.TaskList.NewTaskListRow();
			results.TaskList.AddTaskListRow(taskList);

			foreach (Ellavio.SOA.ServiceAgent.BluePrintGetTasks.GetTasksResponseTask responseTask in response.Tasks)
			{
				// A row is created for every listed task but added to the table only when the
				// detail call returns a task, so a null detail is skipped.
				TaskInfo.TaskRow task = results.Task.NewTaskRow();
				task.TaskListRow = taskList;

				Ellavio.SOA.ServiceAgent.BluePrintGetTask.GetTaskResponseTask getTask = GetTask(responseTask.Id, request);
				if (getTask!=null)
				{
					task.TaskId = getTask.Id;
					task.Subject = getTask.Subject;
					task.Description = getTask.Description;
					// Dates the detail response leaves out stay null.
					if (getTask.DueDateSpecified)
						task.DueDate = getTask.DueDate;
					if (getTask.CompletedDateSpecified)
						task.CompletionDate = getTask.CompletedDate;
					task.Type = getTask.Type;

					// The status text is parsed case-insensitively, so "inprogress" and
					// "InProgress" both give TaskStatus.InProgress, which is stored as its int
					// value; an unknown name throws.
					task.Status = (int)(TaskStatus)Enum.Parse(typeof(TaskStatus),getTask.Status, true );
					results.Task.AddTaskRow(task);
				}
			}

			return results;
		}

		/// <summary>
		/// A failure, whether from the network, authorization or a missing task, is thrown to the
		/// caller.
		/// </summary>
		private Ellavio.SOA.ServiceAgent.BluePrintGetTask.GetTaskResponseTask GetTask(int taskId, RequestInfo request)
		{
			Ellavio.SOA.ServiceAgent.BluePrintGetTask.GetTaskResponseTask taskResponse = null;

			Ellavio.SOA.ServiceAgent.BluePrintGetTask.GetTaskServiceWse service = new Ellavio.SOA.ServiceAgent.BluePrintGetTask.GetTaskServiceWse();
			service.Credentials = System.Net.CredentialCache.DefaultCredentials;
			service.Url = UrlConverter.UpdateUrl(service.Url, config.GetServerUrl(DefaultSystemIndentifiers.TaskSystem));
			
			UsernameToken utoken = new UsernameToken( loginInstance.UserId.ToString(NumberFormatInfo.CurrentInfo), loginInstance.AuthToken, PasswordOption.SendPlainText);
			service.RequestSoapContext.Security.Tokens.Clear();
			service.RequestSoapContext.Security.Tokens.Add(utoken);
			service.PreAuthenticate = true;

			Ellavio.SOA.ServiceAgent.BluePrintGetTask.GetTaskRequestTask soTask = new Ellavio.SOA.ServiceAgent.BluePrintGetTask.GetTaskRequestTask();
			soTask.Id = taskId;
			Ellavio.SOA.ServiceAgent.BluePrintGetTask.GetTaskRequestEmployee soEmployee = new Ellavio.SOA.ServiceAgent.BluePrintGetTask.GetTaskRequestEmployee();
			soEmployee.Id = loginInstance.UserId;
			Ellavio.SOA.ServiceAgent.BluePrintGetTask.GetTaskRequest soRequest = new Ellavio.SOA.ServiceAgent.BluePrintGetTask.GetTaskRequest();
			soRequest.Employee = soEmployee;
			soRequest.Task = soTask;
			
			Ellavio.SOA.ServiceAgent.BluePrintGetTask.GetTaskResponse response = service.GetTask(soRequest);
		
			// A response whose Task is null returns null, which GetTaskInfoFromTasksResponse then
			// skips.
			taskResponse = response.Task;

			return taskResponse;
		}

	

	#endregion
	}
}

/*
 * Exposes a COM-visible object, registered by ProgId with a dual interface, that script in an
 * Outlook page can create to reach a service agent proxy and an Outlook task folder. A single
 * proxy, its ready flag, the root and task folders and an id-to-entry-id map live in static
 * fields, so every instance shares them. Init must set the folders before any folder member works.
 * SynchronizeTasks rebuilds the task folder from the agent's tasks and fills the map, which
 * FindEllavioTask and the folder update and delete members then read. The Get...AsHtml methods
 * fetch a dataset, add computed columns, filter it through a DataView and render a DataList with
 * the private templates into an HTML string. Most public members trace and swallow exceptions, so
 * callers get 0, false, null or an empty string rather than an error.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.UI;
using System.Windows.Forms;
using System.Web.UI.WebControls;
using Ellavio.Common;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using Ellavio.ServiceAgent.Client;
using Exception = System.Exception;
using Control = System.Web.UI.Control;

namespace Ellavio.OutlookAddin.Today
{
	#region TodayProxyWrapper
	//
	// TodayProxyWrapper
	//	
	[ProgId("EllavioOutlookAddInToday.ServiceAgentProxyClientWrapper"),
	ClassInterface(ClassInterfaceType.AutoDual),
	ComVisible(true),
	Guid("7AECDB69-A8E4-4a69-8CAA-06754C0445C9")]
	public class TodayProxyWrapper
	{
		#region Declarations
		
		/// <summary>
		/// Passed to the proxy's Initialize call as the name of this client; every instance uses
		/// the same value.
		/// </summary>
		const string clientName = "Outlook Add-in, Today Page";

		/// <summary>
		/// Init sets these, and they are shared by all instances and by the nested task template,
		/// which reads ellavioTaskFolder directly. Until Init succeeds they are null, so
		/// folder-based members fail inside their catch blocks, and the two folder path properties,
		/// which have no catch, throw to the caller.
		/// </summary>
		public static Microsoft.Office.Interop.Outlook.MAPIFolder ellavioRootFolder;
		public static Microsoft.Office.Interop.Outlook.MAPIFolder ellavioTaskFolder;

		/// <summary>
		/// Captured from the creating thread in the constructor and used only to format the
		/// StringWriter in GetControlAsHtml.
		/// </summary>
		CultureInfo _cultureInfo = null;

		/// <summary>
		/// The proxy and its ready flag are static, so one proxy serves every instance in the
		/// process. InitializeProxy assigns _SAProxy before calling Initialize, so after a failed
		/// start _SAProxy can be non-null while _serviceAgentInitialized stays false;
		/// ServiceAgentAvailable checks both.
		/// </summary>
		private static ServiceAgentProxy _SAProxy = null;		
		private static bool _serviceAgentInitialized = false;

		/// <summary>
		/// Used only to build the OutlookUtil in Init; RefreshTasksOnPage reaches the application
		/// through ellavioRootFolder.Application instead.
		/// </summary>
		private Microsoft.Office.Interop.Outlook.Application _outlookApp = null;

		/// <summary>
		/// Maps a service task id (a boxed int key) to the entry id string of its item in the task
		/// folder. SynchronizeTasks clears and rebuilds it, UpdateTaskIdNumber rekeys one entry,
		/// and FindEllavioTask reads it. A task not yet synchronized has no entry and cannot be
		/// found.
		/// </summary>
		private static System.Collections.Hashtable _entryIds = new System.Collections.Hashtable();
		#endregion

		#region Constructors
		public TodayProxyWrapper()
		{
			// Because the flag is static, the proxy is started by the first instance in the
			// process, and again by each new instance while no start has succeeded.
			_cultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
			if (!_serviceAgentInitialized)
				InitializeProxy();
		}
		#endregion
		
		#region Object Model Wrapper Properties
		/// <summary>
		/// Hidden from COM, so only managed callers get the shared proxy; it is null until the
		/// first InitializeProxy call.
		/// </summary>
		[CLSCompliant(false), ComVisible(false)]
		public ServiceAgentProxy serviceAgentProxy
		{ get { return _SAProxy; } }

		/// <summary>
		/// Must run before any member that uses the task or root folder. It overwrites the static
		/// folders for every instance; if a lookup throws, the trace records it and a folder
		/// already assigned keeps its new value while the other keeps its old one.
		/// </summary>
		public void Init(Microsoft.Office.Interop.Outlook.Application application)
		{
			EllavioTrace.TraceMStart(application);
			try
			{
                _outlookApp = application;
                OutlookUtil outlookUtility = new OutlookUtil(_outlookApp);
                ellavioRootFolder = outlookUtility.GetEllavioFolder();
                ellavioTaskFolder = outlookUtility.GetEllavioTaskFolder();
			}
			catch(Exception ex)
			{
				EllavioTrace.TraceUnhandled(ex);
			}
			finally
			{
				EllavioTrace.TraceMEnd();
			}
		}

		public static Hashtable EntryIds
		{
			get { return _entryIds; }
		}

		public string ApplicationPath
		{
			get
			{
				try
				{
					// Reads the current user's hive read-only. A missing key or a missing
					// InstallDir value falls back to the default directory, and only an exception
					// yields an empty string. WebViewUrl appends a relative path directly, so the
					// stored value is expected to end with a backslash.
					RegistryKey smKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Ellavio\Outlook AddIn", false);
					if (smKey == null)
						return @"C:\Program Files\Ellavio\OutlookAddin\";
					string strUserKey = (string)smKey.GetValue("InstallDir", @"C:\Program Files\Ellavio\OutlookAddin\");
					smKey.Close();
					return strUserKey;
				}
				catch(Exception ex)
				{
					EllavioTrace.TraceUnhandled(ex);
				}

				return string.Empty;
			}
		}

		public string ExpenseReportSolutionPath
		{
			get
			{
				try
				{
					RegistryKey smKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Ellavio\Outlook Addin", false);
					if (smKey == null)
						return @"C:\Program Files\Ellavio\InfoPath Form Templates\ExpenseReport.xsn";
				
					// The template file name is appended directly to the FormTemplates value, so
					// that value must end with a backslash: a value of D:\Forms\ gives
					// D:\Forms\ExpenseReport.xsn, while D:\Forms gives D:\FormsExpenseReport.xsn.
					string strUserKey = (string)smKey.GetValue("FormTemplates", @"C:\Program Files\Ellavio\InfoPath Form Templates\") + @"ExpenseReport.xsn";
					smKey.Close();
					return strUserKey;
				}
				catch(Exception ex)
				{
					EllavioTrace.TraceUnhandled(ex);
				}

				return string.Empty;
			}
		}

		public string ReviewSolutionPath
		{
			get
			{
				try
				{
					RegistryKey smKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Ellavio\Outlook Addin", false);
					if (smKey == null)
						return @"C:\Program Files\Ellavio\InfoPath Form Templates\EmployeeReview.xsn";
				
					// Same lookup, fallbacks and trailing-backslash rule as
					// ExpenseReportSolutionPath, for a different template file.
					string strUserKey = (string)smKey.GetValue("FormTemplates", @"C:\Program Files\Ellavio\InfoPath Form Templates\") + @"EmployeeReview.xsn";
					smKey.Close();
					return strUserKey;
				}
				catch(Exception ex)
				{
					EllavioTrace.TraceUnhandled(ex);
				}

				return string.Empty;
			}
		}

		public string ExpenseReportExcelSolutionPath
		{
			get
			{
				try
				{
					RegistryKey smKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Ellavio\ExpenseReportExcelSolution", false);
					if (smKey == null)
						return @"C:\Program Files\Ellavio\1.0\Smart Client\Ellavio Expense Report Client\ExpenseReportUI.xls";
				
					// Reads a separate key and its InstallDirectory value. The missing-key default
					// is already the full file path, while a present key yields that value with
					// the file name appended.
					string strUserKey = (string)smKey.GetValue("InstallDirectory", @"C:\Program Files\Ellavio\1.0\Smart Client\Ellavio Expense Report Client\") + @"ExpenseReportUI.xls";
					smKey.Close();
					return strUserKey;
				}
				catch(Exception ex)
				{
					EllavioTrace.TraceUnhandled(ex);
				}

				return string.Empty;
			}
		}

		public string ProductCatalogSolutionPath
		{
			get
			{
				try
				{
					RegistryKey smKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Ellavio\Outlook Addin", false);
					if (smKey == null)
						return @"C:\Program Files\Ellavio\InfoPath Form Templates\ProductCatalog.xsn";
				
					// Same FormTemplates rule as the other template paths: the value must end with
					// a backslash.
					string strUserKey = (string)smKey.GetValue("FormTemplates", @"C:\Program Files\Ellavio\InfoPath Form Templates\") + @"ProductCatalog.xsn";
					smKey.Close();
					return strUserKey;
				}
				catch(Exception ex)
				{
					EllavioTrace.TraceUnhandled(ex);
				}

				return string.Empty;
			}
		}
		#endregion
		
		#region ServiceAgent Object Model Wrapper Properties

		public int EmployeeId
		{
			get
			{
				EllavioTrace.TraceMStart();
				int employeeId = 0;
				try
				{
					// Starts the proxy lazily when no earlier start has succeeded. If the start
					// still fails, the proxy is null or not ready, the call below throws into the
					// catch, and the result stays 0.
					if (!_serviceAgentInitialized)
						InitializeProxy();

					CurrentEmployeeInfo currentEmployeeInfoDS = _SAProxy.GetCurrentEmployeeInfoDS();
					if (null != currentEmployeeInfoDS)
					{
						CurrentEmployeeInfo.EmployeeInfoDataTable employeeInfo = currentEmployeeInfoDS.EmployeeInfo;
						// Takes the first row of the employee table. An empty table throws here,
						// so 0 is returned whenever no employee row can be read.
						CurrentEmployeeInfo.EmployeeInfoRow empRow = 
							(CurrentEmployeeInfo.EmployeeInfoRow)employeeInfo.Rows[0];

						employeeId = empRow.ID;
					}
				}
				catch(Exception ex)
				{
					EllavioTrace.TraceUnhandled(ex);
				}
				finally
				{
					EllavioTrace.TraceMEnd(employeeId);
				}
				return employeeId;
			}
		}

		public int ReviewId 
		{
			set
			{
				EllavioTrace.TraceMStart(value);
				try
				{
					// Calls the proxy without checking ServiceAgentAvailable; a null proxy throws
					// into the catch, and the id is not stored.
					_SAProxy.SetCurrentReviewId(value);
				}
				catch(Exception ex)
				{
					EllavioTrace.TraceUnhandled(ex);
				}
				finally
				{
					EllavioTrace.TraceMEnd();
				}
			}
		}

		public int ExpenseReportId 
		{
			set
			{
				EllavioTrace.TraceMStart(value);
				try
				{
					// Same pattern as ReviewId: no availability check, and a failure is only
					// traced.
					_SAProxy.SetCurrentExpenseReportId(value);
				}
				catch(Exception ex)
				{
					EllavioTrace.TraceUnhandled(ex);
				}
				finally
				{
					EllavioTrace.TraceMEnd();
				}
			}
		}

		public string WebViewUrl
		{
			get
			{
				try
				{
					string webViewFileName;
					// When the agent is not ready, the unavailable page is chosen without calling
					// the proxy.
					if (!ServiceAgentAvailable)
						webViewFileName = "unavailable.htm";
					else
					{
						CurrentEmployeeRole[] roles = _SAProxy.GetRoles();

						// Roles are checked in a fixed order and the first match wins: a user
						// holding both Accountant and Manager gets manager.htm, and HR Manager
						// shares that page. A null or empty role list, or one with none of these
						// names, gets employee.htm.
						if (roles != null && roles.Length > 0)
							if (IsInRole(@"Manager", roles))
								webViewFileName = @"manager.htm";
							else if (IsInRole(@"HR Manager", roles))
								webViewFileName = @"manager.htm";
							else if (IsInRole(@"HR Representative", roles))
								webViewFileName = @"humanresources.htm";
							else if (IsInRole(@"Accountant", roles))
								webViewFileName = @"accountant.htm";
							else // employee
								webViewFileName = @"employee.htm";
						else
							webViewFileName = @"employee.htm";
					}

					// Builds a path in the htm folder under ApplicationPath, such as the default
					// install directory plus htm\employee.htm. If ApplicationPath failed and
					// returned empty, the result is the relative path htm\ plus the page name.
					return this.ApplicationPath + @"htm\" + webViewFileName;
				}
				catch(Exception ex)
				{
					EllavioTrace.TraceUnhandled(ex);
				}

				return string.Empty;
			}
		}

		public bool ServiceAgentAvailable
		{
			get
			{
				// Reports only whether a proxy exists and its last start succeeded; it makes no
				// call to the agent and never starts one itself.
				bool available = false;
				try
				{
					if (null == _SAProxy)
						available = false;
					else
						available = _serviceAgentInitialized;
				}
				catch(Exception ex)
				{
					EllavioTrace.TraceUnhandled(ex);
				}

				return available;
			}
		}

		private bool IsInRole(string roleName, CurrentEmployeeRole[] roles)
		{
			// Null or empty role lists and empty role names return false. Names compare with
			// ordinal, case-sensitive equality, so "manager" does not match "Manager".
			if (roles == null || roles.Length == 0)
				return false;

			if (roleName == null || roleName.Length == 0)
				return false;

			for (int i = 0; i < roles.Length; i++)
				if (roles[i].Name == roleName)
					return true;

			return false;
		}

		/// <summary>
		/// COM-visible overload. It fetches the roles from the proxy on each call and returns false
		/// when the proxy is missing or the call throws.
		/// </summary>
		public bool IsInRole(string roleName)
		{
			EllavioTrace.TraceMStart(roleName);
			bool result = false;
			try
			{
				CurrentEmployeeRole[] roles = _SAProxy.GetRoles();
				result = IsInRole(roleName, roles);
			}
			catch(Exception ex)
			{
				EllavioTrace.TraceUnhandled(ex);
			}
			finally
			{
				EllavioTrace.TraceMEnd(result);
			}
			return result;
		}
		#endregion

		#region Object Model Wrapper Properties

		public string TaskFolderPath
		{
			get{ return ellavioTaskFolder.FolderPath; }
		}

		public string RootFolderPath
		{
			get{ return ellavioRootFolder.FolderPath; }
		}

		#endregion

		#region ServiceAgent Object Model Wrapper Methods

		/// <summary>
		/// Create a new SOATask
		/// </summary>
		/// <param name="subject">string - Subject of the task</param>
		/// <param name="description">string - Description (body) of the task</param>
		/// <param name="dueDate">DateTim - When the task is due</param>
		/// <remarks>
		///  Called by Outlook Addin, Form (Task Web Page)
		/// </remarks>
		public int AddSoaTask(string subject, string description, DateTime dueDate)
		{
			// Returns the new id from the agent, or 0 when the agent is unavailable or the call
			// fails; callers cannot tell those two cases apart.
			EllavioTrace.TraceMStart(subject, description, dueDate);
			int taskId = 0;
			try
			{
				if (ServiceAgentAvailable)
					taskId = _SAProxy.AddTask(subject, description, dueDate);
			}
			catch(Exception ex)
			{
				EllavioTrace.TraceUnhandled(ex);
			}
			finally
			{
				EllavioTrace.TraceMEnd(taskId);
			}
			return taskId;
		}

		/// <summary>
		/// Delete a SOATask
		/// </summary>
		/// <param name="taskId">int - the taskId</param>
		/// <remarks>
		///  Called by Outlook Addin, Form (Task Web Page)
		/// </remarks>
		public void DeleteSoaTask(int taskId)
		{
			EllavioTrace.TraceMStart(taskId);
			try
			{
				// When the agent is unavailable the call does nothing and reports nothing.
				if (ServiceAgentAvailable)
					_SAProxy.DeleteTask(taskId);
			}
			catch(Exception ex)
			{
				EllavioTrace.TraceUnhandled(ex);
			}
			finally
			{
				EllavioTrace.TraceMEnd();
			}
		}

		/// <summary>
		/// Delete a Task Folder Task
		/// </summary>
		/// <param name="TaskId">int - the taskId</param>
		/// <remarks>
		///  Synchronization
		/// When a SOA Task is **deleted**
		/// 1) the associated task folder task is found and deleted
		/// Called by OnDeletedTask
		/// </remarks>
		public void DeleteTaskFolderTask(int TaskId)
		{
			EllavioTrace.TraceMStart(TaskId);
			try
			{
				// Works only on items found through _entryIds, so a task that SynchronizeTasks has
				// not yet mapped stays in the folder.
				TaskItem task = this.FindEllavioTask(TaskId);
				if (task != null)
					task.Delete();
			}
			catch(Exception ex)
			{
				EllavioTrace.TraceUnhandled(ex);
			}
			finally
			{
				EllavioTrace.TraceMEnd();
			}
		}

		/// <summary>
		/// Update a SOATask
		/// </summary>
		/// <param name="taskId">int - the taskId</param>
		/// <param name="subject">string - Subject of the task</param>
		/// <param name="description">string - Description (body) of the task</param>
		/// <param name="dueDate">DateTime - When the task is due</param>
		/// <param name="status">Microsoft.Office.Interop.Outlook.OlTaskStatus - status of the task</param>
		/// <remarks>
		/// 1) a task folder task is changed and the SOA updated
		/// Called by OnChangeTask
		/// </remarks>
		[CLSCompliant(false)]
		public void UpdateSoaTask(int taskId, string subject, string description, DateTime dueDate, 
			Microsoft.Office.Interop.Outlook.OlTaskStatus status, DateTime completionDate)
		{
			EllavioTrace.TraceMStart(taskId, subject, description, dueDate, status, completionDate);
			try
			{
				if (ServiceAgentAvailable)
				{
					// The Outlook status is narrowed to the three service states before sending:
					// olTaskDeferred goes as InProgress and olTaskWaiting as NotStarted.
					Ellavio.Common.TaskStatus gtStatus = TodayProxyWrapper.GetEllavioTaskStatus(status);
					_SAProxy.UpdateTask(taskId, subject, description, dueDate, gtStatus, completionDate);
				}
			}	
			catch(Exception ex)
			{
				EllavioTrace.TraceUnhandled(ex);
			}
			finally
			{
				EllavioTrace.TraceMEnd();
			}
		}

		/// <summary>
		/// Update a Task Folder Task
		/// </summary>
		/// <param name="taskId">int - the taskId</param>
		/// <param name="subject">string - Subject of the task</param>
		/// <param name="description">string - Description (body) of the task</param>
		/// <param name="dueDate">DateTime - When the task is due</param>
		/// <param name="status">Microsoft.Office.Interop.Outlook.OlTaskStatus - status of the task</param>
		/// <remarks>
		/// 1) the associated task folder task is updated
		/// </remarks>
		[CLSCompliant(false)]
		public void UpdateTaskFolderTask(int taskId, string subject, string description, DateTime dueDate, 
			Microsoft.Office.Interop.Outlook.OlTaskStatus status, DateTime completionDate)
		{
			EllavioTrace.TraceMStart(taskId, subject, description, dueDate, status, completionDate);
			try
			{
				// Unlike SynchronizeTasks, which skips null columns, this writes all five fields
				// and then saves once. A task with no map entry is ignored.
				TaskItem folderTask = this.FindEllavioTask(taskId);
				if (folderTask != null)
				{
					folderTask.Subject	= subject;
					folderTask.Body		= description;
					folderTask.DueDate	= dueDate;
					folderTask.Status	= status;
					folderTask.DateCompleted = completionDate;
					folderTask.Save();
				}
			}
			catch(Exception ex)
			{
				EllavioTrace.TraceUnhandled(ex);
			}
			finally
			{
				EllavioTrace.TraceMEnd();
			}
		}
		
		/// <summary>
		/// Reload the task web page within Today
		/// </summary>
		/// <remarks>
		///  Synchronization
		///   1) Changing a Task through the Task Folder or View - refreshes the page to reflect the change(s)
		/// </remarks>
		[ComVisible(false)]
		public void RefreshTasksOnPage()
		{
			EllavioTrace.TraceMStart();
			try
			{
				Microsoft.Office.Interop.Outlook.Explorer explorer = ellavioRootFolder.Application.ActiveExplorer();

				// Acts only when the active explorer is showing the root folder; otherwise the
				// call does nothing.
				if (explorer.CurrentFolder.FolderPath == ellavioRootFolder.FolderPath)
				{
					mshtml.HTMLDocument currentHtmlDocument = ((mshtml.HTMLDocument)explorer.HTMLDocument);
					// The element found by this id is replaced whole by setting its outerHTML to a
					// freshly rendered task list, which calls the agent again. If the element is
					// missing, nothing changes.
					mshtml.IHTMLElement myTasksElement = ((mshtml.DispHTMLDocument)currentHtmlDocument).getElementById("my-Tasks");
					if (myTasksElement != null)
						myTasksElement.outerHTML = GetTasksAsHtml();
				}
			}
			catch(Exception ex)
			{
				EllavioTrace.TraceUnhandled(ex);
			}
			finally
			{
				EllavioTrace.TraceMEnd();
			}
		}

		/// <summary>
		/// Find a Task Folder Task by the SOA Task ID
		/// </summary>
		/// <param name="taskId">int - the SOA Task ID</param>
		/// <remarks>
		///  1) uses the SOA Task Id number to look up the stored entry id of the task folder item
		/// </remarks>
		[CLSCompliant(false)]
		public TaskItem FindEllavioTask(int taskId)
		{
			EllavioTrace.TraceMStart(taskId);
			TaskItem taskItem = null;
			try
			{
			// Resolves only through the map, never by searching the folder; the entry id is then
			// turned back into an item through the folder's session. A result that is not a task
			// item fails the cast, and null is returned.
			string id = _entryIds.ContainsKey(taskId) ? _entryIds[taskId].ToString() : string.Empty;

			if (id.Length > 0) taskItem = (TaskItem)ellavioTaskFolder.Session.GetItemFromID(id, Missing.Value);
			}
			catch(Exception ex)
			{
				EllavioTrace.TraceUnhandled(ex);
			}
			finally
			{
				EllavioTrace.TraceMEnd(taskItem);
			}
			return taskItem;
		}

		/// <summary>
		/// Changes the TaskId number of the SOA task
		/// </summary>
		/// <param name="currentTaskId">int - the current SOA Task ID</param>
		/// <param name="newTaskId">int - the new task id</param>
		/// <remarks>
		///  Called by AddUpdateFolderTask
		/// </remarks>
		public void UpdateTaskIdNumber(int currentTaskId, int newTaskId)
		{
			EllavioTrace.TraceMStart(currentTaskId, newTaskId);
			try
			{
				// FindEllavioTask returns null when currentTaskId has no entry, and the next line
				// then throws; the outer catch traces it and the map is left unchanged.
				TaskItem theTask = FindEllavioTask(currentTaskId);
				theTask.UserProperties["SOATaskId"].Value = newTaskId;
				theTask.Save();

				// The map changes only after the item's new property value is saved, so a failed
				// save leaves the old key in place.
				EntryIds.Remove(currentTaskId);
				// Hashtable.Add throws if newTaskId is already mapped; by then the old key is gone
				// and the item already carries the new id.
				EntryIds.Add(newTaskId, theTask.EntryID);
			}
			catch(Exception ex)
			{
				EllavioTrace.TraceUnhandled(ex);
			}
			finally
			{
				EllavioTrace.TraceMEnd();
			}
		}

		[CLSCompliant(false)]
		public TaskInfo.TaskRow GetTaskRow(int TaskId)
		{
			EllavioTrace.TraceMStart(TaskId);
			try
			{
				TaskInfo tasks = null;
				// Fetches the whole task dataset and scans it linearly. Returns null when the
				// agent is unavailable, the id is not found or the call throws.
				if (ServiceAgentAvailable)
					tasks = _SAProxy.GetTasksDS();

				if (tasks != null)
				{
					foreach (TaskInfo.TaskRow tRow in tasks.Task.Rows)
						if (tRow.TaskId == TaskId)
							return tRow;
				}
			}
			catch(Exception ex)
			{
				EllavioTrace.TraceUnhandled(ex);
			}
			finally
			{
				EllavioTrace.TraceMEnd();
			}
			return null;
		}

		/// <summary>
		/// Brings the task folder in step with the user's tasks: a task item per task, known by its
		/// SOATaskId property and filled from the task; items whose task is gone are deleted, and
		/// the entry ids are rebuilt. Offline with no tasks cached, the folder is left as it is.
		/// </summary>
		public void SynchronizeTasks()
		{
			EllavioTrace.TraceMStart();
			try
			{
				TaskInfo tasks = null;
				if (ServiceAgentAvailable)
					tasks = _SAProxy.GetTasksDS();
				// Offline, or when the fetch throws, the method leaves before clearing the map, so
				// the entries from the last run survive.
				if (tasks == null)
					return;

				_entryIds.Clear();
				// Items are copied into a list first, so deleting some of them does not change the
				// collection being walked.
				ArrayList items = new ArrayList();
				foreach (object o in ellavioTaskFolder.Items)
					items.Add(o);
				Hashtable found = new Hashtable();
				foreach (TaskItem item in items)
				{
					// Items without a SOATaskId property, such as those created through
					// CreateTaskFolderTask, are left untouched.
					UserProperty soaTaskId = item.UserProperties["SOATaskId"];
					if (soaTaskId == null)
						continue;
					int taskId = Convert.ToInt32(soaTaskId.Value);
					// The first item for each live task id is kept; an item whose id is no longer
					// in the dataset, or a second item with an id already kept, is deleted. With
					// items tagged 5, 5 and 9 and a row only for 5, the first 5 stays and the
					// second 5 and the 9 are deleted.
					if (TaskRowExists(ref tasks, taskId) && !found.ContainsKey(taskId))
						found[taskId] = item;
					else
						item.Delete();
				}

				// Every row then gets an item: the kept one, or a new item tagged with the row's
				// id as a text property. Null columns leave the item's existing value, and the
				// status goes through GetOutlookTaskStatus.
				foreach (TaskInfo.TaskRow row in tasks.Task)
				{
					TaskItem item = (TaskItem)found[row.TaskId];
					if (item == null)
					{
						item = (TaskItem)ellavioTaskFolder.Items.Add(OlItemType.olTaskItem);
						item.UserProperties.Add("SOATaskId", OlUserPropertyType.olText, false, Missing.Value).Value = row.TaskId;
					}
					if (!row.IsCompletionDateNull())	item.DateCompleted	= row.CompletionDate;
					if (!row.IsStatusNull())			item.Status			= GetOutlookTaskStatus((Ellavio.Common.TaskStatus)row.Status);
					if (!row.IsDescriptionNull())		item.Body			= row.Description;
					if (!row.IsDueDateNull())			item.DueDate		= row.DueDate;
					if (!row.IsSubjectNull())			item.Subject		= row.Subject;
					item.Save();
					// Added after Save so that a new item has its entry id. A TaskId repeated in
					// the dataset makes Add throw and ends the loop with the map only partly
					// rebuilt.
					_entryIds.Add(row.TaskId, item.EntryID);
				}
			}
			catch(Exception ex)
			{
				EllavioTrace.TraceUnhandled(ex);
			}
			finally
			{
				EllavioTrace.TraceMEnd();
			}
		}

		/// <summary>
		/// Brings up a New Task Window for the user
		/// </summary>
		[CLSCompliant(false)]
		public void CreateTaskFolderTask()
		{
			EllavioTrace.TraceMStart();
			try
			{
				// Creates the item in the task folder but neither saves it nor tags it with
				// SOATaskId; Display(false) opens it without blocking and returns at once.
				TaskItem theTask = (TaskItem) ellavioTaskFolder.Items.Add(OlItemType.olTaskItem);
				theTask.Display(false);
			}
			catch(Exception ex)
			{
				EllavioTrace.TraceUnhandled(ex);
			}
			finally
			{
				EllavioTrace.TraceMEnd();
			}
		}
		#endregion

		#region Some Static Helpers
		[CLSCompliant(false)]
		public static OlTaskStatus GetOutlookTaskStatus(Ellavio.Common.TaskStatus SOATaskStatus)
		{
			// Service states map one to one; any other value becomes olTaskNotStarted.
			switch (SOATaskStatus)
			{
				case Ellavio.Common.TaskStatus.Completed:
					return OlTaskStatus.olTaskComplete;
				case Ellavio.Common.TaskStatus.InProgress:
					return OlTaskStatus.olTaskInProgress;
				case Ellavio.Common.TaskStatus.NotStarted:
					return OlTaskStatus.olTaskNotStarted;
				default:
					return OlTaskStatus.olTaskNotStarted;
			}
		}

		[CLSCompliant(false)]
		public static Ellavio.Common.TaskStatus GetEllavioTaskStatus(Microsoft.Office.Interop.Outlook.OlTaskStatus outlookTaskStatus)
		{
			// Outlook's five states fold into three, so a round trip loses detail: olTaskDeferred
			// becomes InProgress and comes back as olTaskInProgress.
			switch (outlookTaskStatus)
			{
				case Microsoft.Office.Interop.Outlook.OlTaskStatus.olTaskDeferred:
					return Ellavio.Common.TaskStatus.InProgress;
				case Microsoft.Office.Interop.Outlook.OlTaskStatus.olTaskWaiting:
					return Ellavio.Common.TaskStatus.NotStarted;
				case Microsoft.Office.Interop.Outlook.OlTaskStatus.olTaskInProgress:
					return Ellavio.Common.TaskStatus.InProgress;
				case Microsoft.Office.Interop.Outlook.OlTaskStatus.olTaskNotStarted:
					return Ellavio.Common.TaskStatus.NotStarted;
				case Microsoft.Office.Interop.Outlook.OlTaskStatus.olTaskComplete:
					return Ellavio.Common.TaskStatus.Completed;
				default:
					return Ellavio.Common.TaskStatus.NotStarted;
			}
		}

        public bool IsOnline
        {
            get 
            {
                // Starts the proxy only when none exists. After a failed start, _SAProxy is set
                // but not ready, so this returns false without retrying.
                if (_SAProxy == null) InitializeProxy();
                if (!_serviceAgentInitialized) return false;
                return _SAProxy.IsOnline;
            }
        }

		public string GetTasksAsHtml()
		{
			EllavioTrace.TraceMStart();
			string tableControlHtml = String.Empty;
			try
			{
				// The wait cursor is reset in finally, whatever the outcome.
				Cursor.Current = Cursors.WaitCursor;
				if (!_serviceAgentInitialized)
					this.InitializeProxy();
			
				TaskInfo tasks = null;
                // Only agent errors are caught here, so the list still renders, empty, when the
                // fetch fails; any other error reaches the outer catch, and the result is an empty
                // string.
                try
                {
                    if (ServiceAgentAvailable)
                        tasks = _SAProxy.GetTasksDS();
                }
                catch(ServiceAgentException ex)
                {
                    EllavioTrace.TraceUnhandled(ex);
                }
                
                // An empty TaskInfo produces a list with only the header row.
                if (null == tasks)
					tasks = new TaskInfo();
				
				//
				// Create the UI
				//
				String[] cols = new String[] {"Task Name", "Due Date", "Status"};
				// Widths are matched to cols by index and become pixel widths in the header
				// template.
				int[] colWidths = new int[] {175, 75, 75};
				DataList tasksGrid = new DataList();
				tasksGrid.BorderWidth = Unit.Pixel(0);
				tasksGrid.GridLines = GridLines.Horizontal;
				tasksGrid.EnableViewState = false;
				tasksGrid.ToolTip = "My Tasks";
				tasksGrid.CssClass = "table-contents";
				tasksGrid.ID = "my-tasks";
				tasksGrid.HeaderTemplate = new EllavioUiHeaderTemplate(cols, colWidths);
				tasksGrid.ItemTemplate = new EllavioTaskItemTemplate();
				tasksGrid.DataSource = tasks.Task.Rows;
				// DataBind fires each row's DataBinding handler, where the cells are actually
				// built, so it must run before rendering.
				tasksGrid.DataBind();

				tableControlHtml = GetControlAsHtml(tasksGrid);
				return tableControlHtml;
			}
			catch(Exception ex)
			{
				EllavioTrace.TraceUnhandled(ex);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
				EllavioTrace.TraceMEnd();
			}
			return tableControlHtml;
		}

		public string GetExpenseReportsAsHtml(int employeeId, bool getEmployees, string Page)
		{
			EllavioTrace.TraceMStart(employeeId, getEmployees, Page);
			string tableControlHtml = String.Empty;
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				bool bFiltered = false;
				if (!_serviceAgentInitialized)
					this.InitializeProxy();

				ExpenseReportInfo expenseReports = null;
                try
                {
                    if (ServiceAgentAvailable)
                        expenseReports = _SAProxy.GetExpenseReportsDS();
                }
                catch(ServiceAgentException ex)
                {
                    // Agent errors here go straight to the trace listeners rather than through
                    // EllavioTrace; the page then shows an empty list.
                    System.Diagnostics.Trace.WriteLine(ex.Source);
                    System.Diagnostics.Trace.WriteLine(ex.Message);
                    System.Diagnostics.Trace.WriteLine(ex.StackTrace);
                }
				
                if (null == expenseReports)
					expenseReports = new ExpenseReportInfo();

				// The five computed columns are added to this fetched table and filled per report,
				// so the grid and the DataView filter can work on flat values instead of related
				// child rows.
				ExpenseReportInfo.ReportDataTable reports = (ExpenseReportInfo.ReportDataTable)(expenseReports.Tables["Report"]);
				
				// add the tallied values
				reports.Columns.Add("EmployeeId",typeof(int));
				reports.Columns.Add("Amount",typeof(decimal));
				reports.Columns.Add("StatusCode",typeof(int));
				reports.Columns.Add("StatusText",typeof(string));
				reports.Columns.Add("Submitted",typeof(DateTime));

				for (int r = 0 ; r < reports.Rows.Count; r++)
				{
					ExpenseReportInfo.ReportRow report = (ExpenseReportInfo.ReportRow)reports.Rows[r];

					// Only the first row of each related table is used. A report lacking any one
					// of them throws here, and the whole method returns an empty string.
					ExpenseReportInfo.EmployeeRow	employee	= report.GetEmployeeRows()[0];
					ExpenseReportInfo.StatusRow		status		= report.GetStatusRows()[0];
					ExpenseReportInfo.PaymentRow	payment		= report.GetPaymentRows()[0];
					ExpenseReportInfo.DatesRow		dates		= report.GetDatesRows()[0];
					ExpenseReportInfo.ItemsRow		items		= report.GetItemsRows()[0];
				
					ExpenseReportInfo._ItemRow[] itemRows = items.GetItemRows();
					decimal amount = new decimal(0);
					// Amount is the sum of the item totals: items of 12.50 and 7.50 give 20.00,
					// and a report with no items gives 0.
					for (int i = 0; i < itemRows.Length; ++i)
						amount += itemRows[i].Total;

					report["EmployeeId"]	= employee.Id;
					report["Amount"]		= amount;
					report["StatusCode"]	= status.Id;
					report["StatusText"]	= status.StatusText;
					report["Submitted"]		= dates.Submitted;
				}
				//
				// Create the UI
				//				
				DataView dataView = null;
				// With an employeeId of 0 or less the whole table is shown unfiltered.
				// getEmployees selects the reports of other employees, otherwise only that
				// employee's own; for id 7 on the humanresources page the filter is "EmployeeId <>
				// 7 AND StatusCode = n", where n is the ManagerApproved value.
				if (employeeId > 0)
				{
					dataView = new DataView(reports);
					bFiltered = true;
					if (getEmployees)
					{
						string filter = "EmployeeId <> " + employeeId.ToString();
						if (Page == "humanresources")
						{
							int ManagerApproved	 =	 (int)ExpenseReportStatus.ManagerApproved;
							filter += " AND StatusCode = " + ManagerApproved.ToString();
						}
						dataView.RowFilter = filter;
					}
					else
						dataView.RowFilter = "EmployeeId = " + employeeId.ToString();
				}

				String[] cols = new String[] {"Report Name", "Amount", "Status", "Submitted"};
				int[] colWidths = new int[] {150, 50, 50, 50};
				DataList expensesGrid = new DataList();
				expensesGrid.BorderWidth = Unit.Pixel(0);
				expensesGrid.GridLines = GridLines.Horizontal;
				expensesGrid.EnableViewState = false;
				expensesGrid.CssClass = "table-contents";
				expensesGrid.HeaderTemplate = new EllavioUiHeaderTemplate(cols, colWidths);
				// The template gets the same flag and page name so that each row can choose its
				// click handler.
				expensesGrid.ItemTemplate = new EllavioExpenseItemTemplate(getEmployees, Page);
				if (bFiltered)
					expensesGrid.DataSource = dataView;
				else
					expensesGrid.DataSource = reports;
				expensesGrid.DataBind();

				tableControlHtml = GetControlAsHtml(expensesGrid);
				return tableControlHtml;
			}
			catch(Exception ex)
			{
				EllavioTrace.TraceUnhandled(ex);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
				EllavioTrace.TraceMEnd();
			}
			return tableControlHtml;
		}

		public string GetReviewsAsHtml(int employeeId, bool getEmployees, string Page)
		{
			EllavioTrace.TraceMStart(employeeId, getEmployees, Page);
			string tableControlHtml = String.Empty;
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				if (!_serviceAgentInitialized)
					this.InitializeProxy();
			
				ReviewInfo reviews = null;
                try
                {
                    if (this.ServiceAgentAvailable)
                        reviews	= _SAProxy.GetReviewsDS();
                }
                catch(ServiceAgentException ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.Message);
                }
				
                if (null == reviews)
					reviews = new ReviewInfo();

				
				// add the tallied values
				ReviewInfo.ReviewDataTable reviewTable = (ReviewInfo.ReviewDataTable)(reviews.Tables["Review"]);
				bool filtered = false;
				DataView dataView = null;

				// Computed columns and filtering apply only when employeeId is non-zero, so
				// negative ids also filter here, unlike the expense list; with 0 the raw table is
				// bound. The item template reads EmployeeName, which exists only on this path.
				if (employeeId != 0)
				{
					reviewTable.Columns.Add("EmployeeId",typeof(int));
					reviewTable.Columns.Add("EmployeeName",typeof(string));
					for (int r = 0 ; r < reviewTable.Rows.Count; r++)
					{
						ReviewInfo.ReviewRow review = (ReviewInfo.ReviewRow)reviewTable.Rows[r];
						ReviewInfo.EmployeeRow employee	= review.GetEmployeeRows()[0];

						// Names are trimmed and joined with one space: " First " and "Last" give
						// "First Last".
						string employeeName = string.Format("{0} {1}", employee.FirstName.Trim(), employee.LastName.Trim());

						review["EmployeeId"]	= employee.EmployeeId;
						review["EmployeeName"]	= employeeName;
					}

					dataView = new DataView(reviewTable);
					if (getEmployees) 
					{
						// Selects other employees' reviews; on the humanresources page only the
						// Save and Complete statuses, for example "EmployeeId <> 7 AND (Status = s
						// OR Status = c)".
						string filter = "EmployeeId <> " + employeeId.ToString();
						if (Page == "humanresources")
						{
							int submitted = (int)ReviewStatus.Save;
							int approved  = (int)ReviewStatus.Complete;
							
							filter += " AND (Status = " + submitted.ToString();  
							filter += " OR Status = " + approved.ToString() + ")";
						}
						dataView.RowFilter = filter;
					}
					else
						dataView.RowFilter = "EmployeeId = " + employeeId.ToString();

					filtered = true;
				}

				//
				// Create the UI
				//				
				String[] cols = new String[] {"Name", "Submitted", "Status"};
				int[] colWidths = new int[] {150, 75, 75};
				DataList reviewsGrid = new DataList();
				reviewsGrid.GridLines = GridLines.Horizontal;
				reviewsGrid.BorderWidth = Unit.Pixel(0);
				reviewsGrid.EnableViewState = false;
				reviewsGrid.CssClass = "table-contents";
				reviewsGrid.HeaderTemplate = new EllavioUiHeaderTemplate(cols, colWidths);
				reviewsGrid.ItemTemplate = new EllavioReviewItemTemplate();
				if (filtered)
					reviewsGrid.DataSource = dataView;
				else
					reviewsGrid.DataSource = reviewTable;
				reviewsGrid.DataBind();

				tableControlHtml = GetControlAsHtml(reviewsGrid);
				return tableControlHtml;
			}
			catch(Exception ex)
			{
				EllavioTrace.TraceUnhandled(ex);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
				EllavioTrace.TraceMEnd();
			}
			return string.Empty;
		}
		#endregion

		#region Some Private Worker Methods
		private string GetControlAsHtml(WebControl control)
		{
			// Renders the control on its own, with no Page, into a string formatted with the
			// culture captured by the constructor.
			StringWriter sw = new StringWriter(_cultureInfo);
			HtmlTextWriter htmlTextWriter = new HtmlTextWriter(sw);
			control.RenderControl(htmlTextWriter);

			return sw.ToString();
		}

		private bool TaskRowExists(ref TaskInfo taskInfo, int TaskId)
		{
			// Linear scan. SynchronizeTasks calls it once per folder item, so the cost grows with
			// items times rows.
			foreach (TaskInfo.TaskRow row in taskInfo.Task)
				if (row.TaskId == TaskId)
					return true;

			return false;
        }

		private TaskInfo.TaskRow GetTaskRow(ref TaskInfo taskInfo, int TaskId)
		{
			foreach (TaskInfo.TaskRow row in taskInfo.Task)
				if (row.TaskId == TaskId)
					return row;
			return null;
		}

		private void InitializeProxy()
		{
            EllavioTrace.TraceMStart();
			try
			{
				// Builds a fresh proxy on each run and replaces the shared one. The ready flag is
				// set only after Initialize returns, and nothing in this class sets it back to
				// false, so callers that check it stop calling here after the first success.
				_SAProxy = new ServiceAgentProxy();
				_SAProxy.Initialize(clientName);
				_serviceAgentInitialized = true;
			}
			catch(ServiceAgentException ex)
			{
				EllavioTrace.TraceUnhandled(ex);
			}
			catch(Exception ex)
			{
				EllavioTrace.TraceUnhandled(ex);
			}
			finally
			{
				EllavioTrace.TraceMEnd();
			}
		}
		#endregion

		#region Some More Static Helpers
		private static string getExpenseStatusAsString(ExpenseReportStatus status)
		{
			return System.Enum.GetName(typeof(ExpenseReportStatus), status);
		}

		private static string getExpenseStatusAsString(int status)
		{
			return System.Enum.GetName(typeof(ExpenseReportStatus), status);
		}

		private static string getExpenseStatusAsLongString(int status)
		{
			string strStatus = System.Enum.GetName(typeof(ExpenseReportStatus), status);
			switch(strStatus)
			{
				case "Completed":
					return "Completed";
				case "InProgress":
					return "In Progress";
				case "NotStarted":
					return "Not Started";
				default:
					return strStatus;
			}
		}

		private static string getTaskStatusAsString(Ellavio.Common.TaskStatus status)
		{
			return System.Enum.GetName(typeof(Ellavio.Common.TaskStatus), status);
		}

		private static string getTaskStatusAsString(int status)
		{
			return System.Enum.GetName(typeof(Ellavio.Common.TaskStatus), status);
		}

		private static string getTaskStatusAsLongString(int status)
		{
			// Used for the task status cell: it adds a space to the two multi-word names, so
			// InProgress shows as "In Progress", and returns other names unchanged.
			string strStatus = System.Enum.GetName(typeof(Ellavio.Common.TaskStatus), status);
			switch(strStatus)
			{
				case "Completed":
					return "Completed";
				case "InProgress":
					return "In Progress";
				case "NotStarted":
					return "Not Started";
				default:
					return strStatus;
			}
		}
		#endregion

		#region Templates
		/// <summary>
		/// Header template shared by all three lists.
		/// </summary>
		[ComVisible(false)]
		private class EllavioUiHeaderTemplate : ITemplate
		{
			private System.String[] _columnHeaders;
			private int [] _columnWidths;

			public EllavioUiHeaderTemplate (String[] columnHeaders, int [] columnWidths)
			{
				_columnHeaders = columnHeaders;
				_columnWidths = columnWidths;
			}

			/// <summary>
			/// Builds one header row with a cell per column. columnWidths must be at least as long
			/// as columnHeaders, and each int converts to a pixel Unit.
			/// </summary>
			public void InstantiateIn(Control container)
			{

				TableRow tableRow = new TableRow();
				TableCell tableCell;
				for (int i=0; i<_columnHeaders.Length;i++)
				{
					tableCell = new TableCell();
					tableCell.CssClass = "toprow-contents";
					tableCell.Text = _columnHeaders[i];
					tableCell.Width = (Unit)_columnWidths[i];
					tableCell.Wrap = false;

					tableRow.Controls.Add(tableCell);
				}

				container.Controls.Add(tableRow);
			}
		}

		/// <summary>
		/// Item template for the reviews list; it reads ReviewId, EmployeeName, StartDate and
		/// StatusText from each row.
		/// </summary>
		[ComVisible(false)]
		private class EllavioReviewItemTemplate  : ITemplate
		{
			public EllavioReviewItemTemplate()
			{
			}

			public void InstantiateIn(Control container)
			{
				TableRow tableRow = new TableRow();
				// Cells are added in the DataBinding handler, because the row's data item is only
				// available once DataBind runs.
				tableRow.DataBinding += new EventHandler(EllavioReviewItemTemplate_DataBinding);
				container.Controls.Add(tableRow);
			}

			private void EllavioReviewItemTemplate_DataBinding(object sender, EventArgs e)
			{
				TableRow tableRow = (TableRow)sender;
				// The row's naming container is the DataListItem created by the DataList, which
				// carries the data item being bound.
				DataListItem tableRowContainer = (DataListItem)tableRow.NamingContainer;

				TableCell tableCell2 = new TableCell();
				HyperLink hyperLink = new HyperLink();
				int reviewId = (int)DataBinder.Eval(tableRowContainer.DataItem, "ReviewId");
				// The text is HTML-encoded, and a click runs a page script named OpenReview with
				// the review id, for example OpenReview(42).
				hyperLink.Text = HttpUtility.HtmlEncode(DataBinder.Eval(tableRowContainer.DataItem, "EmployeeName").ToString());
				hyperLink.Attributes.Add("language", "vbscript");
				hyperLink.Attributes.Add("onclick", string.Format("OpenReview({0})", reviewId));
				
				hyperLink.CssClass = "itemNormal";

				tableCell2.Controls.Add(hyperLink);
				tableRow.Controls.Add(tableCell2);

				TableCell tableCell3 = new TableCell();
				// StartDate fills the Submitted column, formatted with the thread's short date
				// pattern.
				DateTime date = (DateTime)DataBinder.Eval(tableRowContainer.DataItem, "StartDate");
				tableCell3.Text = date.ToShortDateString();
				tableCell3.CssClass = "itemNormal";
				tableRow.Controls.Add(tableCell3);

				TableCell tableCell4 = new TableCell();
				tableCell4.Text = HttpUtility.HtmlEncode(DataBinder.Eval(tableRowContainer.DataItem, "StatusText").ToString());
				tableCell4.CssClass = "itemNormal";
				tableRow.Controls.Add(tableCell4);
			}
		}

		/// <summary>
		/// Item template for the tasks list; each row links to its folder item when one can be
		/// found.
		/// </summary>
		[ComVisible(false)]
		private class EllavioTaskItemTemplate : ITemplate
		{
			public EllavioTaskItemTemplate()
			{
			}

			public void InstantiateIn(Control container)
			{
				TableRow tableRow = new TableRow();
				tableRow.DataBinding += new EventHandler(EllavioTaskItemTemplate_DataBinding);
				container.Controls.Add(tableRow);			
			}

			private void EllavioTaskItemTemplate_DataBinding(object sender, EventArgs e)
			{
				TableRow tableRow = (TableRow)sender;
				DataListItem tableRowContainer = (DataListItem)tableRow.NamingContainer;

				TableCell tableCell1 = new TableCell();
				HyperLink hyperLink = new HyperLink();
				int taskId = (int)DataBinder.Eval(tableRowContainer.DataItem, "TaskId");
				// The entry id comes from a scan of the folder in GetTaskEntryId, not from the
				// shared map.
				string entryId = GetTaskEntryId(taskId);
				string url = "";
				// With an entry id the link points to outlook: plus that id. Without one it has no
				// target and shows a tooltip instead, as happens before SynchronizeTasks has
				// created the item.
				if (entryId.Length > 0) url = "outlook:" + entryId;
				if (url.Length > 0) hyperLink.NavigateUrl = url; else hyperLink.ToolTip = "Synchronizing....";
				hyperLink.Text = HttpUtility.HtmlEncode(DataBinder.Eval(tableRowContainer.DataItem, "Subject").ToString());
				hyperLink.CssClass = "itemNormal";
				tableCell1.Controls.Add(hyperLink);
				tableRow.Controls.Add(tableCell1);

				TableCell tableCell3 = new TableCell();
				DateTime dueDate = (DateTime)DataBinder.Eval(tableRowContainer.DataItem, "DueDate");
				string sDate = string.Empty;
				DateTime compareDate = new DateTime(4501, 1, 1);
				// Due dates equal to DateTime.MaxValue, DateTime.MinValue or compareDate render as
				// an empty cell.
				if (dueDate != DateTime.MaxValue && dueDate != DateTime.MinValue && dueDate != compareDate)
					sDate = dueDate.ToShortDateString();
				tableCell3.Text = sDate;
				tableCell3.CssClass = "itemNormal";
				tableRow.Controls.Add(tableCell3);

				TableCell tableCell4 = new TableCell();
				// Status is read as an int and turned into its spaced display name.
				tableCell4.Text = TodayProxyWrapper.getTaskStatusAsLongString((int)DataBinder.Eval(tableRowContainer.DataItem, "Status")).ToString();
				tableCell4.CssClass = "itemNormal";
				tableRow.Controls.Add(tableCell4);
			}

			private string GetTaskEntryId(int TaskId)
			{
				string entryId = string.Empty;
				EllavioTrace.TraceMStart(TaskId);
				try
				{
					Microsoft.Office.Interop.Outlook.MAPIFolder folder = TodayProxyWrapper.ellavioTaskFolder;
					int id = 0;
					// Scans the folder once for each rendered row, so n tasks over m items cost up
					// to n times m property reads. A failed cast leaves taskItem null, and a
					// failed property read leaves id as it was; both errors are swallowed.
					foreach (object o in folder.Items)
					{
						Microsoft.Office.Interop.Outlook.TaskItem taskItem = null;
						try
						{
							taskItem = (Microsoft.Office.Interop.Outlook.TaskItem)o;
						}
						catch (InvalidCastException) {}

						try { if (taskItem != null) id = Convert.ToInt32(taskItem.UserProperties["SOATaskId"].Value); } catch {}
						if (id == TaskId)
						{
							entryId = taskItem.EntryID;
							return entryId;
						}
					}
				}
				catch (Exception ex)
				{
					EllavioTrace.TraceUnhandled(ex);
				}
				finally
				{
					EllavioTrace.TraceMEnd(entryId);
				}
				return entryId;
			}
		}

		/// <summary>
		/// Item template for the expense list; the two constructor values decide which page script
		/// a click runs.
		/// </summary>
		[ComVisible(false)]
		private class EllavioExpenseItemTemplate : ITemplate
		{
			private bool _myEmployees;
			private string _page;

			public EllavioExpenseItemTemplate(bool MyEmployees, string Page)
			{
				_myEmployees = MyEmployees;
				_page = Page;
			}

			public void InstantiateIn(Control container)
			{
				TableRow tableRow = new TableRow();
				tableRow.DataBinding += new EventHandler(EllavioExpenseItemTemplate_DataBinding);
				container.Controls.Add(tableRow);
			}
			
			private void EllavioExpenseItemTemplate_DataBinding(object sender, EventArgs e)
			{
				TableRow tableRow = (TableRow)sender;
				DataListItem tableRowContainer = (DataListItem)tableRow.NamingContainer;

				TableCell tableCell1 = new TableCell();
				HyperLink hyperLink = new HyperLink();
				int expenseReportId = (int)DataBinder.Eval(tableRowContainer.DataItem, "Id");
				hyperLink.Text = HttpUtility.HtmlEncode(DataBinder.Eval(tableRowContainer.DataItem, "Title").ToString());
				hyperLink.Attributes.Add("language", "vbscript");
				
				// excel!
				if (_myEmployees && _page != "humanresources")
					hyperLink.Attributes.Add("onclick", string.Format("OpenExcelExpenseReportSolution({0})", expenseReportId));
				else
					hyperLink.Attributes.Add("onclick", string.Format("OpenExpenseReport({0})", expenseReportId));

				hyperLink.CssClass = "itemNormal";
				tableCell1.Controls.Add(hyperLink);
				tableRow.Controls.Add(tableCell1);

				TableCell tableCell2 = new TableCell();
				decimal amount = (decimal)DataBinder.Eval(tableRowContainer.DataItem, "Amount");
	            // Amount uses the current culture's "N" format after a literal dollar sign, so
	            // 1234.5 shows as $1,234.50 under an en-US culture.
	            tableCell2.Text = "$" + amount.ToString("N");
				tableCell2.CssClass = "itemNormal";
				tableRow.Controls.Add(tableCell2);

				TableCell tableCell3 = new TableCell();
				tableCell3.Text = HttpUtility.HtmlEncode(DataBinder.Eval(tableRowContainer.DataItem, "StatusText").ToString());
				tableCell3.CssClass = "itemNormal";
				tableRow.Controls.Add(tableCell3);

				TableCell tableCell4 = new TableCell();
				DateTime dtSubmitted = (DateTime)DataBinder.Eval(tableRowContainer.DataItem, "Submitted");
				tableCell4.Text = dtSubmitted.ToShortDateString();
				tableCell4.CssClass = "itemNormal";
				tableRow.Controls.Add(tableCell4);
			}
		}
		#endregion
	}
	#endregion
}

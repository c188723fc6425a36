namespace Ellavio.OutlookAddin
{	// namespace declaration

using System;
using System.Collections;
using System.Reflection;
using Ellavio.Common;
using Ellavio.OutlookAddin.Today;
using Extensibility;
using Outlook = Microsoft.Office.Interop.Outlook;

	/// <summary>
	/// The add-in Outlook loads. Once Outlook has started it makes the Ellavio folders, the service
	/// agent's wrapper and the Ellavio folder's home page, takes the proxy's messages, pushes the
	/// user's edits of the task folder to the service, and brings the folder in step with the tasks.
	/// </summary>
	public class EllavioOutlookAddin : IDTExtensibility2
	{
		private Outlook.Application application;
		private Outlook.Items taskItems;
		private static TodayProxyWrapper wrapper;

		public static TodayProxyWrapper ServiceAgentProxyWrapper { get { return wrapper; } }
		public static Outlook.MAPIFolder EllavioRootFolder { get { return TodayProxyWrapper.ellavioRootFolder; } }
		public static Outlook.MAPIFolder EllavioTaskFolder { get { return TodayProxyWrapper.ellavioTaskFolder; } }

		public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
		{
			this.application = (Outlook.Application)application;
		}

		public void OnStartupComplete(ref Array custom)
		{
			EllavioTrace.TraceMStart();
			try
			{
				InitializeEllavioFolder();
				wrapper = new TodayProxyWrapper();
				wrapper.Init(application);
				EllavioRootFolder.WebViewURL = wrapper.WebViewUrl;
				EllavioRootFolder.WebViewOn = true;

				ServiceAgentProxyEvents.Register(wrapper.serviceAgentProxy);
				taskItems = EllavioTaskFolder.Items;
				taskItems.ItemAdd += new Outlook.ItemsEvents_ItemAddEventHandler(AddUpdateFolderTask);
				taskItems.ItemChange += new Outlook.ItemsEvents_ItemChangeEventHandler(OnChangeTask);
				taskItems.ItemRemove += new Outlook.ItemsEvents_ItemRemoveEventHandler(OnDeletedTask);

				wrapper.SynchronizeTasks();
				ServiceAgentProxyEvents.explorerEventsEnabled = true;
			}
			catch (Exception e)
			{
				EllavioTrace.TraceUnhandled(e);
			}
			finally
			{
				EllavioTrace.TraceMEnd();
			}
		}

		public void OnDisconnection(ext_DisconnectMode removeMode, ref Array custom)
		{
			ServiceAgentProxyEvents.explorerEventsEnabled = false;
			if (taskItems != null)
			{
				taskItems.ItemAdd -= new Outlook.ItemsEvents_ItemAddEventHandler(AddUpdateFolderTask);
				taskItems.ItemChange -= new Outlook.ItemsEvents_ItemChangeEventHandler(OnChangeTask);
				taskItems.ItemRemove -= new Outlook.ItemsEvents_ItemRemoveEventHandler(OnDeletedTask);
			}
			if (wrapper != null && wrapper.serviceAgentProxy != null)
				wrapper.serviceAgentProxy.OnMessage -= new MessageEventHandler(ServiceAgentProxyEvents.proxy_OnMessage);
		}

		/// <summary>
		/// Makes the Ellavio folder under the mailbox and its Ellavio Tasks folder where they are missing.
		/// </summary>
		private void InitializeEllavioFolder()
		{
			OutlookUtil outlookUtil = new OutlookUtil(application);
			Outlook.MAPIFolder mailbox = (Outlook.MAPIFolder)application.GetNamespace("MAPI").GetDefaultFolder(
				Outlook.OlDefaultFolders.olFolderInbox).Parent;
			if (!outlookUtil.FolderExists(OutlookUtil.ellavioFolderName))
				mailbox.Folders.Add(OutlookUtil.ellavioFolderName, Missing.Value);

			Outlook.MAPIFolder ellavioFolder = outlookUtil.FindFolder(OutlookUtil.ellavioFolderName);
			if (!outlookUtil.FolderExists(OutlookUtil.ellavioTaskFolderName, ellavioFolder))
				ellavioFolder.Folders.Add(OutlookUtil.ellavioTaskFolderName, Outlook.OlDefaultFolders.olFolderTasks);
		}

		/// <summary>
		/// A task the user adds to the folder is added to the service, and the item keeps its id.
		/// Items that carry an id already were put there by the add-in.
		/// </summary>
		private void AddUpdateFolderTask(object item)
		{
			Outlook.TaskItem task = item as Outlook.TaskItem;
			if (!ServiceAgentProxyEvents.explorerEventsEnabled || task == null || task.UserProperties["SOATaskId"] != null)
				return;

			int taskId = wrapper.AddSoaTask(task.Subject, task.Body, task.DueDate);
			if (taskId == 0)
				return;
			task.UserProperties.Add("SOATaskId", Outlook.OlUserPropertyType.olText, false, Missing.Value).Value = taskId;
			task.Save();
			TodayProxyWrapper.EntryIds[taskId] = task.EntryID;
			wrapper.RefreshTasksOnPage();
		}

		/// <summary>
		/// A change to a task of the folder goes to the service.
		/// </summary>
		private void OnChangeTask(object item)
		{
			Outlook.TaskItem task = item as Outlook.TaskItem;
			if (!ServiceAgentProxyEvents.explorerEventsEnabled || task == null || task.UserProperties["SOATaskId"] == null)
				return;

			wrapper.UpdateSoaTask(Convert.ToInt32(task.UserProperties["SOATaskId"].Value), task.Subject, task.Body,
				task.DueDate, task.Status, task.DateCompleted);
			wrapper.RefreshTasksOnPage();
		}

		/// <summary>
		/// Outlook does not say which item went: a task whose item has left the folder, and which
		/// the service still has, was deleted by the user and is deleted from the service.
		/// </summary>
		private void OnDeletedTask()
		{
			if (!ServiceAgentProxyEvents.explorerEventsEnabled)
				return;

			ArrayList entryIds = new ArrayList();
			foreach (Outlook.TaskItem task in EllavioTaskFolder.Items)
				entryIds.Add(task.EntryID);
			foreach (int taskId in new ArrayList(TodayProxyWrapper.EntryIds.Keys))
				if (!entryIds.Contains(TodayProxyWrapper.EntryIds[taskId]))
				{
					TodayProxyWrapper.EntryIds.Remove(taskId);
					if (wrapper.GetTaskRow(taskId) != null)
						wrapper.DeleteSoaTask(taskId);
				}
			wrapper.RefreshTasksOnPage();
		}
	}
}

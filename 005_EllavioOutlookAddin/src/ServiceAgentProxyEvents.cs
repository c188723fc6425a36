namespace Ellavio.OutlookAddin
{	// namespace declaration

using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Ellavio.Common;
using Ellavio.ServiceAgent.Client;
using Ellavio.OutlookAddin.Today;
using ProxyWrapper = Ellavio.OutlookAddin.Today.TodayProxyWrapper;
using Office = Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;

	/// <summary>
	/// This class wraps the COM-exposed ServiceAgentProxy and collects its
	/// events (that is, gives it its own delegate object for that purpose).
	/// </summary>
	[ComVisible(false)]
	public sealed class ServiceAgentProxyEvents
	{
		#region Class Variables
		// disable events generated during InitializeEllavioFolder function to prevent multiple instances of TaskFolder being created
		// which can happen if the synchronization thread kicks off before InitializeEllavioFolder has finished and created the TaskFolder
		public static bool explorerEventsEnabled = false;
		/// <summary>
		/// While false, proxy_OnMessage ignores every incoming message; it is set false while
		/// Synchronize runs and after an InvalidComObjectException.
		/// </summary>
		public static bool ellavioTaskEventsEnabled = true;

		/// <summary>
		/// Messages whose CallerId equals this name are our own broadcasts and are skipped, so a
		/// change is not applied twice: the name the add-in's TodayProxyWrapper calls the service by.
		/// </summary>
		private const string clientName = "Outlook Add-in, Today Page";
		#endregion

		#region Class Methods

		/// <summary>
		/// Register multi-cast messages from proxy that I'm interested in.
		/// I use COM interfaces, so don't want to support CLS types.
		/// </summary>
		[CLSCompliant(false)]
		public static void Register(ServiceAgentProxy proxy)
		{	// method body
			EllavioTrace.TraceMStart(proxy);

			try
			{
				// A null proxy leaves the handler unregistered without raising; exceptions are
				// traced, not rethrown.
				if (proxy != null) proxy.OnMessage += new MessageEventHandler(proxy_OnMessage);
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

		/// <summary>
		/// This gets called when another client is sending a message.
		/// I use COM interfaces, so don't want to support CLS types.
		/// </summary>
		[CLSCompliant(false)]
		public static void proxy_OnMessage(object sender, MessageEventArgs e)
		{	// method body
			EllavioTrace.TraceMStart(sender, e);

			try
			{
				string clientId = e.CallerId;

				// ignore if we sent the message
				if ((ellavioTaskEventsEnabled) && (clientId != clientName))
				{
					switch (e.Action)
					{
						case RequestAction.InsertRow:
						switch(e.Category)	// Category is table name
						{
							// new task coming in from another Add In
							case RequestCategory.Tasks:
								
								// validate object id
								if (e.ObjectId.Length > 0)
								{
									// Ids that fail to parse stay 0, so they fall through both
									// branches below and the message is dropped.
									int SOATask = 0;
									int SOATaskNewId = 0;
									try
									{
										SOATask = Int32.Parse(e.ObjectId);
									}
									catch{}

									try
									{
										SOATaskNewId = Int32.Parse(e.ObjectNewId);
									}
									catch{}

									ProxyWrapper wrapper = EllavioOutlookAddin.ServiceAgentProxyWrapper;

									// A positive id is a stored task. A negative id with a
									// positive new id is a temporary id being replaced, for
									// example -3 becoming 57; when no item of the folder has
									// it, it is another client's new task, stored as 57.
									if ((SOATask < 0) && (wrapper.FindEllavioTask(SOATask) == null)) SOATask = SOATaskNewId;
									if (SOATask > 0)
									{
										//Create the Outlook item from the proxy data...

										//add the new tasklog task
										Outlook.TaskItem addTask = (Outlook.TaskItem)EllavioOutlookAddin.EllavioTaskFolder.Items.Add(Outlook.OlItemType.olTaskItem) ;
											
										//Create the user property
										addTask.UserProperties.Add("SOATaskId",Outlook.OlUserPropertyType.olText,false, System.Reflection.Missing.Value);
										
										//setup the id
										addTask.UserProperties["SOATaskId"].Value = SOATask;

										//get the row
										Ellavio.Common.TaskInfo.TaskRow newTask = wrapper.GetTaskRow(SOATask);

										// When the row is missing, the Outlook item is left
										// unsaved and no entry id is recorded.
										if (newTask != null)
										{
											//update the outlook entry 
											if (!newTask.IsCompletionDateNull()) addTask.DateCompleted		= newTask.CompletionDate;
											// Only non-null columns are copied, so null columns
											// keep the item's defaults.
											if (!newTask.IsStatusNull())		 addTask.Status			= ProxyWrapper.GetOutlookTaskStatus((Ellavio.Common.TaskStatus)newTask.Status);
											if (!newTask.IsDescriptionNull())	 addTask.Body			= newTask.Description;
											if (!newTask.IsDueDateNull())		 addTask.DueDate		= newTask.DueDate;
											if (!newTask.IsSubjectNull())		 addTask.Subject		= newTask.Subject;

											//save it
											addTask.Save();
											// Runs after Save so that EntryID is set; the map
											// links the service id to the Outlook item for later
											// lookup.
											ProxyWrapper.EntryIds.Add(SOATask,addTask.EntryID);
											
										}									
									}
									else if ((SOATask < 0)	&& (SOATaskNewId > 0))
									{
										wrapper.UpdateTaskIdNumber(SOATask, SOATaskNewId);
									}
								}
								break;

							default:
								break;
						}
						break;

						case RequestAction.DeleteRow:
						switch(e.Category)	// Category is table name
						{
							// delete task coming in from another Add In
							case RequestCategory.Tasks:
								
								// validate object id
								if (e.ObjectId.Length > 0)
								{
									int SOATask = 0;
									try
									{
										SOATask = Int32.Parse(e.ObjectId);
									}
									catch{}

									// Only positive ids are deleted; temporary negative ids are
									// ignored.
									if (SOATask > 0)
									{
										ProxyWrapper wrapper = EllavioOutlookAddin.ServiceAgentProxyWrapper;
										
										wrapper.DeleteTaskFolderTask(SOATask);
										// The mapping is removed after the folder item, so the
										// delete can still use it.
										ProxyWrapper.EntryIds.Remove(SOATask);
									}
								}
								break;

							default:
								break;
						}
						break;

						case RequestAction.UpdateRow:
						switch(e.Category)	// Category is table name
						{
							// updated task coming in from another Add In
							case RequestCategory.Tasks:
								
								// validate object id
								if (e.ObjectId.Length > 0)
								{
									int SOATask = 0;
									try
									{
										SOATask = Int32.Parse(e.ObjectId);
									}
									catch{}

									if (SOATask > 0)
									{
										ProxyWrapper wrapper = EllavioOutlookAddin.ServiceAgentProxyWrapper;
										Outlook.TaskItem folderTask = wrapper.FindEllavioTask(SOATask);

										//get the row
										Ellavio.Common.TaskInfo.TaskRow taskRow = wrapper.GetTaskRow(SOATask);

										// If no matching Outlook item exists, the update is
										// dropped rather than creating one.
										if ((taskRow != null) && (folderTask != null))
										{
											//setup the id
											folderTask.UserProperties["SOATaskId"].Value = SOATask;
											
											//update the outlook entry 
											if (!taskRow.IsCompletionDateNull()) folderTask.DateCompleted= taskRow.CompletionDate;
											if (!taskRow.IsStatusNull())		 folderTask.Status			= ProxyWrapper.GetOutlookTaskStatus((Ellavio.Common.TaskStatus)taskRow.Status);
											if (!taskRow.IsDescriptionNull())	 folderTask.Body			= taskRow.Description;
											if (!taskRow.IsDueDateNull())		 folderTask.DueDate		= taskRow.DueDate;
											if (!taskRow.IsSubjectNull())		 folderTask.Subject		= taskRow.Subject;

											//save it
											folderTask.Save();
										}									
									}
								}
								break;

							default:
								break;
						}
						break;

						case RequestAction.BeginEdit:
						// BeginEdit needs no action.
						return;

						case RequestAction.Synchronize:
						{
							// Muted so that item changes made during resynchronization are not
							// handled as incoming messages.
							ellavioTaskEventsEnabled = false;
							try
							{
								ProxyWrapper wrapper = EllavioOutlookAddin.ServiceAgentProxyWrapper;

								//set the URL
								EllavioOutlookAddin.EllavioRootFolder.WebViewURL = wrapper.WebViewUrl;

								//do synchronizeTasks
								wrapper.SynchronizeTasks();
							}
							finally
							{
								ellavioTaskEventsEnabled = true;
							}
						}
						break;

						
					}// switch
				}
			}
			catch(InvalidComObjectException excep)
			{			
				Trace.WriteLine("Invalid Com Object Exception thrown in ServiceAgentProxyEvents.cs: {0}", excep.StackTrace);
				// Once a COM object is invalid, all later messages are ignored for the life of
				// this field; nothing shown resets it.
				ellavioTaskEventsEnabled = false;
			}
			catch (Exception ex)
			{
				EllavioTrace.TraceUnhandled(ex);
			}
			finally
			{
				EllavioTrace.TraceMEnd();
			}
		} // method body

		#endregion
	} // class ServiceAgentProxyEvents
} // namespace declaration

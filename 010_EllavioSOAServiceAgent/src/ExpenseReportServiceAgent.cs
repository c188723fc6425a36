using System;
using System.Diagnostics;

using Microsoft.ApplicationBlocks.SmartClient.Offline;
using System.Globalization;

using Ellavio.Common;

namespace Ellavio.SOA.ServiceAgent
{
	/// <summary>
	///    This agent handles the logic of connectivity for creating and viewing expense reports.
	/// </summary>
	public class ExpenseReportServiceAgent : EllavioServiceAgent
	{
		// class constants
		private const string ExpenseReportsCacheKey =		"ExpenseReports";
		private const string ItemTypesCacheKey =			"ItemTypes";
		private const string TransactionsCacheKey =			"Transactions";

		// private class members
		private int				nextReportId;
		
		/// <summary>
		/// Standard constructor that calls the base class constructor
		/// </summary>
		public ExpenseReportServiceAgent() : base("Ellavio.SOA.ServiceAgent.ExpenseReportOnlineProxy")
		{
			// New reports get temporary negative ids counting down from -100, so they stay apart
			// from ids the server hands out. The first new report gets -100, the next -101, and so
			// on.
			nextReportId = -100;
		}

		/// <summary>
		/// Requests the item types for expense reports and returns the result set.
		/// </summary>
		/// <param name="callerName">Identifies the caller for event routing</param>
		/// <returns>Result set of requested item types</returns>
		/// <exception cref = "ServiceAgentException">Raised when errors occur connecting to a Web Service or reading local data</exception>
		public ExpReportItemTypes GetExpenseReportItemTypes(string callerName)
		{
			ExpReportItemTypes itemTypes = null;
			RequestInfo		requestInfo	= null;
			
			try
			{
				// The online state is read once, so the whole request runs under one connection
				// state even if it changes part way through.
				bool online = loginInstance.IsOnline;
				requestInfo = GetRequestInfo();

				if (online)
				{
					SetRequestInfo(requestInfo,
						online,
						RequestAction.View,
						null,
						"GetExpenseReportItemTypes",
						ItemTypesCacheKey,
						callerName);

					// The sub action lets the completed request be told apart when its message is
					// formatted.
					requestInfo.RequestSubAction = (int)ExpenseReportViewActionType.GetExpenseReportItemTypes;

					Trace.WriteLine("GetExpenseReportItemTypes:RequestData Initiated");
					RequestData(requestInfo);
					Trace.WriteLine("GetExpenseReportItemTypes:RequestData Completed");
				}

				// The cache is read whether or not a refresh ran. Offline, this returns whatever
				// was cached last, which may be null if nothing has been fetched yet.
				lock (cacheLock)
				{
					itemTypes = (ExpReportItemTypes) offlineBlockBuilderInstance.ReferenceDataCache.Retrieve(ItemTypesCacheKey);
				}
			}
			catch (Exception e)
			{
				throw new ServiceAgentException("GetExpenseItemTypes failed", e, ServiceAgentExceptionType.SA_OTHER_EXCEPTION);
			}
			finally
			{
				// The request object is handed back even when the request failed. It is null only
				// if GetRequestInfo itself threw.
				if (requestInfo != null)
					ReturnRequestInfo(requestInfo);
			}

			return itemTypes;
		}
		
		/// <summary>
		/// Requests the transaction information for the expense report line item
		/// and returns the results.
		/// </summary>
		/// <param name="callerName">Identifies the caller for event routing</param>
		/// <returns>Result set of requested transaction information</returns>
		/// <exception cref = "ServiceAgentException">Raised when errors occur connecting to a Web Service or reading local data</exception>
		public ExpReportTransactionInfo GetExpenseReportTransactions(string callerName)
		{
			ExpReportTransactionInfo transactionInfo	= null;
			RequestInfo				requestInfo			= null;
			
			try
			{
				requestInfo = GetRequestInfo();
				bool online = loginInstance.IsOnline;

				if (online)
				{
					SetRequestInfo(requestInfo,
						online,
						RequestAction.View,
						null,
						"GetExpenseReportTransactions",
						TransactionsCacheKey,
						callerName);

					Trace.WriteLine("GetTransactions:RequestData Initiated");
					RequestData(requestInfo);
					Trace.WriteLine("GetTransactions:RequestData Completed");
				}
				// Reading from the cache must happen after a refresh from the online proxy
				lock (cacheLock)
				{
					// Offline with nothing cached, this yields null and no exception is raised.
					transactionInfo = (ExpReportTransactionInfo) offlineBlockBuilderInstance.ReferenceDataCache.Retrieve(TransactionsCacheKey);
				}
			}
			catch (Exception e)
			{
				throw new ServiceAgentException("GetReportTransactionInfo failed", e, ServiceAgentExceptionType.SA_OTHER_EXCEPTION);
			}
			finally 
			{
				if (requestInfo != null)
					ReturnRequestInfo(requestInfo);
			}
			
			return transactionInfo;
		}
		
		/// <summary>
		/// Requests the expense reports for an employee depending on their role and returns the result set.
		/// </summary>
		/// <param name="callerName">Identifies the caller for event routing</param>
		/// <returns>Result set of requested reports</returns>
		/// <exception cref = "ServiceAgentException">Raised when errors occur connecting to a Web Service or reading local data</exception>
		public ExpenseReportInfo GetExpenseReports(string callerName)
		{
			ExpenseReportInfo reportInfo = null;
			RequestInfo		requestInfo	= null;
			
			try
			{
				requestInfo = GetRequestInfo();
				bool online = loginInstance.IsOnline;

				// Don't need to request the reports if they are already cached (after a save or a submit)
				try
				{
					// The cache is checked first. A report list written by a save, submit or
					// authorization is returned without a server round trip.
					lock (cacheLock)
					{
						reportInfo = (ExpenseReportInfo)offlineBlockBuilderInstance.ReferenceDataCache.Retrieve(ExpenseReportsCacheKey);
					}
				}
				catch {}

				// Offline with no cached list, the method returns null.
				if (reportInfo == null)
				{
					if (online)
					{
						SetRequestInfo(requestInfo,
							online,
							RequestAction.View,
							null,
							"GetExpenseReports",
							ExpenseReportsCacheKey,
							callerName);

						Trace.WriteLine("GetExpenseReports:RequestData Initiated");
						RequestData(requestInfo);
						Trace.WriteLine("GetExpenseReports:RequestData Completed");
						// Reading from the cache must happen after a refresh from the online proxy
						lock (cacheLock)
						{
							reportInfo = (ExpenseReportInfo)offlineBlockBuilderInstance.ReferenceDataCache.Retrieve(ExpenseReportsCacheKey);
						}
					}
				}
			}
			catch (Exception e)
			{
				throw new ServiceAgentException("GetExpenseReports failed", e, ServiceAgentExceptionType.SA_OTHER_EXCEPTION);
			}
			finally 
			{
				if (requestInfo != null)
					ReturnRequestInfo(requestInfo);
			}
			
			return reportInfo;
		}
		
		/// <summary>
		/// Sends an expense report to the server to be saved and returns its id.
		/// </summary>
		/// <param name="callerName">Identifies the caller for event routing</param>
		/// <param name="reportInfo">Result set</param>
		/// <returns>Id of the saved expense report</returns>
		/// <exception cref = "ServiceAgentException">Raised when errors occur connecting to a Web Service or reading local data</exception>
		public int SaveExpenseReport(string callerName, ExpenseReportInfo reportInfo)
		{
			int newId = -1;
			RequestInfo		requestInfo	= null;
			
			try
			{
				bool online = loginInstance.IsOnline;

				requestInfo = GetRequestInfo();
				requestInfo.ConnectionStateIsOnline	= online;
				
				// The precondition is that reportInfo holds at least one Report row. Only the
				// first row is treated as the report being saved.
				newId = reportInfo.Report[0].Id;
				if (newId == CreateNewIdentifiers.CreateNewExpenseReportId)
				{
					lock(this)
					{
						// The post-decrement hands out the current value and then moves the
						// counter down, under a lock so concurrent saves never share an id.
						// Example: when the counter is -100, this report gets -100 and the counter
						// becomes -101.
						newId = nextReportId--;
					}
					reportInfo.Report[0].Id = newId;
				}

				SetRequestInfo(requestInfo,
					online,
					RequestAction.Modify,
					new object[1] {reportInfo},
					"SaveReport",
					ExpenseReportsCacheKey,
					callerName);

				requestInfo.RequestSubAction = (int)ExpenseReportModifyActionType.SaveExpenseReport;

				// The status is set before the offline cache write and before sending, so both the
				// cached copy and the outgoing request carry Saved.
				reportInfo.Report[0].GetStatusRows()[0].Id = (int)ExpenseReportStatus.Saved;
				reportInfo.Report[0].GetStatusRows()[0].StatusText = ExpenseReportStatus.Saved.ToString();

				// when online the cache will be updated from the online proxy
				if (!online)
				{
					// Offline, the cache is rewritten here with the local id, because no online
					// proxy refresh will happen. "Cache" marks the caller for event routing.
					requestInfo.CallerId = "Cache";
					requestInfo.NewId = newId;
					UpdateCacheEntry(requestInfo, true);
				}

				// When offline, this is sent after the cache already holds the report, so the
				// cached list shows it right away.
				object Results = SendData(requestInfo);

				if (online)
				{
					// Online, the id comes back from the server and replaces the temporary one. If
					// there are no results, the caller gets the local id; a refusal is raised.
					if (Results != null && !((RequestInfo)Results).Success)
						throw new ServiceAgentException(((RequestInfo)Results).FailureReason, null, ServiceAgentExceptionType.SA_OTHER_EXCEPTION);
					if (Results != null)
						newId = (int)((RequestInfo)Results).NewId;
				}
			}
			catch (Exception e)
			{
				throw new ServiceAgentException("SaveReport failed", e, ServiceAgentExceptionType.SA_OTHER_EXCEPTION);
			}
			finally 
			{
				if (requestInfo != null)
					ReturnRequestInfo(requestInfo);
			}
			return newId;
		}
			 
		/// <summary>
		/// Sends an expense report to the server to be submitted and returns its id.
		/// </summary>
		/// <param name="callerName">Identifies the caller for event routing</param>
		/// <param name="reportInfo">Result set</param>
		/// <returns>Id of the submitted expense report</returns>
		/// <exception cref = "ServiceAgentException">Raised when errors occur connecting to a Web Service or reading local data</exception>
		public int SubmitExpenseReport(string callerName, ExpenseReportInfo reportInfo)
		{
			int newId = -1;
			RequestInfo		requestInfo	= null;
			
			try
			{
				bool online = loginInstance.IsOnline;

				requestInfo = GetRequestInfo();
				requestInfo.ConnectionStateIsOnline	= online;

				// The same id rule as SaveExpenseReport applies. A report still carrying the
				// create-new marker gets the next temporary negative id.
				newId = reportInfo.Report[0].Id;
				if (newId == CreateNewIdentifiers.CreateNewExpenseReportId)
				{
					lock(this)
					{
						newId = nextReportId--;
					}
					reportInfo.Report[0].Id = newId;
				}

				SetRequestInfo(requestInfo,
					online,
					RequestAction.Modify,
					new object[1] {reportInfo},
					"SubmitExpenseReport",
					ExpenseReportsCacheKey,
					callerName);

				requestInfo.RequestSubAction = (int)ExpenseReportModifyActionType.SubmitExpenseReport;

				// Submitted is written before the cache update and the send, for the same reason
				// as in SaveExpenseReport.
				reportInfo.Report[0].GetStatusRows()[0].Id = (int)ExpenseReportStatus.Submitted;
				reportInfo.Report[0].GetStatusRows()[0].StatusText = ExpenseReportStatus.Submitted.ToString();

				// when online the cache will be updated from the online proxy
				if (!online)
				{
					requestInfo.CallerId = "Cache";
					requestInfo.NewId = newId;
					UpdateCacheEntry(requestInfo, true);

				}

				// Online, the returned id replaces the temporary one only when results come back.
				object Results = SendData(requestInfo);

				if (online)
				{
					if (Results != null && !((RequestInfo)Results).Success)
						throw new ServiceAgentException(((RequestInfo)Results).FailureReason, null, ServiceAgentExceptionType.SA_OTHER_EXCEPTION);
					if (Results != null)
						newId = (int)((RequestInfo)Results).NewId;
				}
			}
			catch (Exception e)
			{
				throw new ServiceAgentException("SubmitExpenseReport failed", e, ServiceAgentExceptionType.SA_OTHER_EXCEPTION);
			}
			finally 
			{
				if (requestInfo != null)
					ReturnRequestInfo(requestInfo);
			}
			return newId;
		}
		
		/// <summary>
		/// Gets the information about a given expense report and updates it as approved or disputed.
		/// Sends the updated expense report info back to the net layer.
		/// </summary>
		/// <param name="callerName">Identifies the caller for event routing</param>
		/// <param name="expenseReportId">Id of the expense report we want to authorize</param>
		/// <param name="expenseReportAccepted">Whether the expense report was approved or not</param>
		/// <param name="disputedReason">Reason explaining why the expense report was disputed</param>
		/// <exception cref = "ServiceAgentException">Raised when errors occur connecting to a Web Service or reading local data</exception>
		public void ManagerAuthorizeReport(string callerName, 
			int expenseReportId,
			bool expenseReportAccepted,
			string disputedReason)
		{
			// The role check runs outside the try block, so a failure here is not wrapped in
			// ServiceAgentException.
			CheckInRole(EmployeeRole.Manager);
			RequestInfo	requestInfo	= null;
			
			try
			{
				bool online = loginInstance.IsOnline;

				// The result holds only the report with this id, because all other report rows are
				// removed from it. If no row matches, Report[0] below throws and the error
				// surfaces as ServiceAgentException.
				ExpenseReportInfo reportInfo = RetrieveExpenseReportInfoFromCache(expenseReportId);

				requestInfo = GetRequestInfo();
				requestInfo.ConnectionStateIsOnline	= online;

				SetRequestInfo(requestInfo,
					online,
					RequestAction.Modify,
					new object[3] {reportInfo, disputedReason, EmployeeRole.Manager},
					"AuthorizeExpenseReport",
					ExpenseReportsCacheKey,
					callerName);

				// Manager approval and manager rejection send different sub actions. The cached
				// status follows the same choice.
				if (expenseReportAccepted)
				{
					requestInfo.RequestSubAction = (int)ExpenseReportModifyActionType.AuthorizeFromManager;
					reportInfo.Report[0].GetStatusRows()[0].Id = (int)ExpenseReportStatus.ManagerApproved;
					reportInfo.Report[0].GetStatusRows()[0].StatusText = ExpenseReportStatus.ManagerApproved.ToString();
				}
				else
				{
					requestInfo.RequestSubAction = (int)ExpenseReportModifyActionType.RejectFromManager;
					// Rejection by a manager and rejection by accounting both use the same
					// ManagerAccountingRejected status.
					reportInfo.Report[0].GetStatusRows()[0].Id = (int)ExpenseReportStatus.ManagerAccountingRejected;
					reportInfo.Report[0].GetStatusRows()[0].StatusText = ExpenseReportStatus.ManagerAccountingRejected.ToString();
				}

				// when online the cache will be updated from the online proxy
				if (!online)
				{
					// An authorization keeps the report's existing id. NewId is set to that id so
					// UpdateCacheEntry re-adds the report under the same key.
					requestInfo.NewId = reportInfo.Report[0].Id;
					requestInfo.CallerId = "Cache";
					UpdateCacheEntry(requestInfo, true);
				}

				object Results = SendData(requestInfo);
				if (Results != null && !((RequestInfo)Results).Success)
					throw new ServiceAgentException(((RequestInfo)Results).FailureReason, null, ServiceAgentExceptionType.SA_OTHER_EXCEPTION);
			}
			catch (Exception e)
			{
				throw new ServiceAgentException("UpdateExpenseReport failed", e, ServiceAgentExceptionType.SA_OTHER_EXCEPTION);
			}
			finally 
			{
				if (requestInfo != null)
					ReturnRequestInfo(requestInfo);
			}
		}

		/// <summary>
		/// Gets the information about a given expense report and updates it as paid or disputed.
		/// Sends the updated expense report info back to the net layer.
		/// </summary>
		/// <param name="callerName">Identifies the caller for event routing</param>
		/// <param name="expenseReport">Expense report result that we want to authorize</param>
		/// <param name="expenseReportAccepted">Whether the expense report was paid or disputed</param>
		/// <param name="disputedReason">Reason explaining why the expense report was disputed</param>
		/// <exception cref = "ServiceAgentException">Raised when errors occur connecting to a Web Service or reading local data</exception>
		public void AccountantAuthorizeReport(string callerName,
			ExpenseReportInfo expenseReport,
			bool expenseReportAccepted,
			string disputedReason)
		{
			CheckInRole(EmployeeRole.Accountant);
			RequestInfo	requestInfo	= null;
			
			try
			{
				bool online = loginInstance.IsOnline;
				// The cached copy for the passed report's id is changed and sent, with the receipt
				// checks the accountant made on the passed report.
				ExpenseReportInfo reportInfo = RetrieveExpenseReportInfoFromCache(expenseReport.Report[0].Id);
				foreach (ExpenseReportInfo.ReceiptsRow receipts in expenseReport.Receipts)
					foreach (ExpenseReportInfo._ItemRow item in reportInfo._Item.Select("Id = " + receipts._ItemRow.Id))
						item.GetReceiptsRows()[0].Verified = receipts.Verified;
				
				requestInfo = GetRequestInfo();
				requestInfo.ConnectionStateIsOnline	= online;

				SetRequestInfo(requestInfo,
					online,
					RequestAction.Modify,
					new object[3] {reportInfo, disputedReason, EmployeeRole.Accountant},
					"AuthorizeExpenseReport",
					ExpenseReportsCacheKey,
					callerName);

				CurrentEmployeeInfo.RoleDataTable roles = CurrentEmployeeAgent.GetCurrentRoles();

				if (expenseReportAccepted)
				{
					requestInfo.RequestSubAction = (int)ExpenseReportModifyActionType.AuthorizeFromAccounting;
					reportInfo.Report[0].GetStatusRows()[0].Id = (int)ExpenseReportStatus.Approved;
					reportInfo.Report[0].GetStatusRows()[0].StatusText = ExpenseReportStatus.Approved.ToString();
				}
				else
				{
					requestInfo.RequestSubAction = (int)ExpenseReportModifyActionType.RejectFromAccounting;
					reportInfo.Report[0].GetStatusRows()[0].Id = (int)ExpenseReportStatus.ManagerAccountingRejected;
					reportInfo.Report[0].GetStatusRows()[0].StatusText = ExpenseReportStatus.ManagerAccountingRejected.ToString();
				}

				// As in ManagerAuthorizeReport, only the offline path writes the cache directly.
				if (!online)
				{
					requestInfo.NewId = reportInfo.Report[0].Id;
					requestInfo.CallerId = "Cache";
					UpdateCacheEntry(requestInfo, true);
				}

				object Results = SendData(requestInfo);
				if (Results != null && !((RequestInfo)Results).Success)
					throw new ServiceAgentException(((RequestInfo)Results).FailureReason, null, ServiceAgentExceptionType.SA_OTHER_EXCEPTION);
			}
			catch (Exception e)
			{
				throw new ServiceAgentException("UpdateExpenseReport failed", e, ServiceAgentExceptionType.SA_OTHER_EXCEPTION);
			}
			finally 
			{
				if (requestInfo != null)
					ReturnRequestInfo(requestInfo);
			}
		}
		
		/// <summary>
		/// Formats the message for a completed request
		/// </summary>
		/// <param name="requestInfo">Parameters for the message</param>
		/// <returns>Event args that describe the request</returns>
		protected override MessageEventArgs FormatMessage(RequestInfo requestInfo)
		{
			MessageEventArgs messageEventArgs		= null;
			try
			{
				MessageType messageType = MessageType.Request;
				// Any failure reason turns the message into a failure message, whatever the action
				// was.
				if (requestInfo.FailureReason != null)
					messageType = MessageType.Failure;

				//new message consists of type, target, sub type; a read names no report
				int reportId = requestInfo.Arguments == null ? 0 : ((ExpenseReportInfo)requestInfo.Arguments[0]).Report[0].Id;
				int newId = 0;
				// A new id is reported only for Add requests. Every other action reports "0".
				if (requestInfo.Action == RequestAction.Add)
					newId = (int)requestInfo.NewId;

				RequestAction requestAction = requestInfo.Action;
				RequestCategory requestCategory = RequestCategory.ExpenseReportAgent;

				messageEventArgs = new MessageEventArgs(reportId.ToString(CultureInfo.CurrentCulture.NumberFormat),
					newId.ToString(CultureInfo.CurrentCulture.NumberFormat),
					requestCategory,
					requestAction,
					requestInfo.RequestSubAction,
					requestInfo.FailureReason,
					messageType,requestInfo.CallerId);
			}
			catch
			{
				// Swallow any errors that occur when formatting the message
			}

			return messageEventArgs;
		}

		/// <summary>
		/// Clears expense report cache entries for a particular user.
		/// </summary>
		public override void ClearCache(string callerName)
		{
			try
			{
				// Only the user-specific entries are removed. Item types are shared by all users
				// and are cleared by ClearNonUserCache instead.
				offlineBlockBuilderInstance.ReferenceDataCache.Remove(ExpenseReportsCacheKey);
				offlineBlockBuilderInstance.ReferenceDataCache.Remove(TransactionsCacheKey);
			}
			catch {}
		}

		/// <summary>
		/// Clears expense report cache entries for all users.
		/// </summary>
		public void ClearNonUserCache(string callerName)
		{
			try
			{
				// Item types do not depend on the signed-in user, so they are kept when the
				// per-user cache is cleared.
				offlineBlockBuilderInstance.ReferenceDataCache.Remove(ItemTypesCacheKey);
			}
			catch {}
		}
		
		/// <summary>
		/// Refreshes the expense report cache.
		/// </summary>
		/// <param name="requestInfo">Information about the last request</param>
		protected override void RefreshCache(RequestInfo requestInfo)
		{
			Trace.WriteLine("ExpenseReportServiceAgent RefreshCache entered");
			object Results = requestInfo.Results;
			// Requests that produced no results leave the cache untouched.
			if (Results != null)
			{
				OnlineProxyContext onlineProxyContext =
					new OnlineProxyContext(requestInfo.OnlineProxyAssemblyName,
					requestInfo.OnlineProxyClassName,
					requestInfo.OnlineProxyMethodName);

				int expirationMinutes = 0;
				// Reports and transactions share the expense report system's expiration. Every
				// other key, which here means item types, uses the item system's expiration.
				if (requestInfo.CacheKey == ExpenseReportsCacheKey || requestInfo.CacheKey == TransactionsCacheKey)
					expirationMinutes = SystemConfigurationInfo.Instance.GetRefreshExpiration(DefaultSystemIndentifiers.ExpenseReportSystem);
				else
					expirationMinutes = SystemConfigurationInfo.Instance.GetRefreshExpiration(DefaultSystemIndentifiers.ExpenseReportItemSystem);
				
				
				// The definition records the online proxy method, so the cache can refetch this
				// entry from the same source when it expires.
				ReferenceDataDefinition referenceDataDefinition =
					new ReferenceDataDefinition(requestInfo.CacheKey,
					expirationMinutes,
					onlineProxyContext,
					requestInfo);

				try
				{
					offlineBlockBuilderInstance.ReferenceDataCache.Store(referenceDataDefinition, Results);
				}
				catch (Exception ee)
				{				
					// A failed store is only traced. The caller then reads the previous cached
					// value, or null.
					Trace.WriteLine("Error putting expense report info into the cache: " + ee.Message);
				}
			}
			Trace.WriteLine("ExpenseReportServiceAgent RefreshCache exited");
		}
		
		/// <summary>
		/// Updates the data in the cache when needed (stays synchronized with the database) 
		/// to keep the cache consistent when it is needed
		/// </summary>
		/// <param name="requestInfo">Holds the variables used to get the results object</param>
		/// <param name="replacing">Tells whether or not the new cache was created by deleting managed cache if the new entry results in a cache too large</param>
		protected override void UpdateCacheEntry(RequestInfo requestInfo, bool replacing)
		{
			try
			{
				ExpenseReportInfo expenseReport = (ExpenseReportInfo)requestInfo.Arguments[0];
				// The report is removed under its current id before that id is overwritten below.
				// Reversing these two steps would leave the old row in the cache next to the new
				// one.
				ExpenseReportInfo reportInfo	= RetrieveExpenseReportInfoFromCacheWithExpenseReportRemoved(expenseReport.Report[0].Id);
				
				// need to update the id sent in the info
				expenseReport.Report[0].Id = (int)requestInfo.NewId;
				
				// figure out what the cache info should be
				if (reportInfo != null)
				{
					// add the new info to the existing cache; if adding fails, nothing is stored
					// and the cached list stays as it was
					AddReportToReportInfo(reportInfo, expenseReport);
				}
				else if (requestInfo.ConnectionStateIsOnline)
					return;	// no list cached: the next read fetches the whole list from the server
				else
					reportInfo = expenseReport;
				
				// update the report cache to be the result (with current list of expense reports)
				SystemConfigurationInfo systemConfigurationInfo = SystemConfigurationInfo.Instance;
				
				RequestInfo newRequest = new RequestInfo();
				// The cache entry is always registered as the GetExpenseReports view, so an expiry
				// refetches the whole report list rather than this one change.
				SetRequestInfo(newRequest, true, RequestAction.View, null, "GetExpenseReports", ExpenseReportsCacheKey, "Cache");

				OnlineProxyContext onlineProxyContext =
					new OnlineProxyContext(newRequest.OnlineProxyAssemblyName,
					newRequest.OnlineProxyClassName,
					newRequest.OnlineProxyMethodName);

				ReferenceDataDefinition referenceDataDefinition =
					new ReferenceDataDefinition(newRequest.CacheKey,
					systemConfigurationInfo.GetRefreshExpiration(DefaultSystemIndentifiers.ExpenseReportSystem),
					onlineProxyContext,
					newRequest);

				this.offlineBlockBuilderInstance.ReferenceDataCache.Store(referenceDataDefinition, reportInfo);
			}
			catch {}
		}

		/// <summary>
		/// Updates the data in the cache when needed (stays synchronized with the database) 
		/// to keep the cache consistent when it is needed
		/// </summary>
		/// <param name="requestInfo">Holds the variables used to get the results object</param>
		protected override void AddToCache(RequestInfo requestInfo)
		{
			ExpenseReportInfo expenseReport = (ExpenseReportInfo)requestInfo.Arguments[0];
			// The old id must be captured before it is overwritten, because the cached row is
			// still stored under it.
			int oldId = expenseReport.Report[0].Id;
			int newId = (int)requestInfo.NewId;
			expenseReport.Report[0].Id = (int)requestInfo.NewId;
			
			ExpenseReportInfo reportInfo	= RetrieveExpenseReportInfoFromCacheWithExpenseReportRemoved(oldId);
			// figure out what the cache info should be
			if (reportInfo != null)
			{
				// add the new info to the existing cache
				try
				{
					AddReportToReportInfo(reportInfo, expenseReport);
				}
				catch (Exception ee)
				{
					string temp = ee.Message;
				}
			}
			else
				reportInfo = expenseReport;
			
			// update the report cache to be the result (with current list of expense reports)
			SystemConfigurationInfo systemConfigurationInfo = SystemConfigurationInfo.Instance;
			
			RequestInfo newRequest = new RequestInfo();
			SetRequestInfo(newRequest, true, RequestAction.View, null, "GetExpenseReports", ExpenseReportsCacheKey, "Cache");

			OnlineProxyContext onlineProxyContext =
				new OnlineProxyContext(newRequest.OnlineProxyAssemblyName,
				newRequest.OnlineProxyClassName,
				newRequest.OnlineProxyMethodName);

			ReferenceDataDefinition referenceDataDefinition =
				new ReferenceDataDefinition(newRequest.CacheKey,
				systemConfigurationInfo.GetRefreshExpiration(DefaultSystemIndentifiers.ExpenseReportSystem),
				onlineProxyContext,
				newRequest);

			// Unlike UpdateCacheEntry, a failure to store here propagates to the caller.
			this.offlineBlockBuilderInstance.ReferenceDataCache.Store(referenceDataDefinition, reportInfo);
		}

		/// <summary>
		/// Reads the cached ExpenseReportInfo struct so that one expense report
		/// can be removed from it prior to the struct being rewritten after add or save of
		/// an expense report.  Gets called by UpdateCacheEntry and AddToCache.
		/// </summary>
		/// <param name="expenseReportId">The id of the specific expense report that is being added
		/// or saved</param>
		/// <returns>ExpenseReportInfo result struct with one expense report removed</returns>
		private ExpenseReportInfo RetrieveExpenseReportInfoFromCacheWithExpenseReportRemoved(int expenseReportId)
		{
			ExpenseReportInfo reportInfo = null;

			try
			{
				lock (cacheLock)
				{
					// If nothing is cached, reportInfo is null. The row access below throws, that
					// error is swallowed, and null is returned.
					reportInfo = (ExpenseReportInfo)offlineBlockBuilderInstance.ReferenceDataCache.Retrieve(ExpenseReportsCacheKey);
				}
				
				// Note: Have to iterate through the data tables in reverse order because using the same object and
				// removing rows, causes a runtime exception, but yet it doesn't remove all the rows.  This also will
				// iterate down to all the child rows because of how they are linked.
				
				int		reportRowCount = reportInfo.Report.Rows.Count;
				ExpenseReportInfo.ReportRow		 reportRow;
				
				// m runs from Count down to 1, so the rows visited are Count-1 down to 0. Removing
				// a row never shifts a row that has yet to be visited.
				for (int m = reportRowCount; m > 0; m--)
				{
					reportRow = (ExpenseReportInfo.ReportRow) reportInfo.Report.Rows[m - 1];
					if (reportRow.Id == expenseReportId)
					{
						// Child rows are removed before their parent Report row so that no related
						// rows are left orphaned.
						foreach (ExpenseReportInfo.EmployeeRow employeeRow in reportRow.GetEmployeeRows()) 
							reportInfo.Employee.RemoveEmployeeRow(employeeRow);
						
						foreach (ExpenseReportInfo.StatusRow statusRow in reportRow.GetStatusRows())
							reportInfo.Status.RemoveStatusRow(statusRow);
						
						foreach (ExpenseReportInfo.DatesRow datesRow in reportRow.GetDatesRows()) 
							reportInfo.Dates.RemoveDatesRow(datesRow);
						
						foreach (ExpenseReportInfo.PaymentRow paymentRow in reportRow.GetPaymentRows()) 
							reportInfo.Payment.RemovePaymentRow(paymentRow);
						
						foreach (ExpenseReportInfo.ItemsRow itemsRow in reportRow.GetItemsRows())
						{
							foreach (ExpenseReportInfo._ItemRow myItemRow in itemsRow.GetItemRows())
							{
								foreach (ExpenseReportInfo.ItemTypeRow itemTypeRow in myItemRow.GetItemTypeRows()) 
									reportInfo.ItemType.RemoveItemTypeRow(itemTypeRow);

								foreach (ExpenseReportInfo.ItemDatesRow itemDateRow in myItemRow.GetItemDatesRows()) 
									reportInfo.ItemDates.RemoveItemDatesRow(itemDateRow);

								foreach (ExpenseReportInfo.ReceiptsRow parentReceiptsRow in myItemRow.GetReceiptsRows()) 
									reportInfo.Receipts.RemoveReceiptsRow(parentReceiptsRow);

								foreach (ExpenseReportInfo.MileageRow myMileageRow in myItemRow.GetMileageRows()) 
									reportInfo.Mileage.RemoveMileageRow(myMileageRow);
								
								// An item row is removed only after its type, dates, receipt and
								// mileage rows are gone.
								reportInfo._Item.Remove_ItemRow(myItemRow);
							}

							reportInfo.Items.RemoveItemsRow(itemsRow);
						}
						// Every matching row is removed, so duplicate ids are all dropped.
						reportInfo.Report.RemoveReportRow(reportRow);
					}
				}
			}
			catch {}
			
			return reportInfo;
		}

		/// <summary>
		/// Reads the cached ExpenseReportInfo struct to find the matching result for the id passed in
		/// This result object is then merged, not written over totally, by the new result.
		/// </summary>
		/// <param name="expenseReportId">The id of the specific expense report that is being authorized</param>
		/// <returns>ExpenseReportInfo result struct with only one matching expense report returned</returns>
		private ExpenseReportInfo RetrieveExpenseReportInfoFromCache(int expenseReportId)
		{
			ExpenseReportInfo reportInfo = null;

			try
			{
				lock (cacheLock)
				{
					reportInfo = (ExpenseReportInfo)offlineBlockBuilderInstance.ReferenceDataCache.Retrieve(ExpenseReportsCacheKey);
				}
				
				// Note: Have to iterate through the data tables in reverse order because using the same object and
				// removing rows, causes a runtime exception, but yet it doesn't remove all the rows.  This also will
				// iterate down to all the child rows because of how they are linked.
				
				int		reportRowCount = reportInfo.Report.Rows.Count;
				ExpenseReportInfo.ReportRow		 reportRow;
				
				for (int m = reportRowCount; m > 0; m--)
				{
					reportRow = (ExpenseReportInfo.ReportRow) reportInfo.Report.Rows[m - 1];
					// This is the inverse of the removal above: every report except the requested
					// one is stripped out, leaving one report in the set.
					if (reportRow.Id != expenseReportId)
					{
						foreach (ExpenseReportInfo.EmployeeRow employeeRow in reportRow.GetEmployeeRows()) 
							reportInfo.Employee.RemoveEmployeeRow(employeeRow);
						
						foreach (ExpenseReportInfo.StatusRow statusRow in reportRow.GetStatusRows())
							reportInfo.Status.RemoveStatusRow(statusRow);
						
						foreach (ExpenseReportInfo.DatesRow datesRow in reportRow.GetDatesRows()) 
							reportInfo.Dates.RemoveDatesRow(datesRow);
						
						foreach (ExpenseReportInfo.PaymentRow paymentRow in reportRow.GetPaymentRows()) 
							reportInfo.Payment.RemovePaymentRow(paymentRow);
						
						foreach (ExpenseReportInfo.ItemsRow itemsRow in reportRow.GetItemsRows())
						{
							foreach (ExpenseReportInfo._ItemRow myItemRow in itemsRow.GetItemRows())
							{
								foreach (ExpenseReportInfo.ItemTypeRow itemTypeRow in myItemRow.GetItemTypeRows()) 
									reportInfo.ItemType.RemoveItemTypeRow(itemTypeRow);

								foreach (ExpenseReportInfo.ItemDatesRow itemDateRow in myItemRow.GetItemDatesRows()) 
									reportInfo.ItemDates.RemoveItemDatesRow(itemDateRow);

								foreach (ExpenseReportInfo.ReceiptsRow parentReceiptsRow in myItemRow.GetReceiptsRows()) 
									reportInfo.Receipts.RemoveReceiptsRow(parentReceiptsRow);

								foreach (ExpenseReportInfo.MileageRow myMileageRow in myItemRow.GetMileageRows()) 
									reportInfo.Mileage.RemoveMileageRow(myMileageRow);
								
								reportInfo._Item.Remove_ItemRow(myItemRow);
							}

							reportInfo.Items.RemoveItemsRow(itemsRow);
						}
						reportInfo.Report.RemoveReportRow(reportRow);
					}
				}
			}
			catch {}
			
			// If the cache read or the pruning fails, the value returned is whatever reportInfo
			// held at that moment, possibly null.
			return reportInfo;
		}

		/// <summary>
		/// Helper method with a lot of repetitive code to put an ExpenseReport into the struct that will be
		/// stored in the cache.
		/// </summary>
		/// <param name="reportInfo">Parameter of the original ExpenseReportInfo struct that is too be added to,
		/// where we have removed the report with the id of the new report being passed for adding/updating
		/// caching</param>
		/// <param name="newReport">Parameter of the new ExpenseReportInfo struct that is too be added to,
		/// caching.</param>
		private void AddReportToReportInfo(ExpenseReportInfo reportInfo, ExpenseReportInfo newReport)
		{
			// The new rows are built in reportInfo's own tables. Rows cannot be moved directly
			// from one DataSet to another, so each field is copied instead.
			ExpenseReportInfo.ReportRow reportRow = reportInfo.Report.NewReportRow();
			this.CloneReportRow(reportRow, newReport.Report[0]);
			// The cached set must already contain an ExpenseReports row. Every report is hung
			// under the first one.
			reportRow.ExpenseReportsRow = reportInfo.ExpenseReports[0];
			reportInfo.Report.AddReportRow(reportRow);
			
			ExpenseReportInfo.StatusRow statusRow = reportInfo.Status.NewStatusRow();
			CloneStatusRow(statusRow, newReport.Status[0]);
			statusRow.ReportRow		= reportRow;
			reportInfo.Status.AddStatusRow(statusRow);
			
			// A report as the client builds it has no dates, payment, employee or role rows yet:
			// those the new set has are copied.
			if (newReport.Dates.Count > 0)
			{
				ExpenseReportInfo.DatesRow datesRow = reportInfo.Dates.NewDatesRow();
				CloneDatesRow(datesRow, newReport.Dates[0]);
				datesRow.ReportRow		= reportRow;
				reportInfo.Dates.AddDatesRow(datesRow);
			}
			
			if (newReport.Payment.Count > 0)
			{
				ExpenseReportInfo.PaymentRow paymentRow = reportInfo.Payment.NewPaymentRow();
				ClonePaymentRow(paymentRow, newReport.Payment[0]);
				paymentRow.ReportRow		= reportRow;
				reportInfo.Payment.AddPaymentRow(paymentRow);
			}
			
			// A single Items row collects all of the report's item rows.
			ExpenseReportInfo.ItemsRow itemsRow = reportInfo.Items.NewItemsRow();
			itemsRow.ReportRow			= reportRow;
			reportInfo.Items.AddItemsRow(itemsRow);
			
			// Each item must have at least one item type, item dates, receipts and mileage row.
			// Only the first of each is copied, and a missing one throws.
			foreach (ExpenseReportInfo._ItemRow receivedItemsRow in newReport._Item.Rows)
			{
				//Items
				ExpenseReportInfo._ItemRow itemRow = reportInfo._Item.New_ItemRow();
				this.CloneReportItemRow(itemRow, receivedItemsRow);
				itemRow.ItemsRow			= itemsRow;
				reportInfo._Item.Add_ItemRow(itemRow);
				
				ExpenseReportInfo.ItemTypeRow itemTypeRow = reportInfo.ItemType.NewItemTypeRow();
				CloneItemTypeRow(itemTypeRow, receivedItemsRow.GetItemTypeRows()[0]);
				itemTypeRow._ItemRow	= itemRow;
				reportInfo.ItemType.AddItemTypeRow(itemTypeRow);
				
				ExpenseReportInfo.ItemDatesRow itemDatesRow = reportInfo.ItemDates.NewItemDatesRow();
				CloneItemDatesRow(itemDatesRow, receivedItemsRow.GetItemDatesRows()[0]);
				itemDatesRow._ItemRow	= itemRow;
				reportInfo.ItemDates.AddItemDatesRow(itemDatesRow);
				
				ExpenseReportInfo.ReceiptsRow receiptsRow = reportInfo.Receipts.NewReceiptsRow();
				CloneReceiptsRow(receiptsRow, receivedItemsRow.GetReceiptsRows()[0]);
				receiptsRow._ItemRow	= itemRow;
				reportInfo.Receipts.AddReceiptsRow(receiptsRow);
				
				ExpenseReportInfo.MileageRow mileageRow = reportInfo.Mileage.NewMileageRow();
				CloneMileageRow(mileageRow, receivedItemsRow.GetMileageRows()[0]);
				mileageRow._ItemRow = itemRow;
				reportInfo.Mileage.AddMileageRow(mileageRow);
			}
			
			// The first Employee and Role rows of the new set, if any, are attached to the report.
			if (newReport.Employee.Count > 0)
			{
				ExpenseReportInfo.EmployeeRow employeeRow = reportInfo.Employee.NewEmployeeRow();
				CloneEmployeeRow(employeeRow, newReport.Employee[0]);
				employeeRow.ReportRow		= reportRow;
				reportInfo.Employee.AddEmployeeRow(employeeRow);
			}
			
			if (newReport.Role.Count > 0)
			{
				ExpenseReportInfo.RoleRow roleRow = reportInfo.Role.NewRoleRow();
				CloneRoleRow(roleRow, newReport.Role[0]);
				roleRow.ReportRow		= reportRow;
				reportInfo.Role.AddRoleRow(roleRow);
			}
		}

		/// <summary>
		/// Clones the data in an expense report row.
		/// </summary>
		/// <param name="targetRow">Target result to be cloned</param>
		/// <param name="sourceRow">Source result to be cloned</param>
		private void CloneReportRow(ExpenseReportInfo.ReportRow targetRow, ExpenseReportInfo.ReportRow sourceRow)
		{
			// Null source fields are skipped, so the target keeps its column default for them.
			if (!sourceRow.IsIdNull())
				targetRow.Id = sourceRow.Id;
			if (!sourceRow.IsTitleNull())
				targetRow.Title = sourceRow.Title;
		}

		/// <summary>
		/// Clones the data in an Expensereport status row.
		/// </summary>
		/// <param name="targetRow">Target result to be cloned</param>
		/// <param name="sourceRow">Source result to be cloned</param>
		private void CloneStatusRow(ExpenseReportInfo.StatusRow targetRow, ExpenseReportInfo.StatusRow sourceRow)
		{
			if (!sourceRow.IsIdNull())
				targetRow.Id = sourceRow.Id;
			if (!sourceRow.IsStatusTextNull())
				targetRow.StatusText = sourceRow.StatusText;
		}

		/// <summary>
		/// Clones the data in an expense date row.
		/// </summary>
		/// <param name="targetRow">Target result to be cloned</param>
		/// <param name="sourceRow">Source result to be cloned</param>
		private void CloneDatesRow(ExpenseReportInfo.DatesRow targetRow, ExpenseReportInfo.DatesRow sourceRow)
		{
			// Submitted is copied without a null check. The source row must have a value, because
			// the typed getter throws on null.
			targetRow.Submitted = sourceRow.Submitted;
			if (!sourceRow.IsManagerApprovedNull())
				targetRow.ManagerApproved = sourceRow.ManagerApproved;
			if (!sourceRow.IsAccountingApprovedNull())
				targetRow.AccountingApproved = sourceRow.AccountingApproved;
			if (!sourceRow.IsPaidNull())
				targetRow.Paid = sourceRow.Paid;
		}

		/// <summary>
		/// Clones the data in an expense payment row.
		/// </summary>
		/// <param name="targetRow">Target result to be cloned</param>
		/// <param name="sourceRow">Source result to be cloned</param>
		private void ClonePaymentRow(ExpenseReportInfo.PaymentRow targetRow, ExpenseReportInfo.PaymentRow sourceRow)
		{
			if (!sourceRow.IsReferenceNumberNull())
				targetRow.ReferenceNumber = sourceRow.ReferenceNumber;
			// Amount is copied unconditionally, so the source must hold a non-null Amount.
			targetRow.Amount = sourceRow.Amount;
		}

		/// <summary>
		/// Clones the data in an expense item row.
		/// </summary>
		/// <param name="targetRow">Target result to be cloned</param>
		/// <param name="sourceRow">Source result to be cloned</param>
		private void CloneReportItemRow(ExpenseReportInfo._ItemRow targetRow, ExpenseReportInfo._ItemRow sourceRow)
		{
			if (!sourceRow.IsDailyRateNull())
				targetRow.DailyRate	= sourceRow.DailyRate;
			if (!sourceRow.IsDescriptionNull())
				targetRow.Description = sourceRow.Description;
			if (!sourceRow.IsIdNull())
				targetRow.Id = sourceRow.Id;
			if (!sourceRow.IsJustificationNull())
				targetRow.Justification = sourceRow.Justification;
			if (!sourceRow.IsPrepaidNull())
				targetRow.Prepaid = sourceRow.Prepaid;
			if (!sourceRow.IsTotalNull())
				targetRow.Total = sourceRow.Total;
		}

		/// <summary>
		/// Clones the data in an expense item type row.
		/// </summary>
		/// <param name="targetRow">Target result to be cloned</param>
		/// <param name="sourceRow">Source result to be cloned</param>
		private void CloneItemTypeRow(ExpenseReportInfo.ItemTypeRow targetRow, ExpenseReportInfo.ItemTypeRow sourceRow)
		{
			if (!sourceRow.IsIdNull())
				targetRow.Id = sourceRow.Id;
			if (!sourceRow.IsTypeTextNull())
				targetRow.TypeText = sourceRow.TypeText;
		}

		/// <summary>
		/// Clones the data in an expense item dates row.
		/// </summary>
		/// <param name="targetRow">Target result to be cloned</param>
		/// <param name="sourceRow">Source result to be cloned</param>
		private void CloneItemDatesRow(ExpenseReportInfo.ItemDatesRow targetRow, ExpenseReportInfo.ItemDatesRow sourceRow)
		{
			if (!sourceRow.IsDaysNull())
				targetRow.Days = sourceRow.Days;
			if (!sourceRow.IsFromNull())
				targetRow.From = sourceRow.From;
			if (!sourceRow.IsToNull())
				targetRow.To = sourceRow.To;
		}

		/// <summary>
		/// Clones the data in an expense receipts row.
		/// </summary>
		/// <param name="targetRow">Target result to be cloned</param>
		/// <param name="sourceRow">Source result to be cloned</param>
		private void CloneReceiptsRow(ExpenseReportInfo.ReceiptsRow targetRow, ExpenseReportInfo.ReceiptsRow sourceRow)
		{
			if (!sourceRow.IsVerifiedNull())
				targetRow.Verified = sourceRow.Verified;
			if (!sourceRow.IsRequiredNull())
				targetRow.Required = sourceRow.Required;
			if (!sourceRow.IsAvailableNull())
				targetRow.Available = sourceRow.Available;
		}

		/// <summary>
		/// Clones the data in an expense mileage row.
		/// </summary>
		/// <param name="targetRow">Target result to be cloned</param>
		/// <param name="sourceRow">Source result to be cloned</param>
		private void CloneMileageRow(ExpenseReportInfo.MileageRow targetRow, ExpenseReportInfo.MileageRow sourceRow)
		{
			if (!sourceRow.IsMilesNull())
				targetRow.Miles = sourceRow.Miles;
			if (!sourceRow.IsRateNull())
				targetRow.Rate = sourceRow.Rate;
		}

		/// <summary>
		/// Clones the data in an expense Employee row.
		/// </summary>
		/// <param name="targetRow">Target result to be cloned</param>
		/// <param name="sourceRow">Source result to be cloned</param>
		private void CloneEmployeeRow(ExpenseReportInfo.EmployeeRow targetRow, ExpenseReportInfo.EmployeeRow sourceRow)
		{
			if (!sourceRow.IsIdNull())
				targetRow.Id	= sourceRow.Id;
			if (!sourceRow.IsNameNull())
				targetRow.Name = sourceRow.Name;
		}

		/// <summary>
		/// Clones the data in an expense role row.
		/// </summary>
		/// <param name="targetRow">Target result to be cloned</param>
		/// <param name="sourceRow">Source result to be cloned</param>
		private void CloneRoleRow(ExpenseReportInfo.RoleRow targetRow, ExpenseReportInfo.RoleRow sourceRow)
		{
			// Both role fields are copied unconditionally and must be non-null on the source row.
			targetRow.RoleId = sourceRow.RoleId;
			targetRow.RoleText = sourceRow.RoleText;
		}
	}
}

using System;
using System.Diagnostics;
using Microsoft.ApplicationBlocks.SmartClient.Offline;

using Ellavio.Common;

namespace Ellavio.SOA.ServiceAgent
{
	/// <summary>
	/// Service agent for the logged-in employee and the roles the employee holds, read through
	/// EmployeeOnlineProxy.GetCurrentEmployee and kept in the cache for the role checks.
	/// </summary>
	public class CurrentEmployeeAgent : EllavioServiceAgent
	{
		/// <summary>The agent the remote object made, which GetCurrentRoles asks.</summary>
		private static CurrentEmployeeAgent instance;

		public CurrentEmployeeAgent() : base("Ellavio.SOA.ServiceAgent.EmployeeOnlineProxy")
		{
			instance = this;
		}

		/// <summary>
		/// The cached employee, asked from the server while online when nothing is cached.
		/// </summary>
		public CurrentEmployeeInfo RetrieveUserInformation(string callerName)
		{
			CurrentEmployeeInfo info = null;
			RequestInfo requestInfo = null;
			try
			{
				lock (cacheLock)
				{
					info = (CurrentEmployeeInfo)offlineBlockBuilderInstance.ReferenceDataCache.Retrieve(CurrentEmployeeCacheKey);
				}

				if (info == null && loginInstance.IsOnline)
				{
					requestInfo = GetRequestInfo();
					SetRequestInfo(requestInfo, true, RequestAction.Retrieve, null, "GetCurrentEmployee", CurrentEmployeeCacheKey, callerName);
					RequestData(requestInfo);

					lock (cacheLock)
					{
						info = (CurrentEmployeeInfo)offlineBlockBuilderInstance.ReferenceDataCache.Retrieve(CurrentEmployeeCacheKey);
					}
				}
			}
			finally
			{
				if (requestInfo != null)
					ReturnRequestInfo(requestInfo);
			}

			return info;
		}

		/// <summary>
		/// The roles of the current employee, as RetrieveUserInformation gives it (asked again from
		/// the server once the cached entry has expired), or null when there is none.
		/// </summary>
		public static CurrentEmployeeInfo.RoleDataTable GetCurrentRoles()
		{
			CurrentEmployeeInfo info = instance.RetrieveUserInformation(string.Empty);

			return info == null ? null : info.Role;
		}

		public override void ClearCache(string callerName)
		{
			try
			{
				lock (cacheLock)
				{
					offlineBlockBuilderInstance.ReferenceDataCache.Remove(CurrentEmployeeCacheKey);
				}
			}
			catch
			{
				// the cache is already empty
			}
		}

		protected override MessageEventArgs FormatMessage(RequestInfo requestInfo)
		{
			MessageType messageType = requestInfo.Success ? MessageType.Information : MessageType.Error;

			return new MessageEventArgs("", "", RequestCategory.Employee, requestInfo.Action,
				requestInfo.RequestSubAction, requestInfo.FailureReason, messageType, requestInfo.CallerId);
		}

		protected override void RefreshCache(RequestInfo requestInfo)
		{
			if (requestInfo.Results != null)
			{
				OnlineProxyContext proxyContext = new OnlineProxyContext(requestInfo.OnlineProxyAssemblyName, requestInfo.OnlineProxyClassName, requestInfo.OnlineProxyMethodName);
				ReferenceDataDefinition definition = new ReferenceDataDefinition(requestInfo.CacheKey,
					SystemConfigurationInfo.Instance.GetRefreshExpiration(DefaultSystemIndentifiers.EmployeeDirectorySystem), proxyContext, requestInfo);

				try
				{
					offlineBlockBuilderInstance.ReferenceDataCache.Store(definition, requestInfo.Results);
				}
				catch (Exception ex)
				{
					Trace.WriteLine("Error putting the current employee into the cache: " + ex.Message);
				}
			}
		}

		protected override void AddToCache(RequestInfo requestInfo)
		{
		}

		protected override void UpdateCacheEntry(RequestInfo requestInfo, bool replacing)
		{
		}
	}
}

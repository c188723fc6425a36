/*
 * Keeps the system information reference data in the offline block's reference cache under one
 * key, and fills that entry through the online proxy when it is missing. RetrieveSystemInformation
 * reads the cache under cacheLock. On a miss while online, it fills a RequestInfo with a
 * Synchronize action that names the proxy method GetSystemInformation, calls RequestData and reads
 * the cache again. If nothing is there, it throws a ServiceAgentException. RefreshCache stores a
 * successful request's Results, FormatMessage reports a finished request and ClearCache removes
 * the entry.
 */
using System;

using Microsoft.ApplicationBlocks.SmartClient.Offline;
using Microsoft.Web.Services2.Security.Tokens;

using Ellavio.Common;


namespace Ellavio.SOA.ServiceAgent
{
	public class SystemInformationAgent : EllavioServiceAgent
	{
		
		/// <summary>
		/// Key shared by every read, removal and request in this class.
		/// </summary>
		private static string CacheKey = "SystemInformation";

		public SystemInformationAgent() : base("Ellavio.SOA.ServiceAgent.SystemInformationOnlineProxy")
		{
		}

		public void RetrieveSystemInformation(string callerName)
		{

			RequestInfo requestInfo = null;
			object results = null;
			ServiceAgentException thisException = null;

			try
			{
				try
				{
					lock(cacheLock)
					{
						results = offlineBlockBuilderInstance.ReferenceDataCache.Retrieve(CacheKey);
					}
				}
				catch{}

				requestInfo = GetRequestInfo();

				// A cache hit, or being offline, skips the request, so being offline with an empty
				// cache leaves results null and ends in the exception below.
				if ( results == null && loginInstance.IsOnline )
				{

					object[]	methodArgs = null;
					SetRequestInfo(

						requestInfo,
						loginInstance.IsOnline,
						RequestAction.Synchronize,
						methodArgs,
						"GetSystemInformation",
						CacheKey,
						callerName
					
					);

					RequestData(requestInfo);

					try
					{
						lock(cacheLock)
						{
							// The data is read back from the cache under the request's key, and a
							// failed read is reported with the request's FailureReason.
							results = offlineBlockBuilderInstance.ReferenceDataCache.Retrieve(requestInfo.CacheKey);
						}
					}
					catch
					{
						thisException = new ServiceAgentException("RetrieveSystemInformation failed - " + requestInfo.FailureReason, null, ServiceAgentExceptionType.CacheError);
					}
				}
			}
			catch( ServiceAgentException sae)
			{
				thisException = sae;
			}
			catch( Exception e)
			{
				thisException = new ServiceAgentException("RetrieveSystemInformation failed", e, ServiceAgentExceptionType.GeneralError);
			}
			finally
			{
				if ( requestInfo != null )
					ReturnRequestInfo(requestInfo);
			}

			if ( results == null )
				thisException = new ServiceAgentException("RetrieveSystemInformation failed", null, ServiceAgentExceptionType.GeneralError);

			if (  thisException != null )
				throw thisException;
		}

		/// <summary>
		/// Rejects every call; in this class the entry is written only through RefreshCache.
		/// </summary>
		protected override void AddToCache(RequestInfo requestInfo)
		{
			throw new Exception("Invalid call");
		}

		protected override void UpdateCacheEntry(RequestInfo requestInfo, bool replacing)
		{
			throw new Exception("Invalid call");
		}

		public override void ClearCache(string callerName)
		{

			try
			{
				lock( cacheLock )
				{
					offlineBlockBuilderInstance.ReferenceDataCache.Remove(CacheKey);
				}
			}
			catch{}
		}

		/// <summary>
		/// A success yields an Informational message with empty text and a failure an Error
		/// carrying FailureReason; errorMessage and errorSolution stay empty.
		/// </summary>
		protected override MessageEventArgs FormatMessage(RequestInfo requestInfo)
		{

			string		errorMessage = "";
			string		errorSolution = "";
			string		message;

			RequestCategory requestCategory = RequestCategory.SystemInformation;
			RequestAction requestAction = requestInfo.Action;
			int		actionSubType = requestInfo.RequestSubAction;
			MessageType type = MessageType.Informational;
			string callerId = requestInfo.CallerId;

			if ( requestInfo.Success )
				message = "";
			else
			{
				type = MessageType.Error;
				message = requestInfo.FailureReason;
			}


			MessageEventArgs e = new MessageEventArgs(
	
				errorMessage,
				errorSolution ,
				requestCategory,
				requestAction,
				actionSubType,
				message,
				type,
				callerId);

			return e;

		}

		/// <summary>
		/// A null or failed request changes nothing, so a failed fetch keeps any existing entry.
		/// </summary>
		protected override void RefreshCache(RequestInfo requestInfo)
		{

			if ( requestInfo != null && requestInfo.Success ) 
			{

				try
				{
					offlineBlockBuilderInstance.ReferenceDataCache.Remove(requestInfo.CacheKey);
				}
				catch{}

				try
				{

					OnlineProxyContext onlineProxyContext = new OnlineProxyContext(requestInfo.OnlineProxyAssemblyName, requestInfo.OnlineProxyClassName, requestInfo.OnlineProxyMethodName);

					ReferenceDataDefinition refDataDefinition = new ReferenceDataDefinition(requestInfo.CacheKey, null);

					offlineBlockBuilderInstance.ReferenceDataCache.Store(refDataDefinition, requestInfo.Results);
				}
				catch
				{
					throw new Exception("An error occured while accessing the cache. You may need to flush the cache in order to use it. Please refer to readme.txt for additional information");
				}
			}
		}
	}
}

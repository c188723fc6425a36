/*
 * Serves the category list from the offline block's reference cache, loading it through
 * CategoryOnlineProxy.GetCategories when the cache has no entry. GetCategories reads the cache
 * under "Categories". On a miss while the login is online, it leases a RequestInfo, runs a
 * blocking RequestData and reads the cache again, which RefreshCache filled during the callback.
 * When offline with an empty cache, it returns null.
 */
using System;
using System.Collections.Generic;
using Microsoft.ApplicationBlocks.SmartClient.Offline;
using Ellavio.Common;
using System.Diagnostics;

namespace Ellavio.SOA.ServiceAgent
{
    public class CategoryServiceAgent : EllavioServiceAgent 
    {
        private const string CacheKey = "Categories";

        /// <summary>
        /// Names the proxy class the block calls; together with the method name "GetCategories"
        /// given in SetRequestInfo, this selects CategoryOnlineProxy.GetCategories.
        /// </summary>
        public CategoryServiceAgent()
            : base("Ellavio.SOA.ServiceAgent.CategoryOnlineProxy")
        {
        }

        public CategoryInfo GetCategories(string callerName)
        {
            CategoryInfo info = null;
            RequestInfo requestInfo = null;
            bool isOnline = loginInstance.IsOnline;

            try
            {
                lock (cacheLock)
                {
                    info = (CategoryInfo)offlineBlockBuilderInstance.ReferenceDataCache.Retrieve(CacheKey);
                }
            }
            catch
            {
                // Any error while reading the cache, including a stored object that is not a
                // CategoryInfo, is reported as a corrupt cache.
                throw new ServiceAgentException("CategoryCache is corrupt", null, ServiceAgentExceptionType.CacheCorrupt);
            }
            
            //Is the our cache up to date
            if (info == null)
            {
                //Have to call to get data
                if (isOnline)
                {
                    try
                    {
                        requestInfo = GetRequestInfo();

                        if (isOnline)
                        {
                            object[] args = null;
                            SetRequestInfo(requestInfo, isOnline, RequestAction.RequestData, args, "GetCategories", CacheKey, callerName);
                            RequestData(requestInfo);
                        }

                        lock (this)
                        {
                            info = (CategoryInfo)offlineBlockBuilderInstance.ReferenceDataCache.Retrieve(CacheKey);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Every failure here reaches the caller as TimedOut with the original
                        // exception inside, whether it is being offline, a failed proxy call or a
                        // wait that ran out.
                        throw new ServiceAgentException("GetCategories Failed", ex, ServiceAgentExceptionType.TimedOut);
                    }
                    finally
                    {
                        // The lease goes back to the pool whether the load worked or threw.
                        if (requestInfo != null)
                        ReturnRequestInfo(requestInfo);
                    }
                }
            }

            return info;
        }

        /// <summary>
        /// Errors while removing are ignored; the next GetCategories then finds no entry and loads
        /// again.
        /// </summary>
        public override void ClearCache(string callerName)
        {
            try
            {
                offlineBlockBuilderInstance.ReferenceDataCache.Remove(CacheKey);
            }
            catch{}
        }

        /// <summary>
        /// This agent only issues data requests and never calls SendData, so the create, update and
        /// delete cache hooks have nothing to do.
        /// </summary>
        protected override void AddToCache(RequestInfo requestInfo)
        {
        }

        /// <summary>
        /// Title and message text stay empty; only the failure reason and the Error type set a
        /// failed request apart from a successful one.
        /// </summary>
        protected override MessageEventArgs FormatMessage(RequestInfo requestInfo)
        {
            string title = "";
            string message = "";

            RequestCategory category = RequestCategory.Category;
            RequestAction action = requestInfo.Action;
            int subAction = requestInfo.RequestSubAction;

            MessageType messageType = MessageType.Success;
            string callerId = requestInfo.CallerId;

            string failureReason;

            if (requestInfo.Success)
                failureReason = null;
            else
            {
                messageType = MessageType.Error;
                failureReason = requestInfo.FailureReason;
            }

            MessageEventArgs args = new MessageEventArgs(message, title, category, action, subAction, failureReason, messageType, callerId);

            return args;
        }

        protected override void UpdateCacheEntry(RequestInfo requestInfo, bool replacing)
        {
        }
        protected override void RefreshCache(RequestInfo requestInfo)
        {
            Trace.WriteLine("CategoryAgent RefreshCache entered");

            object result = requestInfo.Results;

            if (result != null)
            {
                OnlineProxyContext onlineProxyContext = new OnlineProxyContext(requestInfo.OnlineProxyAssemblyName, requestInfo.OnlineProxyClassName, requestInfo.OnlineProxyMethodName);

                // The entry is stored under the request's cache key with the product system's
                // refresh expiration rather than the request's own ExpirationTime. The proxy
                // context records which proxy method produced the entry.
                ReferenceDataDefinition dataDefinition = new ReferenceDataDefinition
                    (
                        requestInfo.CacheKey, 
                        SystemConfigurationInfo.Instance.GetRefreshExpiration(DefaultSystemIndentifiers.ProductSystem),onlineProxyContext, requestInfo
                    );

                try
                {
                    offlineBlockBuilderInstance.ReferenceDataCache.Store(dataDefinition, result);
                }
                catch (Exception ex)
                {
                    // A failed store is only traced, so the second cache read in GetCategories
                    // comes back null and the caller gets no list and no error.
                    Trace.WriteLine("Error putting new employee info into the cache: " + ex.Message);
                }
            }

            Trace.WriteLine("CategoryAgent RefreshCache exited");
        }
    }
}

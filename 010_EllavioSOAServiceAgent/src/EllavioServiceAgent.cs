/*
 * Base class that turns the Offline Application Block's asynchronous loads and queued sends into
 * blocking calls for concrete agents. A caller leases a RequestInfo with GetRequestInfo, fills it
 * with SetRequestInfo, calls RequestData or SendData, then returns the lease with
 * ReturnRequestInfo. Both calls register a ManualResetEvent in resetEvents under the request
 * number, hand the work to the block and wait. The block runs the named proxy method and calls
 * DataAvailableCallBack, DataUpdatedCallBack or ReportError. Those callbacks update the cache
 * through the subclass hooks, raise OnMessage and set the event in FreeTheUserThread.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using Microsoft.ApplicationBlocks.SmartClient.Offline;
using Ellavio.Common;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Ellavio.SOA.ServiceAgent
{
    public abstract class EllavioServiceAgent : Microsoft.ApplicationBlocks.SmartClient.Offline.ServiceAgent
    {
        #region Member Variables
        protected const string CurrentEmployeeCacheKey = "CurrentEmployee";

        /// <summary>
        /// These strings name the two callback methods below, and the contexts built from them tell
        /// the block which method to call. Renaming a callback without changing its constant stops
        /// waiting callers from being woken.
        /// </summary>
        const string serviceAgentRequestingMethodToBeInvoked = "DataAvailableCallBack";
        const string serviceAgentSendingMethodToBeInvoked = "DataUpdatedCallBack";

        // The delegate or event handler.
        MessageEventHandler onMessageHandler;

        ServiceAgentContext requestingServiceAgentContext;
        ServiceAgentContext sendingServiceAgentContext;

        /// <summary>
        /// Source of RequestInfo leases, taken under the logged-in user's ID in GetRequestInfo.
        /// </summary>
        RequestInfoPool requests;

        /// <summary>
        /// Shared by every agent instance; SendData stamps each send with the next value, starting
        /// at 0.
        /// </summary>
        static int newRequestNumber;

        string onlineProxyAssemblyName = "Ellavio.SOA.ServiceAgent";
        /// <summary>
        /// Set from the constructor argument; together with the assembly name and a per-request
        /// method name, it tells the block which proxy method to run.
        /// </summary>
        string onlineProxyClassName = "";

        /// <summary>
        /// Copied into every request's ExpirationTime by SetRequestInfo.
        /// </summary>
        int absoluteExpirationTime = 600;

        /// <summary>
        /// Both tables are keyed by request number: resetEvents holds the event a caller waits on,
        /// and results holds the RequestInfo a finished send hands back.
        /// </summary>
        Hashtable resetEvents;
        Hashtable results;

        // Singleton instance of Offline Block Builder.
        protected OfflineBlockBuilder offlineBlockBuilderInstance;

        // Singleton instance of the login object
        protected UserLogin loginInstance;

        /// <summary>
        /// Taken by the callbacks around each cache hook call and by CategoryServiceAgent around
        /// its first cache read.
        /// </summary>
        protected object cacheLock;

        #endregion

        #region Abstracts
        protected abstract void RefreshCache(RequestInfo requestInfo);
        protected abstract void UpdateCacheEntry(RequestInfo requestInfo, bool replacing);
        protected abstract void AddToCache(RequestInfo requestInfo);
        public abstract void ClearCache(string callerName);

        protected abstract MessageEventArgs FormatMessage(RequestInfo requestInfo);
        #endregion

        #region Events
        /// <summary>
        /// Add and remove are synchronized on the instance, so subscribers can change from any
        /// thread.
        /// </summary>
        public event MessageEventHandler OnMessage
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onMessageHandler += value; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onMessageHandler -= value; }
        }
        #endregion

        #region Constructors
        protected EllavioServiceAgent(string onlineProxyClassName)
            : base()
        {
            // Create an instance of our service agent context.
            requestingServiceAgentContext = new ServiceAgentContext(serviceAgentRequestingMethodToBeInvoked);
            sendingServiceAgentContext = new ServiceAgentContext(serviceAgentSendingMethodToBeInvoked);

            // Written by caller and callback threads at once, so both tables are synchronized.
            resetEvents = Hashtable.Synchronized(new Hashtable());
            results = Hashtable.Synchronized(new Hashtable());

            requests = new RequestInfoPool();

            offlineBlockBuilderInstance = OfflineBlockBuilder.Instance;
            loginInstance = UserLogin.Instance;

            cacheLock = new object();

            this.onlineProxyClassName = onlineProxyClassName;
        }
        #endregion

        #region Configuration
        public void SetConfiguration(ServiceAgentConfiguration configSettings)
        {
            if (configSettings == null)
                throw new ArgumentNullException("configSettings");
        }
        #endregion

        #region Request Handling Methods
        public RequestInfo GetRequestInfo()
        {
            RequestInfo requestInfo = null;

            try
            {
                // If leasing throws, the error is swallowed and the caller receives null;
                // otherwise FailureReason is cleared so the lease starts without an earlier
                // reason.
                requestInfo = requests.Lease(loginInstance.UserId);
                requestInfo.FailureReason = null;
            }
            catch{}

            return requestInfo;
        }

        public void ReturnRequestInfo(RequestInfo requestInfo)
        {
            requests.Return(requestInfo);
        }

        protected void SetRequestInfo(RequestInfo lease, bool isOnline, RequestAction action, object[] args, string methodName, string cacheKey, string callerId)
        {
            // Fills everything the block and the callbacks read. The online flag decides whether
            // FreeTheUserThread signals a waiter, so RequestData needs it true or its wait always
            // runs out.
            lease.Arguments = args;
            lease.OnlineProxyAssemblyName = onlineProxyAssemblyName;
            lease.OnlineProxyClassName = onlineProxyClassName;
            lease.OnlineProxyMethodName = methodName;
            lease.ExpirationTime = absoluteExpirationTime;
            lease.CacheKey = cacheKey;
            lease.ConnectionStateIsOnline = isOnline;
            lease.Action = action;
            lease.CallerId = callerId;
        }

        public void RequestData(RequestInfo requestInfo)
        {
            Trace.WriteLine("Request Data entered");

            if (requestInfo == null)
            {
                Trace.WriteLine("Request Data requestInfo null");
                throw new ArgumentNullException("requestInfo");
            }

            Trace.WriteLine("Request Data building request: " + requestInfo.RequestNumber.ToString(CultureInfo.CurrentCulture.NumberFormat) + " - " + requestInfo.OnlineProxyMethodName);

            OfflineBlockBuilder offlineBlockBuilderInstance = OfflineBlockBuilder.Instance;

            // If the block is not online but the login is, the block is asked to go online once;
            // if it is still not online, the request fails before anything is queued.
            if (offlineBlockBuilderInstance.ConnectionManager.ConnectionState != global::Microsoft.ApplicationBlocks.SmartClient.Offline.ConnectionState.Online)
            {
                if (loginInstance.IsOnline)
                {
                    offlineBlockBuilderInstance.ConnectionManager.GoOnline();
                }

                if (offlineBlockBuilderInstance.ConnectionManager.ConnectionState != global::Microsoft.ApplicationBlocks.SmartClient.Offline.ConnectionState.Online)
                {
                    Trace.WriteLine("RequestData Error: Not online");
                    throw new ServiceAgentException("", null, ServiceAgentExceptionType.System);
                }
            }

            OnlineProxyContext onlineProxyContext = new OnlineProxyContext(requestInfo.OnlineProxyAssemblyName, requestInfo.OnlineProxyClassName, requestInfo.OnlineProxyMethodName);

            ReferenceDataDefinition dataDefinition = new ReferenceDataDefinition(requestInfo.CacheKey, requestInfo.ExpirationTime, onlineProxyContext, requestInfo);

            ManualResetEvent resetEvent = new ManualResetEvent(false);

            // Hashtable.Add throws if an event is already registered under this number, so
            // outstanding requests must carry distinct numbers; unlike SendData, RequestData does
            // not assign one.
            resetEvents.Add(requestInfo.RequestNumber, resetEvent);

            // The requesting context makes the block call DataAvailableCallBack when the load
            // finishes, and that callback sets resetEvent.
            offlineBlockBuilderInstance.DataLoaderManager.LoadData(this.Guid, requestingServiceAgentContext, dataDefinition);

            Trace.WriteLine("Request Data waiting for request: " + requestInfo.RequestNumber.ToString(CultureInfo.CurrentCulture.NumberFormat));

            int loopCount = 0;
            bool result = false;

            // Waits in 10-second slices, up to 15 of them, so an online user waits at most about
            // 150 seconds. A slice that runs out while the login is offline ends the wait at once.
            while (!result && loopCount < 15)
            {
                result = resetEvent.WaitOne(10000, false);
               
                if (result == false)
                {
                    if (loginInstance.IsOnline)
                        loopCount += 1;
                    else
                    {
                        resetEvents.Remove(requestInfo.RequestNumber);
                        resetEvent.Close();
                        throw new ServiceAgentException("System has gone offline",null,ServiceAgentExceptionType.TimedOut);
                    }
                }
            }

            Trace.WriteLine("Request Data request: " + requestInfo.RequestNumber.ToString(CultureInfo.CurrentCulture.NumberFormat) + " finished");

            // Removed and closed here and before the offline throw above, so a late callback
            // finds no event.
            resetEvents.Remove(requestInfo.RequestNumber);
            resetEvent.Close();

            // All 15 slices ran out with the user still online and no callback arrived.
            if (result == false)
            {
                Trace.WriteLine("Request Data timed out. System is really bad");
                throw new ServiceAgentException("System is lost. Please logoff and contact development", null, ServiceAgentExceptionType.TimedOut);
            }

            // The callback arrived but the proxy reported failure, and its reason becomes the
            // exception message.
            if (requestInfo.Success == false)
            {
                throw new ServiceAgentException(requestInfo.FailureReason, null, ServiceAgentExceptionType.TimedOut);
            }
        }

        public object SendData(RequestInfo requestInfo)
        {
            Trace.WriteLine("Send Data entered");

            if (requestInfo == null)
                throw new ArgumentNullException("requestInfo");

            // Taken from the request rather than the live connection; an offline send is only
            // queued and returns null without waiting.
            bool isOnline = requestInfo.ConnectionStateIsOnline;
            object retVal = null;

            Trace.WriteLine("Send Data building request: " + requestInfo.RequestNumber.ToString(CultureInfo.CurrentCulture.NumberFormat) + " - " + requestInfo.Action.ToString() + " - " + requestInfo.OnlineProxyMethodName);

            lock (this)
            {
                // Assigned before the event is registered and the payload queued, so the callback
                // finds the event under the same number.
                requestInfo.RequestNumber = newRequestNumber++;
            }

            OnlineProxyContext onlineProxyContext = new OnlineProxyContext(requestInfo.OnlineProxyAssemblyName, requestInfo.OnlineProxyClassName, requestInfo.OnlineProxyMethodName);
            Payload updatePayload = new Payload(onlineProxyContext, this.Guid, sendingServiceAgentContext, requestInfo);

            ManualResetEvent waitHandle = null;

            if (isOnline)
            {
                waitHandle = new ManualResetEvent(false);
                resetEvents.Add(requestInfo.RequestNumber, waitHandle);
            }

            Trace.WriteLine("Send Data enqueuing : " + requestInfo.RequestNumber.ToString(CultureInfo.CurrentCulture.NumberFormat));

            offlineBlockBuilderInstance.PayloadConsumer.Enqueue(updatePayload);

            if (isOnline)
            {
                Trace.WriteLine("Send Data Waiting on request : " + requestInfo.RequestNumber.ToString(CultureInfo.CurrentCulture.NumberFormat));
                // Unlike RequestData, this wait has no timeout: the caller stays blocked until a
                // callback frees it.
                waitHandle.WaitOne();
                Trace.WriteLine("Send Data request " + requestInfo.RequestNumber.ToString(CultureInfo.CurrentCulture.NumberFormat) + " finished.");

                // FreeTheUserThread stored the RequestInfo here before setting the event. Both
                // entries are removed so the tables do not grow with each send.
                retVal = results[requestInfo.RequestNumber];

                results.Remove(requestInfo.RequestNumber);
                resetEvents.Remove(requestInfo.RequestNumber);
                waitHandle.Close();
            }

            return retVal;
        }
        #endregion

        #region Service Agent Call Backs
        public override void ReportError(Payload payload)
        {
            Trace.WriteLine("Report Error entered");

            // Results holds the RequestInfo when the proxy put it on the payload; otherwise it is
            // recovered from the reference data definition.
            RequestInfo requestInfo = (RequestInfo)payload.Results;

            if (requestInfo == null)
            {
                ReferenceCacheDataPayload refPayload = (ReferenceCacheDataPayload)payload;

                if (refPayload.DataDefinition != null)
                {
                    requestInfo = (RequestInfo)refPayload.DataDefinition.AssociatedRequestData;
                    requestInfo.FailureReason = payload.FailureReason.Message;
                }
            }

            if (requestInfo != null)
            {
                Trace.WriteLine("Error in request: " + requestInfo.RequestNumber.ToString(CultureInfo.CurrentCulture.NumberFormat));

                // Logs the reason already recorded before the block's exception message replaces
                // it.
                if (requestInfo.FailureReason != null)
                    Trace.WriteLine("FailureReason: " + requestInfo.FailureReason);

                requestInfo.FailureReason = payload.FailureReason.Message;

                MessageEventArgs args = FormatMessage(requestInfo);

                try
                {
                    if (onMessageHandler != null)
                        onMessageHandler(this, args);
                }
                finally
                {
                    // In a finally, so a throwing subscriber does not leave the caller waiting.
                    FreeTheUserThread(requestInfo);
                }
            }
            else
                Trace.WriteLine("Report Error error: Request Info is null");

            Trace.WriteLine("Report Error exiting");
        }

        public void DataAvailableCallBack(Payload referencePayload)
        {
            Trace.WriteLine("DataAvailable entered");

            RequestInfo requestInfo = (RequestInfo)referencePayload.Results;

            if (requestInfo != null)
            {
                Trace.WriteLine("DataAvailable processing request: " + requestInfo.RequestNumber.ToString(CultureInfo.CurrentCulture.NumberFormat));
                try
                {
                    if (requestInfo.Success == true)
                    {
                        // Subscribers run while cacheLock is held, so cache readers that take the
                        // same lock wait until every handler returns.
                        lock (cacheLock)
                        {
                            RefreshCache(requestInfo);

                            RequestAction action = requestInfo.Action;
                            // The message for a finished load reports Action None. The original
                            // action is put back afterwards because FreeTheUserThread stores
                            // results for any action other than RequestData, and a RequestData
                            // lease left as None would leave an entry in results that nothing
                            // removes.
                            requestInfo.Action = RequestAction.None;
                            MessageEventArgs args = FormatMessage(requestInfo);

                            if (onMessageHandler != null)
                                onMessageHandler(this, args);

                            requestInfo.Action = action;
                        }
                    }
                    else
                    {
                        if (requestInfo.FailureReason != null)
                            Trace.WriteLine("DataAvailable: Request Failed - " + requestInfo.FailureReason);

                        MessageEventArgs args = FormatMessage(requestInfo);
                        if (onMessageHandler != null)
                            onMessageHandler(this, args);
                    }
                }
                finally
                {
                    // Called on success and on failure, and even if a subscriber or the cache
                    // refresh throws, so RequestData always wakes.
                    FreeTheUserThread(requestInfo);
                }
            }
            else
                Trace.WriteLine("DataAvailable Error: No request info");

            Trace.WriteLine("DataAvailable exiting");
        }

        public void DataUpdatedCallBack(Payload updateReference)
        {
            Trace.WriteLine("DataUpdatedCallBack entered");

            RequestInfo requestInfo = (RequestInfo)updateReference.Results;

            if (requestInfo != null)
            {
                Trace.WriteLine("DataUpdated for request: " + requestInfo.RequestNumber.ToString(CultureInfo.CurrentCulture.NumberFormat));
                Trace.WriteLine("DataUpdated success: " + requestInfo.Success.ToString());

                try
                {
                    // The message is built before the cache hook runs, from the RequestInfo as the
                    // proxy returned it.
                    MessageEventArgs message = FormatMessage(requestInfo);

                    // The cache changes before subscribers are notified, so handlers read the
                    // change.
                    switch (requestInfo.Action)
                    {
                        // Create goes to AddToCache, while Update and Delete go to
                        // UpdateCacheEntry with replacing true and false; any other action only
                        // raises the message.
                        case RequestAction.Create:

                            lock (cacheLock)
                            {
                                AddToCache(requestInfo);
                            }
                            break;

                        case RequestAction.Update:

                            lock (cacheLock)
                            {
                                UpdateCacheEntry(requestInfo, true);
                            }
                           
                            break;

                        case RequestAction.Delete:

                            lock (cacheLock)
                            {
                                UpdateCacheEntry(requestInfo, false);
                            }
                           
                            break;
                    }

                    if (onMessageHandler != null)
                        onMessageHandler(this, message);
                }
                finally
                {
                    // Runs even if a subscriber or a cache update throws, so the waiting send is
                    // always released.
                    FreeTheUserThread(requestInfo);
                }
            }

            Trace.WriteLine("DataUpdatedCallBack exited");
        }
        #endregion

        #region Internal Methods
        void FreeTheUserThread(RequestInfo requestInfo)
        {
            // Requests marked offline have nobody waiting, so nothing is stored or signalled for
            // them.
            if (requestInfo.ConnectionStateIsOnline)
            {
                // Set, not added, so an entry left under the same number cannot keep the waiter
                // from being freed.
                if (requestInfo.Action != RequestAction.RequestData)
                    results[requestInfo.RequestNumber] = requestInfo;

                Trace.WriteLine("Freeing blocked thread for request: " + requestInfo.RequestNumber.ToString(CultureInfo.CurrentCulture.NumberFormat));
                ManualResetEvent handle = (ManualResetEvent)resetEvents[requestInfo.RequestNumber];
                // A data request that timed out or went offline has removed its event already.
                if (handle != null)
                    handle.Set();
            }
        }
        #endregion

        #region Authentication

        protected bool IsInRole(EmployeeRole roleToCheck)
        {
            bool retVal = true;

            try
            {
                // Only a ServiceAgentException counts as not being in the role; any other error
                // from CheckInRole reaches the caller.
                CheckInRole(roleToCheck);
            }
            catch (ServiceAgentException)
            {
                retVal = false;
            }

            return retVal;
        }

        protected void CheckInRole(EmployeeRole roleToCheck)
        {
            bool inRole = false;

            // A null or empty role table leaves inRole false, so the check fails with
            // NotAuthenticated.
            CurrentEmployeeInfo.RoleDataTable roleTable = CurrentEmployeeAgent.GetCurrentRoles();

            if (roleTable != null && roleTable.Rows.Count > 0)
            {
                foreach (CurrentEmployeeInfo.RoleRow role in roleTable)
                {
                    // Matches on the enum's integer value, so EmployeeRole members must equal the
                    // role IDs in the table.
                    if (role.Id == (int)roleToCheck)
                    {
                        inRole = true;
                        break;
                    }
                }
            }

            if (inRole == false)
                throw new ServiceAgentException("Invalid Role", null, ServiceAgentExceptionType.NotAuthenticated);
        }
        #endregion
    }
}

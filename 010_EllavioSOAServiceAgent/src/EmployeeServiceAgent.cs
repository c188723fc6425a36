using System;
using System.Diagnostics;
using System.Globalization;
using Microsoft.ApplicationBlocks.SmartClient.Offline;

using Ellavio.Common;
using Ellavio.SOA.ServiceAgentSchema;

namespace Ellavio.SOA.ServiceAgent
{
    /// <summary>
    /// Serves employee searches and single-employee details by reading the offline reference data
    /// cache first, and requests data from the service only when nothing usable is cached and the
    /// login reports online; fetched results reach callers by being re-read from the cache.
    /// </summary>
    public class EmployeeServiceAgent : EllavioServiceAgent
    {
        /// <summary>
        /// Cache key of the whole employee list; FindEmployees fills and filters it, and ClearCache
        /// also walks its rows to find the per-employee entries to remove.
        /// </summary>
        private const string employeeListCacheKey = "Employees";
        private const string employeeDetailListCacheKey = "EmployeeDetailListHashTable";

        public EmployeeServiceAgent()
            : base("Ellavio.SOA.ServiceAgent.EmployeeOnlineProxy")
        {
        }

        /// <summary>
        /// Returns null when the list is not cached and the user is offline, or when the cache read
        /// fails; every exception raised inside, including one from a null nameToFind, is rethrown
        /// wrapped in a ServiceAgentException.
        /// </summary>
        public EmployeeSummaryInfo FindEmployees(string callerName, string nameToFind)
        {
            EmployeeSummaryInfo employeeListInfo = null;
            RequestInfo requestInfo = null;

            try
            {
                employeeListInfo = RetrieveEmployeesFromCache(nameToFind);

                bool online = loginInstance.IsOnline;
                // The RequestInfo is taken before deciding whether a request is needed, so the
                // finally block hands it back through ReturnRequestInfo on every path, including
                // cache hits and failures.
                requestInfo = GetRequestInfo();
                if (employeeListInfo == null)
                {
                    if (online)
                    {

                        object[] parameters = { nameToFind };
                        SetRequestInfo(requestInfo, online, RequestAction.Get, parameters, "FindEmployees", employeeListCacheKey, callerName);
                        // The service result is not used directly: the list is re-read from the
                        // cache, so this depends on the response having been stored under
                        // employeeListCacheKey, as RefreshCache does with requestInfo.CacheKey,
                        // and it is then filtered by name exactly like a cache hit.
                        RequestData(requestInfo);
                        employeeListInfo = RetrieveEmployeesFromCache(nameToFind);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ServiceAgentException("FindEmployees failed", ex, ServiceAgentExceptionType.Error);
            }
            finally
            {
                if (requestInfo != null)
                {
                    ReturnRequestInfo(requestInfo);
                }
            }

            return employeeListInfo;
        }


        public EmployeeDetailInfo GetEmployee(string callerName, int userId)
        {
            EmployeeDetailInfo employeeInfo = null;
            RequestInfo requestInfo = null;
            // Builds keys like "Employee_42" for userId 42; ClearCache builds the same form from
            // each list row ID, so the two formats must stay in step.
            string employeeKey = "Employee_" + userId.ToString(CultureInfo.CurrentCulture.NumberFormat);
            try
            {
                bool online = loginInstance.IsOnline;
                
                requestInfo = GetRequestInfo();
                object localEmployeeDetail;
                // A failed read or cast of a cached entry is swallowed and leaves employeeInfo
                // null, so an unreadable entry is treated as a miss and is refetched when online.
                try
                {
                    lock (cacheLock)
                    {
                        localEmployeeDetail = offlineBlockBuilderInstance.ReferenceDataCache.Retrieve(employeeKey);
                        if (localEmployeeDetail != null)
                        {
                            employeeInfo = (EmployeeDetailInfo)localEmployeeDetail;
                        }
                    }
                }
                catch
                {
                    
                }

                if (employeeInfo == null)
                {
                    if (online)
                    {
                        object[] parameters = { userId };
                        SetRequestInfo(requestInfo, online, RequestAction.Get, parameters, "GetEmployee", employeeKey, callerName);
                        RequestData(requestInfo);
                        try
                        {
                            // Unlike the first read, a failure here is raised with the request's
                            // failure reason, and the outer catch then wraps it again as
                            // "GetEmployee failed".
                            lock (cacheLock)
                            {
                                employeeInfo = (EmployeeDetailInfo)offlineBlockBuilderInstance.ReferenceDataCache.Retrieve(employeeKey);
                            }
                        }
                        catch
                        {
                            throw new ServiceAgentException("RetrieveSystemInformation failed - " + requestInfo.FailureReason, null, ServiceAgentExceptionType.Error);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ServiceAgentException("GetEmployee failed", ex, ServiceAgentExceptionType.Error);
            }
            finally
            {
                if (requestInfo != null)
                {
                    ReturnRequestInfo(requestInfo);
                }
            }

            return employeeInfo;
        }

        /// <summary>
        /// Only detail entries for employees listed in the cached list are removed, followed by the
        /// list itself; if no list is cached, no entries are removed, and any error stops the
        /// clearing silently.
        /// </summary>
        public override void ClearCache(string callerName)
        {
            try
            {

                object employeeListObject = offlineBlockBuilderInstance.ReferenceDataCache.Retrieve(employeeListCacheKey);
                if (employeeListObject != null)
                {
                    EmployeeSummaryInfo ed = (EmployeeSummaryInfo)employeeListObject;
                    foreach (EmployeeSummaryInfo.EmployeeRow er in ed.Employee.Rows)
                    {
                        offlineBlockBuilderInstance.ReferenceDataCache.Remove("Employee_" + er.ID.ToString(CultureInfo.CurrentCulture.NumberFormat));
                    }

                    offlineBlockBuilderInstance.ReferenceDataCache.Remove(employeeListCacheKey);
                }
            }
            catch
            {
                //not worried about errors in this case
            }

        }


        protected override void AddToCache(RequestInfo requestInfo)
        {

        }


        /// <summary>
        /// Message and added-item text are always empty and the category is always Employee; a
        /// failed request becomes an Error message carrying requestInfo.FailureReason, and a
        /// successful one an Information message with an empty status.
        /// </summary>
        protected override MessageEventArgs FormatMessage(RequestInfo requestInfo)
        {
            string message = "";
            string addedItem = "";

            string statusMessage;
            RequestCategory messageCategory = RequestCategory.Employee;
            RequestAction messageAction = requestInfo.Action;
            int messageSubAction = requestInfo.RequestSubAction;
            MessageType messageType = MessageType.Information;
            string callerName = requestInfo.CallerId;

            if (requestInfo.Success)
            {
                statusMessage = "";
            }
            else
            {
                messageType = MessageType.Error;
                statusMessage = requestInfo.FailureReason;
            }

            MessageEventArgs messageEventInfo = new MessageEventArgs(message, addedItem, messageCategory, messageAction, messageSubAction, statusMessage, messageType, callerName);

            return messageEventInfo;
        }

        protected override void UpdateCacheEntry(RequestInfo requestInfo, bool replacing)
        {

        }


        protected override void RefreshCache(RequestInfo requestInfo)
        {
            Trace.WriteLine("EmployeeServiceAgent RefreshCache entered");
            object data = requestInfo.Results;
            // Null results store nothing, so the cache keeps whatever it held before.
            if (data != null)
            {
                OnlineProxyContext localProxyContext = new OnlineProxyContext(requestInfo.OnlineProxyAssemblyName, requestInfo.OnlineProxyClassName, requestInfo.OnlineProxyMethodName);
                // The entry's expiration comes from the employee directory system's configured
                // refresh setting, and the entry carries the proxy assembly, class and method
                // recorded on the request.
                ReferenceDataDefinition dataDefinition = new ReferenceDataDefinition(requestInfo.CacheKey, SystemConfigurationInfo.Instance.GetRefreshExpiration(DefaultSystemIndentifiers.EmployeeDirectorySystem), localProxyContext, requestInfo);

                try
                {
                    offlineBlockBuilderInstance.ReferenceDataCache.Store(dataDefinition, data);
                }
                catch (Exception ex)
                {
                    // Store failures are only traced, not rethrown, so the calling method
                    // continues and reads the cache as usual.
                    Trace.WriteLine("Error putting new employee info into the cache: " + ex.Message);
                }
            }

            Trace.WriteLine("EmployeeServiceAgent RefreshCache exited");

        }

        /// <summary>
        /// Keeps rows whose first or last name contains the search text, ignoring case; for
        /// example, "an" keeps Anna Smith and drops Bob Lee. An empty search text keeps every row,
        /// since IndexOf with an empty string returns 0.
        /// </summary>
        private EmployeeSummaryInfo RetrieveEmployeesFromCache(string searchValue)
        {
            EmployeeSummaryInfo employeeListInfo = null;
            // A null searchValue throws here, outside the try, so the exception reaches the caller
            // instead of becoming a null result.
            string searchValueLower = searchValue.ToLower();

            try
            {
                lock (cacheLock)
                {
                    // Rows are removed from a copy of the cached list, so the cached list stays
                    // whole for later searches and for ClearCache.
                    employeeListInfo = (EmployeeSummaryInfo)((EmployeeSummaryInfo)offlineBlockBuilderInstance.ReferenceDataCache.Retrieve(employeeListCacheKey)).Copy();
                }
                int dataRowCount = employeeListInfo.Employee.Rows.Count;
                // Walking from the last row down means removing row index-1 never shifts rows
                // still to be checked; with 3 rows it reads Rows[2], then Rows[1], then Rows[0].
                for (int index = dataRowCount; index > 0; index--)
                {
                    EmployeeSummaryInfo.EmployeeRow tr = (EmployeeSummaryInfo.EmployeeRow)employeeListInfo.Employee.Rows[index - 1];
                    if (tr.FirstName.ToLower().IndexOf(searchValueLower) == -1 && tr.LastName.ToLower().IndexOf(searchValueLower) == -1)
                    {
                        employeeListInfo.Employee.RemoveEmployeeRow(tr);
                    }

                }
            }
            catch
            {

            }

            // employeeListInfo is null here if the copy was never made, because any failure in the
            // try is swallowed; FindEmployees treats that null as a cache miss.
            return employeeListInfo;
        }

    }
}

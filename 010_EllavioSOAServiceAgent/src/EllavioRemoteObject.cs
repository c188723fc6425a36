using System;
using System.Diagnostics;
using System.Threading;

using Ellavio.Common;

namespace Ellavio.SOA.ServiceAgent
{
    /// <summary>
    /// This is the remote object that talks with the SOA Client. This defines all the methods
    /// that can be called by the client.
    /// </summary>
    /// <remarks>
    /// The EllavioRemoteObject is a singleton class
    /// </remarks>
    public class EllavioRemoteObject: IDisposable
    {
        private int instanceId = 0;

        private static EllavioRemoteObject instance = null;
        private static readonly object instanceLock = new object();
        /// <summary>
        /// An identifier that increases each time it is read
        /// </summary>
        public int InstanceId
        {
            // The post-increment returns the current value and then bumps the field. Successive
            // reads give 0, 1, 2 and so on, so every read changes state, including reads made by a
            // debugger or by logging.
            get { return instanceId++; }
        }
        /// <summary>
        /// Create an instance of EllavioRemoteObject
        /// </summary>
        /// <value>
        /// A EllavioRemoteObject that has been initialized
        /// </value>
        public static EllavioRemoteObject Instance
        {
            get
            {
                // Created under a lock, so two threads on first use build one instance and wire
                // one set of handlers onto the shared UserLogin.
                lock (instanceLock)
                {
                    if (instance == null)
                        instance = new EllavioRemoteObject();
                }
                return instance;
            }
        }

        /// <summary>
        /// An event that is triggered when a Message event occurs
        /// </summary>
        /// <seealso cref="MessageEventArgs"/>
        public event MessageEventHandler OnMessage;

        /// <summary>
        /// The OffLineBlockBuilderInstance is the component that offers all support for offline
        /// processing
        /// </summary>
        /// <value>
        /// The singleton instance object of Microsoft's OfflineBlockBuilder
        /// </value>
        private Microsoft.ApplicationBlocks.SmartClient.Offline.OfflineBlockBuilder offlineBlockBuilderInstance = null;

        /// <summary>
        /// Keeps the current configuration settings for the service agent
        /// </summary>
        private SystemConfigurationInfo configSettingsInstance = null;

        /// <summary>
        /// The UserLoginInstance is the component that offes login/logoff support
        /// </summary>
        /// <value>
        /// The singleton instance object of the UserLogin object
        /// </value>
        private Ellavio.SOA.ServiceAgent.UserLogin loginInstance = null;
        private Ellavio.SOA.ServiceAgent.ExpenseReportServiceAgent expenseReportAgent = null;
        private Ellavio.SOA.ServiceAgent.TasksServiceAgent tasksAgent = null;
        private Ellavio.SOA.ServiceAgent.ReviewServiceAgent reviewAgent = null;
        private Ellavio.SOA.ServiceAgent.CurrentEmployeeAgent curEmployeeAgent = null;
        private Ellavio.SOA.ServiceAgent.EmployeeServiceAgent employeeAgent = null;
        private Ellavio.SOA.ServiceAgent.CategoryServiceAgent categoryAgent = null;
        private Ellavio.SOA.ServiceAgent.ProductServiceAgent productAgent = null;
        private Ellavio.SOA.ServiceAgent.SystemInformationAgent systemInfoAgent = null;

        /// <summary>
        /// Used to lock any operations performed while login status is changing
        /// </summary>
        private ReaderWriterLock loginProcessLock = null;

        private int expenseReportId = 0;
        private int employeeReviewId = 0;

        #region Properties

        /// <summary>
        /// Get the offline status of the object. If false, we are in offline mode
        /// </summary>
        /// <value>True if connected, false otherwise</value>
        public bool IsOnline
        {
            get
            {
                bool onlineStatus = false;
                try
                {
                    Trace.WriteLine("IsOnline called");
                    Trace.Flush();
                    onlineStatus = loginInstance.IsOnline;
                }
                catch
                {
                    Trace.WriteLine("An error occurred checking online status");
                    onlineStatus = false;
                }
                Trace.WriteLine("IsOnline returning - " + onlineStatus);
                Trace.Flush();
                return onlineStatus;
            }
        }

        // Timeout intervals in milliseconds.
        private readonly int readLockWait = 10000;
        private readonly int writeLockWait = 20000;

        #endregion

        /// <summary>
        /// Create an instance of EllavioRemoteObject. This constructor is private since
        /// this class is a singleton
        /// </summary>
        private EllavioRemoteObject()
        {
            Trace.AutoFlush = true;
            Trace.WriteLine("*********** SOA Service Agent Private Constructor Called ***********");

            try
            {
                // The file name uses DateTime.Now.Ticks, so every construction writes a new log
                // under c:\logs. If the folder is missing, the listener constructor throws and the
                // empty catch keeps the default listeners.
                String logFileName = @"c:\logs\ServerProxy - "+DateTime.Now.Ticks.ToString()+".log";
                TextWriterTraceListener textWriterTraceListener = new TextWriterTraceListener(logFileName);
                Trace.AutoFlush = true;
                // This removes the listener at index 0 (normally the default one) before adding
                // the file writer, so trace output goes to the file instead.
                Trace.Listeners.RemoveAt(0);
                Trace.Listeners.Add(textWriterTraceListener);
            }
            catch
            {
                //do nothing if we get an error
            }
            try
            {
                this.loginProcessLock = new ReaderWriterLock();
                
                // Get the instances for our sub objects
                this.offlineBlockBuilderInstance = Microsoft.ApplicationBlocks.SmartClient.Offline.OfflineBlockBuilder.Instance;
                this.loginInstance = Ellavio.SOA.ServiceAgent.UserLogin.Instance;
                this.configSettingsInstance = SystemConfigurationInfo.Instance;

                // listen for login notifications from UserLogin Instance
                this.loginInstance.OnConnectionChanged += new ConnectionChangedEventHandler(loginInstance_OnConnectionChanged);

                // A single delegate instance is shared by every sub-agent, so all of their
                // messages are forwarded through subAgent_OnMessage.
                MessageEventHandler handler = new MessageEventHandler(this.subAgent_OnMessage);

                this.curEmployeeAgent = new CurrentEmployeeAgent();
                this.curEmployeeAgent.OnMessage += handler;

                this.systemInfoAgent = new SystemInformationAgent();
                this.systemInfoAgent.OnMessage += handler;

                this.tasksAgent = new TasksServiceAgent();
                this.tasksAgent.OnMessage += handler;

                this.reviewAgent = new ReviewServiceAgent();
                this.reviewAgent.OnMessage += handler;

                this.employeeAgent = new EmployeeServiceAgent();
                this.employeeAgent.OnMessage += handler;

                this.categoryAgent = new CategoryServiceAgent();
                this.categoryAgent.OnMessage += handler;

                this.productAgent = new ProductServiceAgent();
                this.productAgent.OnMessage += handler;

                this.expenseReportAgent = new Ellavio.SOA.ServiceAgent.ExpenseReportServiceAgent();
                this.expenseReportAgent.OnMessage += handler;

                // The first expense report and review IDs are pre-allocated here.
                // GetCurrentExpenseReportId and GetCurrentReviewId return the held value and then
                // fetch the next one.
                this.expenseReportId = CreateNewIdentifiers.CreateNewExpenseReportId;
                this.employeeReviewId = CreateNewIdentifiers.CreateNewEmployeeReviewId;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("*********** SOA Service Agent Private Constructor catch - " + ex.Message);
                throw new ServiceAgentException("", ex,
                    ServiceAgentExceptionType.ServiceAgentError);
            }
            Trace.WriteLine("Remote Object Constructor exited");
        }

        #region Login/Logoff Support
        /// <summary>
        /// Triggered when the user goes online or offline
        /// </summary>
        /// <param name="sender">
        /// The login instance that triggered the event
        /// </param>
        /// <param name="e">
        /// Information as to the online status of the offline feature
        /// </param>
        /// <seealso cref="ConnectionChangedEventArgs"/>
        private void loginInstance_OnConnectionChanged(Object sender,
            ConnectionChangedEventArgs e)
        {
            RequestAction requestAction = RequestAction.NoAction;

            // If we are disconnected, determine why
            if (!e.IsConnected)
            {
                // The default for any disconnect is UnExpectedReconnect. Only ConnectionLost maps
                // to a separate action. A connect event leaves NoAction.
                requestAction = RequestAction.UnExpectedReconnect;         // Disconnected for
                                                                           // an unknown reason

                if (e.Reason == ConnectionChangedEventReason.ConnectionLost)    // Lost Connection and
                    requestAction = RequestAction.ConnectionLost;               // Offline Listener Negotiated this reason
            }
            MessageEventArgs msgEventData = new MessageEventArgs("", "",
                RequestCategory.Operation, requestAction, (int)MessageLevel.Information, null,
                MessageType.OutGoingRequest, string.Empty );

            this.subAgent_OnMessage(this, msgEventData);
        }

        /// <summary>
        /// Login using the credentials given
        /// </summary>
        /// <param name="userName">
        /// A string containing a username the user can identify with
        /// </param>
        /// <param name="password">
        /// A string containing password associated with the login
        /// </param>
        /// <exception cref="Ellavio.SOA.ServiceAgent.ServiceAgentException">
        /// An error occurred interacting with SOA
        /// </exception> 
        public void Login(string callerName, string userName, string password)
        {
            Trace.WriteLine("Login entered");

            bool loginSucceeded = false;
            ServiceAgentException saException = null;
            MessageEventArgs eventData = null;
            try
            {
                // A writer lock is taken so that no reader-locked operation runs while the login
                // state changes. If it cannot be acquired within 20000 ms, an exception is thrown
                // and is reported as a login failure.
                this.loginProcessLock.AcquireWriterLock(this.writeLockWait);

                Trace.WriteLine("Current queue size is: " +
                    this.offlineBlockBuilderInstance.QueueManager.Size.ToString());

                Trace.WriteLine("Calling SOA to login");
                this.loginInstance.Login(callerName, userName, password);
                // This is set only after the remote login returns, so the cleanup in finally logs
                // off only a session that was actually opened.
                loginSucceeded = true;

                // Let's get the Employee user information as soon as possible so this
                // overhead can be checked immediately
                CurrentEmployeeInfo userInfo = null;
                userInfo = this.curEmployeeAgent.RetrieveUserInformation(callerName);

                if (userInfo == null)
                    saException = new ServiceAgentException("Could not read user information from the server",
                        null, ServiceAgentExceptionType.ServiceAgentError);
                else
                {
                    // Make sure we are reading the right user information. We could be caching
                    // information from the last user if this machine is used by multiple users
                    if (userInfo.EmployeeInfo[0].ID != this.loginInstance.UserId)
                    {
                        this.ClearUserCache(callerName);
                        this.curEmployeeAgent.ClearCache(callerName);
                        userInfo = this.curEmployeeAgent.RetrieveUserInformation(callerName);
                        if (userInfo == null)
                            saException = new ServiceAgentException("Could not read user information from the server",
                                null, ServiceAgentExceptionType.ServiceAgentError);
                    }
                }
            }
            catch (ServiceAgentException saEx)
            {
                saException = saEx;
            }
            catch (Exception exception)
            {
                saException = new ServiceAgentException("Problem logging in", exception,
                    ServiceAgentExceptionType.ServiceAgentError);
            }
            finally
            {
                // If we were able to login but we could not get user information, we need to
                // log out of the system
                
                if (saException != null)
                {
                    if (loginSucceeded)
                    {
                        try { this.loginInstance.Logoff(callerName); }
                        catch { }
                    }
                }

                // The lock is released only if it is held, because the failure may have come from
                // the acquire call itself.
                if  (this.loginProcessLock.IsWriterLockHeld)
                    this.loginProcessLock.ReleaseWriterLock();
            }

            // If we had an exception, raise it to the client
            if (saException != null)
            {
                eventData = new MessageEventArgs("", "",
                    RequestCategory.Login, RequestAction.LoginPressed, 
                    (int)MessageLevel.Warning, saException.Message,
                    MessageType.ServerResponse, callerName);
                this.subAgent_OnMessage(this, eventData);
                throw saException;
            }
            // Feedback event
            eventData = new MessageEventArgs("", "", RequestCategory.Login,
                RequestAction.LoginPressed, (int)MessageLevel.Warning,
                string.Empty, MessageType.OutGoingRequest, callerName);
            this.subAgent_OnMessage(this, eventData);

            Trace.WriteLine("Login exiting");
        }
        #endregion

        /// <summary>
        /// Attempts to log off the system.
        /// </summary>
        /// <exception cref="Ellavio.SOA.ServiceAgent.ServiceAgentException">
        /// An error occurred performing the task
        /// </exception> 
        public void Logoff(string callerName)
        {
            Trace.WriteLine("Logoff entered");

            ServiceAgentException saException = null;
            MessageEventArgs eventData = null;
            try
            {
                // This uses the same writer lock as Login, so logoff waits for in-flight reader
                // operations to finish, for up to 20000 ms.
                this.loginProcessLock.AcquireWriterLock(this.writeLockWait);
                this.loginInstance.Logoff(callerName);
            }
            catch (ServiceAgentException saEx)
            {
                saException = saEx;
            }
            catch (Exception exception)
            {
                saException = new ServiceAgentException("Error logging off system", exception,
                    ServiceAgentExceptionType.ServiceAgentError);
            }
            finally
            {
                if (this.loginProcessLock.IsWriterLockHeld)
                    this.loginProcessLock.ReleaseWriterLock();
            }

            if (saException != null)
            {
                eventData = new MessageEventArgs("Logoff Failed", "", RequestCategory.Login,
                    RequestAction.LogoffPressed,
                    (int)MessageLevel.Warning, saException.Message,
                    MessageType.ServerResponse, callerName);
                this.subAgent_OnMessage(this, eventData);
                throw saException;
            }
            else
            {
                eventData = new MessageEventArgs("Logoff Succeeded", "", RequestCategory.Login,
                    RequestAction.LogoffPressed,
                    (int)MessageLevel.Warning, string.Empty,
                    MessageType.OutGoingRequest, callerName);
                
                this.subAgent_OnMessage(this, eventData);

                Trace.WriteLine("Logoff exiting");
            }
        }

        #region Cache Support
        /// <summary>
        /// Clear all information that is cached offline.
        /// </summary>
        /// <exception cref="Ellavio.SOA.ServiceAgent.ServiceAgentException">
        /// An error occurred interacting with the offline caching support
        /// </exception> 
        public void ClearCache(string callerName)
        {
            this.productAgent.ClearCache(callerName);
            this.categoryAgent.ClearCache(callerName);
            this.employeeAgent.ClearCache(callerName);
            // Non-user expense data is cleared here. ClearUserCache then clears the user-specific
            // part, so both expense caches are emptied.
            this.expenseReportAgent.ClearNonUserCache(callerName);
            this.ClearUserCache(callerName);
        }

        /// <summary>
        /// Clear all information that is cached offline off a user-specific nature.
        /// </summary>
        /// <exception cref="Ellavio.SOA.ServiceAgent.ServiceAgentException">
        /// An error occurred interacting with the offline caching support
        /// </exception> 
        public void ClearUserCache(string callerName)
        {
            this.reviewAgent.ClearCache(callerName);
            this.tasksAgent.ClearCache(callerName);
            this.expenseReportAgent.ClearCache(callerName);
        }
#endregion

        #region Configuration Settings
        public ServiceAgentConfiguration ConfigSettings
        {
            get
            {
                return configSettingsInstance.ServiceAgentConfig;
            }
        
            set
            {
                configSettingsInstance.ServiceAgentConfig = value;
            }
        }
        #endregion

        #region IDisposable Support
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        public void Dispose()
        {
            // The offline block is stopped before it is disposed.
            this.offlineBlockBuilderInstance.Stop();
            this.offlineBlockBuilderInstance.Dispose();
        }
        #endregion

        #region User Management
        /// <summary>
        /// Get current user Roles for this user
        /// </summary>
        /// <returns>
        /// Returns a list of CurrentEmployeeRole indicating the roles this user possesses
        /// </returns>
        public CurrentEmployeeRole[] GetRoles(string callerName)
        {
            CurrentEmployeeRole[] currentEmployeeRoles = null;
            CurrentEmployeeInfo.RoleDataTable roleTable =
                Ellavio.SOA.ServiceAgent.CurrentEmployeeAgent.GetCurrentRoles();
            if (roleTable != null && roleTable.Rows.Count > 0)
            {
                currentEmployeeRoles = new CurrentEmployeeRole[roleTable.Rows.Count];
                int index = 0;
                foreach (CurrentEmployeeInfo.RoleRow roleRow in roleTable)
                {
                    // Each element is indexed and assigned in place, which works only if
                    // CurrentEmployeeRole is a value type. The array is sized from Rows.Count, so
                    // index stays within its bounds while rows are enumerated.
                    currentEmployeeRoles[index].RoleId =
                        roleRow.Id;
                    currentEmployeeRoles[index].Name =
                        roleRow.Name;
                    currentEmployeeRoles[index].Description =
                        roleRow.Description;
                    // A SystemId of -1 marks a role with no linked RolesRow or SAOSystemRow.
                    currentEmployeeRoles[index].SystemId = -1;
                    if (roleRow.RolesRow != null &&
                        roleRow.RolesRow.SAOSystemRow != null)
                        currentEmployeeRoles[index].SystemId =
                            roleRow.RolesRow.SAOSystemRow.Id;
                    ++index;
                }
            }

            // Returns null, not an empty array, when the role table is null or has no rows.
            // callerName is not used.
            return currentEmployeeRoles;
        }

        /// <summary>
        /// Get employee information about the current user.
        /// </summary>
        /// <returns>
        /// A CurrentEmployeeInfo object containing user data
        /// </returns>
        public Ellavio.Common.CurrentEmployeeInfo GetCurrentEmployeeInfo(string callerName)
        {
            Ellavio.Common.CurrentEmployeeInfo currentEmployeeInfo = null;

            try
            {
                // Readers wait up to 10000 ms for any login or logoff in progress. A timeout
                // surfaces as a ServiceAgentException.
                this.loginProcessLock.AcquireReaderLock(this.readLockWait);

                currentEmployeeInfo = this.curEmployeeAgent.RetrieveUserInformation(callerName);
            }
            catch (Exception ex)
            {
                throw new ServiceAgentException("", ex,
                    ServiceAgentExceptionType.ServiceAgentError);
            }
            finally
            {
                if (this.loginProcessLock.IsReaderLockHeld)
                    this.loginProcessLock.ReleaseReaderLock();
            }

            return currentEmployeeInfo;
        }
        #endregion

        #region Employee Management
        /// <summary>
        /// Finds the employee names that matches part of the string specified
        /// </summary>
        /// <param name="nameToFind">
        /// A string containing the name to search for
        /// </param>
        /// <returns>
        /// A EmployeeSummaryInfo structure containing employee information
        /// </returns>
        /// <exception cref="Ellavio.SOA.ServiceAgent.ServiceAgentException">
        /// An error occurred while processing the request
        /// </exception> 
        public Ellavio.Common.EmployeeSummaryInfo FindEmployees(string callerName, string nameToFind)
        {
            Ellavio.Common.EmployeeSummaryInfo employeeSummaryInfo = null;
            try
            {
                this.loginProcessLock.AcquireReaderLock(this.readLockWait);

                employeeSummaryInfo = this.employeeAgent.FindEmployees(callerName, nameToFind);
            }
            catch (Exception ex)
            {
                throw new ServiceAgentException("", ex,
                    ServiceAgentExceptionType.ServiceAgentError);
            }
            finally
            {
                if (this.loginProcessLock.IsReaderLockHeld)
                    this.loginProcessLock.ReleaseReaderLock();
            }

            return employeeSummaryInfo;
        }
        
        /// <summary>
        /// Gets specific employee information.
        /// </summary>
        /// <param name="employeeId">
        /// ID of the employee to get information on.
        /// </param>
        /// <returns>
        /// A structure containing information about an employee.
        /// </returns>
        /// <exception cref="Ellavio.SOA.ServiceAgent.ServiceAgentException"> 
        /// An error occurred while processing the request
        /// </exception> 
        public Ellavio.Common.EmployeeDetailInfo GetEmployee(string callerName, int employeeId)
        {
            Ellavio.Common.EmployeeDetailInfo employeeDetailInfo = null;
            try
            {
                this.loginProcessLock.AcquireReaderLock(this.readLockWait);

                employeeDetailInfo = this.employeeAgent.GetEmployee(callerName, employeeId);
            }
            catch (Exception ex)
            {
                throw new ServiceAgentException("", ex,
                    ServiceAgentExceptionType.ServiceAgentError);
            }
            finally
            {
                if (this.loginProcessLock.IsReaderLockHeld)
                    this.loginProcessLock.ReleaseReaderLock();
            }

            return employeeDetailInfo;
        }
        #endregion

        #region Category Management
        /// <summary>
        /// Gets all the item categories on the system available to the user.
        /// </summary>
        /// <returns>
        /// A structure containing category information.
        /// </returns>
        /// <exception cref="Ellavio.SOA.ServiceAgent.ServiceAgentException">
        /// An error occurred while processing the request
        /// </exception> 
        public Ellavio.Common.CategoryInfo GetCategories(string callerName)
        {
            Ellavio.Common.CategoryInfo categoryInfo = null;
            try
            {
                this.loginProcessLock.AcquireReaderLock(this.readLockWait);

                categoryInfo = this.categoryAgent.GetCategories(callerName);
            }
            catch (Exception ex)
            {
                throw new ServiceAgentException("", ex,
                    ServiceAgentExceptionType.ServiceAgentError);
            }
            finally
            {
                if (this.loginProcessLock.IsReaderLockHeld)
                    this.loginProcessLock.ReleaseReaderLock();
            }

            return categoryInfo;
        }

        /// <summary>
        /// Gets all products in the stated category of the catalogue available to the user.
        /// </summary>
        /// <param name="categoryId">
        /// ID of the category to get information about.
        /// </param>
        /// <returns>
        /// A structure containing product information.
        /// </returns>
        /// <exception cref="Ellavio.SOA.ServiceAgent.ServiceAgentException">
        /// An error occurred while processing the request
        /// </exception> 
        public Ellavio.Common.ProductInfo GetProducts(string callerName, string categoryId)
        {
            Ellavio.Common.ProductInfo productInfo = null;
            try
            {
                this.loginProcessLock.AcquireReaderLock(this.readLockWait);

                productInfo = this.productAgent.GetProducts(callerName, categoryId);
            }
            catch (Exception ex)
            {
                throw new ServiceAgentException("", ex,
                    ServiceAgentExceptionType.ServiceAgentError);
            }
            finally
            {
                if (this.loginProcessLock.IsReaderLockHeld)
                    this.loginProcessLock.ReleaseReaderLock();
            }

            return productInfo;
        }
        #endregion

        #region Tasks Support
        /// <summary>
        /// Adds a new task to the system
        /// </summary>
        /// <param name="subject">
        /// Short subject line of this new task
        /// </param>
        /// <param name="description">
        /// A long description of the task
        /// </param>
        /// <param name="dueDate">
        /// The date this this task is due
        /// </param>
        /// <returns>
        /// Returns an integer representing the task ID that was just created
        /// </returns>
        public int AddTask( string callerName, string subject, string description,
            DateTime dueDate, Ellavio.Common.TaskStatus status )
        {
            Trace.WriteLine("Add Task Entered");
            int taskId = -1;
            try
            {
                this.loginProcessLock.AcquireReaderLock(this.readLockWait);

                taskId = this.tasksAgent.AddTask(callerName, subject, description, dueDate, status);
            }
            catch (Exception ex)
            {
                throw new ServiceAgentException("", ex,
                    ServiceAgentExceptionType.ServiceAgentError);
            }
            finally
            {
                if (this.loginProcessLock.IsReaderLockHeld)
                    this.loginProcessLock.ReleaseReaderLock();
                Trace.WriteLine("Add Task Exiting: " +
                    taskId.ToString(System.Globalization.CultureInfo.CurrentCulture.NumberFormat));
            }
            return taskId;
        }

        public bool UpdateTask( string callerName, int taskId, string subject,
            string description, DateTime dueDate, Ellavio.Common.TaskStatus status,
            DateTime completionDate )
        {
            Trace.WriteLine("Update Task Entered: " +
                taskId.ToString(System.Globalization.CultureInfo.CurrentCulture.NumberFormat));
            bool updateComplete = false;
            try
            {
                this.loginProcessLock.AcquireReaderLock(this.readLockWait);

                updateComplete = this.tasksAgent.UpdateTask(callerName, taskId, subject, description,
                    dueDate, status, completionDate);
            }
            catch (Exception ex)
            {
                throw new ServiceAgentException("", ex,
                    ServiceAgentExceptionType.ServiceAgentError);
            }
            finally
            {
                if (this.loginProcessLock.IsReaderLockHeld)
                    this.loginProcessLock.ReleaseReaderLock();
                Trace.WriteLine("Update Task Exiting: " + updateComplete);
            }
            return updateComplete;
        }

        public bool DeleteTask( string callerName, int taskId)
        {
            Trace.WriteLine("Delete Task Entered: " +
                taskId.ToString(System.Globalization.CultureInfo.CurrentCulture.NumberFormat));
            bool deleteComplete = false;
            try
            {
                this.loginProcessLock.AcquireReaderLock(this.readLockWait);

                deleteComplete = this.tasksAgent.DeleteTask(callerName, taskId);
            }
            catch (Exception ex)
            {
                throw new ServiceAgentException("", ex,
                    ServiceAgentExceptionType.ServiceAgentError);
            }
            finally
            {
                if (this.loginProcessLock.IsReaderLockHeld)
                    this.loginProcessLock.ReleaseReaderLock();
                Trace.WriteLine("Delete Task Exiting: " + deleteComplete);
            }
            return deleteComplete;
        }

        /// <summary>
        /// Gets tasks assigned to this user
        /// </summary>
        /// <exception cref="Ellavio.SOA.ServiceAgent.ServiceAgentException">
        /// An error occurred reading task information
        /// </exception> 
        public Ellavio.Common.TaskInfo GetTasks(string callerName)
        {
            Ellavio.Common.TaskInfo tasks = null;
            try
            {
                this.loginProcessLock.AcquireReaderLock(this.readLockWait);

                tasks = this.tasksAgent.GetTasks(callerName);
            }
            catch (Exception ex)
            {
                throw new ServiceAgentException("", ex,
                    ServiceAgentExceptionType.ServiceAgentError);
            }
            finally
            {
                if (this.loginProcessLock.IsReaderLockHeld)
                    this.loginProcessLock.ReleaseReaderLock();
            }
            

            return tasks;
        }
        #endregion

        #region Expense Report Support
        /// <summary>
        /// Returns a unique identifier for a new expense report that will be created
        /// on the server
        /// </summary>
        /// <returns>
        /// An ID that can be assigned to a new expense report
        /// </returns>
        public int GetCurrentExpenseReportId( string callerName )
        {
            // Read and replaced under a lock, so two clients never get the same held value.
            lock (this)
            {
                int newId = this.expenseReportId;
                this.expenseReportId = CreateNewIdentifiers.CreateNewExpenseReportId;
                return newId;
            }
        }

        /// <summary>
        /// Sets the ID for the report to save 
        /// </summary>
        /// <param name="expenseReportId">
        /// ID that will be set before saving an expense report
        /// </param>
        public void SetCurrentExpenseReportId( string callerName, int expenseReportId )
        {
            lock (this)
            {
                this.expenseReportId = expenseReportId;
            }
        }

        public Ellavio.Common.ExpReportItemTypes GetExpenseReportItemTypes(string callerName)
        {
            Ellavio.Common.ExpReportItemTypes expenseReportItemTypes = null;
            try
            {
                this.loginProcessLock.AcquireReaderLock(this.readLockWait);

                expenseReportItemTypes =
                    this.expenseReportAgent.GetExpenseReportItemTypes(callerName);
            }
            catch (Exception ex)
            {
                throw new ServiceAgentException("", ex,
                    ServiceAgentExceptionType.ServiceAgentError);
            }
            finally
            {
                if (this.loginProcessLock.IsReaderLockHeld)
                    this.loginProcessLock.ReleaseReaderLock();
            }

            return expenseReportItemTypes;
        }

        /// <summary>
        /// Gets expense report transactions for the current user
        /// </summary>
        /// <exception cref="Ellavio.SOA.ServiceAgent.ServiceAgentException">
        /// An error occurred while processing the request
        /// </exception> 
        public Ellavio.Common.ExpReportTransactionInfo GetExpenseReportTransactions(string callerName)
        {
            Ellavio.Common.ExpReportTransactionInfo transactions = null;
            try
            {
                this.loginProcessLock.AcquireReaderLock(this.readLockWait);

                transactions = this.expenseReportAgent.GetExpenseReportTransactions(callerName);
            }
            catch (Exception ex)
            {
                throw new ServiceAgentException("", ex,
                    ServiceAgentExceptionType.ServiceAgentError);
            }
            finally
            {
                if (this.loginProcessLock.IsReaderLockHeld)
                    this.loginProcessLock.ReleaseReaderLock();
            }
            
            return transactions;
        }

        public Ellavio.Common.ExpenseReportInfo GetExpenseReports(string callerName)
        {
            Ellavio.Common.ExpenseReportInfo expenseReport = null;
            try
            {
                this.loginProcessLock.AcquireReaderLock(this.readLockWait);

                expenseReport = this.expenseReportAgent.GetExpenseReports(callerName);
            }
            catch (Exception ex)
            {
                throw new ServiceAgentException("", ex,
                    ServiceAgentExceptionType.ServiceAgentError);
            }
            finally
            {
                if (this.loginProcessLock.IsReaderLockHeld)
                    this.loginProcessLock.ReleaseReaderLock();
            }
            
            return expenseReport;
        }

        public int SaveExpenseReport( string callerName,
            Ellavio.Common.ExpenseReportInfo expenseReport )
        {
            // The value -1 is returned only when no value is assigned. Any exception rethrows, so
            // a caller never sees -1 from a failed call.
            int expenseReportId = -1;
            try
            {
                this.loginProcessLock.AcquireReaderLock(this.readLockWait);

                expenseReportId = this.expenseReportAgent.SaveExpenseReport(callerName, expenseReport);
            }
            catch (Exception ex)
            {
                throw new ServiceAgentException("", ex,
                    ServiceAgentExceptionType.ServiceAgentError);
            }
            finally
            {
                if (this.loginProcessLock.IsReaderLockHeld)
                    this.loginProcessLock.ReleaseReaderLock();
            }

            return expenseReportId;
        }

        public int SubmitExpenseReport( string callerName,
            Ellavio.Common.ExpenseReportInfo expenseReport )
        {
            int expenseReportId = -1;
            try
            {
                this.loginProcessLock.AcquireReaderLock(this.readLockWait);

                expenseReportId =
                    this.expenseReportAgent.SubmitExpenseReport(callerName, expenseReport);
            }
            catch (Exception ex)
            {
                throw new ServiceAgentException("", ex,
                    ServiceAgentExceptionType.ServiceAgentError);
            }
            finally
            {
                if (this.loginProcessLock.IsReaderLockHeld)
                    this.loginProcessLock.ReleaseReaderLock();
            }
            
            return expenseReportId;
        }

        public void ManagerAuthorizeExpenseReport( string callerName, int expenseReportId,
            bool reportAccepted, string disputedReason )
        {
            try
            {
                this.loginProcessLock.AcquireReaderLock(this.readLockWait);

                this.expenseReportAgent.ManagerAuthorizeReport(callerName, expenseReportId,
                    reportAccepted, disputedReason);
            }
            catch (Exception ex)
            {
                throw new ServiceAgentException("", ex,
                    ServiceAgentExceptionType.ServiceAgentError);
            }
            finally
            {
                if (this.loginProcessLock.IsReaderLockHeld)
                    this.loginProcessLock.ReleaseReaderLock();
            }
        }

        public void AccountantAuthorizeExpenseReport( string callerName, 
            Ellavio.Common.ExpenseReportInfo expenseReport, bool reportAccepted,
            string disputedReason )
        {
            try
            {
                this.loginProcessLock.AcquireReaderLock(this.readLockWait);

                this.expenseReportAgent.AccountantAuthorizeReport( callerName, expenseReport,
                    reportAccepted, disputedReason );
            }
            catch (Exception ex)
            {
                throw new ServiceAgentException("", ex,
                    ServiceAgentExceptionType.ServiceAgentError);
            }
            finally
            {
                if (this.loginProcessLock.IsReaderLockHeld)
                    this.loginProcessLock.ReleaseReaderLock();
            }

        }
        #endregion

        #region Review Support
        public int GetCurrentReviewId( string callerName )
        {
            // Read and replaced under a lock, so two clients never get the same held value.
            lock (this)
            {
                int newId = this.employeeReviewId;
                this.employeeReviewId = CreateNewIdentifiers.CreateNewEmployeeReviewId;
                return newId;
            }
        }

        public void SetCurrentReviewId( string callerName, int reviewId )
        {
            lock (this)
            {
                this.employeeReviewId = reviewId;
            }
        }
        
        public Ellavio.Common.ReviewInfo GetReviews( string callerName )
        {
            Ellavio.Common.ReviewInfo reviewInfo = null;
            try
            {
                this.loginProcessLock.AcquireReaderLock(this.readLockWait);

                reviewInfo = this.reviewAgent.GetReviews(callerName);
            }
            catch (Exception ex)
            {
                throw new ServiceAgentException("", ex,
                    ServiceAgentExceptionType.ServiceAgentError);
            }
            finally
            {
                if (this.loginProcessLock.IsReaderLockHeld)
                    this.loginProcessLock.ReleaseReaderLock();
            }
            
            return reviewInfo;
        }

        public int SaveReview( string callerName, Ellavio.Common.ReviewInfo reviewInfo )
        {
            Trace.WriteLine("Save Review Entered");
            int reviewId = -1;
            try
            {
                this.loginProcessLock.AcquireReaderLock(this.readLockWait);

                reviewId = this.reviewAgent.SaveReview(callerName, reviewInfo);
            }
            catch (Exception ex)
            {
                throw new ServiceAgentException("", ex,
                    ServiceAgentExceptionType.ServiceAgentError);
            }
            finally
            {
                if (this.loginProcessLock.IsReaderLockHeld)
                    this.loginProcessLock.ReleaseReaderLock();
            }
            Trace.WriteLine("Save Review Exiting: " +
                reviewId.ToString(System.Globalization.CultureInfo.CurrentCulture.NumberFormat));
            return reviewId;
        }

        public int SubmitReview( string callerName, Ellavio.Common.ReviewInfo review )
        {
            Trace.WriteLine("Submit Review Entered");
            int reviewId = -1;
            try
            {
                this.loginProcessLock.AcquireReaderLock(this.readLockWait);

                reviewId = this.reviewAgent.SubmitReview(callerName, review);
            }
            catch (Exception ex)
            {
                throw new ServiceAgentException("", ex,
                    ServiceAgentExceptionType.ServiceAgentError);
            }
            finally
            {
                // Trace output in finally runs on failure as well, and then logs the initial -1.
                Trace.WriteLine("Submit Review Exiting: " + 
                    reviewId.ToString(System.Globalization.CultureInfo.CurrentCulture.NumberFormat));
                
                if (this.loginProcessLock.IsReaderLockHeld)
                    this.loginProcessLock.ReleaseReaderLock();
                Trace.Flush();
            }

            return reviewId;
        }

        public void EmployeeVerifyReviewCriteria( string callerName, int reviewId, bool reviewAccepted,
            string disputeComments )
        {
            Trace.WriteLine("Verify Criteria Entered");

            try
            {
                this.loginProcessLock.AcquireReaderLock(this.readLockWait);

                this.reviewAgent.EmployeeVerifyReviewCriteria( callerName, reviewId, reviewAccepted,
                    disputeComments );
            }
            catch (Exception ex)
            {
                throw new ServiceAgentException("", ex,
                    ServiceAgentExceptionType.ServiceAgentError);
            }
            finally
            {
                Trace.WriteLine("Verify Criteria Exiting");
                if (this.loginProcessLock.IsReaderLockHeld)
                    this.loginProcessLock.ReleaseReaderLock();
            }
        }

        public void HRVerifyReviewCriteria( string callerName, int reviewId, bool reviewAccepted,
            string disputeComments )
        {
            Trace.WriteLine("Verify Criteria Entered");
            
            try
            {
                this.loginProcessLock.AcquireReaderLock(this.readLockWait);

                this.reviewAgent.HRVerifyReviewCriteria( callerName, reviewId, reviewAccepted,
                    disputeComments );
            }
            catch (Exception ex)
            {
                throw new ServiceAgentException("", ex,
                    ServiceAgentExceptionType.ServiceAgentError);
            }
            finally
            {
                Trace.WriteLine("Verify Criteria Exiting");
                if (this.loginProcessLock.IsReaderLockHeld)
                    this.loginProcessLock.ReleaseReaderLock();
            }
        }

        public void RateReview( string callerName, Ellavio.Common.ReviewInfo reviewInfo )
        {
            Trace.WriteLine("Rate review Entered");
            
            try
            {
                this.loginProcessLock.AcquireReaderLock(this.readLockWait);

                this.reviewAgent.RateReview(callerName, reviewInfo);
            }
            catch (Exception ex)
            {
                throw new ServiceAgentException("", ex,
                    ServiceAgentExceptionType.ServiceAgentError);
            }
            finally
            {
                Trace.WriteLine("Rate Review Exiting");
                if (this.loginProcessLock.IsReaderLockHeld)
                    this.loginProcessLock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Verifies an employee review have been processed correctly
        /// </summary>
        /// <param name="callerName">
        /// The name of the caller to use for logging purposes
        /// </param>
        /// <param name="reviewInfo">
        /// Data that should contain the review
        /// </param>
        /// <param name="reviewAccepted">
        /// True if the criteria is acceptable, false otherwise
        /// </param>
        /// <param name="disputeReason">
        /// If false, this reason should be set.
        /// </param>
        public void EmployeeVerifyReviewRating( string callerName,
            Ellavio.Common.ReviewInfo reviewInfo, bool reviewAccepted, string disputeReason )
        {
            Trace.WriteLine("Verify Review Ratting Entered");
            
            try
            {
                this.loginProcessLock.AcquireReaderLock(this.readLockWait);

                this.reviewAgent.EmployeeVerifyReviewRating( callerName, reviewInfo,
                    reviewAccepted, disputeReason );
            }
            catch (Exception ex)
            {
                throw new ServiceAgentException("", ex,
                    ServiceAgentExceptionType.ServiceAgentError);
            }
            finally
            {
                Trace.WriteLine("Verify Review Rating Exiting");
                if (this.loginProcessLock.IsReaderLockHeld)
                    this.loginProcessLock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Takes a review that has been verified by both the employee and approved
        /// for payment and submits it to accounting for processing
        /// </summary>
        /// <param name="callerName">
        /// The name of the caller to use for logging purposes
        /// </param>
        /// <param name="reviewId">
        /// Gets the ID for the review that should be processed
        /// </param>
        /// <param name="salaryChange">
        /// Amount in dollars values of salary for next fiscal year
        /// </param>
        /// <param name="bonusPayment">
        /// Amount in dollars values of bonus for next fiscal year
        /// </param>
        public void SubmitReviewForProcessing( string callerName, int reviewId,
              decimal salaryChange, decimal bonusPayment )
        {
            Trace.WriteLine("SubmitReviewForProcessing Entered");
            
            try
            {
                this.loginProcessLock.AcquireReaderLock(this.readLockWait);

                this.reviewAgent.ProcessReview( callerName, reviewId, salaryChange, bonusPayment );
            }
            catch (Exception ex)
            {
                throw new ServiceAgentException("", ex,
                    ServiceAgentExceptionType.ServiceAgentError);
            }
            finally
            {
                Trace.WriteLine("SubmitReviewForProcessing Exiting");
                if (this.loginProcessLock.IsReaderLockHeld)
                    this.loginProcessLock.ReleaseReaderLock();
            }
        }
        #endregion
        
        #region Event Support
        /// <summary>
        /// Triggered when a sub component has a message for the user
        /// </summary>
        /// <param name="sender">
        /// a reference to the class the message came from
        /// </param>
        /// <param name="e">
        /// Data about the message
        /// </param>
        private void subAgent_OnMessage( object sender, MessageEventArgs e )
        {
            // The OnMessage invocation list is read once, so a handler that unsubscribes on
            // another thread cannot leave it null between the check and the enumeration.
            MessageEventHandler onMessage = this.OnMessage;
            if( onMessage != null )
            {
                if (e != null)
                {
                    MessageEventHandler handler = null;
                    // Only the first handler that runs without throwing gets the message; the
                    // break below ends the loop after one success. A handler that throws is
                    // removed from OnMessage, and the next handler in the list is tried instead.
                    foreach (Delegate del in onMessage.GetInvocationList())
                    {
                        try
                        {
                            handler = (MessageEventHandler)del;
                            handler(sender, e);
                        }
                        catch
                        {
                            // Method is gone! Remove from event sink
                            OnMessage -= handler;
                            continue;  // Continue with next invocation delegate!
                        }

                        // The loop stops here after the first handler that succeeds, so handlers
                        // after it in the invocation list do not receive this message.
                        break;         // Terminate the foreach loop
                    }
                }
            }
        }
        #endregion
  }
}

/*
 * Exposes a pooled COM+ object that forwards each call to the object returned by
 * EllavioRemoteObject.Instance and relays that object's message events back to COM+ subscribers.
 * Activate fetches the agent and subscribes to its OnMessage event, and Deactivate unsubscribes
 * and drops the reference, so the forwarding members work only while the object is active.
 * Initialize must be called before the other members, because most of them pass the stored
 * callerName as their first argument; until then that argument is null. Configuration and IsOnline
 * are read or written on the agent without any caller name.
 */
namespace Ellavio.ServiceAgent.Server
{
    using System;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.EnterpriseServices;

    using Ellavio.Common;
    using Ellavio.ServiceAgent.Events;
    using Ellavio.SOA.ServiceAgent;


    #region ServiceAgentProxyServer

    /// <summary>
    /// COM+ proxy to the SOA service agent
    /// </summary>
    [ProgId("EllaVio.ServiceAgent")]
    [ObjectPooling(Enabled=true, MinPoolSize=1, MaxPoolSize=100)]
    [JustInTimeActivation(false)]			
    [Synchronization(SynchronizationOption.Disabled)]	
    [Guid("5491A5F3-C9EC-452e-9D83-04452F8766AE")]		
    public class ServiceAgentProxy:ServicedComponent
    {
        // Instance of Service Agent Object
        EllavioRemoteObject serviceAgent;
        /// <summary>
        /// Set only by Initialize. Deactivate leaves it unchanged, so a pooled instance handed to
        /// another client keeps the previous caller's name until Initialize is called again.
        /// </summary>
        string callerName;

        // Constructor
        public ServiceAgentProxy()
        {
        }

        /// <summary>
        /// Initialize the Proxy
        /// </summary>
        /// <param name="callerName"></param>
        public void Initialize(string callerName)
        {
            this.callerName = callerName;
        }

        /// <summary>
        /// COM+ activate called
        /// </summary>
        protected override void  Activate()
        {
            // COM+ calls this each time the object is taken from the pool; with just-in-time
            // activation disabled, the object stays active until it is released.
            Trace.WriteLine("ServerProxy Activate called");
            Trace.Flush();

            try
            {
                // The agent reference is fetched again on every activation because Deactivate sets
                // it to null.
                serviceAgent = EllavioRemoteObject.Instance;
                Trace.WriteLine("SOA Service Agent Instance Obtained: " + serviceAgent.InstanceId.ToString());
                // This subscription is paired with the removal in Deactivate. Without that
                // removal, the agent would keep a reference to this pooled object and keep calling
                // its handler while the object is inactive.
                serviceAgent.OnMessage += new MessageEventHandler(serviceAgent_OnMessage);
            }
            catch(Exception e)
            {
                Trace.WriteLine("Error in ServiceAgentProxyServer - " + e.Message);
                Trace.Flush();
                // A failure is rethrown as a SystemError ServiceAgentException with the original
                // exception as its inner exception. base.Activate is then never reached.
                throw new ServiceAgentException("Could not create service agent object", e, ServiceAgentExceptionType.SystemError);
            }
            Trace.Flush();
            base.Activate();
        }

        /// <summary>
        /// COM+ deactivate called
        /// </summary>
        protected override void  Deactivate()
        {
            // Removing a newly created delegate works because delegates compare equal when they
            // have the same target and the same method, so this detaches the handler added in
            // Activate.
            serviceAgent.OnMessage -= new MessageEventHandler(serviceAgent_OnMessage);
            serviceAgent = null;
            Trace.WriteLine("ServerProxy Deactivate called");
            Trace.Flush();
            base.Deactivate();
        }


        /// <summary>
        /// Overloaded Dispose method
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose ( bool disposing )
        {
            // Only traces the call; the object holds no resources of its own to release here.
            Trace.WriteLine ("ServiceAgentProxyServer: Dispose called");
            base.Dispose ( disposing );
        }
		

        #region Service Agent Members



        /// <summary>
        /// The settings are stored on the agent object itself and are not tied to callerName.
        /// </summary>
        public void SetConfiguration(ServiceAgentConfiguration configSettings)
        {
            serviceAgent.ConfigSettings = configSettings;
        }

        public ServiceAgentConfiguration GetConfiguration()
        {
            return serviceAgent.ConfigSettings;
        }

        public Ellavio.Common.CategoryInfo GetCategories()
        {
            // The remaining members follow this pattern: they hand callerName plus their own
            // arguments to the agent method of the same name and return its result unchanged.
            return serviceAgent.GetCategories(callerName);
        }


        public System.Drawing.Bitmap GetCategorySmallImage(string categoryId)
        {
            return null;
        }

        public System.Drawing.Bitmap GetCategoryLargeImage(string categoryId)
        {
            return null;
        }

        public Ellavio.Common.ProductInfo GetProducts(string categoryId)
        {
            return serviceAgent.GetProducts(callerName, categoryId);
        }

        public Ellavio.Common.EmployeeSummaryInfo FindEmployees(string nameToFind)
        {
            return serviceAgent.FindEmployees(callerName,nameToFind);
        }

        public Ellavio.Common.EmployeeDetailInfo GetEmployee(int employeeId)
        {
            return serviceAgent.GetEmployee(callerName, employeeId);
        }

        public CurrentEmployeeInfo GetCurrentEmployeeInfo()
        {
            return serviceAgent.GetCurrentEmployeeInfo(callerName);
        }

        /// <summary>
        /// Set and Get for the current review id both pass the same callerName to the agent.
        /// </summary>
        public void SetCurrentReviewId(int reviewId)
        {
            serviceAgent.SetCurrentReviewId(callerName, reviewId);
        }

        public int GetCurrentReviewId()
        {
            return serviceAgent.GetCurrentReviewId(callerName);
        }

        public Ellavio.Common.ReviewInfo GetReviews()
        {
            return serviceAgent.GetReviews(callerName);
        }

        public int SaveReview(Ellavio.Common.ReviewInfo review)
        {
            return serviceAgent.SaveReview(callerName, review);
        }

        public int SubmitReview(Ellavio.Common.ReviewInfo review)
        {
            return serviceAgent.SubmitReview(callerName, review);
        }

        public void EmployeeVerifyReviewCriteria(int reviewId, bool reviewAccepted, string disputeComments)
        {
            serviceAgent.EmployeeVerifyReviewCriteria(callerName, reviewId, reviewAccepted, disputeComments);

        }

        public void HRVerifyReviewCriteria(int reviewId, bool reviewAccepted, string disputeComments)
        {
            serviceAgent.HRVerifyReviewCriteria(callerName, reviewId, reviewAccepted, disputeComments);
        }

        /// <summary>
        /// Rating a review and the employee's check of that rating take the whole ReviewInfo,
        /// whereas the criteria checks above take only a review id.
        /// </summary>
        public void RateReview(Ellavio.Common.ReviewInfo reviewInfo)
        {
            serviceAgent.RateReview(callerName, reviewInfo);
        }

        public void EmployeeVerifyReviewRating(Ellavio.Common.ReviewInfo reviewInfo, bool reviewAccepted, string disputeReason)
        {
            serviceAgent.EmployeeVerifyReviewRating(callerName, reviewInfo, reviewAccepted, disputeReason);
        }

        public void SubmitReviewForProcessing(int reviewId, decimal salaryChange, decimal bonusPayment)
        {
            serviceAgent.SubmitReviewForProcessing(callerName, reviewId, salaryChange, bonusPayment);
        }

        public int AddTask(string subject, string description, DateTime dueDate, Ellavio.Common.TaskStatus status)
        {
            return serviceAgent.AddTask(callerName, subject, description, dueDate, status);
        }

        public bool UpdateTask(int taskId, string subject, string description, DateTime dueDate, Ellavio.Common.TaskStatus status, DateTime completionDate)
        {
            return serviceAgent.UpdateTask(callerName, taskId, subject, description, dueDate, status, completionDate);
        }

        public bool DeleteTask(int taskId)
        {
            return serviceAgent.DeleteTask(callerName, taskId);
        }

        public TaskInfo GetTasks()
        {
            return serviceAgent.GetTasks(callerName);
        }

        public void SetCurrentExpenseReportId(int expenseReportId)
        {
            serviceAgent.SetCurrentExpenseReportId(callerName, expenseReportId);
        }

        public int GetCurrentExpenseReportId()
        {
            return serviceAgent.GetCurrentExpenseReportId(callerName);
        }

        public ExpReportItemTypes GetExpenseReportItemTypes()
        {
            return serviceAgent.GetExpenseReportItemTypes(callerName);
        }

        public ExpReportTransactionInfo GetExpenseReportTransactions()
        {
            return serviceAgent.GetExpenseReportTransactions(callerName);
        }

        public Ellavio.Common.ExpenseReportInfo GetExpenseReports()
        {
            return serviceAgent.GetExpenseReports(callerName);
        }

        public int SaveExpenseReport(Ellavio.Common.ExpenseReportInfo expenseReportInfo)
        {
            return serviceAgent.SaveExpenseReport(callerName, expenseReportInfo);
        }

        public int SubmitExpenseReport(Ellavio.Common.ExpenseReportInfo expenseReportInfo)
        {
            return serviceAgent.SubmitExpenseReport(callerName, expenseReportInfo);
        }

        /// <summary>
        /// The public name drops "Expense", but the call goes to the agent's
        /// ManagerAuthorizeExpenseReport. The manager step takes only an id, while the accountant
        /// step below takes the full report.
        /// </summary>
        public void ManagerAuthorizeReport(int expenseReportId, bool reportAccepted, string disputedReason)
        {
            serviceAgent.ManagerAuthorizeExpenseReport(callerName, expenseReportId, reportAccepted, disputedReason);
        }

        public void AccountantAuthorizeReport(ExpenseReportInfo expenseReportInfo, bool reportAccepted, string disputedReason)
        {
            serviceAgent.AccountantAuthorizeExpenseReport(callerName, expenseReportInfo, reportAccepted, disputedReason);
        }

        /// <summary>
        /// Read straight from the agent without a caller name. It needs an active object, because
        /// serviceAgent is null outside Activate and Deactivate.
        /// </summary>
        public bool IsOnline
        {
            get
            {
                return serviceAgent.IsOnline;
            }
        }

        public void ClearCache()
        {
            serviceAgent.ClearCache(callerName);
        }

        public void ClearUserCache()
        {
            serviceAgent.ClearUserCache(callerName);
        }

        public void Login(String userName, String password)
        {
            // The credentials are passed through to the agent unchanged, together with the stored
            // callerName.
            serviceAgent.Login(callerName, userName, password);
        }

        public void Logoff()
        {
            serviceAgent.Logoff(callerName);
        }

        public CurrentEmployeeRole[] GetRoles()
        {
            return serviceAgent.GetRoles(callerName);
        }



        #endregion

        /// <summary>
        /// Runs on the agent's OnMessage event and republishes the event arguments through a new
        /// ServiceAgentEvents created for each message. A null argument is ignored.
        /// </summary>
        private void serviceAgent_OnMessage(object sender, MessageEventArgs e)
        {
            ServiceAgentEvents eventManager = null;
            try
            {
                if(e != null)
                {
                    // Create Event Manager
                    eventManager = new ServiceAgentEvents();
                    // The timestamped trace lines before and after OnSendMessage show in the trace
                    // output how long the send took.
                    Trace.WriteLine("Sending message event: " + e.Category.ToString() + " - " + DateTime.Now.ToLongTimeString());
                    Trace.Flush();
                    eventManager.OnSendMessage(e);
                    Trace.WriteLine("Message sent: " + e.Category.ToString() + " - " + DateTime.Now.ToLongTimeString());
                    Trace.Flush();
                }
            }
            catch(Exception ex)
            {
                // Exceptions from publishing are only traced and not rethrown, so a failed send
                // does not reach the code that raised OnMessage.
                Trace.WriteLine("Error sending message: " + ex.Message);
            }
            finally
            {
                // Flushing in finally makes sure the error line written in catch reaches the trace
                // output as well.
                Trace.Flush();
                // cleanup
                eventManager = null;
            }
        }

    }//End Class
    #endregion
}//End Namespace

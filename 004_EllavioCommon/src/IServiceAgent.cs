using System.Drawing;
using System.Xml;


namespace Ellavio.Common
{
	#region IServiceAgent
	/// <summary>
	/// IServiceAgent defines the public interface to the client side service agent.
	/// The service agent is responsible for communicating with the server, sending requests
	/// to retrieve or commit data, validating requests, and caching data when appropriate.
	/// The service agent does not – nor should it – know anything about UI or presentation logic.
	/// It is strictly used for caching and sending/retrieving information to and from the
	/// server.
	/// </summary>
	public interface IServiceAgent
	{
		/// <summary>
		/// Accepts a ServiceAgentConfiguration object and saves into member for later use.
		/// </summary>
		/// <param name="configSettings">
		/// Configuration options the service agent needs in order to correctly make calls.
		/// </param>
		void SetConfiguration(ServiceAgentConfiguration configSettings);

		/// <summary>
		/// Returns a ServiceAgentConfiguration object containing all of the settings used by
		/// ServiceAgent.
		/// </summary>
		/// <returns>Config settings used by ServiceAgent.</returns>
		ServiceAgentConfiguration GetConfiguration();


		//////////////////////////////////////////////////////////////////////
		// Categories
		//////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Returns an object containing all of the categories.
		/// </summary>
		/// <returns>Object containing categories.</returns>
		CategoryInfo GetCategoriesDS();

		/// <summary>
		/// Calls the Server.GetCategories() method.
		/// </summary>
		/// <returns>XmlDocument containing all categories.</returns>
		XmlDocument GetCategories();

		/// <summary>
		/// Returns the small Bitmap image for a category.
		/// </summary>
		/// <param name="categoryId">Category identifier.</param>
		Bitmap GetCategorySmallImage(string categoryId);

		/// <summary>
		/// Returns the large Bitmap image for a category.
		/// </summary>
		/// <param name="categoryId">Category identifier.</param>
		Bitmap GetCategoryLargeImage(string categoryId);

		
		//////////////////////////////////////////////////////////////////////
		// Products
		//////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Returns the products for a given category.
		/// </summary>
		/// <param name="categoryId">
		/// Product category identifier used to retrieve products.
		/// </param>
		/// <returns>
		/// XmlDocument containing products for a category identifier.
		/// </returns>
		XmlDocument GetProducts(string categoryId);

		/// <summary>
		/// Returns all of the products for a given category.
		/// </summary>
		/// <param name="categoryId">
		/// Product category identifier used to retrieve products.
		/// </param>
		/// <returns>ProductInfo object containing products for a category.</returns>
		ProductInfo GetProductsDS(string categoryId);

		/// <summary>
		/// Returns the small Bitmap image for a product.
		/// </summary>
		/// <param name="productId">Product identifier.</param>
		Bitmap GetProductSmallImage(string productId);

		/// <summary>
		/// Returns the large Bitmap image for a product.
		/// </summary>
		/// <param name="productId">Product identifier.</param>
		Bitmap GetProductLargeImage(string productId);

		//////////////////////////////////////////////////////////////////////
		// Employee Manager
		//////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Returns the name and email address of an employee.
		/// </summary>
		/// <param name="employeeId">
		/// Identifier of employee to retrieve information for.
		/// </param>
		/// <returns>
		/// EmployeeDetailInfo object containing the name and email address of an employee.
		/// </returns>
		EmployeeDetailInfo GetEmployeeInfoDS(int employeeId);

		/// <summary>
		/// Returns the name and email address of an employee.
		/// </summary>
		/// <param name="employeeId">
		/// Identifier of employee to retrieve information for.
		/// </param>
		/// <returns>
		/// XmlDocument containing the name and email address of an employee.
		/// </returns>
		XmlDocument GetEmployeeInfo(int employeeId);

		/// <summary>
		/// Returns a summary of all employees matching a search string.
		/// </summary>
		/// <param name="nameToFind">String to search for matching employees.</param>
		/// <returns>
		/// EmployeeSummaryInfo object containing employee identifier, last name and first name of 
		/// all employees matching nameToFind.
		/// </returns>
		EmployeeSummaryInfo FindEmployeesDS(string nameToFind);

		/// <summary>
		/// Returns a summary of all employees matching a search string.
		/// </summary>
		/// <param name="nameToFind">String to search for matching employees.</param>
		/// <returns>
		/// An XmlDocument containing employee identifier, last name and first name of 
		/// all employees matching nameToFind.
		/// </returns>
		XmlDocument FindEmployees(string nameToFind);

		/// <summary>
		/// Returns the identifier of the currently logged in employee.
		/// </summary>
		/// <returns>
		/// CurrentEmployeeInfo object containing the identifier of the current employee.
		/// </returns>
		CurrentEmployeeInfo GetCurrentEmployeeInfoDS();

		/// <summary>
		/// Returns the identifier of the currently logged in employee.
		/// </summary>
		/// <returns>
		/// XmlDocument containing the identifier of the current employee.
		/// </returns>
		XmlDocument GetCurrentEmployeeInfo();


		/// <summary>
		/// Sets the current employee review identifier.  Is used when retrieving reviews.
		/// </summary>
		/// <param name="reviewId">Review identifier.</param>
		void SetCurrentReviewId(int reviewId);

		/// <summary>
		/// Returns the current employee review identifier.
		/// </summary>
		/// <returns>Employee review identifier.</returns>
		int GetCurrentReviewId();

		/// <summary>
		/// Returns the review information for a specified employee.
		/// </summary>
		/// <returns>ReviewInfo object containing review information for an employee review.</returns>
		ReviewInfo GetReviewsDS();

		/// <summary>
		/// Returns the review information for a specified employee.
		/// </summary>
		/// <returns>An XmlDocument containing review information for an employee review.</returns>
		XmlDocument GetReviews();

		/// <summary>
		/// Saves an employee review.
		/// </summary>
		/// <param name="reviewDoc">Employee review data to be saved.</param>
		/// <returns>Identifier of the manager submitting the review.</returns>
		int SaveReview(XmlDocument reviewDoc);

		/// <summary>
		/// Submits an employee review.  When a review is submitted, the current step changes
		/// to WaitingEmployeeReview.
		/// </summary>
		/// <param name="reviewDoc">Employee review data to be submitted.</param>
		/// <returns>Identifier of the review that was submitted.</returns>
		int SubmitReview(XmlDocument reviewDoc);

		/// <summary>
		/// Used to verify review criteria.
		/// </summary>
		/// <param name="reviewId">Review identifier.</param>
		/// <param name="reviewAccepted">
		/// Indicates whether a review was accepted. True if review is accepted, False if disputed.
		/// </param>
		/// <param name="comments">Comments regarding the review.</param>
		void EmployeeVerifyReviewCriteria(int reviewId, bool reviewAccepted, string comments);

		/// <summary>
		/// Used to verify the review criteria prior to an employee receiving the review.
		/// </summary>
		/// <param name="reviewId">Review identifier.</param>
		/// <param name="reviewAccepted">
		/// Indicates whether a review was accepted. True if review is accepted, False if disputed.
		/// </param>
		/// <param name="comments">Comments regarding the review.</param>
		void HRVerifyReviewCriteria(int reviewId, bool reviewAccepted, string comments);

		/// <summary>
		/// Records the ratings on an employee review, supplied as review data rather than by
		/// identifier, in the same way as SaveReview and SubmitReview. The review identifier is
		/// carried inside reviewDoc and is not passed separately.
		/// </summary>
		void RateReview(XmlDocument reviewDoc);

		/// <summary>
		/// Lets the employee accept or dispute the ratings on a review, mirroring
		/// EmployeeVerifyReviewCriteria for the rating stage. When reviewAccepted is false, dispute
		/// carries the employee's reason; when it is true, dispute may be empty. Unlike the
		/// criteria step, this takes the whole review data instead of a review identifier.
		/// </summary>
		void EmployeeVerifyReviewRating(XmlDocument reviewDoc, bool reviewAccepted, string dispute);

		/// <summary>
		/// Used to submit a Employee Review for processing by HR.
		/// </summary>
		/// <param name="reviewId">Review identifier.</param>
		void SubmitReviewForProcessing(int reviewId, decimal salaryChange, decimal bonusPayment);

		//////////////////////////////////////////////////////////////////////
		// Tasks
		//////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Adds a task to the database.
		/// </summary>
		/// <param name="subject">Subject of task.</param>
		/// <param name="description">Description of task.</param>
		/// <param name="dueDate">Date the task is due.</param>
		int AddTask(string subject, string description, System.DateTime dueDate);

		/// <summary>
		/// Adds a task to the database.
		/// </summary>
		/// <param name="subject">Subject of task.</param>
		/// <param name="description">Description of task.</param>
		/// <param name="dueDate">Date the task is due.</param>
		/// <param name="status">Task status enumeration.</param>
		int AddTask(string subject, string description, System.DateTime dueDate, TaskStatus status);

		/// <summary>
		/// Changes the task in the database to the specified values.
		/// </summary>
		/// <param name="taskId">Task identifier.</param>
		/// <param name="subject">Subject of task.</param>
		/// <param name="description">Description of task.</param>
		/// <param name="dueDate">Date the task is due.</param>
		/// <param name="status">Task status enumeration.</param>
		/// <param name="completionDate">Date task was completed.</param>
		/// <returns>
		/// True if successful – false otherwise.
		/// </returns>
		bool UpdateTask(int taskId, string subject, string description, System.DateTime dueDate, TaskStatus status, System.DateTime completionDate);

		/// <summary>
		/// Deletes the task from the database.
		/// </summary>
		/// <param name="taskId">Task identifier.</param>
		/// <returns>
		/// True if successful – false otherwise.
		/// </returns>
		bool DeleteTask(int taskId);

		/// <summary>
		/// Returns the tasks for the current employee.
		/// </summary>
		/// <returns>TaskInfo object containing the current employee's tasks.</returns>
		TaskInfo GetTasksDS();

		/// <summary>
		/// Returns the tasks for the current employee.
		/// </summary>
		/// <returns>An XmlDocument containing the current employee's tasks.</returns>
		XmlDocument GetTasks();


		/// <summary>
		/// Sets the current expense report identifier.  Is used when retrieving expense reports.
		/// </summary>
		/// <param name="expenseReportId">Expense report identifier.</param>
		void SetCurrentExpenseReportId(int expenseReportId);

		/// <summary>
		/// Returns the current expense report identifier.
		/// </summary>
		/// <returns>Expense report identifier.</returns>
		int GetCurrentExpenseReportId();

		/// <summary>
		/// Returns all expense types from the database.
		/// </summary>
		/// <returns>ExpReportItemTypes object containing all expense types.</returns>
		ExpReportItemTypes GetExpenseReportItemTypesDS();

		/// <summary>
		/// Returns all expense types from the database.
		/// </summary>
		/// <returns>An XmlDocument containing all expense types.</returns>
		XmlDocument GetExpenseReportItemTypes();

		/// <summary>
		/// Returns all expense transactions from the database.
		/// </summary>
		/// <returns>ExpReportTransactionInfo object containing all expense transactions.</returns>
		ExpReportTransactionInfo GetExpenseReportTransactionsDS();

		/// <summary>
		/// Returns all expense transactions from the database.
		/// </summary>
		/// <returns>An XmlDocument containing all expense transactions.</returns>
		XmlDocument GetExpenseReportTransactions();

		/// <summary>
		/// Returns the current unsubmitted expense report from the database for the
		/// current employee, if one exists.
		/// </summary>
		/// <returns>ExpenseReportInfo object containing the current expense report.</returns>
		ExpenseReportInfo GetExpenseReportsDS();

		/// <summary>
		/// Returns the current unsubmitted expense report from the database for the
		/// current employee, if one exists.
		/// </summary>
		/// <returns>An XmlDocument containing the current expense report.</returns>
		XmlDocument GetExpenseReports();

		/// <summary>
		/// Saves an expense report.
		/// </summary>
		/// <param name="expenseReport">Expense report data to be saved.</param>
		/// <returns>Identifier of the expense report that was saved.</returns>
		int SaveExpenseReport(XmlDocument expenseReport);

		/// <summary>
		/// Submits an expense report.  When an expense report is submitted, the current step changes
		/// to WaitingEmployeeReview.
		/// </summary>
		/// <param name="expenseReport">Expense report data to be submitted.</param>
		/// <returns>Identifier of the expense report that was submitted.</returns>
		int SubmitExpenseReport(XmlDocument expenseReport);

		/// <summary>
		/// Used by managers to authorize expense reports.  Both the AccountantAuthorizeReport() and
		/// ManagerAuthorizeReport() methods are identical in name, but each represents a different
		/// step in the expense report workflow.
		/// </summary>
		/// <param name="reportId">Identifier of the expense report.</param>
		/// <param name="reportAccepted">Indicates whether the expense report was accepted.</param>
		/// <param name="disputedReason">Reason why expense report was disputed.</param>
		void ManagerAuthorizeReport(int reportId, bool reportAccepted, string disputedReason);

		/// <summary>
		/// Used by accountants to authorize expense reports.  Both the AccountantAuthorizeReport() and
		/// ManagerAuthorizeReport() methods are identical in name, but each represents a different
		/// step in the expense report workflow.
		/// </summary>
		/// <param name="expenseReport">Expense report data.</param>
		/// <param name="reportAccepted">Indicates whether the expense report was accepted.</param>
		/// <param name="disputedReason">Reason why expense report was disputed.</param>
		void AccountantAuthorizeReport(XmlDocument expenseReport, bool reportAccepted, string disputedReason);

		//////////////////////////////////////////////////////////////////////
		// Login Manager
		//////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Handles the Login request with the Login info (userName, password).
		/// </summary>
		/// <param name="userName">User name as defined in the database.</param>
		/// <param name="password">Password for the user.</param>
		void Login(string userName, string password);

		/// <summary>
		/// Handles the Logoff request with the Loggoff.
		/// </summary>
		void Logoff();


		/// <summary>
		/// True when the service agent can reach the server. Calls that need the server are
		/// expected to fail with ServiceAgentExceptionType.MustBeOnline or NoConnection while this
		/// is false. Read-only on the contract: online state is driven by the agent itself through
		/// Connect, Disconnect and NetworkDrop requests, not set by callers.
		/// </summary>
		bool IsOnline
		{
			// Callers should read this before each request rather than caching it, since a network
			// drop can change it between calls and is reported through OnMessage.
			get;
		}

		/// <summary>
		/// Returns the roles the current user is in.
		/// </summary>
		/// <returns>
		/// Array of CurrentEmployeeRole containing the role identifier and role name.
		/// </returns>
		CurrentEmployeeRole [] GetRoles();


		/// <summary>
		/// Clears cache.
		/// </summary>
		void ClearCache();

		/// <summary>
		/// Clears user specific cache.
		/// </summary>
		void ClearUserCache();


		// **********************************************************************
		// * PUBLIC EVENTS
		// **********************************************************************
		/// <summary>
		/// Notifies the client that a cache update servicing a request made by the requestor. 
		/// </summary>
		/// <param name="sender">Sender of notification.</param>
		/// <param name="e">Event arguments.</param>
		event MessageEventHandler OnMessage;
	}
	#endregion

}

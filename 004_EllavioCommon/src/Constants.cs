using System;


namespace Ellavio.Common
{
	// **********************************************************************
	// * ENUMERATIONS
	// **********************************************************************
	#region MessageType
	/// <summary>
	/// Indicates the type of message passed between client and server are either
	/// informational or an error message.
	/// </summary>
	[Serializable]
	public enum MessageType
	{
		/// <summary>
		/// Informational messages include notices such as cache updates; Error messages report a
		/// failed request and carry no result.
		/// </summary>
		Informational,
		Error,
		OutGoingRequest,
		ServerResponse,
		Request = Informational,
		Information = Informational,
		Info = Informational,
		Success = Informational,
		Failure = Error
	}
	#endregion

	#region RequestCategory
	/// <summary>
	/// Identifies which area of the service a message or request belongs to, so that OnMessage
	/// handlers can route notifications to the matching part of the client.
	/// </summary>
	[Serializable]
	public enum RequestCategory
	{
		Category,
		Connection,
		Employee,
		EmployeeReview,
		ExpenseReport,
		Login,
		Product,
		SystemInformation,
		Task,
		Operation = Connection,
		// The tray program listens for Session messages; the agent sends login and logoff as Login.
		Session = Login,
		ExpenseReportAgent = ExpenseReport,
		Tasks = Task
	}
	#endregion

	#region RequestAction
	/// <summary>
	/// Paired with RequestCategory to say what was done. Login, Logoff, Connect, Disconnect,
	/// NetworkDrop and CacheUpdate describe agent state changes rather than data edits.
	/// </summary>
	[Serializable]
	public enum RequestAction
	{
		Add,
		Update,
		Delete,
		Retrieve,
		Login,
		Logoff,
		Connect,
		Disconnect,
		NetworkDrop,
		ChangePassword,
		SystemInformation,
		CacheUpdate,
		None,
		BeginEdit,
		Synchronize,
		UserForcedLogout,
		// Writes are sent as Create/Add, Modify/Update and Delete, and the Outlook add-in and the
		// callback's switch read the same numbers under their own names.
		Create = Add,
		InsertRow = Add,
		Modify = Update,
		UpdateRow = Update,
		DeleteRow = Delete,
		// Data requests are all one action, the one whose result is read from the cache and not kept.
		Get = Retrieve,
		View = Retrieve,
		List = Retrieve,
		RequestData = Retrieve,
		LoginPressed = Login,
		LogoffPressed = Logoff,
		// The agent reports a connect as NoAction; the tray program reads it as ConnectionRestored.
		ConnectionRestored = Connect,
		NoAction = Connect,
		UnExpectedReconnect = Disconnect,
		ConnectionLost = NetworkDrop
	}
	#endregion

	#region ReviewStatus Enumeration
	/// <summary>
	/// Workflow state of an employee review. Numbering starts at 1, so a default value of 0 is not
	/// a valid status and can flag an unset field. Values are compared and stored as numbers, so
	/// the order of these members must not change and new states must only be appended at the end.
	/// </summary>
	[Serializable]
	public enum ReviewStatus
	{
		Created = 1,
		Saved,
		ConfirmCriteria,
		CriteriaDisputed,
		CriteriaConfirmed,
		CriteriaAgreed,
		Rated,
		RatingsDisputed,
		RatingsConfirmed,
		Processing,
		Completed,
		HRAgentAcceptedRating,
		Save = Saved,
		Submitted = ConfirmCriteria,
		EmployeeAcceptedCriteria = CriteriaConfirmed,
		EmployeeDisputedCriteria = CriteriaDisputed,
		HRAgentAcceptedCriteria = CriteriaAgreed,
		EmployeeReviewRateSubmitted = Rated,
		EmployeeAcceptedRating = RatingsConfirmed,
		EmployeeDisputedRating = RatingsDisputed,
		HRAgentProcessedReview = Processing,
		Complete = Completed
	}
	#endregion

	#region ReviewSubAction Enumeration
	/// <summary>
	/// Step requested on a review. This enum starts at 0, unlike ReviewStatus, so the two must not
	/// be converted into each other by numeric value. For example, ConfirmCriteria is 2 here but 3
	/// in ReviewStatus.
	/// </summary>
	[Serializable]
	public enum ReviewSubAction
	{
		Save = 0,
		Submit,
		ConfirmCriteria,
		DisputeCriteria,
		AgreeCriteria,
		Rate,
		DisputeRatings,
		AcceptRatings,
		SubmitForProcessing,
		SaveReview = Save,
		SubmitReview = Submit,
		EmployeeAcceptCriteria = ConfirmCriteria,
		HRAgentAcceptCriteria = AgreeCriteria,
		RateReview = Rate,
		DisputeReviewRating = DisputeRatings,
		EmployeeAcceptRating = AcceptRatings,
		ProcessReview = SubmitForProcessing
	}
	#endregion

	#region TaskStatus Enumeration
	/// <summary>
	/// Stored as numbers, so the existing values must stay fixed. NotStarted is 0, which makes it
	/// the default for any unset status.
	/// </summary>
	[Serializable]
	public enum TaskStatus
	{
		NotStarted = 0,
		InProgress,
		Completed
	}
	#endregion

	#region TaskType Enumeration
	/// <summary>
	/// Other is 0, so a task that carries no type defaults to Other.
	/// </summary>
	[Serializable]
	public enum TaskType
	{
		Other = 0,
		Expense,
		Review
	}
	#endregion

	/// <summary>
	/// Level of a message the service agent raises itself (login, logoff, connection changes).
	/// </summary>
	[Serializable]
	public enum MessageLevel
	{
		Information,
		Warning
	}

	/// <summary>
	/// Role ids as the server returns them for the current employee.
	/// </summary>
	[Serializable]
	public enum EmployeeRole
	{
		Employee = 1,
		Manager,
		HRAgent,
		Accountant,
		HR = HRAgent
	}

	/// <summary>
	/// Why the agent's connection changed.
	/// </summary>
	[Serializable]
	public enum ConnectionChangedEventReason
	{
		UserRequest,
		ConnectionLost
	}

	/// <summary>
	/// Workflow state of an expense report, kept in its Status row. Starts at 1 like ReviewStatus.
	/// </summary>
	[Serializable]
	public enum ExpenseReportStatus
	{
		Saved = 1,
		Submitted,
		ManagerApproved,
		Approved,
		ManagerAccountingRejected
	}

	[Serializable]
	public enum ExpenseReportViewActionType
	{
		GetExpenseReportItemTypes
	}

	[Serializable]
	public enum ExpenseReportModifyActionType
	{
		SaveExpenseReport,
		SubmitExpenseReport,
		AuthorizeFromManager,
		RejectFromManager,
		AuthorizeFromAccounting,
		RejectFromAccounting
	}

	/// <summary>
	/// An id set to one of these asks the agent to create a new review or report. It lies outside
	/// the server's ids and the temporary offline ids (-100, -101, ...).
	/// </summary>
	public static class CreateNewIdentifiers
	{
		public const int CreateNewEmployeeReviewId = -1;
		public const int CreateNewExpenseReportId = -1;
	}

	/// <summary>
	/// The SystemId keys of the ServiceAgentConfiguration rows.
	/// </summary>
	public static class DefaultSystemIndentifiers
	{
		public const string ProductSystem = "ProductSystem";
		public const string AdminSystem = "AdminSystem";
		public const string TaskSystem = "TaskSystem";
		public const string ReviewSystem = "ReviewSystem";
		public const string EmployeeDirectorySystem = "EmployeeDirectorySystem";
		public const string ExpenseReportSystem = "ExpenseReportSystem";
		public const string ExpenseReportItemSystem = "ExpenseReportItemSystem";
	}

	/// <summary>
	/// A role of the current employee in one system (SystemId -1 when none is linked).
	/// </summary>
	[Serializable]
	public struct CurrentEmployeeRole
	{
		public int RoleId;
		public string Name;
		public string Description;
		public int SystemId;
	}



	// **********************************************************************
	// * DELEGATES
	// **********************************************************************
	#region MessageEventHandler Delegate
	/// <summary>
	/// Delegate that can be used to receive back-channel messages, is used with all of 
	/// the objects.
	/// </summary>
	public delegate void MessageEventHandler(object sender, MessageEventArgs e);
	#endregion

	public delegate void ConnectionChangedEventHandler(object sender, ConnectionChangedEventArgs e);
}

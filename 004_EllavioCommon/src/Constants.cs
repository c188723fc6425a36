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
		Error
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
		Task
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
		CacheUpdate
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
		Completed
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
		SubmitForProcessing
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
}

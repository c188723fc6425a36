using System;

namespace Ellavio.Common
{
	/// <summary>
	/// A message from the service agent to its clients: what was done (category, action, sub-action)
	/// to which object, and whether it failed. Serializable: it crosses the COM+ event boundary.
	/// </summary>
	[Serializable]
	public class MessageEventArgs : EventArgs
	{
		private string objectId;
		private string objectNewId;
		private RequestCategory category;
		private RequestAction action;
		private int subAction;
		private string failureReason;
		private MessageType type;
		private string callerId;

		public MessageEventArgs(string objectId, string objectNewId, RequestCategory category,
			RequestAction action, int subAction, string failureReason, MessageType type, string callerId)
		{
			this.objectId = objectId;
			this.objectNewId = objectNewId;
			this.category = category;
			this.action = action;
			this.subAction = subAction;
			this.failureReason = failureReason;
			this.type = type;
			this.callerId = callerId;
		}

		public string ObjectId { get { return objectId; } }
		public string ObjectNewId { get { return objectNewId; } }
		public RequestCategory Category { get { return category; } }
		public RequestAction Action { get { return action; } }
		public int SubAction { get { return subAction; } }
		public string FailureReason { get { return failureReason; } }
		public MessageType Type { get { return type; } }
		public string CallerId { get { return callerId; } }
	}
}

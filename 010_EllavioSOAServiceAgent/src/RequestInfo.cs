/*
 * Carries one service-agent call between an agent, its online proxy and the cache. It holds the
 * inputs (action, arguments, cache key, proxy names, caller) and the outcome (Success,
 * FailureReason, Results, NewId). Instances are reused through RequestInfoPool, which calls Clear
 * on each lease.
 */
using System;
using Ellavio.Common;

namespace Ellavio.SOA.ServiceAgent
{
	/// <summary>
	/// Because the class is marked Serializable, any objects placed in Arguments, Results or NewId
	/// must also be serializable for an instance to serialize.
	/// </summary>
	[Serializable]
	public class RequestInfo
	{
		private int expirationTime;

		private string cacheKey;
		private object[] arguments;
		private object results;
		private int requestNumber;
		private bool cacheOriginated;
		private bool connectionStateIsOnline;

		private RequestAction requestAction;
		private int requestSubAction;
		private string onlineProxyAssemblyName;
		private string onlineProxyClassName;
		private string onlineProxyMethodName;

		private object newId;
		private bool success;
		private string failureReason;
		private bool finished;
		private string callerId;
		private int callingUserId;

		public RequestInfo()
		{
			finished = false;
		}

		public RequestAction Action
		{
			get { return requestAction; }
			set { requestAction = value; }
		}

		public string CallerId
		{
			get { return callerId; }
			set { callerId = value; }
		}

		public int RequestSubAction
		{
			get { return requestSubAction; }
			set { requestSubAction = value; }
		}

		public bool ConnectionStateIsOnline
		{
			get { return connectionStateIsOnline; }
			set { connectionStateIsOnline = value; }
		}

		/// <summary>
		/// This property reads and writes the cacheOriginated field.
		/// </summary>
		public bool CacheStarted
		{
			get { return cacheOriginated; }
			set { cacheOriginated = value; }
		}

		public bool Finished
		{
			get { return finished; }
			set { finished = value; }
		}

		/// <summary>
		/// ProductServiceAgent stores the category id at index 0, and ProductOnlineProxy reads it
		/// back from there.
		/// </summary>
		public object[] Arguments 
		{
			get {return arguments;}
			set {arguments = value;}
		}

		/// <summary>
		/// A value of -1 means the instance is not leased; both Clear and RequestInfoPool.Return
		/// set it.
		/// </summary>
		public int RequestNumber
		{
			get { return requestNumber; }
			set { requestNumber = value; }
		}

		public string OnlineProxyAssemblyName
		{
			get { return onlineProxyAssemblyName; }
			set { onlineProxyAssemblyName = value; }
		}

		public string OnlineProxyClassName
		{
			get { return onlineProxyClassName; }
			set { onlineProxyClassName = value; }
		}

		public string OnlineProxyMethodName
		{
			get { return onlineProxyMethodName; }
			set { onlineProxyMethodName = value; }
		}
		public string CacheKey 
		{
			get {return cacheKey;}
			set {cacheKey = value;}
		}

		public int ExpirationTime
		{
			get { return expirationTime; }
			set { expirationTime = value; }
		}

		public bool Success
		{
			get {return success;}
			set {success = value;}
		}
		public string FailureReason
		{
			get { return failureReason;}
			set { failureReason = value;}
		}
		public object NewId
		{
			get { return newId;}
			set { newId = value;}
		}

		public int CallingUserId
		{
			get { return callingUserId; }
			set { callingUserId = value;}
		}

		public object Results
		{
			get {return results;}
			set {results = value;}
		}

		/// <summary>
		/// Only these six fields are reset. Success, FailureReason, Results, Action, the proxy
		/// names, the expiration and the remaining flags keep their values from earlier use until
		/// the caller sets them again.
		/// </summary>
		public void Clear()
		{
			newId = null;
			arguments = null;
			finished = false;
			cacheKey = String.Empty;
			callerId = String.Empty;
			requestNumber = -1;
		}
	}
}

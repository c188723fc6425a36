using System;
using System.Runtime.Serialization;

namespace Ellavio.Common
{
	/// <summary>
	/// The error the service agent reports, with its kind. Serializable (type included): it
	/// crosses the COM+ boundary to the clients.
	/// </summary>
	[Serializable]
	public class ServiceAgentException : Exception
	{
		private ServiceAgentExceptionType exceptionType;

		public ServiceAgentException(string message, Exception inner, ServiceAgentExceptionType type)
			: base(message, inner)
		{
			exceptionType = type;
		}

		protected ServiceAgentException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			exceptionType = (ServiceAgentExceptionType)info.GetInt32("ExceptionType");
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("ExceptionType", (int)exceptionType);
		}

		public ServiceAgentExceptionType ExceptionType
		{
			get { return exceptionType; }
		}
	}
}

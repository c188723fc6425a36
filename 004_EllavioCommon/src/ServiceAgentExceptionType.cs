/*
 * Names the kinds of failure a ServiceAgentException can carry; later names reuse earlier values,
 * so either name works.
 */
using System;
using System.Xml.Serialization;


namespace Ellavio.Common
{
	#region ServiceAgentExceptionType Enumeration
	/// <summary>
	/// Indicates the type of ServiceAgentException.
	/// </summary>
	[Serializable]
	public enum ServiceAgentExceptionType
	{
		/// <summary>
		/// This member is 0, so an unset field of this type reads as InvalidCredentials.
		/// </summary>
		InvalidCredentials,
		LoginAlreadyExists,
		NotLoggedIn,
		NoConnection,
		MustBeOnline,
		ConfigNotSet,
		InvalidRole,
		ServerTimeOut,
		ServerException,
		CacheProblem,
		ServiceAgentError,
		SystemError,
		System,
		Database,
		Initialization,
		GeneralError,
		Error,
		UndefinedServiceAgentFailure,
		SA_OTHER_EXCEPTION,
		/// <summary>
		/// From here each name reuses an earlier number, so a switch cannot have cases for both
		/// names of one value.
		/// </summary>
		InvalidLoginCredentials = InvalidCredentials,
		DuplicateUser = LoginAlreadyExists,
		Connection = NoConnection,
		ServerCommunicationFailure = NoConnection,
		NotAuthenticated = InvalidRole,
		TimedOut = ServerTimeOut,
		ConnectionTimeout = ServerTimeOut,
		ServiceFailure = ServerException,
		CacheCorrupt = CacheProblem,
		CacheError = CacheProblem
	}
	#endregion

}

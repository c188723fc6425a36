using System;
using System.Diagnostics;
using System.Globalization;
using Microsoft.ApplicationBlocks.SmartClient.Offline;
using Microsoft.Web.Services2.Security.Tokens;

using Ellavio.Common;
using Ellavio.SOA.ServiceAgent.BluePrintAuthentication;

namespace Ellavio.SOA.ServiceAgent
{
	/// <summary>
	/// The user's session with the SOA systems: the id and token the Authenticate service gives,
	/// which every WSE proxy sends as its username token, and the offline block's connection
	/// state, which follows the admin system's server while logged in and whose changes are raised
	/// as OnConnectionChanged.
	/// </summary>
	public class UserLogin
	{
		private static UserLogin instance = new UserLogin();

		private bool loggedIn;
		private int userId;
		private string authToken;

		public event ConnectionChangedEventHandler OnConnectionChanged;

		private UserLogin()
		{
			OfflineBlockBuilder.Instance.ConnectionManager.ConnectionStateChangedEvent += new ConnectionStateChangedEventHandler(ConnectionManager_ConnectionStateChanged);
		}

		public static UserLogin Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// True while a user is logged in and the offline block is connected.
		/// </summary>
		public bool IsOnline
		{
			get { return loggedIn && OfflineBlockBuilder.Instance.ConnectionManager.ConnectionState == ConnectionState.Online; }
		}

		public int UserId
		{
			get { return userId; }
		}

		public string AuthToken
		{
			get { return authToken; }
		}

		/// <summary>
		/// Sends the user's id and auth token with the service's calls as its username token.
		/// </summary>
		public void AddToken(Microsoft.Web.Services2.WebServicesClientProtocol service)
		{
			UsernameToken utoken = new UsernameToken(userId.ToString(NumberFormatInfo.CurrentInfo), authToken, PasswordOption.SendPlainText);
			service.RequestSoapContext.Security.Tokens.Clear();
			service.RequestSoapContext.Security.Tokens.Add(utoken);
			service.PreAuthenticate = true;
		}

		public void Login(string callerName, string userName, string password)
		{
			if (loggedIn)
				throw new ServiceAgentException("A user is already logged in", null, ServiceAgentExceptionType.LoginAlreadyExists);

			Uri server = SystemConfigurationInfo.Instance.GetServerUrl(DefaultSystemIndentifiers.AdminSystem);
			AuthenticateService service = new AuthenticateService();
			service.Url = UrlConverter.UpdateUrl(service.Url, server);

			AuthenticateRequest request = new AuthenticateRequest();
			request.UserName = userName;
			request.Password = password;

			AuthenticateResponse response;
			try
			{
				response = service.Authenticate(request);
			}
			catch (Exception ex)
			{
				throw new ServiceAgentException("Could not reach the authentication service: " + ex.Message, ex, ServiceAgentExceptionType.NoConnection);
			}

			if (response == null || response.UserID == 0)
				throw new ServiceAgentException(response == null ? "Login refused" : response.FailureReason, null, ServiceAgentExceptionType.InvalidCredentials);

			Trace.WriteLine("UserLogin: " + callerName + " logged in as " + response.UserID);
			userId = response.UserID;
			authToken = response.AuthToken;

			OfflineBlockBuilder.Instance.ConnectionManager.GoOnline();
			OfflineBlockBuilder.Instance.ConnectionManager.Server = server;
			loggedIn = true;
			RaiseConnectionChanged(IsOnline, ConnectionChangedEventReason.UserRequest);
		}

		public void Logoff(string callerName)
		{
			if (!loggedIn)
				throw new ServiceAgentException("No user is logged in", null, ServiceAgentExceptionType.NotLoggedIn);

			Trace.WriteLine("UserLogin: " + callerName + " logged off " + userId);
			loggedIn = false;
			userId = 0;
			authToken = null;

			OfflineBlockBuilder.Instance.ConnectionManager.Server = null;
			OfflineBlockBuilder.Instance.ConnectionManager.GoOffline();
			RaiseConnectionChanged(false, ConnectionChangedEventReason.UserRequest);
		}

		/// <summary>
		/// A change the user did not ask for, such as the connection dropping or coming back, while
		/// logged in; Login and Logoff report their own.
		/// </summary>
		private void ConnectionManager_ConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
		{
			if (loggedIn)
				RaiseConnectionChanged(e.CurrentState == ConnectionState.Online, e.CurrentState == ConnectionState.Online ? ConnectionChangedEventReason.UserRequest : ConnectionChangedEventReason.ConnectionLost);
		}

		private void RaiseConnectionChanged(bool isConnected, ConnectionChangedEventReason reason)
		{
			ConnectionChangedEventHandler handler = OnConnectionChanged;
			if (handler != null)
				handler(this, new ConnectionChangedEventArgs(isConnected, reason));
		}
	}
}

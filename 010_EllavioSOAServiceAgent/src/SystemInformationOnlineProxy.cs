/*
 * Fetches the list of possible systems from the admin system's web service for the logged-in user
 * and hands it back in the cache payload. GetSystemInformation, the method the agent names in its
 * request, takes the RequestInfo out of the payload and calls the service with a UsernameToken. It
 * converts the response with GetSystemsAndRoles and records success or the failure message on the
 * request before returning the payload.
 */
using System;
using System.Diagnostics;
using System.Globalization;

using Microsoft.ApplicationBlocks.SmartClient.Offline;
using Microsoft.Web.Services2.Security.Tokens;

using Ellavio.Common;
using Ellavio.SOA.ServiceAgent.BluePrintGetPossibleSystems;

namespace Ellavio.SOA.ServiceAgent
{
	public class SystemInformationOnlineProxy
	{
		private SystemConfigurationInfo config;
		private UserLogin			loginInstance;



		public SystemInformationOnlineProxy()
		{
			config = SystemConfigurationInfo.Instance;
			loginInstance = UserLogin.Instance;

		}

		public Payload GetSystemInformation( Payload refPayload )
		{


			RequestInfo request      = null;
			ReferenceCacheDataPayload cachePayload = refPayload as ReferenceCacheDataPayload;


			try
			{
				Trace.WriteLine( "GetSystemInformation Proxy Called");

				// The RequestInfo travels in the cache payload's data definition; the results and
				// status are written onto it and returned through UpdateDataToReturn.
				request = (RequestInfo)cachePayload.DataDefinition.AssociatedRequestData;


				Trace.WriteLine( "Request Number = " + request.RequestNumber.ToString());
				Trace.WriteLine("Request IsFinished = " + request.Finished.ToString());
			
	
				// The user id, formatted with the current culture, and the auth token go as a
				// plain-text UsernameToken; clearing the tokens first leaves it the only token.
				UsernameToken utoken = new UsernameToken( loginInstance.UserId.ToString(NumberFormatInfo.CurrentInfo), loginInstance.AuthToken, PasswordOption.SendPlainText);
				
				GetPossibleSystemsServiceWse service = new GetPossibleSystemsServiceWse();
				service.Credentials = System.Net.CredentialCache.DefaultCredentials;
				service.Url = UrlConverter.UpdateUrl(service.Url, config.GetServerUrl(DefaultSystemIndentifiers.AdminSystem));
				service.RequestSoapContext.Security.Tokens.Clear();
				service.RequestSoapContext.Security.Tokens.Add(utoken);
				service.PreAuthenticate = true;

				GetPossibleSystemsResponse response = service.GetPossibleSystems();

				request.Results = GetSystemsAndRoles(response, request);
				request.Success = true;
			
			}
			catch(Exception e)
			{
				request.Success = false;
				request.FailureReason = e.Message;
				Trace.WriteLine("GetSystemInformation Proxy exiting with failure: " + e.Message);
				Trace.Flush();
			}

			cachePayload.UpdateDataToReturn(request);

			return cachePayload;
		}

		private PossibleSystemsAndRoles GetSystemsAndRoles( GetPossibleSystemsResponse response, RequestInfo request)
		{
			PossibleSystemsAndRoles results = null;
			results = new PossibleSystemsAndRoles();
			// One parent PossibleSystems row holds every PossibleSystem row, one per returned
			// system with its ID, Name and Description; an empty response still yields the parent
			// row.
			PossibleSystemsAndRoles.PossibleSystemsRow possibleSystems = results.PossibleSystems.NewPossibleSystemsRow();
			results.PossibleSystems.AddPossibleSystemsRow(possibleSystems);

			foreach(GetPossibleSystemsResponseSystem system in response.Systems)
			{
				PossibleSystemsAndRoles.PossibleSystemRow possibleSystem = results.PossibleSystem.NewPossibleSystemRow();
				possibleSystem.PossibleSystemsRow = possibleSystems;
				possibleSystem.ID = system.ID;
				possibleSystem.Name = system.Name;
				possibleSystem.Description = system.Description;
				results.PossibleSystem.AddPossibleSystemRow(possibleSystem);
			}

			return results;

		}

	}
}

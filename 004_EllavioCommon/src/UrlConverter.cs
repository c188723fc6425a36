using System;

namespace Ellavio.Common
{
	/// <summary>
	/// Points a web service proxy's default URL at the configured server.
	/// </summary>
	public static class UrlConverter
	{
		/// <summary>
		/// The default URL with the scheme, host and port of server and its own path; the default
		/// URL as it is when no server is configured.
		/// </summary>
		public static string UpdateUrl(string defaultUrl, Uri server)
		{
			if (server == null)
				return defaultUrl;
			UriBuilder url = new UriBuilder(defaultUrl);
			url.Scheme = server.Scheme;
			url.Host = server.Host;
			url.Port = server.Port;
			return url.Uri.ToString();
		}
	}
}

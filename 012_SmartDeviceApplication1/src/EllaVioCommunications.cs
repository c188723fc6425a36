using SmartDeviceApplication1.FindEmployeeProxy;
namespace SmartDeviceApplication1
{
	/// <summary>
	/// Thin wrapper around the generated FindEmployeeService proxy; each call builds a fresh
	/// request.
	/// </summary>
	public class EllaVioCommunications
	{
	   	private FindEmployeeService FindEmployeeService;
		
		// Without a URL, the FindEmployeeServiceUrl setting of the app's config, read from the file
		// (on Mono a web service proxy switches AppSettings over to web.config settings).
		public EllaVioCommunications(string URL = null)
		{
			FindEmployeeService = new FindEmployeeService();
			FindEmployeeService.Url = URL ?? System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None).AppSettings.Settings["FindEmployeeServiceUrl"].Value;
		}

		/// <summary>
		/// Returns the proxy response typed as object, so callers must cast it to
		/// FindEmployeeResponse.
		/// </summary>
		public object EmployeeSearch(string NameOrID) {
			FindEmployeeRequest Request = new FindEmployeeRequest();
			Request.NameOrID = NameOrID;
			return FindEmployeeService.FindEmployee(Request);
		}
	}
}

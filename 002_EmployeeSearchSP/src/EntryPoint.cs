using System.Windows.Forms;
using EmployeeSearchSP.FindEmployeeProxy;

namespace EmployeeSearchSP
{
	/// <summary>
	/// Summary description for EntryPoint.
	/// </summary>
	public class EntryPoint
	{
		static void Main() 
		{
			// The search form runs as the main window; the application exits when it closes.
			Application.Run(new SearchForm());
		}
	}
}

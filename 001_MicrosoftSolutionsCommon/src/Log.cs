/*
 * Writes error messages to the Application event log under a fixed source name, and then to trace
 * output.
 */
namespace Microsoft.Solutions.Common
{
	#region Using Directives
	using System.Diagnostics;
	#endregion

	/// <summary>
	/// Summary description for Log.
	/// </summary>
	public sealed class Log
	{
		private const string EventSourceName = "Microsoft.Solutions.Common";
		private const string LogName = "Application";
		private static EventLog eventLog;

		static Log()
		{
			eventLog = new EventLog(LogName);
			eventLog.Source = EventSourceName;	
		}

		public static void ReportError(string message) 
		{
			// Any exception from either write is swallowed, so a failed event log write also skips
			// the trace line.
			try 
			{
				eventLog.WriteEntry (message, EventLogEntryType.Error);
				System.Diagnostics.Trace.WriteLine(message);
			}
			catch 
			{}
		}
	}
}

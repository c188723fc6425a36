/*
 * Static helpers that trace when the calling method starts and ends and report its unhandled
 * exceptions, finding the caller from the stack; any failure inside them is swallowed.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace Ellavio.OutlookAddin.Today
{
	public class EllavioTrace
	{
		/// <summary>
		/// Private so the class is used only through its static methods.
		/// </summary>
		private EllavioTrace()
		{
		}
		public static void TraceMStart(params Object[] values)
		{
			try
			{
				System.DateTime dt = System.DateTime.Now;
	  			// Skipping one frame makes frame 0 the method that called this helper; its type
	  			// and method names are joined with no separator.
	  			MethodBase mb = new StackTrace(1).GetFrame(0).GetMethod();
				Trace.WriteLine(string.Format("{0}{1} started @ {2}", mb.ReflectedType.FullName, mb.Name, dt.ToLongTimeString()));
			}
			catch
			{
				//lets not cause any exception if trace fails
			}
		}

		public static void TraceMEnd(params Object[] values)
		{
			try
			{
				System.DateTime dt = System.DateTime.Now;
	  			MethodBase mb = new StackTrace(1).GetFrame(0).GetMethod();
				Trace.WriteLine(string.Format("{0}{1} completed @ {2}", mb.ReflectedType.FullName, mb.Name, dt.ToLongTimeString()));
			}
			catch
			{
				//lets not cause any exception if trace fails
			}
		}

		public static void TraceUnhandled(Exception ex)
		{
			try
			{
	  			MethodBase mb = new StackTrace(1).GetFrame(0).GetMethod();
				string msg = String.Format("An unhandled exception occured in {0}{1}.\n", mb.ReflectedType.FullName, mb.Name);
				msg += ex.Message + "\n" + ex.StackTrace;
				// Debug.Assert only runs in builds with DEBUG defined, so elsewhere this message
				// is not shown.
				Debug.Assert(false, msg);
			}
			catch
			{
				//lets not cause any exception if trace fails
			}
		}
	}
}

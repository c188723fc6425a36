/*
 * Wraps a server-side service agent component so that client code can call catalog, employee,
 * review, task, expense-report, configuration and login operations through one object. Initialize
 * must run first: it attaches a per-proxy trace log, builds and initializes the server component,
 * and by default registers this object for ServiceAgentEvents so that incoming notifications reach
 * OnSendMessage and from there the OnMessage handlers. Most operations forward one call and turn
 * failures into a ServiceAgentException whose category tells remoting timeouts, other remoting
 * failures and everything else apart. XML variants serialize the returned dataset into an
 * XmlDocument, DS variants return the dataset object itself, and write operations parse a caller's
 * XmlDocument into a typed dataset before sending it. Dispose unsubscribes, releases the server
 * component and detaches the log.
 */
using System;

using System.IO;
using System.Text;
using System.Xml;

using System.Drawing;

using Ellavio.ServiceAgent.Events;

using Ellavio.Common;

namespace Ellavio.ServiceAgent.Client
{
	/// <summary>
	/// Implements IMessageEvents so that the transient subscription made in Activate can deliver
	/// notifications into OnSendMessage, and IServiceAgent for the client-facing operations.
	/// </summary>
	public class ServiceAgentProxy : IMessageEvents, IServiceAgent
	{
		#region Declarations/Constructors
		/// <summary>
		/// Null until Initialize builds it and again after Dispose. The forwarding methods use it
		/// inside their try blocks, so a call made before Initialize also fails with a
		/// NullReferenceException that the catch-all turns into a Database-type
		/// ServiceAgentException.
		/// </summary>
		private Ellavio.ServiceAgent.Server.ServiceAgentProxy serviceAgent = null;
		/// <summary>
		/// Set by Initialize before Activate runs, because Activate and Deactivate use it as the
		/// subscription key. It must still hold the same value when Deactivate is called. It also
		/// tags every trace line and the log file name.
		/// </summary>
		string callerName = null;
		/// <summary>
		/// Stays null if building the listener failed in Initialize; Dispose checks for null before
		/// detaching it.
		/// </summary>
		System.Diagnostics.TextWriterTraceListener myTraceListener = null;
		#endregion

		#region Properties
		#region Events
		/// <summary>
		/// Backing delegate for OnMessage. OnSendMessage reads it into a local before invoking it.
		/// </summary>
		private MessageEventHandler onMessage;
		public event MessageEventHandler OnMessage 
		{
			// Synchronized on an instance accessor locks the proxy object itself, so concurrent
			// add and remove calls cannot lose each other's change to the delegate chain.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add 
			{
				onMessage += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove 
			{
				onMessage -= value;
			}
		}
		#endregion
		#endregion

		#region IDisposable Implementation
		/// <summary>
		/// Dispose is written never to throw. It unsubscribes, releases the server component,
		/// flushes the trace and closes this proxy's log file, and any error from unsubscribing is
		/// only logged. Any call made after Dispose uses a null serviceAgent, which the catch-all
		/// handlers report as a Database-type ServiceAgentException.
		/// </summary>
		public void Dispose()
		{
			// Written first so that the line still reaches this proxy's log file, which is
			// detached and closed at the end of Dispose.
			System.Diagnostics.Trace.WriteLine( "Client: " + callerName + " - Dispose Called" );
			try
			{
				try
				{
					// Unsubscribing comes before the server component is released, so no
					// notification is delivered to a proxy whose server side is already gone.
					// Deactivate swallows its own errors, so serviceAgent.Dispose is still
					// reached. A null serviceAgent, for example on a second Dispose, ends up in
					// the catch below.
					Deactivate();
					serviceAgent.Dispose();
				}
				catch (Exception disErr)
				{
					// Don't throw errors here
					System.Diagnostics.Trace.WriteLine("Client: " + callerName + " - Error calling ServiceAgent:Dispose() - " + disErr.Message );				
				}
			}
			finally
			{
				try
				{
					// Runs even when the server component's Dispose threw, so the proxy never
					// keeps a reference to a half-released component.
					serviceAgent = null;
				}
				catch {}

				// Flushes before the listener is removed, so buffered lines are written to this
				// proxy's file rather than lost.
				System.Diagnostics.Trace.Flush();
				if (myTraceListener != null)
				{
					// The listener is removed from the process-wide collection before it is
					// closed, so later Trace calls from any code no longer write to a closed
					// writer.
					System.Diagnostics.Trace.Listeners.Remove(myTraceListener);
					myTraceListener.Close();
				}
			}
		}
		#endregion
		#region Constructor/Initialization
		/// <summary>
		/// Leaves every field null; the object cannot be used until one of the Initialize overloads
		/// runs.
		/// </summary>
		public ServiceAgentProxy()
		{
		}

		/// <summary>
		/// Subscribes to events by default, so this overload throws an Initialization error when
		/// the subscription fails.
		/// </summary>
		public void Initialize(string callerName)
		{
			Initialize(callerName, true);
		}
		/// <summary>
		/// The log file name is built from the caller name and the current tick count, so each
		/// initialization writes to a new file even for the same caller.
		/// </summary>
		public void Initialize(string callerName, bool subscribeToEvents)
		{
			//open file
			String logFile = @"c:\logs\ClientProxy - " + callerName + " - " + DateTime.Now.Ticks.ToString() + ".log";

			// Any failure while building or attaching the listener is swallowed, so missing file
			// logging never stops initialization.
			try
			{
				myTraceListener = new System.Diagnostics.TextWriterTraceListener(logFile);
				// AutoFlush and the Listeners collection are process-wide, so this setting affects
				// every trace listener in the process, not only this proxy's.
				System.Diagnostics.Trace.AutoFlush = true;
				// Because the collection is shared, this file also receives trace output from
				// other code in the process, and this proxy's lines also go to every other
				// attached listener.
				System.Diagnostics.Trace.Listeners.Add(myTraceListener);
			}
			catch {}

			// Must be assigned before Activate runs below, because Activate registers under this
			// name.
			this.callerName = callerName;
			System.Diagnostics.Trace.WriteLine( "Client: " + callerName + " - Constructor Entered" );
			
			AppDomain currentDomain = AppDomain.CurrentDomain;
			// The Windows identity and AppDomain name are logged to help match a log file to the
			// process and account that produced it.
			System.Security.Principal.WindowsIdentity currentPrincipal = System.Security.Principal.WindowsIdentity.GetCurrent();
			System.Diagnostics.Trace.WriteLine("Identity " + currentPrincipal.Name);
			System.Diagnostics.Trace.WriteLine("AppDomain: " + currentDomain.FriendlyName );

			// Stays false if Activate reports a failure. The check after the try block then
			// raises an Initialization error instead of leaving the client silently without
			// notifications.
			bool subscribedEvents = false;
			try
			{
				// The server component receives the same caller name as this proxy. Any failure
				// here or in its Initialize is caught below and rethrown as an Initialization
				// error.
				serviceAgent = new Ellavio.ServiceAgent.Server.ServiceAgentProxy();
				serviceAgent.Initialize(callerName);
				// Subscription is attempted only after the server component is ready. When
				// subscribeToEvents is false, subscribedEvents stays false but the check after the
				// try block is skipped.
				if (subscribeToEvents)
					subscribedEvents = Activate();
				// Written whether or not a subscription was requested.
				System.Diagnostics.Trace.WriteLine( "Service Agent activated" );
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine( "Client: " + callerName + " - Error in constructor - " + e.Message );
				// The original exception is kept as the inner exception; its message goes only to
				// the trace.
				throw new Ellavio.Common.ServiceAgentException("Could not create the service agent", e, ServiceAgentExceptionType.Initialization);
			}
			// Initialize also throws when subscription was requested and Activate did not report
			// success. An exception from building or initializing the server proxy is logged and
			// thrown above as an Initialization error with it as the inner exception, so the
			// caller never gets back an object without a server proxy.
			if (subscribeToEvents && (! subscribedEvents))
				throw new Ellavio.Common.ServiceAgentException("Could not set subscription handlers", null, ServiceAgentExceptionType.Initialization);

			// Flushes the setup lines so that they are on disk before the caller starts using the
			// proxy.
			System.Diagnostics.Trace.Flush();
		}
		#endregion

		#region Client Interfaces

		#region Config

		/// <summary>
		/// Errors are mapped with empty messages, and this method does not log. The caller only
		/// learns the category and, for Database errors, the inner exception; a service agent
		/// error passes through unchanged.
		/// </summary>
		public void SetConfiguration(ServiceAgentConfiguration configSettings)
		{
			// Most operations below repeat this shape: the failure is captured into saExc inside
			// the try and thrown after it, so there is a single throw point, and the caller only
			// ever receives a ServiceAgentException.
			ServiceAgentException saExc = null;

			try
			{
				// The settings object is passed through unchanged; this proxy keeps no copy of it.
				serviceAgent.SetConfiguration(configSettings);
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				// RemotingTimeoutException derives from RemotingException, so it must be caught
				// first; otherwise every timeout would be reported as a plain Connection error.
				// For the same reason ServiceAgentException comes before the catch-all.
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null)
			{
				throw saExc;
			}
		}

		/// <summary>
		/// Unlike most operations, the mapped exceptions here carry readable messages, and a
		/// Database error reuses the inner exception's message, so the trace line and the caller
		/// both see text.
		/// </summary>
		public ServiceAgentConfiguration GetConfiguration()
		{
			ServiceAgentConfiguration config = null;
			ServiceAgentException saExc = null;

			try
			{
				config = serviceAgent.GetConfiguration();
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				// A timeout keeps no inner exception, so the remoting details are dropped and only
				// the category and this fixed text reach the caller.
				saExc = new ServiceAgentException("Server Timeout", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("Server Remoting Exception", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException(e.Message, e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null)
			{
				// Logs only the message text; most other operations log the whole exception
				// string, which also includes type, inner exception and stack trace.
				System.Diagnostics.Trace.WriteLine("Client: " + callerName + "- GetConfig failed - " + saExc.Message);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
			// The success path flushes too, so a completed call is not left buffered.
			System.Diagnostics.Trace.Flush();
			return config;
		}
		#endregion

		#region Catalog
		/// <summary>
		/// The server returns a dataset, which GetXml serializes to a string, and LoadXml parses
		/// that string into a new XmlDocument. A null result from the server or unparsable XML
		/// fails with a NullReferenceException or XmlException, which is reported as a Database
		/// error.
		/// </summary>
		public XmlDocument GetCategories ()
		{
			XmlDocument xmlCategories = null;
			ServiceAgentException saExc = null;

			try
			{
				CategoryInfo serverCategories = serviceAgent.GetCategories();
				xmlCategories = new XmlDocument();
				xmlCategories.LoadXml(serverCategories.GetXml());

			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				// Concatenating the exception calls its ToString, so the log holds the category
				// exception with any inner exception and stack trace even when the message is
				// empty.
				System.Diagnostics.Trace.WriteLine("Exception in GetCategories - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
	
			return xmlCategories;
		}

		/// <summary>
		/// Returns the server's dataset object as it is, with no XML round trip, so callers can
		/// work with typed tables.
		/// </summary>
		public CategoryInfo GetCategoriesDS ()
		{
			CategoryInfo catInfo = null;
			ServiceAgentException saExc = null;

			try
			{
				catInfo = serviceAgent.GetCategories();
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in GetCategoriesDS - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
	
			return catInfo;
		}

		public Bitmap GetCategorySmallImage(string categoryId)
		{
			Bitmap catImage = null;
			ServiceAgentException saExc = null;

			try
			{
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in GetCategories - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
			return catImage;
		}

		public Bitmap GetCategoryLargeImage(string categoryId)
		{
			Bitmap catImage = null;
			ServiceAgentException saExc = null;

			try
			{
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in GetCategories - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
			
			return catImage;
		}

		/// <summary>
		/// The category id goes to the server as given; no check is made here, so a null or unknown
		/// id is handled, or rejected, by the server component.
		/// </summary>
		public XmlDocument GetProducts (string categoryId)
		{
			XmlDocument xmlProds = null;
			ServiceAgentException saExc = null;

			try
			{
				// The dataset is converted to XML the same way as in GetCategories.
				ProductInfo prodInfo = serviceAgent.GetProducts(categoryId);
				xmlProds = new XmlDocument();
				xmlProds.LoadXml(prodInfo.GetXml());

			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in GetProducts - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
	
			return xmlProds;
		}

		/// <summary>
		/// Same call as GetProducts, but the dataset is returned without conversion.
		/// </summary>
		public ProductInfo GetProductsDS (string categoryId)
		{
			ProductInfo prodInfo = null;
			ServiceAgentException saExc = null;

			try
			{
				prodInfo = serviceAgent.GetProducts(categoryId);
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in GetProductsDS - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
	
			return prodInfo;
		}

		public Bitmap GetProductSmallImage(string productId)
		{
			Bitmap prodImage = null;
			ServiceAgentException saExc = null;

			try
			{
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in GetCategories - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
			return prodImage;
		}

		public Bitmap GetProductLargeImage(string productId)
		{
			Bitmap prodImage = null;
			ServiceAgentException saExc = null;

			try
			{
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in GetCategories - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
			
			return prodImage;
		}
		#endregion

		#region Employees
		/// <summary>
		/// The search text is forwarded unchanged; the server returns summary rows, not full
		/// employee details.
		/// </summary>
		public EmployeeSummaryInfo FindEmployeesDS (string nameToFind)
		{
			EmployeeSummaryInfo empInfo = null;
			ServiceAgentException saExc = null;

			try
			{
				empInfo = serviceAgent.FindEmployees(nameToFind);
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in FindEmployees - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
	
			return empInfo;
		}

		/// <summary>
		/// Uses the same server call as FindEmployeesDS and returns its rows as an XmlDocument.
		/// </summary>
		public XmlDocument FindEmployees (string nameToFind)
		{
			XmlDocument xDoc = null;
			ServiceAgentException saExc = null;

			try
			{
				EmployeeSummaryInfo sumInfo = serviceAgent.FindEmployees(nameToFind);
				xDoc = new XmlDocument();
				xDoc.LoadXml(sumInfo.GetXml());
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in FindEmployeesDS - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
	
			return xDoc;
		}

		/// <summary>
		/// Fetches the detail dataset for one employee id and converts it to XML.
		/// </summary>
		public XmlDocument GetEmployeeInfo (int employeeId)
		{
			XmlDocument xDoc = null;
			ServiceAgentException saExc = null;

			try
			{
				// The document is created before the server call, unlike in GetCategories. This
				// makes no difference to callers, because on failure the method throws and the
				// document is never returned.
				xDoc = new XmlDocument();
				//get the employeecontactinformation
				EmployeeDetailInfo empInfo = serviceAgent.GetEmployee(employeeId);
				xDoc.LoadXml(empInfo.GetXml());
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in GetEmployeeInfo - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
	
			return xDoc;
		}

		/// <summary>
		/// Returns the detail dataset for the given id without converting it.
		/// </summary>
		public EmployeeDetailInfo GetEmployeeInfoDS (int employeeId)
		{
			EmployeeDetailInfo empInfo = null;
			ServiceAgentException saExc = null;

			try
			{
				empInfo = serviceAgent.GetEmployee(employeeId);
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in GetEmployeeInfoDS - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
	
			return empInfo;
		}

		/// <summary>
		/// Takes no id; which employee counts as current is decided entirely by the server
		/// component.
		/// </summary>
		public CurrentEmployeeInfo GetCurrentEmployeeInfoDS ()
		{
			CurrentEmployeeInfo empInfo = null;
			ServiceAgentException saExc = null;

			try
			{
				empInfo = serviceAgent.GetCurrentEmployeeInfo();
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in GetCurrentEmployeeInfoDS - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
			// Flushes on success as well as on failure.
			System.Diagnostics.Trace.Flush();
			return empInfo;
		}

		/// <summary>
		/// XML form of GetCurrentEmployeeInfoDS, built with the same GetXml and LoadXml round trip.
		/// </summary>
		public XmlDocument GetCurrentEmployeeInfo ()
		{
			XmlDocument xDoc = null;
			ServiceAgentException saExc = null;

			try
			{
				xDoc = new XmlDocument();
				CurrentEmployeeInfo empInfo = serviceAgent.GetCurrentEmployeeInfo();
				xDoc.LoadXml(empInfo.GetXml());
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in GetCurrentEmployeeInfo - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
			System.Diagnostics.Trace.Flush();
			return xDoc;
		}
		#endregion

		#region Reviews

		/// <summary>
		/// Stores the id in the server component, where GetCurrentReviewId reads it back; this
		/// proxy keeps no copy.
		/// </summary>
		public void SetCurrentReviewId(int reviewId)
		{
			ServiceAgentException saExc = null;
			try
			{
				serviceAgent.SetCurrentReviewId(reviewId);
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}
			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in SetCurrentReviewId - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
		}

		/// <summary>
		/// Reads back the value stored by SetCurrentReviewId.
		/// </summary>
		public int GetCurrentReviewId()
		{
			ServiceAgentException saExc = null;
			// Starts at -1, but any failure throws before the return, so a returned -1 can only
			// come from the server itself.
			int reviewId = -1;
			try
			{
				reviewId = serviceAgent.GetCurrentReviewId();
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}
			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in GetCurrentReviewId - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
	
			return reviewId;
		}

		/// <summary>
		/// Returns the review dataset as XML; GetReviewsDS returns the same data as an object.
		/// </summary>
		public XmlDocument GetReviews ()
		{
			XmlDocument xmlReviews = null;
			ServiceAgentException saExc = null;

			try
			{
				ReviewInfo reviewInfo = serviceAgent.GetReviews();
				xmlReviews = new XmlDocument();
				xmlReviews.LoadXml(reviewInfo.GetXml());

			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in GetReviews - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
	
			return xmlReviews;
		}

		/// <summary>
		/// Object form of GetReviews.
		/// </summary>
		public ReviewInfo GetReviewsDS ()
		{
			ReviewInfo reviewInfo = null;
			ServiceAgentException saExc = null;

			try
			{
				reviewInfo = serviceAgent.GetReviews();
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in GetReviewsDS - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
	
			return reviewInfo;
		}

		/// <summary>
		/// Write operations that take an XmlDocument all follow these steps: the document's
		/// OuterXml is written into a StringBuilder through a StringWriter, read back through a
		/// StringReader, and loaded into an empty typed dataset with ReadXml before the server
		/// call. A null document fails at OuterXml and is reported as a Database error.
		/// </summary>
		public int SaveReview (XmlDocument reviewDoc)
		{
			// Like the other id results, -1 is only returned when the server itself returns it,
			// because any failure throws.
			int reviewId = -1;
			ServiceAgentException saExc = null;

			try
			{
				//convert the review doc to a ReviewInfo class
				System.Diagnostics.Trace.WriteLine("SaveReview entered");
				ReviewInfo reviewInfo = new ReviewInfo();
				
				System.Diagnostics.Trace.WriteLine("Getting reviewinfo from doc");
				StringBuilder sb = new StringBuilder();
				StringWriter stringWriter = new StringWriter(sb);
				stringWriter.Write(reviewDoc.OuterXml);
				StringReader stringReader = new StringReader(sb.ToString());
				// ReadXml fills the newly created, empty ReviewInfo from the text, so the dataset
				// sent to the server contains only what the caller's document held.
				reviewInfo.ReadXml(stringReader);

				//close objects used in read
				stringReader.Close();
				// The readers are closed only on the success path; both wrap in-memory strings.
				stringWriter.Close();

				//call the web service function 'SaveReview'
				reviewId = serviceAgent.SaveReview(reviewInfo);
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in SaveReview - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
	
			return reviewId;
		}

		/// <summary>
		/// Converts the document the same way as SaveReview, but calls the server's SubmitReview
		/// and logs row counts first.
		/// </summary>
		public int SubmitReview (XmlDocument reviewDoc)
		{
			int reviewId = -1;
			ServiceAgentException saExc = null;

			try
			{
				//convert the review doc to a ReviewInfo class				
				System.Diagnostics.Trace.WriteLine("SubmitReview entered");
				ReviewInfo reviewInfo = new ReviewInfo();
				
				System.Diagnostics.Trace.WriteLine("Getting reviewinfo from doc");
				StringBuilder sb = new StringBuilder();
				StringWriter stringWriter = new StringWriter(sb);
				stringWriter.Write(reviewDoc.OuterXml);
				StringReader stringReader = new StringReader(sb.ToString());
				reviewInfo.ReadXml(stringReader);

				//close objects used in read
				stringReader.Close();
				stringWriter.Close();

				//call the web service function 'SubmitReview'
				System.Diagnostics.Trace.WriteLine("Calling server");
				// The table and row counts are logged so that the trace shows how many review and
				// review item rows were actually parsed from the caller's document before it was
				// sent.
				System.Diagnostics.Trace.WriteLine("Review Count: " + reviewInfo.Review.Count.ToString());
				System.Diagnostics.Trace.WriteLine("Review Rows Count: " + reviewInfo.Review.Rows.Count.ToString());
				System.Diagnostics.Trace.WriteLine("ReviewItem Count:" + reviewInfo.ReviewItem.Count.ToString());
				// The id returned by the server is passed back to the caller unchanged.
				reviewId = serviceAgent.SubmitReview(reviewInfo);
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in SubmitReview - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
			// Flushes on success so that the count lines above reach the log even when nothing
			// failed.
			System.Diagnostics.Trace.Flush();
			return reviewId;
		}
		/// <summary>
		/// Sends only the id, the accept flag and the dispute text; no dataset is built, unlike the
		/// rating methods below.
		/// </summary>
		public void EmployeeVerifyReviewCriteria(int reviewId, bool reviewAccepted, string disputeComments)
		{
			ServiceAgentException saExc = null;
			try
			{
				serviceAgent.EmployeeVerifyReviewCriteria(reviewId, reviewAccepted, disputeComments);
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}
			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in EmployeeVerifyReviewCriteria - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
		}

		/// <summary>
		/// Same arguments and error mapping as EmployeeVerifyReviewCriteria, but calls the server's
		/// HR variant.
		/// </summary>
		public void HRVerifyReviewCriteria(int reviewId, bool reviewAccepted, string disputeComments)
		{
			ServiceAgentException saExc = null;
			try
			{
				serviceAgent.HRVerifyReviewCriteria(reviewId, reviewAccepted, disputeComments);
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}
			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in HRVerifyReviewCriteria - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
		}

		/// <summary>
		/// Parses the rated review document into a ReviewInfo and sends it; nothing is returned, so
		/// success is signaled only by the absence of an exception.
		/// </summary>
		public void RateReview (XmlDocument reviewDoc)
		{
			ServiceAgentException saExc = null;

			try
			{
				//convert the review doc to a ReviewInfo class
				System.Diagnostics.Trace.WriteLine("RateReview entered");
				ReviewInfo reviewInfo = new ReviewInfo();
				
				System.Diagnostics.Trace.WriteLine("Getting reviewinfo from doc");
				StringBuilder sb = new StringBuilder();
				StringWriter stringWriter = new StringWriter(sb);
				stringWriter.Write(reviewDoc.OuterXml);
				StringReader stringReader = new StringReader(sb.ToString());
				reviewInfo.ReadXml(stringReader);

				//close objects used in read
				stringReader.Close();
				stringWriter.Close();

				//call the server function 'RateReview'
				serviceAgent.RateReview(reviewInfo);
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in RateReview - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
			System.Diagnostics.Trace.Flush();

		}


		/// <summary>
		/// Parses the document like RateReview and sends it together with the accept flag and
		/// dispute reason in one server call.
		/// </summary>
		public void EmployeeVerifyReviewRating(XmlDocument reviewDoc, bool reviewAccepted, string disputeReason)
		{
			ServiceAgentException saExc = null;

			try
			{
				//convert the review doc to a ReviewInfo class
				System.Diagnostics.Trace.WriteLine("EmployeeVerifyReview entered");
				ReviewInfo reviewInfo = new ReviewInfo();
				
				System.Diagnostics.Trace.WriteLine("Getting reviewinfo from doc");
				StringBuilder sb = new StringBuilder();
				StringWriter stringWriter = new StringWriter(sb);
				stringWriter.Write(reviewDoc.OuterXml);
				StringReader stringReader = new StringReader(sb.ToString());
				reviewInfo.ReadXml(stringReader);

				//close objects used in read
				stringReader.Close();
				stringWriter.Close();

				//call the server function 'EmployeeVerifyReview'
				serviceAgent.EmployeeVerifyReviewRating(reviewInfo, reviewAccepted, disputeReason);
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in EmployeeVerifyReviewRating - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
			System.Diagnostics.Trace.Flush();
		}

		/// <summary>
		/// The review id and both decimal amounts are forwarded unchanged; no rounding or range
		/// check happens here.
		/// </summary>
		public void SubmitReviewForProcessing (int reviewId, decimal salaryChange, decimal bonusPayment)
		{
			ServiceAgentException saExc = null;
			try
			{
				//call the server function 'SubmitReviewForProcessing'
				serviceAgent.SubmitReviewForProcessing(reviewId, salaryChange, bonusPayment);
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in SubmitReviewForProcessing - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
			System.Diagnostics.Trace.Flush();
		}
		#endregion

		#region Tasks
		/// <summary>
		/// Convenience overload that creates the task with status NotStarted.
		/// </summary>
		public int AddTask(string subject, string description, DateTime dueDate)
		{
			return AddTask(subject, description, dueDate, TaskStatus.NotStarted);
		}
		public int AddTask(string subject, string description, DateTime dueDate, TaskStatus status)
		{
			// -1 is only the starting value; on failure the method throws, so the caller receives
			// whatever id the server returned.
			int taskId = -1;
			ServiceAgentException saExc = null;

			try
			{
				taskId = serviceAgent.AddTask(subject, description, dueDate, status);
			}
			catch (System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch (System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in AddTask - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
			System.Diagnostics.Trace.Flush();
			return taskId;
		}

		/// <summary>
		/// Both dates and the status go to the server as given.
		/// </summary>
		public bool UpdateTask(int taskId, string subject, string description
			, DateTime dueDate, TaskStatus status, DateTime completionDate)
		{
			// The starting true is always overwritten by the server's answer or replaced by a
			// thrown exception, so the caller never sees it.
			bool result = true;
			ServiceAgentException saExc = null;
			
			try
			{
				result = serviceAgent.UpdateTask(taskId, subject, description, dueDate, status, completionDate);
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in UpdateTask - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
			System.Diagnostics.Trace.Flush();
			return result;
		}
		
		/// <summary>
		/// The server's boolean answer is returned as is; a failure to reach the server throws
		/// instead of returning false.
		/// </summary>
		public bool DeleteTask(int taskId)
		{
			bool result = true;
			ServiceAgentException saExc = null;

			try
			{
				result = serviceAgent.DeleteTask(taskId);
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in DeleteTask - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
			System.Diagnostics.Trace.Flush();
			return result;
		}
		
		/// <summary>
		/// Returns the task dataset directly; GetTasks returns the same data as XML.
		/// </summary>
		public TaskInfo GetTasksDS()
		{
			TaskInfo result = null;
			ServiceAgentException saExc = null;

			try
			{
				result = serviceAgent.GetTasks();
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in GetTasksDS - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
			System.Diagnostics.Trace.Flush();
			return result;
		}

		/// <summary>
		/// XML form of GetTasksDS, converted with the GetXml and LoadXml round trip.
		/// </summary>
		public XmlDocument GetTasks()
		{
			XmlDocument xmlTasks = null;
			ServiceAgentException saExc = null;

			try
			{
				TaskInfo taskInfo = serviceAgent.GetTasks();
				xmlTasks = new XmlDocument();
				xmlTasks.LoadXml(taskInfo.GetXml());
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in GetTasks - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
			System.Diagnostics.Trace.Flush();
			return xmlTasks;
		}
		#endregion

		#region Expense Reports

		/// <summary>
		/// Stores the current expense report id in the server component; GetCurrentExpenseReportId
		/// reads it back.
		/// </summary>
		public void SetCurrentExpenseReportId(int expenseReportId)
		{
			ServiceAgentException saExc = null;
			try
			{
				serviceAgent.SetCurrentExpenseReportId(expenseReportId);
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}
			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in SetCurrentExpenseReportId - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
			System.Diagnostics.Trace.Flush();
		}

		public int GetCurrentExpenseReportId()
		{
			ServiceAgentException saExc = null;
			// A -1 result can only come from the server, because every failure throws before the
			// return.
			int expenseReportId = -1;
			try
			{
				expenseReportId = serviceAgent.GetCurrentExpenseReportId();
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}
			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in GetCurrentExpenseReportId - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
			System.Diagnostics.Trace.Flush();
			return expenseReportId;
		}


		/// <summary>
		/// Returns the list of expense item types as XML, built from the server's dataset.
		/// </summary>
		public XmlDocument GetExpenseReportItemTypes()
		{
			XmlDocument xmlEmpReportItemTypes = null;
			ServiceAgentException saExc = null;

			try
			{
				ExpReportItemTypes itemTypes = serviceAgent.GetExpenseReportItemTypes();
				xmlEmpReportItemTypes = new XmlDocument();
				xmlEmpReportItemTypes.LoadXml(itemTypes.GetXml());
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in GetExpenseReportItemTypes - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
			System.Diagnostics.Trace.Flush();
			return xmlEmpReportItemTypes;
		}


		/// <summary>
		/// Object form of GetExpenseReportItemTypes.
		/// </summary>
		public ExpReportItemTypes GetExpenseReportItemTypesDS() 
		{
			ExpReportItemTypes result = null;
			ServiceAgentException saExc = null;

			try
			{
				result = serviceAgent.GetExpenseReportItemTypes();
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in ExpReportItemTypes - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
			System.Diagnostics.Trace.Flush();
			return result;

		}



		/// <summary>
		/// The transaction dataset is converted to XML.
		/// </summary>
		public XmlDocument GetExpenseReportTransactions()
		{
			XmlDocument xmlTransactions = null;
			ServiceAgentException saExc = null;

			try
			{
				// A null dataset or XML that LoadXml cannot parse is reported as a Database error,
				// like any other unexpected exception.
				ExpReportTransactionInfo transInfos = serviceAgent.GetExpenseReportTransactions();
				xmlTransactions = new XmlDocument();
				xmlTransactions.LoadXml(transInfos.GetXml());
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in GetExpenseReportTransactions - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
			System.Diagnostics.Trace.Flush();
			return xmlTransactions;
		}

		/// <summary>
		/// Returns the transaction dataset without converting it.
		/// </summary>
		public ExpReportTransactionInfo GetExpenseReportTransactionsDS() 
		{
			ExpReportTransactionInfo result = null;
			ServiceAgentException saExc = null;

			try
			{
				result = serviceAgent.GetExpenseReportTransactions();
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in GetExpenseReportTransactionsDS - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
			System.Diagnostics.Trace.Flush();
			return result;

		}


		/// <summary>
		/// Returns all expense reports known to the server component as one XmlDocument.
		/// </summary>
		public XmlDocument GetExpenseReports ()
		{
			XmlDocument xmlExpenseReports = null;
			ServiceAgentException saExc = null;

			try
			{
				ExpenseReportInfo expenseReportInfo = serviceAgent.GetExpenseReports();
				xmlExpenseReports = new XmlDocument();
				xmlExpenseReports.LoadXml(expenseReportInfo.GetXml());

			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in GetExpenseReports - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
			System.Diagnostics.Trace.Flush();
			return xmlExpenseReports;
		}

		/// <summary>
		/// Object form of GetExpenseReports.
		/// </summary>
		public ExpenseReportInfo GetExpenseReportsDS ()
		{
			ExpenseReportInfo expReportInfo = null;
			ServiceAgentException saExc = null;

			try
			{
				expReportInfo = serviceAgent.GetExpenseReports();
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in GetExpenseReportsDS - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
			System.Diagnostics.Trace.Flush();
			return expReportInfo;
		}




		/// <summary>
		/// The expense report document goes through the same write, read-back and ReadXml steps as
		/// the review methods, into an empty ExpenseReportInfo.
		/// </summary>
		public int SaveExpenseReport (XmlDocument expenseReport)
		{
			int expenseReportId = -1;
			ServiceAgentException saExc = null;

			try
			{
				//convert the expense report doc to a ExpenseReportInfo class
				System.Diagnostics.Trace.WriteLine("SaveExpenseReport entered");
				ExpenseReportInfo expenseReportInfo = new ExpenseReportInfo();
				
				System.Diagnostics.Trace.WriteLine("Getting reportinfo from doc");
				StringBuilder sb = new StringBuilder();
				StringWriter stringWriter = new StringWriter(sb);
				stringWriter.Write(expenseReport.OuterXml);
				StringReader stringReader = new StringReader(sb.ToString());
				expenseReportInfo.ReadXml(stringReader);

				//close objects used in read
				stringReader.Close();
				stringWriter.Close();

				//call the web service function 'SaveExpenseReport'
				expenseReportId = serviceAgent.SaveExpenseReport(expenseReportInfo);
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in SaveExpenseReport - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
			System.Diagnostics.Trace.Flush();
			return expenseReportId;
		}

		/// <summary>
		/// Parses the document like SaveExpenseReport but calls the server's SubmitExpenseReport
		/// and returns the id it gives back.
		/// </summary>
		public int SubmitExpenseReport(XmlDocument expenseReport)
		{
			int expenseReportId = -1;
			ServiceAgentException saExc = null;

			try
			{
				System.Diagnostics.Trace.WriteLine("SaveExpenseReport entered");
				ExpenseReportInfo expenseReportInfo = new ExpenseReportInfo();
				
				System.Diagnostics.Trace.WriteLine("Getting reportinfo from doc");
				StringBuilder sb = new StringBuilder();
				StringWriter stringWriter = new StringWriter(sb);
				stringWriter.Write(expenseReport.OuterXml);
				StringReader stringReader = new StringReader(sb.ToString());
				expenseReportInfo.ReadXml(stringReader);

				//close objects used in read
				stringReader.Close();
				stringWriter.Close();

				//call the web service function 'SubmitExpenseReport'
				expenseReportId = serviceAgent.SubmitExpenseReport(expenseReportInfo);
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in SubmitExpenseReport - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
			return expenseReportId;
		}

		/// <summary>
		/// Only the report id, the accept flag and the reason are sent. The manager step needs no
		/// report data, unlike the accountant step below.
		/// </summary>
		public void ManagerAuthorizeReport(int expenseReportId, bool reportAccepted, string disputedReason)
		{
			ServiceAgentException saExc = null;
			
			try
			{
				serviceAgent.ManagerAuthorizeReport(expenseReportId, reportAccepted, disputedReason);
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in ManagerAuthorizeReport - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
		}

		/// <summary>
		/// Unlike ManagerAuthorizeReport, this sends the whole report, parsed from the caller's
		/// document, with the accept flag and reason.
		/// </summary>
		public void AccountantAuthorizeReport(XmlDocument expenseReport, bool reportAccepted, string disputedReason)
		{
			ServiceAgentException saExc = null;
			
			try
			{
				System.Diagnostics.Trace.WriteLine("SaveExpenseReport entered");
				ExpenseReportInfo expenseReportInfo = new ExpenseReportInfo();
				
				System.Diagnostics.Trace.WriteLine("Getting reportinfo from doc");
				StringBuilder sb = new StringBuilder();
				StringWriter stringWriter = new StringWriter(sb);
				stringWriter.Write(expenseReport.OuterXml);
				StringReader stringReader = new StringReader(sb.ToString());
				expenseReportInfo.ReadXml(stringReader);

				//close objects used in read
				stringReader.Close();
				stringWriter.Close();

				//call the web service function 'AccountantAuthorizeReport'
				serviceAgent.AccountantAuthorizeReport(expenseReportInfo, reportAccepted, disputedReason);
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in AccountantAuthorizeReport - " + saExc);
				throw saExc;
			}
		}
		#endregion

		#region Misc Properties/Functions

		/// <summary>
		/// Asks the server component each time it is read; nothing is cached here.
		/// </summary>
		public bool IsOnline
		{
			get
			{
				// A failure throws instead of returning false, so callers that read this getter
				// must be ready to catch a Connection or ConnectionTimeout exception when the
				// server cannot be reached.
				bool result = false;
				ServiceAgentException saExc = null;

				try
				{
					result = serviceAgent.IsOnline;
				}
				catch(System.Runtime.Remoting.RemotingTimeoutException)
				{
					saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
				}
				catch(System.Runtime.Remoting.RemotingException)
				{
					saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
				}
				catch(ServiceAgentException saException)
				{
					saExc = saException;
				}
				catch (Exception e)
				{
					saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
				}

				if (saExc != null) 
				{
					System.Diagnostics.Trace.WriteLine("Exception in IsOnline - " + saExc);
					System.Diagnostics.Trace.Flush();
					throw saExc;
				}
				return result;
			}
		}

		/// <summary>
		/// Forwards the request; the cache itself lives in the server component.
		/// </summary>
		public void ClearCache()
		{
			ServiceAgentException saExc = null;
			
			try
			{
				serviceAgent.ClearCache();
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in ClearCache - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
		}

		/// <summary>
		/// Same error mapping as ClearCache, but calls the server's per-user variant.
		/// </summary>
		public void ClearUserCache()
		{
			ServiceAgentException saExc = null;
			
			try
			{
				serviceAgent.ClearUserCache();
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in ClearUserCache - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}
		}

		/// <summary>
		/// Both values go to the server unchanged. Neither is written to the trace: on failure only
		/// the exception is logged.
		/// </summary>
		public void Login(string userName, string password)
		{
			ServiceAgentException saExc = null;
			try
			{
				serviceAgent.Login(userName, password);
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in Login - " + saExc);
				System.Diagnostics.Trace.Flush();
				throw saExc;
			}		
		}

		/// <summary>
		/// Same error mapping as Login; the failure trace is not flushed here, so it relies on
		/// AutoFlush being set.
		/// </summary>
		public void Logoff()
		{
			ServiceAgentException saExc = null;
			
			try
			{
				serviceAgent.Logoff();
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in Logoff - " + saExc);
				throw saExc;
			}
		}

		/// <summary>
		/// The array is returned as the server gives it, so it may be null or empty if the server
		/// returns that.
		/// </summary>
		public CurrentEmployeeRole[] GetRoles()
		{
			CurrentEmployeeRole[] roles = null;
			ServiceAgentException saExc = null;

			try
			{
				roles = serviceAgent.GetRoles();
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.ConnectionTimeout);
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				saExc = new ServiceAgentException("", null, ServiceAgentExceptionType.Connection);
			}
			catch(ServiceAgentException saException)
			{
				saExc = saException;
			}
			catch (Exception e)
			{
				saExc = new ServiceAgentException("", e, ServiceAgentExceptionType.Database);
			}

			if (saExc != null) 
			{
				System.Diagnostics.Trace.WriteLine("Exception in GetRoles - " + saExc);
				throw saExc;
			}

			return roles;
		}
		#endregion
		#endregion

		#region Event subscription management
		/// <summary>
		/// Registers this proxy under callerName as a subscriber for ServiceAgentEvents, which
		/// makes OnSendMessage the entry point for notifications. Any exception becomes false,
		/// which Initialize turns into an Initialization error when a subscription was requested.
		/// </summary>
		private bool Activate() {
			bool success = true;
			try 
			{
				TransientSubscription.Add(this.callerName, typeof(ServiceAgentEvents), this);
			} 
			catch 
			{
				success = false;
			}
			return success;
		}
 
		/// <summary>
		/// Removes the registration made under callerName. Errors are swallowed, so Dispose can go
		/// on to release the server component.
		/// </summary>
		private void Deactivate() {
			try {
				TransientSubscription.Remove(this.callerName);
			} catch {}
		}
		#endregion

		#region IMessageEvents Members

		/// <summary>
		/// Called when a notification reaches this subscriber. It forwards the arguments to the
		/// OnMessage handlers on the calling thread.
		/// </summary>
		public void OnSendMessage(MessageEventArgs args)
		{
			// With no subscribers the notification is dropped without any trace line. The handlers
			// are read once, so one removed on another thread meanwhile leaves no null to call.
			MessageEventHandler handler = this.onMessage;
			if (handler != null)
			{
				try 
				{
					// The time is logged before and after the handlers run, so the log shows how
					// long they took.
					System.Diagnostics.Trace.WriteLine("Sending Message from Client - "+ this.callerName + ": " + DateTime.Now.ToLongTimeString());
					System.Diagnostics.Trace.Flush();
					// Null arguments are only logged; the handlers are never called with null.
					if (args != null)
					{
						System.Diagnostics.Trace.WriteLine("Message category: " + args.Category.ToString());
						System.Diagnostics.Trace.WriteLine("Message action: " + args.Action.ToString());
						System.Diagnostics.Trace.WriteLine("Message type: " + args.Type.ToString());
						System.Diagnostics.Trace.Flush();
						// Handlers receive a null sender, so they must identify the message by the
						// category, action and type in args. Invoking a multicast delegate stops
						// at the first handler that throws, so later handlers do not run for that
						// message.
						handler(null, args);
						System.Diagnostics.Trace.WriteLine("Message sent from Client - "+ this.callerName + ": " + DateTime.Now.ToLongTimeString());
					}
					else
						System.Diagnostics.Trace.WriteLine("Null message args");
						
				} 
				catch(Exception ex)
				{
					// A handler's exception is logged and not rethrown, so the side that raised
					// the notification never sees it.
					System.Diagnostics.Trace.WriteLine("Exception sending message: " + ex.Message);
				}
				// Runs after a message is sent or a failure is logged, so those trace lines are
				// written out.
				System.Diagnostics.Trace.Flush();

			}
		
		}

		#endregion
	}
}

/*
 * Defines a pooled COM+ event class for IMessageEvents, with transactions disabled; COM+ fires
 * each call to subscribers in parallel.
 */
using System.EnterpriseServices;
using Ellavio.Common;

namespace Ellavio.ServiceAgent.Events
{
	[ObjectPooling(Enabled=true, MinPoolSize=4, MaxPoolSize=100)]
	[EventClass(FireInParallel=true)]
	[EventTrackingEnabled()]
	[System.Runtime.InteropServices.ProgId("ServiceAgent.Events.Component")]
	[System.Runtime.InteropServices.GuidAttribute("F6B2E72A-6788-43AA-B33D-C1B5CE1688FA")]
	[Transaction(TransactionOption.Disabled)]	
	public class ServiceAgentEvents : ServicedComponent, IMessageEvents
	{
		public ServiceAgentEvents()
		{
		}

		/// <summary>
		/// The body stays empty because COM+ forwards the call to subscribers.
		/// </summary>
		public void OnSendMessage(MessageEventArgs args)
		{
		}
	}
}

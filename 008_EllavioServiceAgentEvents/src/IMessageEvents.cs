/*
 * Declares the COM event interface whose method carries a MessageEventArgs to subscribers.
 */
using System.EnterpriseServices;
using System.Runtime.InteropServices;
using Ellavio.Common;

namespace Ellavio.ServiceAgent.Events
{
	[Guid("5491A5F3-C9EC-453B-9D83-04452F8766AE")]
	public interface IMessageEvents
	{
		void OnSendMessage(MessageEventArgs args);
	}
}

// Stand-in for the Forms 2.0 CommandButton (Microsoft.Vbe.Interop.Forms) that sits on a worksheet as
// an OLE object: its caption and its Click event. Excel can't run here.
namespace Microsoft.Vbe.Interop.Forms
{
	public delegate void CommandButtonEvents_ClickEventHandler();

	public class CommandButton
	{
		public string Caption { get; set; }

		public event CommandButtonEvents_ClickEventHandler Click;

		// What the user's click does: raises Click.
		public void PerformClick()
		{
			if (Click != null)
				Click();
		}
	}
}

// Stand-in for the Information Bridge host's interfaces (Microsoft.InformationBridge.Framework.Interfaces):
// only the types and members that 001's UIBase uses. The host can't run here.
namespace Microsoft.InformationBridge.Framework.Interfaces
{
	using System.Drawing;
	using System.Xml;

	// A region the host places in its frame and feeds through these setters.
	public interface IRegion
	{
		XmlNode Data { set; }
		FrameType HostType { set; }
		IRegionFrameProxy HostProxy { set; }
		IVisualStyles VisualStyle { set; }
	}

	// The host's frame as the region sees it.
	public interface IRegionFrameProxy
	{
	}

	public enum FrameType
	{
		TaskPane
	}

	// The host's fonts and colours.
	public interface IVisualStyles
	{
		Font GetFont(Fonts font);
		Color GetColor(Colors color);
	}

	public enum Fonts
	{
		Normal,
		Bold
	}

	public enum Colors
	{
		ControlBackColor,
		ControlText
	}
}

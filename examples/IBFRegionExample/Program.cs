// Does the Information Bridge host's part for 001: places a region in a window, gives it the host's
// type, frame, styles and data, and prints the XML that 001's generators make for a small reference.
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.InformationBridge.Framework.Interfaces;
using Microsoft.Solutions.Common;

/// <summary>
/// Serializing this class yields a root element named Customer, the name Main uses to pick the
/// region's data out of SerializeHelper.Serialize's result.
/// </summary>
[XmlRoot("Customer")]
public class CustomerReference : BaseReference
{
	public string CustomerID;
	public string Name;
}

class Styles : IVisualStyles
{
	/// <summary>
	/// Bold maps to bold serif at 14 points; every other Fonts value gets italic.
	/// </summary>
	public Font GetFont(Fonts font) { return new Font(FontFamily.GenericSerif, 14, font == Fonts.Bold ? FontStyle.Bold : FontStyle.Italic); }
	/// <summary>
	/// Only ControlText is dark red; any other Colors value is light yellow.
	/// </summary>
	public Color GetColor(Colors color) { return color == Colors.ControlText ? Color.DarkRed : Color.LightYellow; }
}

class Frame : IRegionFrameProxy
{
}

class CustomerRegion : UIBase
{
	Label name = new Label { Dock = DockStyle.Top, Height = 40 };

	public CustomerRegion()
	{
		// Docking runs from the last control added, so the name label takes the top edge and the
		// Notes box sits just below it.
		Controls.Add(new TextBox { Dock = DockStyle.Top, Text = "Notes" });
		Controls.Add(name);
	}

	protected override void PropertyChanged(System.Xml.XmlNode data)
	{
		// Reads the Name child of the Customer element, giving for example "Customer: Contoso
		// Ltd".
		name.Text = "Customer: " + data["Name"].InnerText;
	}
}

static class Program
{
	[STAThread]
	static void Main()
	{
		CustomerReference customer = new CustomerReference { CustomerID = "C042", Name = "Contoso Ltd",
			MetadataScopeName = "CRM", EntityName = "Customer", ViewName = "CustomerDefault" };
		// The reference string is made once and reused both in the printout and as the annotated
		// reference's Reference.
		string reference = customer.GenerateReference();

		Form window = new Form { Text = "Information Bridge region", Size = new Size(360, 200) };
		IRegion region = new CustomerRegion { Dock = DockStyle.Fill };
		// CustomerRegion derives from UIBase, a control, so the IRegion can be cast back to
		// Control to place it in the window.
		window.Controls.Add((Control)region);
		region.HostType = FrameType.TaskPane;
		region.HostProxy = new Frame();
		region.VisualStyle = new Styles();
		region.Data = SerializeHelper.Serialize(customer)["Customer"];

		AnnotatedReferences annotated = new AnnotatedReferences();
		annotated.Add(new AnnotatedReference { Caption = "Contoso", Description = "Customer C042", Reference = reference });
		IBFRegion ibfRegion = new IBFRegion { MetadataScopeName = "CRM", AssociationName = "CustomerOrders",
			Properties = new IBFRegionProperties { RegionName = "Orders", TypeName = "Orders", Caption = "Orders", Body = annotated.GenerateReferencesXml() } };

		Console.WriteLine("BaseReference.GenerateReference:\n" + reference + "\n");
		Console.WriteLine("IBFSmartTagReference.GenerateIBFReference:\n" + new IBFSmartTagReference { Reference = customer }.GenerateIBFReference() + "\n");
		Console.WriteLine("AnnotatedReferences.GenerateReferencesXml:\n" + annotated.GenerateReferencesXml() + "\n");
		Console.WriteLine("IBFRegionProperties.GetPropertiesXml:\n" + ibfRegion.Properties.GetPropertiesXml() + "\n");
		Console.WriteLine("IBFRegion.GenerateRegionXml:\n" + ibfRegion.GenerateRegionXml());

		// The window shows the region for a few seconds, then the example ends.
		Timer timer = new Timer { Interval = 8000 };
		// Closing the main form after 8000 ms ends Application.Run and with it Main.
		timer.Tick += delegate { window.Close(); };
		timer.Start();
		Application.Run(window);
	}
}

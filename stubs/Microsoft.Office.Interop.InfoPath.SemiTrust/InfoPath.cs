// Stand-in for InfoPath's form object model (Microsoft.Office.Interop.InfoPath.SemiTrust): only the
// members the 011 form code calls. The host fills the form's main DOM and its data objects.
using System;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.InfoPath.SemiTrust
{
	public class Application
	{
	}

	// The opened form: its main data, its secondary data sources by name, and its UI.
	public class XDocument
	{
		public IXMLDOMDocument DOM = new DOMDocument();
		public Dictionary<string, DataObject> DataObjects = new Dictionary<string, DataObject>();
		public UIObject UI = new UIObject();
	}

	public class DataObject
	{
		public IXMLDOMDocument DOM = new DOMDocument();
	}

	public class UIObject
	{
		// InfoPath shows a message box; here the text is printed.
		public void Alert(string message)
		{
			Console.WriteLine(message);
		}
	}

	public class DocReturnEvent
	{
	}

	public enum InfoPathEventType
	{
		OnLoad
	}

	// The namespace prefixes the form's XPath uses; InfoPath sets them as the main DOM's SelectionNamespaces.
	[AttributeUsage(AttributeTargets.Class)]
	public class InfoPathNamespaceAttribute : Attribute
	{
		public string Namespaces;
		public InfoPathNamespaceAttribute(string namespaces) { Namespaces = namespaces; }
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class InfoPathEventHandlerAttribute : Attribute
	{
		public InfoPathEventType EventType { get; set; }
	}
}

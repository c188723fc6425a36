// Stand-in for the MSXML DOM interfaces InfoPath hands out (IXMLDOMNode, IXMLDOMNodeList,
// IXMLDOMDocument3), over System.Xml. Node lists are snapshots. `xml` is for the host to print the form.
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;

namespace Microsoft.Office.Interop.InfoPath.SemiTrust
{
	public interface IXMLDOMNode
	{
		string text { get; set; }
		string xml { get; }
		IXMLDOMNode parentNode { get; }
		IXMLDOMNode selectSingleNode(string xpath);
		IXMLDOMNodeList selectNodes(string xpath);
		IXMLDOMNode cloneNode(bool deep);
		IXMLDOMNode removeChild(IXMLDOMNode child);
		IXMLDOMNode appendChild(IXMLDOMNode child);
	}

	public interface IXMLDOMNodeList : IEnumerable
	{
	}

	public interface IXMLDOMDocument : IXMLDOMNode
	{
	}

	public interface IXMLDOMDocument3 : IXMLDOMDocument
	{
		void setProperty(string name, object value);
		void loadXML(string xml);
	}

	class DOMNode : IXMLDOMNode
	{
		internal readonly XmlNode Node;
		readonly DOMDocument doc;

		internal DOMNode(XmlNode node, DOMDocument doc) { Node = node; this.doc = doc ?? (DOMDocument)this; }

		internal static DOMNode Wrap(XmlNode node, DOMDocument doc) { return node == null ? null : new DOMNode(node, doc); }

		public string text { get { return Node.InnerText; } set { Node.InnerText = value; } }
		public string xml { get { return Node.OuterXml; } }
		public IXMLDOMNode parentNode { get { return Wrap(Node.ParentNode, doc); } }
		public IXMLDOMNode selectSingleNode(string xpath) { return Wrap(Node.SelectSingleNode(xpath, doc.Namespaces), doc); }
		public IXMLDOMNode cloneNode(bool deep) { return Wrap(Node.CloneNode(deep), doc); }
		public IXMLDOMNode removeChild(IXMLDOMNode child) { return Wrap(Node.RemoveChild(((DOMNode)child).Node), doc); }
		public IXMLDOMNode appendChild(IXMLDOMNode child) { return Wrap(Node.AppendChild(((DOMNode)child).Node), doc); }

		public IXMLDOMNodeList selectNodes(string xpath)
		{
			NodeList list = new NodeList();
			foreach (XmlNode node in Node.SelectNodes(xpath, doc.Namespaces))
				list.Add(Wrap(node, doc));
			return list;
		}
	}

	class NodeList : List<IXMLDOMNode>, IXMLDOMNodeList
	{
	}

	class DOMDocument : DOMNode, IXMLDOMDocument3
	{
		internal XmlNamespaceManager Namespaces;

		internal DOMDocument() : this(new XmlDocument()) { }
		DOMDocument(XmlDocument xml) : base(xml, null) { Namespaces = new XmlNamespaceManager(xml.NameTable); }

		/// <summary>
		/// Malformed text throws XmlException here, whereas MSXML's loadXML returns false and
		/// reports the error in parseError.
		/// </summary>
		public void loadXML(string xml) { ((XmlDocument)Node).LoadXml(xml); }

		// Only SelectionNamespaces ("xmlns:p='uri' ...") is used.
		public void setProperty(string name, object value)
		{
			// The name is not checked, and each call adds its prefixes to the earlier ones,
			// whereas in MSXML a new SelectionNamespaces value replaces the old.
			foreach (Match m in Regex.Matches((string)value, "xmlns:(\\w+)=[\"']([^\"']*)[\"']"))
				Namespaces.AddNamespace(m.Groups[1].Value, m.Groups[2].Value);
		}
	}
}

// Stands in for the stores behind the SOA web services: the seed file beside the server, one section
// per kind, read once; what clients write is kept in this copy while the server runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Linq;

namespace BluePrintServer
{
    public static class Data
    {
        public static readonly XElement Root = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BluePrintData.xml")).Root;

        public static IEnumerable<XElement> All(string section) { return Root.Element(section).Elements(); }

        public static XElement Find(string section, object id)
        {
            return All(section).FirstOrDefault(e => (string)e.Attribute("ID") == Convert.ToString(id, CultureInfo.InvariantCulture));
        }

        /// <summary>A message type filled from the element's attributes of the same names as its fields.</summary>
        public static T Read<T>(XElement e) where T : new()
        {
            T item = new T();
            foreach (FieldInfo f in typeof(T).GetFields())
                if (e.Attribute(f.Name) != null)
                    f.SetValue(item, Convert.ChangeType(e.Attribute(f.Name).Value, f.FieldType, CultureInfo.InvariantCulture));
            return item;
        }

        /// <summary>The WS-Security UsernameToken's user of this request (the WSE proxies send the employee ID).</summary>
        public static string User { get { return HttpContext.Current.Items["User"] as string; } }
    }

    /// <summary>Takes every SOAP header as understood (the services ignore them) and keeps the UsernameToken's user.</summary>
    public class SoapHeaders : SoapExtension
    {
        public override object GetInitializer(Type serviceType) { return null; }
        public override object GetInitializer(LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute) { return null; }
        public override void Initialize(object initializer) { }

        public override void ProcessMessage(SoapMessage message)
        {
            if (message.Stage != SoapMessageStage.AfterDeserialize)
                return;
            XmlNamespaceManager ns = new XmlNamespaceManager(new NameTable());
            ns.AddNamespace("wsse", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd");
            foreach (SoapHeader header in message.Headers)
            {
                header.DidUnderstand = true;
                XmlNode user = (header as SoapUnknownHeader)?.Element.SelectSingleNode("self::wsse:Security/wsse:UsernameToken/wsse:Username", ns);
                if (user != null)
                    HttpContext.Current.Items["User"] = user.InnerText;
            }
        }
    }
}

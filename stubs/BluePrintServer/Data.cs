// Stands in for the stores behind the SOA web services: the seed file beside the server, one section
// per kind, read once; what clients write is kept in this copy while the server runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.Services.Protocols;
using System.Xml.Linq;

namespace BluePrintServer
{
    public static class Data
    {
        /// <summary>The namespace of the HR system's messages, which the review and expense report services share.</summary>
        public const string HRSystemNamespace = "http://EllaVio.HRSystem";

        public static readonly XElement Root = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BluePrintData.xml")).Root;

        public static IEnumerable<XElement> All(string section) { return Root.Element(section).Elements(); }

        public static XElement Find(string section, object id)
        {
            return All(section).FirstOrDefault(e => (string)e.Attribute("ID") == Convert.ToString(id, CultureInfo.InvariantCulture));
        }

        /// <summary>The ID of the system of that name.</summary>
        public static string SystemId(string name)
        {
            return (string)All("Systems").Single(system => (string)system.Attribute("Name") == name).Attribute("ID");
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
    }

    /// <summary>Takes every SOAP header (the WSE proxies' UsernameToken among them) as understood: the services ignore them.</summary>
    public class SoapHeaders : SoapExtension
    {
        public override object GetInitializer(Type serviceType) { return null; }
        public override object GetInitializer(LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute) { return null; }
        public override void Initialize(object initializer) { }

        public override void ProcessMessage(SoapMessage message)
        {
            if (message.Stage != SoapMessageStage.AfterDeserialize)
                return;
            foreach (SoapHeader header in message.Headers)
                header.DidUnderstand = true;
        }
    }
}

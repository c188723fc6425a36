// Replacement of WSE 2.0: the client protocol that writes the request context's security tokens
// into each SOAP request as a WS-Security header.
using System.Web.Services.Protocols;
using System.Xml;

namespace Microsoft.Web.Services2
{
    public class WebServicesClientProtocol : SoapHttpClientProtocol
    {
        public SoapContext RequestSoapContext { get; } = new SoapContext();

        /// <summary>Headers added here are written into the envelope before the body.</summary>
        protected override XmlWriter GetWriterForMessage(SoapClientMessage message, int bufferSize)
        {
            if (RequestSoapContext.Security.Tokens.Count > 0)
            {
                XmlDocument document = new XmlDocument();
                XmlElement security = document.CreateElement("wsse", "Security", Security.Security.Namespace);
                foreach (Security.Tokens.SecurityToken token in RequestSoapContext.Security.Tokens)
                    security.AppendChild(token.GetXml(document));
                message.Headers.Add(new SoapUnknownHeader { Element = security });
            }
            return base.GetWriterForMessage(message, bufferSize);
        }
    }

    public class SoapContext
    {
        public Security.Security Security { get; } = new Security.Security();
    }
}

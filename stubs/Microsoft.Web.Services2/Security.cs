// Replacement of WSE 2.0: the WS-Security header contents and the UsernameToken.
using System.Collections.Generic;
using System.Xml;

namespace Microsoft.Web.Services2.Security
{
    public class Security
    {
        internal const string Namespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        public List<Tokens.SecurityToken> Tokens { get; } = new List<Tokens.SecurityToken>();
    }
}

namespace Microsoft.Web.Services2.Security.Tokens
{
    public enum PasswordOption { SendPlainText }

    public abstract class SecurityToken
    {
        public abstract XmlElement GetXml(XmlDocument document);
    }

    /// <summary>wsse:UsernameToken with wsse:Username and the password in plain text.</summary>
    public class UsernameToken : SecurityToken
    {
        readonly string password;

        public UsernameToken(string username, string password, PasswordOption option)
        {
            Username = username;
            this.password = password;
        }

        public string Username { get; }

        public override XmlElement GetXml(XmlDocument document)
        {
            XmlElement token = document.CreateElement("wsse", "UsernameToken", Security.Namespace);
            token.AppendChild(document.CreateElement("wsse", "Username", Security.Namespace)).InnerText = Username;
            // The Password element is written without a Type attribute, and the token without
            // Nonce or Created, all of which WSE's token carries.
            token.AppendChild(document.CreateElement("wsse", "Password", Security.Namespace)).InnerText = password;
            return token;
        }
    }
}

/*
 * Sends a user name and password to a remote SOAP authentication operation and returns the user
 * id, token and failure text from the reply. Two client classes share one binding: one builds on
 * the Microsoft.Web.Services2 client protocol and one on SoapHttpClientProtocol. Each has a
 * blocking Authenticate and a Begin/End pair. AuthenticateRequest is written as literal XML under
 * a wrapper element named after the operation, and the AuthenticationDetails reply element is read
 * into AuthenticateResponse.
 */
namespace Ellavio.SOA.ServiceAgent.BluePrintAuthentication {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    using System.Web.Services.Description;
    
    
    /// <summary>
    /// The contract is identical to AuthenticateService below; only the base class differs, and it
    /// lets the Microsoft.Web.Services2 pipeline process the messages.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="AuthenticateServiceSoap", Namespace="http://EllaVio.com/SecuritySystem/AuthenticateService")]
    public class AuthenticateServiceWse : Microsoft.Web.Services2.WebServicesClientProtocol {
        public AuthenticateServiceWse() {
            this.Url = "http://ellavio-dev:10003/AuthenticateService.asmx";
        }

        /// <summary>
        /// Under the wrapped style the parameter name AuthenticationInfo is the request element
        /// name. The string passed to Invoke must match this method's name for its attributes to be
        /// found.
        /// </summary>
        [return: System.Xml.Serialization.XmlElementAttribute("AuthenticationDetails")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://EllaVio.com/SecuritySystem/AuthenticateService/Authenticate", RequestNamespace="http://EllaVio.com/SecuritySystem/AuthenticateService", ResponseNamespace="http://EllaVio.com/SecuritySystem/AuthenticateService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public AuthenticateResponse Authenticate(AuthenticateRequest AuthenticationInfo) {
            object[] results = this.Invoke("Authenticate", new object[] {
                        AuthenticationInfo});
            // A SOAP fault throws before this point, so a returned object always comes from a
            // normal reply. Its fields may still be empty if the reply left them out.
            return ((AuthenticateResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginAuthenticate(AuthenticateRequest AuthenticationInfo, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Authenticate", new object[] {
                        AuthenticationInfo}, callback, asyncState);
        }
        
        /// <summary>
        /// This must receive the IAsyncResult returned by BeginAuthenticate, and errors from the
        /// call surface here.
        /// </summary>
        public AuthenticateResponse EndAuthenticate(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((AuthenticateResponse)(results[0]));
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="AuthenticateServiceSoap", Namespace="http://EllaVio.com/SecuritySystem/AuthenticateService")]
    public class AuthenticateService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        public AuthenticateService() {
            // Every call reads Url, so changing it after construction redirects the client.
            this.Url = "http://ellavio-dev:10003/AuthenticateService.asmx";
        }

        [return: System.Xml.Serialization.XmlElementAttribute("AuthenticationDetails")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://EllaVio.com/SecuritySystem/AuthenticateService/Authenticate", RequestNamespace="http://EllaVio.com/SecuritySystem/AuthenticateService", ResponseNamespace="http://EllaVio.com/SecuritySystem/AuthenticateService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public AuthenticateResponse Authenticate(AuthenticateRequest AuthenticationInfo) {
            object[] results = this.Invoke("Authenticate", new object[] {
                        AuthenticationInfo});
            return ((AuthenticateResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginAuthenticate(AuthenticateRequest AuthenticationInfo, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Authenticate", new object[] {
                        AuthenticationInfo}, callback, asyncState);
        }
        
        public AuthenticateResponse EndAuthenticate(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((AuthenticateResponse)(results[0]));
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/SecuritySystem/AuthenticateService")]
    public class AuthenticateRequest {
        
        public string UserName;
        
        public string Password;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/SecuritySystem/AuthenticateService")]
    public class AuthenticateResponse {
        
        /// <summary>
        /// This field holds 0 when the reply has no UserID element.
        /// </summary>
        public int UserID;
        
        /// <summary>
        /// Strings stay null when the reply omits them. Nothing here checks AuthToken against
        /// FailureReason, so callers must decide what a missing token means.
        /// </summary>
        public string AuthToken;
        
        public string FailureReason;
    }
}

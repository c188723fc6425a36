/*
 * Client proxies that ask the security service which systems and roles apply to one employee, plus
 * the request and response types. A GetPossibleRolesRequest carrying the employee ID goes in. A
 * GetPossibleRolesResponse comes back holding the employee ID and an array of systems, each with
 * its own array of roles. Either proxy can make the call, synchronously or through the Begin/End
 * pair: the one derived from WSE's WebServicesClientProtocol or the one derived from
 * SoapHttpClientProtocol. These fields carry no Form attribute, so their child elements are
 * qualified with the security service namespace.
 */
namespace Ellavio.SOA.ServiceAgent.BluePrintGetPossibleRolesService {
    using WSDL = Ellavio.SOA.ServiceAgent.BluePrintGetPossibleRolesService;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using Microsoft.Web.Services2;
    using Microsoft.Web.Services2.Dime;
    using Microsoft.Web.Services2.Messaging;
    using Microsoft.Web.Services2.Addressing;
    using Microsoft.Web.Services2.Security;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="GetPossibleRolesServiceSoap", Namespace="http://EllaVio.com/SecuritySystem/GetPossibleRolesService")]
    public class GetPossibleRolesServiceWse : Microsoft.Web.Services2.WebServicesClientProtocol {
        /// <summary>
        /// Starts at a fixed endpoint; set Url before the first call to target another host.
        /// </summary>
        public GetPossibleRolesServiceWse() {
            this.Url = "http://services-dev.example:10003/GetPossibleRolesService.asmx";
        }
        
        /// <summary>
        /// The response element is named PossibleRolesDetail. With Wrapped style the parameter name
        /// Employee is the element name of the request body, so renaming the parameter changes the
        /// message.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://EllaVio.com/SecuritySystem/GetPossibleRolesService/GetPossibleRoles", RequestNamespace="http://EllaVio.com/SecuritySystem/GetPossibleRolesService", ResponseNamespace="http://EllaVio.com/SecuritySystem/GetPossibleRolesService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("PossibleRolesDetail")]
        public GetPossibleRolesResponse GetPossibleRoles(GetPossibleRolesRequest Employee) {
            // The string must equal the method name for Invoke to find the mapping; a SOAP fault
            // surfaces as a SoapException.
            object[] results = this.Invoke("GetPossibleRoles", new object[] {
                        Employee});
            return ((GetPossibleRolesResponse)(results[0]));
        }
        
        /// <summary>
        /// Pair with EndGetPossibleRoles on the same instance, passing back the returned
        /// IAsyncResult.
        /// </summary>
        public System.IAsyncResult BeginGetPossibleRoles(GetPossibleRolesRequest Employee, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetPossibleRoles", new object[] {
                        Employee}, callback, asyncState);
        }
        
        /// <summary>
        /// Waits for completion if needed and rethrows any call failure before casting element 0.
        /// </summary>
        public GetPossibleRolesResponse EndGetPossibleRoles(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((GetPossibleRolesResponse)(results[0]));
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="GetPossibleRolesServiceSoap", Namespace="http://EllaVio.com/SecuritySystem/GetPossibleRolesService")]
    public class GetPossibleRolesService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <summary>
        /// Same operation and endpoint as the WSE proxy, without WSE message processing.
        /// </summary>
        public GetPossibleRolesService() {
            this.Url = "http://services-dev.example:10003/GetPossibleRolesService.asmx";
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://EllaVio.com/SecuritySystem/GetPossibleRolesService/GetPossibleRoles", RequestNamespace="http://EllaVio.com/SecuritySystem/GetPossibleRolesService", ResponseNamespace="http://EllaVio.com/SecuritySystem/GetPossibleRolesService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("PossibleRolesDetail")]
        public GetPossibleRolesResponse GetPossibleRoles(GetPossibleRolesRequest Employee) {
            object[] results = this.Invoke("GetPossibleRoles", new object[] {
                        Employee});
            return ((GetPossibleRolesResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginGetPossibleRoles(GetPossibleRolesRequest Employee, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetPossibleRoles", new object[] {
                        Employee}, callback, asyncState);
        }
        
        public GetPossibleRolesResponse EndGetPossibleRoles(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((GetPossibleRolesResponse)(results[0]));
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/SecuritySystem/GetPossibleRolesService")]
    public class GetPossibleRolesRequest {
        /// <summary>
        /// Sent as an ID child element qualified with the service namespace; an unset field sends
        /// 0.
        /// </summary>
        public int ID;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/SecuritySystem/GetPossibleRolesService")]
    public class GetPossibleRolesResponseSystemRole {
        public int ID;
        
        public string Name;
        
        public string Description;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/SecuritySystem/GetPossibleRolesService")]
    public class GetPossibleRolesResponseSystem {
        public int ID;
        
        public string Name;
        
        public string Description;
        
        /// <summary>
        /// Serialized as a SystemRoles wrapper that holds one Role element per entry. Null entries
        /// are skipped rather than written as nil.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("Role", IsNullable=false)]
        public GetPossibleRolesResponseSystemRole[] SystemRoles;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/SecuritySystem/GetPossibleRolesService")]
    public class GetPossibleRolesResponseEmployee {
        public int ID;
    }

    /// <summary>
    /// The nesting runs from the response to Systems and then to each system's SystemRoles. A
    /// missing wrapper element leaves the matching array null, so check for null before iterating.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/SecuritySystem/GetPossibleRolesService")]
    public class GetPossibleRolesResponse {
        
        public GetPossibleRolesResponseEmployee Employee;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("System", IsNullable=false)]
        public GetPossibleRolesResponseSystem[] Systems;
    }
}

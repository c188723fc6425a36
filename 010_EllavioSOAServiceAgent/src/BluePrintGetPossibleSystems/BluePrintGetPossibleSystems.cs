/*
 * Client proxies for the parameterless security service operation that lists the possible systems,
 * with its response types. A call sends an empty GetPossibleSystems wrapper and reads back a
 * GetPossibleSystemsResponse whose Systems array holds each system's ID, name and description. Two
 * proxies expose the same call, one built on WSE's WebServicesClientProtocol and one on
 * SoapHttpClientProtocol. Each has a blocking method and a Begin/End pair.
 */
namespace Ellavio.SOA.ServiceAgent.BluePrintGetPossibleSystems {
    using WSDL = Ellavio.SOA.ServiceAgent.BluePrintGetPossibleSystems;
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
    [System.Web.Services.WebServiceBindingAttribute(Name="GetPossibleSystemsServiceSoap", Namespace="http://EllaVio.com/SecuritySystem/GetPossibleSystemsService")]
    public class GetPossibleSystemsServiceWse : Microsoft.Web.Services2.WebServicesClientProtocol {
        /// <summary>
        /// Starts at a fixed endpoint; assign Url to reach a different host.
        /// </summary>
        public GetPossibleSystemsServiceWse() {
            this.Url = "http://services-dev.example:10003/GetPossibleSystemsService.asmx";
        }
        
        /// <summary>
        /// The SOAPAction and namespaces must match the service, and the response body element is
        /// named PossibleSystemsDetail.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://EllaVio.com/SecuritySystem/GetPossibleSystemsService/GetPossibleSystems", RequestNamespace="http://EllaVio.com/SecuritySystem/GetPossibleSystemsService", ResponseNamespace="http://EllaVio.com/SecuritySystem/GetPossibleSystemsService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("PossibleSystemsDetail")]
        public GetPossibleSystemsResponse GetPossibleSystems() {
            // The argument array is empty because the operation takes no input. The string must
            // equal the method name so Invoke can find its mapping.
            object[] results = this.Invoke("GetPossibleSystems", new object[0]);
            return ((GetPossibleSystemsResponse)(results[0]));
        }
        
        /// <summary>
        /// Takes no request argument, only the callback and state; pass the returned IAsyncResult
        /// to EndGetPossibleSystems on the same instance.
        /// </summary>
        public System.IAsyncResult BeginGetPossibleSystems(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetPossibleSystems", new object[0], callback, asyncState);
        }
        
        /// <summary>
        /// Rethrows any failure from the call, including SOAP faults as SoapException, then casts
        /// element 0.
        /// </summary>
        public GetPossibleSystemsResponse EndGetPossibleSystems(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((GetPossibleSystemsResponse)(results[0]));
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="GetPossibleSystemsServiceSoap", Namespace="http://EllaVio.com/SecuritySystem/GetPossibleSystemsService")]
    public class GetPossibleSystemsService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <summary>
        /// Plain SOAP proxy for the same call, without the WSE pipeline.
        /// </summary>
        public GetPossibleSystemsService() {
            this.Url = "http://services-dev.example:10003/GetPossibleSystemsService.asmx";
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://EllaVio.com/SecuritySystem/GetPossibleSystemsService/GetPossibleSystems", RequestNamespace="http://EllaVio.com/SecuritySystem/GetPossibleSystemsService", ResponseNamespace="http://EllaVio.com/SecuritySystem/GetPossibleSystemsService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("PossibleSystemsDetail")]
        public GetPossibleSystemsResponse GetPossibleSystems() {
            object[] results = this.Invoke("GetPossibleSystems", new object[0]);
            return ((GetPossibleSystemsResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginGetPossibleSystems(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetPossibleSystems", new object[0], callback, asyncState);
        }
        
        public GetPossibleSystemsResponse EndGetPossibleSystems(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((GetPossibleSystemsResponse)(results[0]));
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/SecuritySystem/GetPossibleSystemsService")]
    public class GetPossibleSystemsResponse {
        
        /// <summary>
        /// One System element per entry inside a Systems wrapper; a response without that wrapper
        /// leaves the array null.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("System", IsNullable=false)]
        public GetPossibleSystemsResponseSystem[] Systems;
    }

    /// <summary>
    /// Has the same ID, Name and Description fields as the roles service's system type, but its XML
    /// namespace differs, so one cannot be deserialized as the other.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/SecuritySystem/GetPossibleSystemsService")]
    public class GetPossibleSystemsResponseSystem {
        public int ID;
        
        public string Name;
        
        public string Description;
    }
}

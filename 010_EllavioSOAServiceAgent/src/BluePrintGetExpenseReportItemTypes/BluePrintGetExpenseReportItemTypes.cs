/*
 * Client proxies for a remote operation that returns the list of expense item types, plus the XML
 * types it exchanges. Two proxy classes offer the same call. One derives from WSE's
 * WebServicesClientProtocol, so its messages pass through the WSE pipeline and can carry SOAP
 * context such as security tokens. The other derives from the plain SoapHttpClientProtocol. Each
 * call sends an empty getItemTypes element and reads back a listOfItemTypes whose ItemTypes array
 * holds ID and Name pairs, either through the blocking GetItemTypes or through the Begin/End pair.
 */
namespace Ellavio.SOA.ServiceAgent.BluePrintGetExpenseReportItemTypes {
    using WSDL = Ellavio.SOA.ServiceAgent.BluePrintGetExpenseReportItemTypes;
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
    [System.Web.Services.WebServiceBindingAttribute(Name="ExpenseReportOrchestration_GetItemTypes_WSGetItemTypesPortSoap", Namespace="http://Ellavio.ExpenseReports/")]
    public class ExpenseReportOrchestration_GetItemTypes_WSGetItemTypesPortWse : Microsoft.Web.Services2.WebServicesClientProtocol {
        /// <summary>
        /// Every instance starts out pointed at one fixed endpoint; assign Url before calling to
        /// reach a different host.
        /// </summary>
        public ExpenseReportOrchestration_GetItemTypes_WSGetItemTypesPortWse() {
            this.Url = "http://services-dev.example:10010/ExpenseReportOrchestration_GetItemTypes_WSGetItemTypesPort.asmx";
        }
        
        /// <summary>
        /// The SOAPAction string and both wrapper namespaces must match the service contract
        /// exactly. With Wrapped style the parameter name getItemTypes becomes the element name
        /// inside the request wrapper, so renaming the parameter changes the message.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://Ellavio.ExpenseReports/ExpenseReportOrchestration_GetItemTypes_WSGetItemTypesPort/GetItemT" +
            "ypes", RequestNamespace="http://Ellavio.ExpenseReports/", ResponseNamespace="http://Ellavio.ExpenseReports/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("listOfItemTypes", Namespace="http://EllaVio.HRSystem")]
        public listOfItemTypes GetItemTypes([System.Xml.Serialization.XmlElementAttribute(Namespace="http://ExpenseReportOrchestration.getItemTypes")] getItemTypes getItemTypes) {
            // Invoke finds this method's serialization mapping by the name passed, so the string
            // must stay equal to the method name. A SOAP fault from the server surfaces here as a
            // SoapException.
            object[] results = this.Invoke("GetItemTypes", new object[] {
                        getItemTypes});
            // The deserialized return value sits at index 0 of the results array.
            return ((listOfItemTypes)(results[0]));
        }
        
        /// <summary>
        /// Starts the call without blocking; pass the returned IAsyncResult to EndGetItemTypes on
        /// the same instance to collect the result.
        /// </summary>
        public System.IAsyncResult BeginGetItemTypes(getItemTypes getItemTypes, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetItemTypes", new object[] {
                        getItemTypes}, callback, asyncState);
        }
        
        /// <summary>
        /// EndInvoke waits if the call has not yet finished and rethrows any failure from the
        /// asynchronous call before the cast.
        /// </summary>
        public listOfItemTypes EndGetItemTypes(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((listOfItemTypes)(results[0]));
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ExpenseReportOrchestration_GetItemTypes_WSGetItemTypesPortSoap", Namespace="http://Ellavio.ExpenseReports/")]
    public class ExpenseReportOrchestration_GetItemTypes_WSGetItemTypesPort : System.Web.Services.Protocols.SoapHttpClientProtocol {
        public ExpenseReportOrchestration_GetItemTypes_WSGetItemTypesPort() {
            this.Url = "http://services-dev.example:10010/ExpenseReportOrchestration_GetItemTypes_WSGetItemTypesPort.asmx";
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://Ellavio.ExpenseReports/ExpenseReportOrchestration_GetItemTypes_WSGetItemTypesPort/GetItemT" +
            "ypes", RequestNamespace="http://Ellavio.ExpenseReports/", ResponseNamespace="http://Ellavio.ExpenseReports/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("listOfItemTypes", Namespace="http://EllaVio.HRSystem")]
        public listOfItemTypes GetItemTypes([System.Xml.Serialization.XmlElementAttribute(Namespace="http://ExpenseReportOrchestration.getItemTypes")] getItemTypes getItemTypes) {
            object[] results = this.Invoke("GetItemTypes", new object[] {
                        getItemTypes});
            return ((listOfItemTypes)(results[0]));
        }
        
        public System.IAsyncResult BeginGetItemTypes(getItemTypes getItemTypes, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetItemTypes", new object[] {
                        getItemTypes}, callback, asyncState);
        }
        
        public listOfItemTypes EndGetItemTypes(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((listOfItemTypes)(results[0]));
        }
    }

    /// <summary>
    /// Has no fields, so the request body holds only an empty element in this namespace.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ExpenseReportOrchestration.getItemTypes")]
    public class getItemTypes {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public class ItemType {
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ID;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Name;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public class listOfItemTypes {
        /// <summary>
        /// Written as an ItemTypes element that contains one Type element per entry.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Type", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ItemType[] ItemTypes;
    }
}

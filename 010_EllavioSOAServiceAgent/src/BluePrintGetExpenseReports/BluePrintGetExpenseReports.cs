/*
 * Client proxies for the remote operation that lists expense reports for one employee, and the XML
 * types it uses. A caller fills a getReports request with an employee ID and an EmployeeTypeEnum
 * value. It then calls GetReports, or BeginGetReports followed by EndGetReports, on either proxy.
 * It gets back a listOfReports whose Reports array carries each report's ID, title, submission
 * time and status text. One proxy derives from WSE's WebServicesClientProtocol and the other from
 * the plain SoapHttpClientProtocol; both send the same message.
 */
namespace Ellavio.SOA.ServiceAgent.BluePrintGetExpenseReports {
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
    [System.Web.Services.WebServiceBindingAttribute(Name="ExpenseReportOrchestration_GetReports_WSGetReportsPortSoap", Namespace="http://Ellavio.ExpenseReports/")]
    public class ExpenseReportOrchestration_GetReports_WSGetReportsPortWse : Microsoft.Web.Services2.WebServicesClientProtocol {
        public ExpenseReportOrchestration_GetReports_WSGetReportsPortWse() {
            this.Url = "http://services-dev.example:10010/ExpenseReportOrchestration_GetReports_WSGetReportsPort.asmx";
        }
        
        /// <summary>
        /// With Wrapped style the getReports parameter becomes the getReports element inside the
        /// GetReports wrapper. Its element namespace is the HR system namespace, not the wrapper's.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://Ellavio.ExpenseReports/ExpenseReportOrchestration_GetReports_WSGetReportsPort/GetRepor" +
            "ts", RequestNamespace="http://Ellavio.ExpenseReports/", ResponseNamespace="http://Ellavio.ExpenseReports/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("listOfReports", Namespace="http://EllaVio.HRSystem")]
        public listOfReports GetReports([System.Xml.Serialization.XmlElementAttribute(Namespace="http://EllaVio.HRSystem")] getReports getReports) {
            // Invoke looks up this method's mapping by the name given, so the string must match
            // the method name. A SOAP fault comes back as a SoapException.
            object[] results = this.Invoke("GetReports", new object[] {
                        getReports});
            return ((listOfReports)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking start of the same call; the IAsyncResult must go to EndGetReports on this
        /// same proxy instance.
        /// </summary>
        public System.IAsyncResult BeginGetReports(getReports getReports, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetReports", new object[] {
                        getReports}, callback, asyncState);
        }
        
        /// <summary>
        /// Blocks until the response arrives if needed and rethrows any failure from the call. The
        /// result is element 0 of the returned array.
        /// </summary>
        public listOfReports EndGetReports(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((listOfReports)(results[0]));
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ExpenseReportOrchestration_GetReports_WSGetReportsPortSoap", Namespace="http://Ellavio.ExpenseReports/")]
    public class ExpenseReportOrchestration_GetReports_WSGetReportsPort : System.Web.Services.Protocols.SoapHttpClientProtocol {
        public ExpenseReportOrchestration_GetReports_WSGetReportsPort() {
            this.Url = "http://services-dev.example:10010/ExpenseReportOrchestration_GetReports_WSGetReportsPort.asmx";
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://Ellavio.ExpenseReports/ExpenseReportOrchestration_GetReports_WSGetReportsPort/GetRepor" +
            "ts", RequestNamespace="http://Ellavio.ExpenseReports/", ResponseNamespace="http://Ellavio.ExpenseReports/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("listOfReports", Namespace="http://EllaVio.HRSystem")]
        public listOfReports GetReports([System.Xml.Serialization.XmlElementAttribute(Namespace="http://EllaVio.HRSystem")] getReports getReports) {
            object[] results = this.Invoke("GetReports", new object[] {
                        getReports});
            return ((listOfReports)(results[0]));
        }
        
        public System.IAsyncResult BeginGetReports(getReports getReports, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetReports", new object[] {
                        getReports}, callback, asyncState);
        }
        
        /// <summary>
        /// Pass only an IAsyncResult produced by BeginGetReports on this instance; any failure from
        /// the call is rethrown here.
        /// </summary>
        public listOfReports EndGetReports(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((listOfReports)(results[0]));
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public class getReports {
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int EmployeeID;
        
        /// <summary>
        /// Serialized as the enum member's name. An unset field holds 0, and the enum starts at
        /// Employee, so a request built without setting this field sends Employee.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public EmployeeTypeEnum EmployeeIDType;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public class Report {
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ID;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Title;

        /// <summary>
        /// This is a value type, so a response without this element leaves DateTime.MinValue.
        /// XmlSerializer writes and reads it as xs:dateTime.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime SubmittedDate;

        /// <summary>
        /// The status arrives as free text, not as an enum, so no fixed set of values is enforced
        /// here.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Status;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public class listOfReports {
        /// <summary>
        /// Each Report travels as a Type element inside the Reports wrapper element.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Type", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Report[] Reports;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public enum EmployeeTypeEnum {
        Employee,
        Manager,
        Accountant,
    }
}

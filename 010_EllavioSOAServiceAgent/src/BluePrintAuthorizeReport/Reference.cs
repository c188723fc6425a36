/*
 * Submits an expense report decision to a remote SOAP operation and returns a confirmation holding
 * the report's ID and title. Two client classes share one binding: one builds on
 * Microsoft.Web.Services2 and one on SoapHttpClientProtocol. Each has a blocking AuthorizeReport
 * and a Begin/End pair. The request wrapper element sits in one namespace, while the
 * authorizeReport element inside it and the reportConfirmation reply use a second; every field
 * below is written unqualified, with no namespace. authorizeReport carries the report's id, title
 * and employee, an Authorization part with an employee, a role, a status and a reason, and a list
 * of items with a receipt flag.
 */
namespace Ellavio.SOA.ServiceAgent.BluePrintAuthorizeReport {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    using System.Web.Services.Description;
    
    
    /// <summary>
    /// The contract is the same as the SoapHttpClientProtocol class below; only the base class
    /// differs, and it lets the Microsoft.Web.Services2 pipeline act on the messages.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ExpenseReportOrchestration_AuthorizeReport_WSAuthorizeReportPortSoap", Namespace="http://Ellavio.ExpenseReports/")]
    public class ExpenseReportOrchestration_AuthorizeReport_WSAuthorizeReportPortWse : Microsoft.Web.Services2.WebServicesClientProtocol {
        public ExpenseReportOrchestration_AuthorizeReport_WSAuthorizeReportPortWse() {
            // The endpoint is split across two literals that are joined at compile time. Url can
            // be reassigned before any call.
            this.Url = "http://ellavio-dev:10010/ExpenseReportOrchestration_AuthorizeReport_WSAu" +
                "thorizeReportPort.asmx";
        }

        /// <summary>
        /// The parameter's XmlElement sets only a namespace, so the element name still comes from
        /// the parameter name authorizeReport. The name string given to Invoke must match this
        /// method so its attributes are found.
        /// </summary>
        [return: System.Xml.Serialization.XmlElementAttribute("reportConfirmation", Namespace="http://EllaVio.HRSystem")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://Ellavio.ExpenseReports/ExpenseReportOrchestration_AuthorizeReport_WSAu" +
            "thorizeReportPort/AuthorizeReport", RequestNamespace="http://Ellavio.ExpenseReports/", ResponseNamespace="http://Ellavio.ExpenseReports/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public reportConfirmation AuthorizeReport([System.Xml.Serialization.XmlElementAttribute(Namespace="http://EllaVio.HRSystem")] authorizeReport authorizeReport) {
            object[] results = this.Invoke("AuthorizeReport", new object[] {
                        authorizeReport});
            // The first result is the reportConfirmation reply element, read from the namespace
            // named on the return attribute. A SOAP fault throws before this cast.
            return ((reportConfirmation)(results[0]));
        }
        
        public System.IAsyncResult BeginAuthorizeReport(authorizeReport authorizeReport, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AuthorizeReport", new object[] {
                        authorizeReport}, callback, asyncState);
        }
        
        /// <summary>
        /// This pairs with BeginAuthorizeReport through the IAsyncResult, and errors from the call
        /// are thrown here.
        /// </summary>
        public reportConfirmation EndAuthorizeReport(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((reportConfirmation)(results[0]));
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ExpenseReportOrchestration_AuthorizeReport_WSAuthorizeReportPortSoap", Namespace="http://Ellavio.ExpenseReports/")]
    public class ExpenseReportOrchestration_AuthorizeReport_WSAuthorizeReportPort : System.Web.Services.Protocols.SoapHttpClientProtocol {
        public ExpenseReportOrchestration_AuthorizeReport_WSAuthorizeReportPort() {
            this.Url = "http://ellavio-dev:10010/ExpenseReportOrchestration_AuthorizeReport_WSAu" +
                "thorizeReportPort.asmx";
        }

        [return: System.Xml.Serialization.XmlElementAttribute("reportConfirmation", Namespace="http://EllaVio.HRSystem")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://Ellavio.ExpenseReports/ExpenseReportOrchestration_AuthorizeReport_WSAu" +
            "thorizeReportPort/AuthorizeReport", RequestNamespace="http://Ellavio.ExpenseReports/", ResponseNamespace="http://Ellavio.ExpenseReports/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public reportConfirmation AuthorizeReport([System.Xml.Serialization.XmlElementAttribute(Namespace="http://EllaVio.HRSystem")] authorizeReport authorizeReport) {
            object[] results = this.Invoke("AuthorizeReport", new object[] {
                        authorizeReport});
            return ((reportConfirmation)(results[0]));
        }
        
        public System.IAsyncResult BeginAuthorizeReport(authorizeReport authorizeReport, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AuthorizeReport", new object[] {
                        authorizeReport}, callback, asyncState);
        }
        
        public reportConfirmation EndAuthorizeReport(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((reportConfirmation)(results[0]));
        }
    }
    
    /// <summary>
    /// Each element name comes from its field name, so renaming a field here changes the message
    /// the service receives.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public class authorizeReport {
        
        /// <summary>
        /// The Unqualified form writes ID and its sibling fields without a namespace, even though
        /// the enclosing element has one.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ID;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Title;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int EmployeeID;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Authorization Authorization;
        
        /// <summary>
        /// The array is written as one Items element that holds an Item element for each entry; an
        /// empty array gives an empty Items element.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("Item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AuthorizeReportItem[] Items;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public class Authorization {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int EmployeeID;
        
        /// <summary>
        /// Enums are written by member name, so renaming a member changes the value sent. An unset
        /// EmployeeIDType goes out as Employee, and an unset Status as Approved, the first member
        /// of each enum.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public EmployeeTypeEnum EmployeeIDType;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ReportStatusEnum Status;
        
        /// <summary>
        /// A null DeclinationReason is left out of the message.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string DeclinationReason;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public class reportConfirmation {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ID;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Title;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public class AuthorizeReportItem {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ID;
        
        /// <summary>
        /// A bool is always written, so an item whose flag is never set is sent as false.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool ReceiptsVerified;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public enum EmployeeTypeEnum {
        Employee,
        Manager,
        Accountant,
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public enum ReportStatusEnum {
        Approved,
        Declined,
    }
}

/*
 * Calls a remote SaveReport SOAP operation that submits an expense report with its line items and
 * returns an ID and a title. A WSE 2 client and a plain SOAP client expose the same call. Each has
 * an endpoint set in its constructor, a blocking SaveReport and a Begin/End pair. Each item
 * carries dates, an optional daily rate and prepaid amount, receipt flags and mileage. Companion
 * Specified flags control the optional numbers, and nothing here computes one field from another.
 */
namespace Ellavio.SOA.ServiceAgent.BluePrintSaveReport
{
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services.Description;
    using Microsoft.Web.Services2;

    /// <summary>
    /// WSE 2 variant, routing messages through that library's filter pipeline.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ExpenseReportOrchestration_SaveRepot_WSSaveReportPortSoap", Namespace="http://Ellavio.ExpenseReports/")]
    public class ExpenseReportOrchestration_SaveRepot_WSSaveReportPortWse : Microsoft.Web.Services2.WebServicesClientProtocol {
        
        /// <summary>
        /// The endpoint is fixed and no configuration setting is read, unlike the save-review
        /// agent, so reassign Url to change it.
        /// </summary>
        public ExpenseReportOrchestration_SaveRepot_WSSaveReportPortWse() {
            this.Url = "http://services-dev.example:10010/ExpenseReportOrchestration_SaveRepot_WSSaveRepo" +
                "rtPort.asmx";
        }
        
        /// <summary>
        /// Document/literal wrapped: a wrapper element named after the operation carries the
        /// saveReport element, and the reply's reportConfirmation child is returned as results[0].
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://Ellavio.ExpenseReports/ExpenseReportOrchestration_SaveRepot_WSSaveRepo" +
            "rtPort/SaveReport", RequestNamespace="http://Ellavio.ExpenseReports/", ResponseNamespace="http://Ellavio.ExpenseReports/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("reportConfirmation", Namespace="http://EllaVio.HRSystem")]
        public reportConfirmation SaveReport([System.Xml.Serialization.XmlElementAttribute(Namespace="http://EllaVio.HRSystem")] saveReport saveReport) {
            object[] results = this.Invoke("SaveReport", new object[] {
                        saveReport});
            return ((reportConfirmation)(results[0]));
        }
        
        /// <summary>
        /// Asynchronous start; pass the returned IAsyncResult to EndSaveReport, which blocks until
        /// completion and rethrows any fault.
        /// </summary>
        public System.IAsyncResult BeginSaveReport(saveReport saveReport, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SaveReport", new object[] {
                        saveReport}, callback, asyncState);
        }
        
        public reportConfirmation EndSaveReport(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((reportConfirmation)(results[0]));
        }
    }
    
    /// <summary>
    /// Plain SOAP client for the same operation, without WSE processing.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ExpenseReportOrchestration_SaveRepot_WSSaveReportPortSoap", Namespace="http://Ellavio.ExpenseReports/")]
    public class ExpenseReportOrchestration_SaveRepot_WSSaveReportPort : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public ExpenseReportOrchestration_SaveRepot_WSSaveReportPort() {
            this.Url = "http://services-dev.example:10010/ExpenseReportOrchestration_SaveRepot_WSSaveRepo" +
                "rtPort.asmx";
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://Ellavio.ExpenseReports/ExpenseReportOrchestration_SaveRepot_WSSaveRepo" +
            "rtPort/SaveReport", RequestNamespace="http://Ellavio.ExpenseReports/", ResponseNamespace="http://Ellavio.ExpenseReports/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("reportConfirmation", Namespace="http://EllaVio.HRSystem")]
        public reportConfirmation SaveReport([System.Xml.Serialization.XmlElementAttribute(Namespace="http://EllaVio.HRSystem")] saveReport saveReport) {
            object[] results = this.Invoke("SaveReport", new object[] {
                        saveReport});
            return ((reportConfirmation)(results[0]));
        }
        
        public System.IAsyncResult BeginSaveReport(saveReport saveReport, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SaveReport", new object[] {
                        saveReport}, callback, asyncState);
        }
        
        public reportConfirmation EndSaveReport(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((reportConfirmation)(results[0]));
        }
    }
    
    /// <summary>
    /// Root request payload; its children are unqualified, so they appear without a namespace
    /// inside it.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public class saveReport {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ID;
        
        /// <summary>
        /// ID is sent only when this is true. Leaving it false omits the ID element, while a true
        /// flag with ID 0 sends 0.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IDSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Title;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int EmployeeID;
        
        /// <summary>
        /// No date DataType is set, so the full date and time are serialized.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime SubmittedDate;
        
        /// <summary>
        /// Written as Items with one Item child per entry; a null array omits Items entirely.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SaveReportItem[] Items;
    }
    
    /// <summary>
    /// One expense line. Total, DailyRate, Dates.Days and the mileage figures are each sent exactly
    /// as the caller sets them. For a 3-day item at 50 a day, this code does not fill in a Total of
    /// 150.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public class SaveReportItem {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ID;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int TypeID;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Description;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Dates Dates;
        
        /// <summary>
        /// Sent only when DailyRateSpecified is true.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal DailyRate;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DailyRateSpecified;
        
        /// <summary>
        /// Always sent, as 0 if never set, since it has no Specified flag.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal Total;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Justification;
        
        /// <summary>
        /// Receipts and Mileage are reference types, so a null value omits the element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Receipts Receipts;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Mileage Mileage;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal Prepaid;
        
        /// <summary>
        /// Controls Prepaid the same way DailyRateSpecified controls DailyRate.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PrepaidSpecified;
    }
    
    /// <summary>
    /// From and Days are always written, but To only when ToSpecified is true. Leaving that flag
    /// false sends a range with no end date.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public class Dates {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime From;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime To;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ToSpecified;
        
        /// <summary>
        /// Days is independent of From and To here; nothing checks it against the range.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Days;
    }
    
    /// <summary>
    /// Reply payload carrying an ID and a title.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public class reportConfirmation {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ID;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Title;
    }
    
    /// <summary>
    /// Miles is an integer and Rate a decimal; their product is not computed in this code.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public class Mileage {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Miles;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal Rate;
    }
    
    /// <summary>
    /// Both flags are always serialized, as false unless set.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public class Receipts {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool Required;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool Available;
    }
}

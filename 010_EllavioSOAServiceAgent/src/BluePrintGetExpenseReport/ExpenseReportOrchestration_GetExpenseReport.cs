/*
 * Client for the expense-report lookup. GetExpenseReport sends a getExpenseReport carrying one
 * report ID and returns the singleReport element the service answers with, through the WSE client
 * protocol from Microsoft.Web.Services2. The other classes are the XML shapes of a report's parts
 * for XmlSerializer: employee, status, dates, payment, and line items with their dates, receipts
 * and mileage. Value-type fields are always written; those paired with a ...Specified flag are
 * written only when that flag is true.
 */
namespace Ellavio.SOA.ServiceAgent.BluePrintGetExpenseReport {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// The binding name and namespace tie the method below to its port in the service description;
    /// the debugger steps over this class.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ExpenseReportOrchestration_GetExpenseReport_WSGetExpenseReportPortSoap", Namespace="http://Ellavio.ExpenseReports/")]
    public class ExpenseReportOrchestration_GetExpenseReport_WSGetExpenseReportPortWse : Microsoft.Web.Services2.WebServicesClientProtocol {
        public ExpenseReportOrchestration_GetExpenseReport_WSGetExpenseReportPortWse() {
            // This is only the default endpoint; the Url property can be changed per instance
            // before a call.
            this.Url = "http://services-dev.example:10010/ExpenseReportOrchestration_GetExpenseReport_WSGetExpenseReportPort.asmx";
        }

        /// <summary>
        /// The action string, split over two lines, is sent as the SOAPAction header. The request's
        /// wrapper element is in the ExpenseReports namespace, while the parameter and the returned
        /// singleReport are in the singleReport namespace.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://Ellavio.ExpenseReports/ExpenseReportOrchestration_GetExpenseReport_WSGetExpenseReportPort/" +
            "GetExpenseReport", RequestNamespace="http://Ellavio.ExpenseReports/", ResponseNamespace="http://Ellavio.ExpenseReports/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("singleReport", Namespace="http://EllaVio.HRSystem.singleReport")]
        public singleReport GetExpenseReport([System.Xml.Serialization.XmlElementAttribute(Namespace="http://EllaVio.HRSystem.singleReport")] getExpenseReport getExpenseReport) {
            // Invoke looks up this method's attributes by the name passed, so it must match the
            // method name. A SOAP fault from the service surfaces as an exception rather than as a
            // result.
            object[] results = this.Invoke("GetExpenseReport", new object[] {
                        getExpenseReport});
            return ((singleReport)(results[0]));
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem.singleReport")]
    public class getExpenseReport {

        /// <summary>
        /// ID is an int with no Specified flag, so an unset value goes out as 0.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ID;

    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem.singleReport")]
    public class Employee {

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ID;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Name;

    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem.singleReport")]
    public class Status {

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ID;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string StatusText;

    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem.singleReport")]
    public class ReportDates {

        /// <summary>
        /// Submitted has no Specified flag and is always written, as DateTime.MinValue when never
        /// set; the three later dates can be absent.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime Submitted;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime ManagerApproved;

        /// <summary>
        /// XmlIgnore keeps the flag itself out of the XML. Set it true to write ManagerApproved;
        /// after reading, it is true only if the element was present, otherwise ManagerApproved
        /// stays at its default.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ManagerApprovedSpecified;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime AccountingApproved;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AccountingApprovedSpecified;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime Paid;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PaidSpecified;

    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem.singleReport")]
    public class Payment {

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ReferenceNumber;

        /// <summary>
        /// Amount maps to xs:decimal, which keeps exact decimal digits rather than a binary
        /// floating value.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal Amount;

    }
    
    /// <summary>
    /// One line of a report. The nested Dates, Receipts and Mileage fields are reference types, so
    /// a null one is left out of the XML.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem.singleReport")]
    public class SingleReportItem {

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ID;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int TypeID;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string TypeText;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Description;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ItemDates Dates;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal DailyRate;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal Total;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Justification;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Receipts Receipts;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Mileage Mileage;

        /// <summary>
        /// Prepaid, DailyRate and Total are decimals without Specified flags, so each is always
        /// present, as 0 when unset.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal Prepaid;

    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem.singleReport")]
    public class ItemDates {

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime From;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime To;

        /// <summary>
        /// To is written only when ToSpecified is true; From and Days are always written.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ToSpecified;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Days;

    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem.singleReport")]
    public class Receipts {

        /// <summary>
        /// Verified, Required and Available are always written, as false when unset.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool Verified;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool Required;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool Available;

    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem.singleReport")]
    public class Mileage {

        /// <summary>
        /// Miles (a whole number) and Rate (a decimal) are both always written.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Miles;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal Rate;

    }
    
}

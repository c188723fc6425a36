/*
 * Describes one expense report as XML for the expense report service, with an ID, title, employee,
 * status, dates, payment and line items. XmlSerializer maps each public field to a child element
 * with the field's name. Every field is marked Unqualified, so those child elements carry no
 * namespace even though the type itself lives in the HR system namespace.
 */
namespace Ellavio.SOA.ServiceAgent.BluePrintGetExpenseReport {
    using WSDL = Ellavio.SOA.ServiceAgent.BluePrintGetExpenseReport;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using Microsoft.Web.Services2;
    using Microsoft.Web.Services2.Dime;
    using Microsoft.Web.Services2.Messaging;
    using Microsoft.Web.Services2.Addressing;
    using Microsoft.Web.Services2.Security;

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem.singleReport")]
    public class singleReport {
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ID;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Title;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Employee Employee;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Status Status;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ReportDates ReportDates;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Payment Payment;
        
        /// <summary>
        /// Written as an Items wrapper element that holds one Item element per entry. Renaming the
        /// field or the item name changes the XML the service receives.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SingleReportItem[] Items;
    }
}

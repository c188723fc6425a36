/*
 * Defines the XML shapes of a transaction query: a request holding an employee ID and a From/To
 * range, and a transaction record with a date, a description and an amount. All these types share
 * one XML namespace, and XmlSerializer writes every public field as a child element.
 */
namespace Ellavio.SOA.ServiceAgent.BluePrintGetTransactions
{
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/PayrollSystem/GetTransactionsService")]
    public class GetTransactionsRequest {
        
        public GetTransactionsRequestEmployee Employee;
        
        public GetTransactionsRequestDates Dates;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/PayrollSystem/GetTransactionsService")]
    public class GetTransactionsRequestEmployee {
        
        public int ID;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/PayrollSystem/GetTransactionsService")]
    public class GetTransactionsResponseTransaction {
        
        /// <summary>
        /// Written as a date only, so any time of day is dropped.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime Date;
        
        public string Description;
        
        public decimal Amount;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/PayrollSystem/GetTransactionsService")]
    public class GetTransactionsRequestDates {
        
        public System.DateTime From;
        
        public System.DateTime To;
    }
}

/*
 * Client for submitting an employee review through the WSE client protocol. SubmitReview sends a
 * submitReview holding an optional ReviewID, the employee, the start date, the bonus flag, the
 * review items and the manager's ID. It returns the reviewConfirmation with the ReviewID the
 * service sets. All child elements are written unqualified inside the HRSystem namespace types.
 */
namespace Ellavio.SOA.ServiceAgent.BluePrintSubmitReview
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
    /// The binding attribute names the port this class calls. Employee and Dates here are separate
    /// from same-named classes in the other client namespaces, since each namespace holds its own
    /// copy.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="EmployeeReviews_SubmitReview_SubmitReviewPortSoap", Namespace="http://Ellavio.EmployeeReviews/")]
    public class EmployeeReviews_SubmitReview_SubmitReviewPortWse : Microsoft.Web.Services2.WebServicesClientProtocol {
        
        public EmployeeReviews_SubmitReview_SubmitReviewPortWse() {
            this.Url = "http://services-dev.example:10009/EmployeeReviews_SubmitReview_SubmitReviewPort.asmx";
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://Ellavio.EmployeeReviews/EmployeeReviews_SubmitReview_SubmitReviewPort/" +
            "SubmitReview", RequestNamespace="http://Ellavio.EmployeeReviews/", ResponseNamespace="http://Ellavio.EmployeeReviews/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("reviewConfirmation", Namespace="http://EllaVio.HRSystem")]
        public reviewConfirmation SubmitReview([System.Xml.Serialization.XmlElementAttribute(Namespace="http://EllaVio.HRSystem")] submitReview submitReview) {
            // Invoke serializes the request under a SubmitReview wrapper element in the
            // EmployeeReviews namespace and returns the parsed reply in results[0]. The name
            // passed must be this method's name.
            object[] results = this.Invoke("SubmitReview", new object[] {
                        submitReview});
            return ((reviewConfirmation)(results[0]));
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public class submitReview {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ReviewID;
        
        /// <summary>
        /// A ReviewID element is written only when ReviewIDSpecified is true; left false, the
        /// request goes without one whatever ReviewID holds.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReviewIDSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Employee Employee;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Dates Dates;
        
        /// <summary>
        /// BonusReview has no Specified flag, so false is sent explicitly when it is not set.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool BonusReview;
        
        /// <summary>
        /// Items is written as an Items element with one Item child per entry. A null array leaves
        /// Items out; an empty array sends an empty Items element.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public submitReviewItem[] Items;
        
        /// <summary>
        /// ManagerID is always written, as 0 when not set.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ManagerID;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public class Employee {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int EmployeeID;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string FirstName;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string LastName;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public class Dates {
        
        /// <summary>
        /// StartDate is always written, as DateTime.MinValue if never set.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime StartDate;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public class reviewConfirmation {
        
        /// <summary>
        /// A reply without a ReviewID element leaves ReviewID at 0.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ReviewID;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public class submitReviewItem {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ItemID;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Description;
        
        /// <summary>
        /// Weighting and BonusItem have no Specified flags and are always sent for each item.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Weighting;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool BonusItem;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Goals;
    }
}

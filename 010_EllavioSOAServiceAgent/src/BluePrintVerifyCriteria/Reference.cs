/*
 * Client for recording whether a review's criteria are agreed or disputed, through the WSE client
 * protocol. VerifyCriteria sends a verifyCriteria carrying the review ID, the optional employee
 * and HR representative IDs, the Agreed or Disputed choice and a dispute reason. It returns the
 * reviewConfirmation and shares the HRSystem namespace with the review submission client.
 */
namespace Ellavio.SOA.ServiceAgent.BluePrintVerifyCriteria
{
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services.Description;
    using Microsoft.Web.Services2;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="EmployeeReviews_VerifyCriteria_VerifyCriteriaPortSoap", Namespace="http://Ellavio.EmployeeReviews/")]
    public class EmployeeReviews_VerifyCriteria_VerifyCriteriaPortWse : Microsoft.Web.Services2.WebServicesClientProtocol {
        
        public EmployeeReviews_VerifyCriteria_VerifyCriteriaPortWse() {
            this.Url = "http://services-dev.example:10009/EmployeeReviews_VerifyCriteria_VerifyCriteriaPort.asmx";
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://Ellavio.EmployeeReviews/EmployeeReviews_VerifyCriteria_VerifyCriteriaPort/" +
            "VerifyCriteria", RequestNamespace="http://Ellavio.EmployeeReviews/", ResponseNamespace="http://Ellavio.EmployeeReviews/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("reviewConfirmation", Namespace="http://EllaVio.HRSystem")]
        public reviewConfirmation VerifyCriteria([System.Xml.Serialization.XmlElementAttribute(Namespace="http://EllaVio.HRSystem")] verifyCriteria verifyCriteria) {
            // The string must match this method's name for Invoke to find the SOAP settings;
            // results[0] holds the confirmation.
            object[] results = this.Invoke("VerifyCriteria", new object[] {
                        verifyCriteria});
            return ((reviewConfirmation)(results[0]));
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public class verifyCriteria {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ReviewID;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int EmployeeID;
        
        /// <summary>
        /// EmployeeID and HRRepID each go out only when their Specified flag is true; ReviewID is
        /// always sent.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EmployeeIDSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int HRRepID;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HRRepIDSpecified;
        
        /// <summary>
        /// CriteriaReview has no Specified flag. An unset field holds the first member, Disputed,
        /// and is sent as that.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ReviewActionEnum CriteriaReview;
        
        /// <summary>
        /// A null DisputeReason is left out of the request.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string DisputeReason;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public enum ReviewActionEnum {
        
        /// <summary>
        /// Members are written by name, as the text Disputed or Agreed, not as numbers.
        /// </summary>
        Disputed,
        
        Agreed,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public class reviewConfirmation {
        
        /// <summary>
        /// A reply without a ReviewID element leaves ReviewID at 0.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ReviewID;
    }
}

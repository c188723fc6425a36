/*
 * Typed SOAP client for a single VerifyRating operation, plus the XML-serializable types it sends
 * and receives. The call takes one verifyRating object and returns a reviewConfirmation carrying a
 * ReviewID. The verifyRating object holds a review ID, an Employee with ID and comments, an Agreed
 * or Disputed rating, a dispute reason and an array of per-item ratings written as Item elements.
 * Two client classes expose the operation: one on the standard SoapHttpClientProtocol with
 * synchronous and Begin/End forms, one on the WSE client protocol with only the synchronous form.
 * Both use document/literal wrapped style, so the argument travels inside a VerifyRating wrapper
 * element.
 */
namespace Ellavio.SOA.ServiceAgent.BluePrintVerifyRating {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="EmployeeReviews_VerifyRating_VerifyRatingPortSoap", Namespace="http://Ellavio.EmployeeReviews/")]
    public partial class EmployeeReviews_VerifyRating_VerifyRatingPort : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public EmployeeReviews_VerifyRating_VerifyRatingPort() {
            // The default endpoint is fixed at construction; a caller that needs another server
            // assigns Url after creating the client and before the first call.
            this.Url = "http://reviews-dev.example:10009/EmployeeReviews_VerifyRating_VerifyRatingPort.asmx";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://Ellavio.EmployeeReviews/EmployeeReviews_VerifyRating_VerifyRatingPort/V" +
            "erifyRating", RequestNamespace="http://Ellavio.EmployeeReviews/", ResponseNamespace="http://Ellavio.EmployeeReviews/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("reviewConfirmation", Namespace="http://EllaVio.HRSystem")]
        public reviewConfirmation VerifyRating([System.Xml.Serialization.XmlElementAttribute(Namespace="http://EmployeeReviews.verifyRating")] verifyRating verifyRating) {
            // Invoke finds this method by the name passed in and reads its SOAP and XML attributes
            // to build the request, so the string must stay equal to the method name. A SOAP fault
            // from the server comes back as a thrown SoapException, not as a result.
            object[] results = this.Invoke("VerifyRating", new object[] {
                        verifyRating});
            // The single return value comes back as element 0 of the results array and is cast to
            // the declared type.
            return ((reviewConfirmation)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginVerifyRating(verifyRating verifyRating, System.AsyncCallback callback, object asyncState) {
            // Starts the same call without blocking. The callback and asyncState are handed back
            // through the IAsyncResult, which must later be passed to EndVerifyRating to get the
            // result.
            return this.BeginInvoke("VerifyRating", new object[] {
                        verifyRating}, callback, asyncState);
        }
        
        /// <remarks/>
        public reviewConfirmation EndVerifyRating(System.IAsyncResult asyncResult) {
            // EndInvoke blocks until the call started by BeginVerifyRating completes and rethrows
            // any error that call raised, including SOAP faults.
            object[] results = this.EndInvoke(asyncResult);
            return ((reviewConfirmation)(results[0]));
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="EmployeeReviews_VerifyRating_VerifyRatingPortSoap", Namespace="http://Ellavio.EmployeeReviews/")]
    public partial class EmployeeReviews_VerifyRating_VerifyRatingPortWse : Microsoft.Web.Services2.WebServicesClientProtocol {
        
        /// <summary>
        /// Uses the same endpoint default as the plain client, but derives from the WSE client
        /// protocol, so calls go through WSE processing; it offers no asynchronous pair.
        /// </summary>
        public EmployeeReviews_VerifyRating_VerifyRatingPortWse() {
            this.Url = "http://reviews-dev.example:10009/EmployeeReviews_VerifyRating_VerifyRatingPort.asmx";
        }
        
        /// <summary>
        /// The SOAPAction, namespaces and wrapped literal style match the plain client, so both
        /// classes write the same body for the same argument.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://Ellavio.EmployeeReviews/EmployeeReviews_VerifyRating_VerifyRatingPort/V" +
            "erifyRating", RequestNamespace="http://Ellavio.EmployeeReviews/", ResponseNamespace="http://Ellavio.EmployeeReviews/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("reviewConfirmation", Namespace="http://EllaVio.HRSystem")]
        public reviewConfirmation VerifyRating([System.Xml.Serialization.XmlElementAttribute(Namespace="http://EmployeeReviews.verifyRating")] verifyRating verifyRating) {
            // As in the plain client, the operation name passed to Invoke must match this method's
            // name for the attributes above to be found.
            object[] results = this.Invoke("VerifyRating", new object[] {
                        verifyRating});
            return ((reviewConfirmation)(results[0]));
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EmployeeReviews.verifyRating")]
    public enum RatingReviewEnum {
        
        /// <remarks/>
        Disputed,
        
        /// <remarks/>
        Agreed,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EmployeeReviews.verifyRating")]
    public partial class verifyRating {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ReviewID;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Employee Employee;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public RatingReviewEnum RatingReview;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string DisputeReason;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public verifyRatingItem[] Items;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EmployeeReviews.verifyRating")]
    public partial class Employee {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ID;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Comments;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public partial class reviewConfirmation {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ReviewID;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EmployeeReviews.verifyRating")]
    public partial class verifyRatingItem {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ID;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Rating;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string EmployeeComments;
    }
}

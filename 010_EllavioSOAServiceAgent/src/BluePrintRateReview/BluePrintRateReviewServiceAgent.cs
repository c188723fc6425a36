/*
 * Calls a remote RateReview SOAP operation that sends a review's ratings and manager comments and
 * returns a confirmation with a review ID. A WSE 2 client and a plain SOAP client expose the same
 * call. Each has an endpoint set in its constructor, a blocking method and a Begin/End pair. The
 * request types live in their own XML namespace while the confirmation uses the HR namespace, so
 * both namespaces must match the service contract.
 */
namespace Ellavio.SOA.ServiceAgent.BluePrintRateReview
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
    /// WSE 2 variant; its messages go through that library's filter pipeline before being sent.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="EmployeeReviews_RateReview_RateReviewPortSoap", Namespace="http://Ellavio.EmployeeReviews/")]
    public class EmployeeReviews_RateReview_RateReviewPortWse : Microsoft.Web.Services2.WebServicesClientProtocol {
        
        public EmployeeReviews_RateReview_RateReviewPortWse() {
            this.Url = "http://services-dev.example:10009/EmployeeReviews_RateReview_RateReviewPort.as" +
                "mx";
        }
        
        /// <summary>
        /// The parameter element is qualified with the rating namespace, not the HR namespace used
        /// by the return value. Changing either one stops the messages from matching what the
        /// service exchanges.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://Ellavio.EmployeeReviews/EmployeeReviews_RateReview_RateReviewPort/" +
            "RateReview", RequestNamespace="http://Ellavio.EmployeeReviews/", ResponseNamespace="http://Ellavio.EmployeeReviews/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("reviewConfirmation", Namespace="http://EllaVio.HRSystem")]
        public reviewConfirmation RateReview([System.Xml.Serialization.XmlElementAttribute(Namespace="http://EmployeeReviews.rateReview")] rateReview rateReview) {
            // Returns the first result cast to reviewConfirmation; a fault is thrown as
            // SoapException.
            object[] results = this.Invoke("RateReview", new object[] {
                        rateReview});
            return ((reviewConfirmation)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking start; finish with EndRateReview on the returned IAsyncResult, which waits
        /// if needed and rethrows any fault.
        /// </summary>
        public System.IAsyncResult BeginRateReview(rateReview rateReview, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RateReview", new object[] {
                        rateReview}, callback, asyncState);
        }
        
        public reviewConfirmation EndRateReview(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((reviewConfirmation)(results[0]));
        }
    }
    
    /// <summary>
    /// Plain SOAP client for the same operation, without WSE processing.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="EmployeeReviews_RateReview_RateReviewPortSoap", Namespace="http://Ellavio.EmployeeReviews/")]
    public class EmployeeReviews_RateReview_RateReviewPort : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public EmployeeReviews_RateReview_RateReviewPort() {
            this.Url = "http://services-dev.example:10009/EmployeeReviews_RateReview_RateReviewPort.as" +
                "mx";
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://Ellavio.EmployeeReviews/EmployeeReviews_RateReview_RateReviewPort/" +
            "RateReview", RequestNamespace="http://Ellavio.EmployeeReviews/", ResponseNamespace="http://Ellavio.EmployeeReviews/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("reviewConfirmation", Namespace="http://EllaVio.HRSystem")]
        public reviewConfirmation RateReview([System.Xml.Serialization.XmlElementAttribute(Namespace="http://EmployeeReviews.rateReview")] rateReview rateReview) {
            object[] results = this.Invoke("RateReview", new object[] {
                        rateReview});
            return ((reviewConfirmation)(results[0]));
        }
        
        public System.IAsyncResult BeginRateReview(rateReview rateReview, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RateReview", new object[] {
                        rateReview}, callback, asyncState);
        }
        
        public reviewConfirmation EndRateReview(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((reviewConfirmation)(results[0]));
        }
    }
    
    /// <summary>
    /// Request body; every child is unqualified, so only the rateReview element itself carries the
    /// namespace.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EmployeeReviews.rateReview")]
    public class rateReview {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ReviewID;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int EmployeeID;
        
        /// <summary>
        /// A null Manager is left out of the message.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Manager Manager;
        
        /// <summary>
        /// Serialized as an Items element wrapping one Item element per entry, so two entries give
        /// Items containing two Item children. A null array omits Items, and an empty array writes
        /// an empty Items element.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public rateReviewItem[] Items;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EmployeeReviews.rateReview")]
    public class Manager {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ManagerID;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Comments;
    }
    
    /// <summary>
    /// A separate type from the confirmation class in the process-review agent, though both map to
    /// the same XML element and shape. An object of one cannot be passed where the other is
    /// expected.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public class reviewConfirmation {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ReviewID;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EmployeeReviews.rateReview")]
    public class rateReviewItem {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ID;
        
        /// <summary>
        /// Plain int with no range enforced on the client, so any value is serialized as given.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Rating;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ManagerComments;
    }
}

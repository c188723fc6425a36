/*
 * Calls a remote ProcessReview SOAP operation. It takes a review's ID, an HR representative ID and
 * an optional salary change and bonus, and returns a confirmation carrying a review ID. Two client
 * classes expose the identical operation: one on the WSE 2 client base and one on the plain
 * ASP.NET SOAP client. Each sets its endpoint in the constructor; set Url afterwards to target
 * another host. Callers either use the blocking method or pair the Begin and End methods, passing
 * End the IAsyncResult that Begin returned.
 */
namespace Ellavio.SOA.ServiceAgent.BluePrintProcessReview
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
    /// Derives from the WSE 2 base, so outgoing and incoming messages pass through that library's
    /// filter pipeline, for example to add WS-Security headers through its request context.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="EmployeeReviews_ProcessReview_ProcessReviewPortSoap", Namespace="http://Ellavio.EmployeeReviews/")]
    public class EmployeeReviews_ProcessReview_ProcessReviewPortWse : Microsoft.Web.Services2.WebServicesClientProtocol {
        
        public EmployeeReviews_ProcessReview_ProcessReviewPortWse() {
            this.Url = "http://services-dev.example:10009/EmployeeReviews_ProcessReview_ProcessReviewPort.as" +
                "mx";
        }
        
        /// <summary>
        /// Document/literal wrapped: the request body is a wrapper element named after the
        /// operation that holds the processReview element. The reply's reviewConfirmation child
        /// becomes the single entry of the result array.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://Ellavio.EmployeeReviews/EmployeeReviews_ProcessReview_ProcessReviewPort/" +
            "ProcessReview", RequestNamespace="http://Ellavio.EmployeeReviews/", ResponseNamespace="http://Ellavio.EmployeeReviews/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("reviewConfirmation", Namespace="http://EllaVio.HRSystem")]
        public reviewConfirmation ProcessReview([System.Xml.Serialization.XmlElementAttribute(Namespace="http://EllaVio.HRSystem")] processReview processReview) {
            // Blocks until the reply arrives; a SOAP fault from the service is thrown as
            // SoapException rather than returned.
            object[] results = this.Invoke("ProcessReview", new object[] {
                        processReview});
            return ((reviewConfirmation)(results[0]));
        }
        
        /// <summary>
        /// Sends without blocking; callback runs when the call completes, and asyncState travels on
        /// the returned IAsyncResult.
        /// </summary>
        public System.IAsyncResult BeginProcessReview(processReview processReview, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ProcessReview", new object[] {
                        processReview}, callback, asyncState);
        }
        
        /// <summary>
        /// Waits for the call if it is still running and rethrows any fault it raised.
        /// </summary>
        public reviewConfirmation EndProcessReview(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((reviewConfirmation)(results[0]));
        }
    }
    
    /// <summary>
    /// Same contract as the WSE class above, but without the WSE filter pipeline.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="EmployeeReviews_ProcessReview_ProcessReviewPortSoap", Namespace="http://Ellavio.EmployeeReviews/")]
    public class EmployeeReviews_ProcessReview_ProcessReviewPort : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public EmployeeReviews_ProcessReview_ProcessReviewPort() {
            this.Url = "http://services-dev.example:10009/EmployeeReviews_ProcessReview_ProcessReviewPort.as" +
                "mx";
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://Ellavio.EmployeeReviews/EmployeeReviews_ProcessReview_ProcessReviewPort/" +
            "ProcessReview", RequestNamespace="http://Ellavio.EmployeeReviews/", ResponseNamespace="http://Ellavio.EmployeeReviews/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("reviewConfirmation", Namespace="http://EllaVio.HRSystem")]
        public reviewConfirmation ProcessReview([System.Xml.Serialization.XmlElementAttribute(Namespace="http://EllaVio.HRSystem")] processReview processReview) {
            object[] results = this.Invoke("ProcessReview", new object[] {
                        processReview});
            return ((reviewConfirmation)(results[0]));
        }
        
        public System.IAsyncResult BeginProcessReview(processReview processReview, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ProcessReview", new object[] {
                        processReview}, callback, asyncState);
        }
        
        public reviewConfirmation EndProcessReview(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((reviewConfirmation)(results[0]));
        }
    }
    
    /// <summary>
    /// Request payload; its children are unqualified, so they appear without a namespace inside the
    /// namespaced processReview element.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public class processReview {
        
        /// <summary>
        /// ID and HRRepID have no Specified flag, so they are always sent, as 0 when never set.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ID;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int HRRepID;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal SalaryChange;
        
        /// <summary>
        /// SalaryChange is sent only when this is true; with the default false the element is left
        /// out even if SalaryChange is non-zero.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SalaryChangeSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal BonusPayment;
        
        /// <summary>
        /// Same rule for BonusPayment: set BonusPayment to 500 but leave this false, and no bonus
        /// element is sent.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BonusPaymentSpecified;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public class reviewConfirmation {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ReviewID;
    }
}

/*
 * Calls a remote SaveReview SOAP operation that submits an employee review with its weighted items
 * and returns a confirmation with a review ID. A WSE 2 client and a plain SOAP client expose the
 * same call, each with a blocking method and a Begin/End pair. Unlike the other agents, both
 * constructors first look up the endpoint in the application's appSettings. They fall back to a
 * fixed address only when the key is absent.
 */
namespace Ellavio.SOA.ServiceAgent.BluePrintSaveReview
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
    [System.Web.Services.WebServiceBindingAttribute(Name="EmployeeReviews_SaveReview_SaveReviewPortSoap", Namespace="http://Ellavio.EmployeeReviews/")]
    public class EmployeeReviews_SaveReview_SaveReviewPortWse : Microsoft.Web.Services2.WebServicesClientProtocol {
        
        public EmployeeReviews_SaveReview_SaveReviewPortWse() {
            // Both clients read the same key, so one setting redirects either class.
            string urlSetting = System.Configuration.ConfigurationSettings.AppSettings["Ellavio.SOA.ServiceAgent.BluePrintSaveReview.EmployeeReviews_Save" +
                "Review_SaveReviewPort"];
            // Only a missing key triggers the fallback; an empty value is non-null and is used as
            // the Url.
            if ((urlSetting != null)) {
                // Concatenating with an empty string yields the setting's text unchanged.
                this.Url = string.Concat(urlSetting, "");
            }
            else {
                this.Url = "http://services-dev.example:10009/EmployeeReviews_SaveReview_SaveReviewPort.as" +
                    "mx";
            }
        }
        
        /// <summary>
        /// Document/literal wrapped: the saveReview element is sent inside a wrapper named after
        /// the operation, and the reply's reviewConfirmation child comes back as results[0].
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://Ellavio.EmployeeReviews/EmployeeReviews_SaveReview_SaveReviewPort/" +
            "SaveReview", RequestNamespace="http://Ellavio.EmployeeReviews/", ResponseNamespace="http://Ellavio.EmployeeReviews/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("reviewConfirmation", Namespace="http://EllaVio.HRSystem")]
        public reviewConfirmation SaveReview([System.Xml.Serialization.XmlElementAttribute(Namespace="http://EllaVio.HRSystem")] saveReview saveReview) {
            // Blocks until the reply arrives; a fault from the service is thrown as SoapException.
            object[] results = this.Invoke("SaveReview", new object[] {
                        saveReview});
            return ((reviewConfirmation)(results[0]));
        }
        
        /// <summary>
        /// Starts the call without blocking; complete it with EndSaveReview, which waits if needed
        /// and rethrows any fault.
        /// </summary>
        public System.IAsyncResult BeginSaveReview(saveReview saveReview, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SaveReview", new object[] {
                        saveReview}, callback, asyncState);
        }
        
        public reviewConfirmation EndSaveReview(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((reviewConfirmation)(results[0]));
        }
    }
    
    /// <summary>
    /// Plain SOAP client with the same configuration lookup and operation, without WSE processing.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="EmployeeReviews_SaveReview_SaveReviewPortSoap", Namespace="http://Ellavio.EmployeeReviews/")]
    public class EmployeeReviews_SaveReview_SaveReviewPort : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public EmployeeReviews_SaveReview_SaveReviewPort() {
            string urlSetting = System.Configuration.ConfigurationSettings.AppSettings["Ellavio.SOA.ServiceAgent.BluePrintSaveReview.EmployeeReviews_Save" +
                "Review_SaveReviewPort"];
            if ((urlSetting != null)) {
                this.Url = string.Concat(urlSetting, "");
            }
            else {
                this.Url = "http://services-dev.example:10009/EmployeeReviews_SaveReview_SaveReviewPort.as" +
                    "mx";
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://Ellavio.EmployeeReviews/EmployeeReviews_SaveReview_SaveReviewPort/" +
            "SaveReview", RequestNamespace="http://Ellavio.EmployeeReviews/", ResponseNamespace="http://Ellavio.EmployeeReviews/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("reviewConfirmation", Namespace="http://EllaVio.HRSystem")]
        public reviewConfirmation SaveReview([System.Xml.Serialization.XmlElementAttribute(Namespace="http://EllaVio.HRSystem")] saveReview saveReview) {
            object[] results = this.Invoke("SaveReview", new object[] {
                        saveReview});
            return ((reviewConfirmation)(results[0]));
        }
        
        public System.IAsyncResult BeginSaveReview(saveReview saveReview, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SaveReview", new object[] {
                        saveReview}, callback, asyncState);
        }
        
        public reviewConfirmation EndSaveReview(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((reviewConfirmation)(results[0]));
        }
    }
    
    /// <summary>
    /// Request payload; its children are unqualified, so they appear without a namespace inside it.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public class saveReview {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ReviewID;
        
        /// <summary>
        /// ReviewID is sent only when this is true; left false, the element is omitted and the
        /// value ignored.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReviewIDSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Employee Employee;
        
        /// <summary>
        /// A single DateTime, serialized as full date and time since no DataType is set.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime Dates;
        
        /// <summary>
        /// BonusReview, ManagerID and ManagerComments have no Specified flags. The bool and the int
        /// are always sent, while a null comments string is omitted.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool BonusReview;
        
        /// <summary>
        /// Written as Items holding one Item element per ShortItem; a null array omits Items.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ShortItem[] Items;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ManagerID;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ManagerComments;
    }
    
    /// <summary>
    /// Employee element; a null Employee on saveReview is omitted from the message.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public class Employee {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int EmployeeID;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string FirstName;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string LastName;
    }
    
    /// <summary>
    /// A distinct CLR type from the same-named confirmation classes in the other review agents,
    /// though the XML shape matches.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public class reviewConfirmation {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ReviewID;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
    public class ShortItem {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ItemID;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Description;
        
        /// <summary>
        /// Weighting is a plain int; no range and no total across items is checked here.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Weighting;
        
        /// <summary>
        /// BonusItem is always sent, false by default.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool BonusItem;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Goals;
    }
}

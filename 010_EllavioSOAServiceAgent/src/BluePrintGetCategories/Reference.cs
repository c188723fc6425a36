/*
 * Asks a remote SOAP operation for product categories, with an optional NameContains filter
 * string, and returns them as an array. Two client classes share one binding: one builds on
 * Microsoft.Web.Services2 and one on SoapHttpClientProtocol. Each has a blocking GetCategories and
 * a Begin/End pair. The reply is a ListOfCategories element whose Category children map one to one
 * onto GetCategoriesResponseCategory entries.
 */
namespace Ellavio.SOA.ServiceAgent.BluePrintGetCategories {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    using System.Web.Services.Description;
    
    
    /// <summary>
    /// The contract is the same as GetCategoriesService below; only the base class differs, and it
    /// lets the Microsoft.Web.Services2 pipeline act on the messages.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="GetCategoriesServiceSoap", Namespace="http://EllaVio.com/ProductSystem/GetCategoriesService")]
    public class GetCategoriesServiceWse : Microsoft.Web.Services2.WebServicesClientProtocol {
        public GetCategoriesServiceWse() {
            // Every call reads Url, so reassigning it after construction targets another endpoint.
            this.Url = "http://ellavio-dev:10001/getcategoriesservice.asmx";
        }

        /// <summary>
        /// The return attributes read the array from the ListOfCategories wrapper, with one
        /// Category element per entry. The parameter name CategoryQuery is the request element
        /// name, and the string passed to Invoke must match this method's name.
        /// </summary>
        [return: System.Xml.Serialization.XmlArrayItemAttribute("Category", IsNullable=false)]
        [return: System.Xml.Serialization.XmlArrayAttribute("ListOfCategories")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://EllaVio.com/ProductSystem/GetCategoriesService/GetCategories", RequestNamespace="http://EllaVio.com/ProductSystem/GetCategoriesService", ResponseNamespace="http://EllaVio.com/ProductSystem/GetCategoriesService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GetCategoriesResponseCategory[] GetCategories(GetCategoriesRequest CategoryQuery) {
            object[] results = this.Invoke("GetCategories", new object[] {
                        CategoryQuery});
            // The result is cast straight to the array type. If the reply has no categories, the
            // array may be empty or null, so callers should allow for both.
            return ((GetCategoriesResponseCategory[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetCategories(GetCategoriesRequest CategoryQuery, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetCategories", new object[] {
                        CategoryQuery}, callback, asyncState);
        }
        
        /// <summary>
        /// This must receive the IAsyncResult from BeginGetCategories, and any error of the call is
        /// thrown here.
        /// </summary>
        public GetCategoriesResponseCategory[] EndGetCategories(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((GetCategoriesResponseCategory[])(results[0]));
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="GetCategoriesServiceSoap", Namespace="http://EllaVio.com/ProductSystem/GetCategoriesService")]
    public class GetCategoriesService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        public GetCategoriesService() {
            this.Url = "http://ellavio-dev:10001/getcategoriesservice.asmx";
        }

        [return: System.Xml.Serialization.XmlArrayItemAttribute("Category", IsNullable=false)]
        [return: System.Xml.Serialization.XmlArrayAttribute("ListOfCategories")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://EllaVio.com/ProductSystem/GetCategoriesService/GetCategories", RequestNamespace="http://EllaVio.com/ProductSystem/GetCategoriesService", ResponseNamespace="http://EllaVio.com/ProductSystem/GetCategoriesService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GetCategoriesResponseCategory[] GetCategories(GetCategoriesRequest CategoryQuery) {
            object[] results = this.Invoke("GetCategories", new object[] {
                        CategoryQuery});
            return ((GetCategoriesResponseCategory[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetCategories(GetCategoriesRequest CategoryQuery, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetCategories", new object[] {
                        CategoryQuery}, callback, asyncState);
        }
        
        public GetCategoriesResponseCategory[] EndGetCategories(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((GetCategoriesResponseCategory[])(results[0]));
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/ProductSystem/GetCategoriesService")]
    public class GetCategoriesRequest {
        
        /// <summary>
        /// XmlChoiceIdentifier makes XmlSerializer take the element name for Item from
        /// ItemElementName. The only listed name is NameContains, so Item is written as a
        /// NameContains element, and a null Item writes no element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("NameContains", typeof(string))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public string Item;
        
        /// <summary>
        /// XmlSerializer does not write this field. It defaults to NameContains, the enum's first
        /// and only member, so it needs no setting before a call.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType ItemElementName;
    }
    
    /// <summary>
    /// IncludeInSchema false keeps this enum out of exported schemas. Its member names must match
    /// the element names allowed for Item.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/ProductSystem/GetCategoriesService", IncludeInSchema=false)]
    public enum ItemChoiceType {
        
        NameContains,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/ProductSystem/GetCategoriesService")]
    public class GetCategoriesResponseCategory {
        
        /// <summary>
        /// Id is a string here, unlike the int ids in the other service agents, so it is passed on
        /// without any numeric parsing.
        /// </summary>
        public string Id;
        
        public string Name;
        
        public string ShortDescription;
    }
}

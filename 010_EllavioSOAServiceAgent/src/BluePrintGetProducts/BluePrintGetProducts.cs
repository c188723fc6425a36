/*
 * Client proxies for the product service operation that returns a list of products for a query.
 * The call takes a GetProductsRequest and returns the product array directly, not inside a
 * response object as the single-product service does. The response element ListOfProducts holds
 * one Product element per entry. One proxy builds on WSE's WebServicesClientProtocol and the other
 * on SoapHttpClientProtocol, each with a blocking GetProducts and a Begin/End pair.
 */
namespace Ellavio.SOA.ServiceAgent.BluePrintGetProducts {
    using WSDL = Ellavio.SOA.ServiceAgent.BluePrintGetProducts;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using Microsoft.Web.Services2;
    using Microsoft.Web.Services2.Dime;
    using Microsoft.Web.Services2.Messaging;
    using Microsoft.Web.Services2.Addressing;
    using Microsoft.Web.Services2.Security;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="GetProductsServiceSoap", Namespace="http://EllaVio.com/ProductSystem/GetProductsService")]
    public class GetProductsServiceWse : Microsoft.Web.Services2.WebServicesClientProtocol {
        /// <summary>
        /// Starts at a fixed endpoint; assign Url before calling to use another host.
        /// </summary>
        public GetProductsServiceWse() {
            this.Url = "http://services-dev.example:10001/getproductsservice.asmx";
        }
        
        /// <summary>
        /// The return attributes name the ListOfProducts wrapper and its Product items. Under
        /// Wrapped style the parameter name ProductQuery is the request element name.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://EllaVio.com/ProductSystem/GetProductsService/GetProducts", RequestNamespace="http://EllaVio.com/ProductSystem/GetProductsService", ResponseNamespace="http://EllaVio.com/ProductSystem/GetProductsService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayAttribute("ListOfProducts")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("Product", IsNullable=false)]
        public GetProductsResponseProduct[] GetProducts(GetProductsRequest ProductQuery) {
            // The string must equal the method name so Invoke can find its mapping; a SOAP fault
            // surfaces as SoapException.
            object[] results = this.Invoke("GetProducts", new object[] {
                        ProductQuery});
            // Element 0 holds the whole deserialized array, cast back to its element type.
            return ((GetProductsResponseProduct[])(results[0]));
        }
        
        /// <summary>
        /// Pass the returned IAsyncResult to EndGetProducts on this same instance.
        /// </summary>
        public System.IAsyncResult BeginGetProducts(GetProductsRequest ProductQuery, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProducts", new object[] {
                        ProductQuery}, callback, asyncState);
        }
        
        /// <summary>
        /// Rethrows any failure from the asynchronous call before casting element 0.
        /// </summary>
        public GetProductsResponseProduct[] EndGetProducts(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((GetProductsResponseProduct[])(results[0]));
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="GetProductsServiceSoap", Namespace="http://EllaVio.com/ProductSystem/GetProductsService")]
    public class GetProductsService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <summary>
        /// Same call without WSE processing. Its return attributes appear in a different order from
        /// the WSE proxy's, but attribute order has no effect.
        /// </summary>
        public GetProductsService() {
            this.Url = "http://services-dev.example:10001/getproductsservice.asmx";
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://EllaVio.com/ProductSystem/GetProductsService/GetProducts", RequestNamespace="http://EllaVio.com/ProductSystem/GetProductsService", ResponseNamespace="http://EllaVio.com/ProductSystem/GetProductsService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("Product", IsNullable=false)]
        [return: System.Xml.Serialization.XmlArrayAttribute("ListOfProducts")]
        public GetProductsResponseProduct[] GetProducts(GetProductsRequest ProductQuery) {
            object[] results = this.Invoke("GetProducts", new object[] {
                        ProductQuery});
            return ((GetProductsResponseProduct[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetProducts(GetProductsRequest ProductQuery, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProducts", new object[] {
                        ProductQuery}, callback, asyncState);
        }
        
        public GetProductsResponseProduct[] EndGetProducts(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((GetProductsResponseProduct[])(results[0]));
        }
    }
}

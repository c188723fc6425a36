/*
 * Client proxies for the product service operation that fetches one product by its string ID, with
 * the request and response types. The caller sends a GetProductRequest and gets back a
 * GetProductResponse. The response carries the product's descriptions, image reference, price,
 * keywords, categories, inventory count and shipping date. One proxy derives from WSE's
 * WebServicesClientProtocol and the other from SoapHttpClientProtocol; both offer GetProduct and
 * the BeginGetProduct/EndGetProduct pair.
 */
namespace Ellavio.SOA.ServiceAgent.BluePrintGetProduct {
    using WSDL = Ellavio.SOA.ServiceAgent.BluePrintGetProduct;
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
    [System.Web.Services.WebServiceBindingAttribute(Name="GetProductServiceSoap", Namespace="http://EllaVio.com/ProductSystem/GetProductService")]
    public class GetProductServiceWse : Microsoft.Web.Services2.WebServicesClientProtocol {
        public GetProductServiceWse() {
            this.Url = "http://services-dev.example:10001/getproductservice.asmx";
        }
        
        /// <summary>
        /// Under Wrapped style the parameter name Product is the request element name, and the
        /// response element is also named Product. Renaming either side changes the message.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://EllaVio.com/ProductSystem/GetProductService/GetProduct", RequestNamespace="http://EllaVio.com/ProductSystem/GetProductService", ResponseNamespace="http://EllaVio.com/ProductSystem/GetProductService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("Product")]
        public GetProductResponse GetProduct(GetProductRequest Product) {
            // The string must equal the method name so Invoke can find its mapping; faults surface
            // as SoapException.
            object[] results = this.Invoke("GetProduct", new object[] {
                        Product});
            return ((GetProductResponse)(results[0]));
        }
        
        /// <summary>
        /// Pass the returned IAsyncResult to EndGetProduct on the same instance.
        /// </summary>
        public System.IAsyncResult BeginGetProduct(GetProductRequest Product, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProduct", new object[] {
                        Product}, callback, asyncState);
        }
        
        /// <summary>
        /// Waits if needed and rethrows any failure from the call before casting element 0.
        /// </summary>
        public GetProductResponse EndGetProduct(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((GetProductResponse)(results[0]));
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="GetProductServiceSoap", Namespace="http://EllaVio.com/ProductSystem/GetProductService")]
    public class GetProductService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <summary>
        /// Same operation and endpoint without WSE message processing.
        /// </summary>
        public GetProductService() {
            this.Url = "http://services-dev.example:10001/getproductservice.asmx";
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://EllaVio.com/ProductSystem/GetProductService/GetProduct", RequestNamespace="http://EllaVio.com/ProductSystem/GetProductService", ResponseNamespace="http://EllaVio.com/ProductSystem/GetProductService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("Product")]
        public GetProductResponse GetProduct(GetProductRequest Product) {
            object[] results = this.Invoke("GetProduct", new object[] {
                        Product});
            return ((GetProductResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginGetProduct(GetProductRequest Product, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProduct", new object[] {
                        Product}, callback, asyncState);
        }
        
        public GetProductResponse EndGetProduct(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((GetProductResponse)(results[0]));
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/ProductSystem/GetProductService")]
    public class GetProductRequest {
        /// <summary>
        /// IDs in this service are strings, unlike the int IDs of the HR and security types, and
        /// are sent exactly as given.
        /// </summary>
        public string Id;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/ProductSystem/GetProductService")]
    public class GetProductResponseCategory {
        public string Id;
        
        public string Name;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/ProductSystem/GetProductService")]
    public class GetProductResponse {
        public string Id;
        
        public string Name;
        
        public string ShortDescription;
        
        public string LongDescription;
        
        public string LargeImageUrl;

        public string LargeImageAltText;

        /// <summary>
        /// A decimal value type, so a response that lacks Price reads as 0.
        /// </summary>
        public decimal Price;
        
        /// <summary>
        /// A Keywords wrapper with one Keyword element per entry; null entries are not written.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("Keyword", IsNullable=false)]
        public string[] Keywords;

        /// <summary>
        /// A Categories wrapper holds one Category element per entry, each with its own string Id
        /// and Name.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("Category", IsNullable=false)]
        public GetProductResponseCategory[] Categories;
        
        /// <summary>
        /// Reads as 0 when the element is absent.
        /// </summary>
        public int Inventory;
        
        /// <summary>
        /// Sent as xs:date, so only the calendar date travels. A value holding an afternoon time is
        /// written as just its day and reads back at midnight of that day.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime ShippingDate;
    }
}

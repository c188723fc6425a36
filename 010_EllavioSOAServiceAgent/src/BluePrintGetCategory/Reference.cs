/*
 * Client for the category lookup service. GetCategory wraps a GetCategoryRequest holding a
 * category Id in a document/literal SOAP call and returns the GetCategoryResponse, whose
 * ParentCategory carries the Id of the category above it. The request and response classes are
 * plain field holders that XmlSerializer maps to elements of the service namespace.
 */
namespace Ellavio.SOA.ServiceAgent.BluePrintGetCategory {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    using System.Web.Services.Description;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="GetCategoryServiceSoap", Namespace="http://EllaVio.com/ProductSystem/GetCategoryService")]
    public class GetCategoryService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        public GetCategoryService() {
            // This is only the default endpoint, and callers may change Url before calling. For
            // example, UrlConverter.UpdateUrl can swap in another scheme, host and port while
            // keeping this path.
            this.Url = "http://ellavio-dev:10001/getcategoryservice.asmx";
        }

        [return: System.Xml.Serialization.XmlElementAttribute("Category")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://EllaVio.com/ProductSystem/GetCategoryService/GetCategory", RequestNamespace="http://EllaVio.com/ProductSystem/GetCategoryService", ResponseNamespace="http://EllaVio.com/ProductSystem/GetCategoryService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GetCategoryResponse GetCategory(GetCategoryRequest CategoryQuery) {
            // Invoke finds the SOAP attributes by this method name, so the string must follow any
            // rename. results[0] is the deserialized Category element.
            object[] results = this.Invoke("GetCategory", new object[] {
                        CategoryQuery});
            return ((GetCategoryResponse)(results[0]));
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/ProductSystem/GetCategoryService")]
    public class GetCategoryRequest {
        
        /// <summary>
        /// A null Id leaves the Id element out of the request.
        /// </summary>
        public string Id;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/ProductSystem/GetCategoryService")]
    public class GetCategoryResponse {
        
        public string LongDescription;
        
        public GetCategoryResponseParentCategory ParentCategory;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/ProductSystem/GetCategoryService")]
    public class GetCategoryResponseParentCategory {
        
        public string Id;
    }
}

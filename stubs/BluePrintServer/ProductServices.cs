// Stands in for the product system's web services: GetCategories, GetCategory, GetProducts, GetProduct.
using System;
using System.Linq;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Linq;
using System.Xml.Serialization;
using Ellavio.SOA.ServiceAgent.BluePrintGetCategories;
using Ellavio.SOA.ServiceAgent.BluePrintGetCategory;
using Ellavio.SOA.ServiceAgent.BluePrintGetProduct;
using Ellavio.SOA.ServiceAgent.BluePrintGetProducts;

namespace BluePrintServer
{
    static class Catalog
    {
        public static XElement Find(string section, string id) { return Data.All(section).FirstOrDefault(e => (string)e.Attribute("Id") == id); }

        public static bool NameHas(XElement e, string text) { return ((string)e.Attribute("Name")).IndexOf(text ?? "", StringComparison.OrdinalIgnoreCase) >= 0; }
    }

    [WebService(Namespace = "http://EllaVio.com/ProductSystem/GetCategoriesService")]
    [WebServiceBinding(Name = "GetCategoriesServiceSoap", Namespace = "http://EllaVio.com/ProductSystem/GetCategoriesService")]
    public class GetCategoriesService : WebService
    {
        /// <summary>The categories whose name holds the text (all for "").</summary>
        [WebMethod]
        [SoapDocumentMethod("http://EllaVio.com/ProductSystem/GetCategoriesService/GetCategories", RequestNamespace = "http://EllaVio.com/ProductSystem/GetCategoriesService", ResponseNamespace = "http://EllaVio.com/ProductSystem/GetCategoriesService", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlArray("ListOfCategories"), XmlArrayItem("Category", IsNullable = false)]
        public GetCategoriesResponseCategory[] GetCategories(GetCategoriesRequest CategoryQuery)
        {
            return Data.All("Categories").Where(c => Catalog.NameHas(c, CategoryQuery.Item)).Select(Data.Read<GetCategoriesResponseCategory>).ToArray();
        }
    }

    [WebService(Namespace = "http://EllaVio.com/ProductSystem/GetCategoryService")]
    [WebServiceBinding(Name = "GetCategoryServiceSoap", Namespace = "http://EllaVio.com/ProductSystem/GetCategoryService")]
    public class GetCategoryService : WebService
    {
        /// <summary>A category's long description and parent; nothing for an unknown id.</summary>
        [WebMethod]
        [SoapDocumentMethod("http://EllaVio.com/ProductSystem/GetCategoryService/GetCategory", RequestNamespace = "http://EllaVio.com/ProductSystem/GetCategoryService", ResponseNamespace = "http://EllaVio.com/ProductSystem/GetCategoryService", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("Category")]
        public GetCategoryResponse GetCategory(GetCategoryRequest CategoryQuery)
        {
            XElement c = Catalog.Find("Categories", CategoryQuery.Id);
            if (c == null)
                return null;
            GetCategoryResponse category = Data.Read<GetCategoryResponse>(c);
            if (c.Attribute("ParentId") != null)
                category.ParentCategory = new GetCategoryResponseParentCategory { Id = (string)c.Attribute("ParentId") };
            return category;
        }
    }

    [WebService(Namespace = "http://EllaVio.com/ProductSystem/GetProductsService")]
    [WebServiceBinding(Name = "GetProductsServiceSoap", Namespace = "http://EllaVio.com/ProductSystem/GetProductsService")]
    public class GetProductsService : WebService
    {
        /// <summary>The category's products whose name holds NameContains.</summary>
        [WebMethod]
        [SoapDocumentMethod("http://EllaVio.com/ProductSystem/GetProductsService/GetProducts", RequestNamespace = "http://EllaVio.com/ProductSystem/GetProductsService", ResponseNamespace = "http://EllaVio.com/ProductSystem/GetProductsService", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlArray("ListOfProducts"), XmlArrayItem("Product", IsNullable = false)]
        public GetProductsResponseProduct[] GetProducts(GetProductsRequest ProductQuery)
        {
            return Data.All("Products").Where(p => p.Elements("Category").Any(c => (string)c.Attribute("Id") == ProductQuery.CategoryId) && Catalog.NameHas(p, ProductQuery.NameContains))
                .Select(Data.Read<GetProductsResponseProduct>).ToArray();
        }
    }

    [WebService(Namespace = "http://EllaVio.com/ProductSystem/GetProductService")]
    [WebServiceBinding(Name = "GetProductServiceSoap", Namespace = "http://EllaVio.com/ProductSystem/GetProductService")]
    public class GetProductService : WebService
    {
        /// <summary>A product with its keywords and categories (no Keywords element for a product without any);
        /// nothing for an unknown id.</summary>
        [WebMethod]
        [SoapDocumentMethod("http://EllaVio.com/ProductSystem/GetProductService/GetProduct", RequestNamespace = "http://EllaVio.com/ProductSystem/GetProductService", ResponseNamespace = "http://EllaVio.com/ProductSystem/GetProductService", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("Product")]
        public GetProductResponse GetProduct(GetProductRequest Product)
        {
            XElement p = Catalog.Find("Products", Product.Id);
            if (p == null)
                return null;
            GetProductResponse product = Data.Read<GetProductResponse>(p);
            if (p.Elements("Keyword").Any())
                product.Keywords = p.Elements("Keyword").Select(k => k.Value).ToArray();
            product.Categories = p.Elements("Category").Select(c => Data.Read<GetProductResponseCategory>(Catalog.Find("Categories", (string)c.Attribute("Id")))).ToArray();
            return product;
        }
    }
}

/*
 * Fetches a category's products from a remote product web service, then calls a detail service
 * once per product, and builds a ProductInfo dataset from both answers. GetProducts takes its
 * RequestInfo from the incoming ReferenceCacheDataPayload and reads the category id from it. It
 * records the dataset or the failure on that same request and returns it inside the payload. Each
 * service object is created per call, uses the process's default credentials, and has its URL
 * rebuilt from the configured product-system server.
 */
using System;
using Ellavio.Common;
using System.Diagnostics;
using System.Net;
using System.Web;
using System.Web.Services;
using Ellavio.SOA.ServiceAgent.BluePrintGetProduct;
using Ellavio.SOA.ServiceAgent.BluePrintGetProducts;
using Microsoft.ApplicationBlocks.SmartClient.Offline;

namespace Ellavio.SOA.ServiceAgent
{
	public class ProductOnlineProxy
	{
		/// <summary>
		/// Read once in the constructor; every service call takes its server URL from this
		/// configuration.
		/// </summary>
		SystemConfigurationInfo sysConfigInstance;

		public ProductOnlineProxy() 
		{
			sysConfigInstance = SystemConfigurationInfo.Instance; 
		}

		public Payload GetProducts(Payload refPayload)
		{
			RequestInfo request = null;
			// The request travels inside the payload's data definition, so the payload must be a
			// ReferenceCacheDataPayload.
			ReferenceCacheDataPayload payloadToReturn = refPayload as ReferenceCacheDataPayload;
			
			try
			{
				Trace.WriteLine("GetProducts Proxy Called");

				request = (RequestInfo)payloadToReturn.DataDefinition.AssociatedRequestData;

				GetProductsService soaService = new GetProductsService();

				soaService.Credentials = CredentialCache.DefaultCredentials;
				// The service's built-in URL and the configured product-system server are both
				// passed to UrlConverter.UpdateUrl, and its result is the URL that is called.
				soaService.Url = UrlConverter.UpdateUrl(soaService.Url, sysConfigInstance.GetServerUrl(DefaultSystemIndentifiers.ProductSystem));
				GetProductsRequest soaServiceParams = new GetProductsRequest();

				// Index 0 holds the category id, which is where ProductServiceAgent.GetProducts
				// puts it.
				soaServiceParams.CategoryId = (string) request.Arguments[0];
				soaServiceParams.NameContains = "";
				soaServiceParams.Keywords = null;
				soaServiceParams.Price = new GetProductsRequestPrice();
				// With both Specified flags false, the XML serializer leaves out the price bounds,
				// so only the category id narrows the search.
				soaServiceParams.Price.MaximumSpecified = false;
				soaServiceParams.Price.MinimumSpecified = false;
				
				System.Diagnostics.Trace.WriteLine("Calling SOA for products");
				GetProductsResponseProduct[] products = soaService.GetProducts(soaServiceParams);
				// Each detail call happens inside this method, so a list of 5 products makes 6
				// service calls in all.
				ProductInfo productInfo = GetProductInfoFromResponse(products, request);
				request.Results = productInfo;
				request.Success = true;
				
				System.Diagnostics.Trace.WriteLine("GetProducts Proxy exiting successfully");
			}
			catch(Exception ex)
			{
				// Any exception from either service or from building the dataset ends here. The
				// request still goes back through the payload, with Success false and the
				// exception text as FailureReason.
				request.Success = false;
				request.FailureReason = ex.Message;
				System.Diagnostics.Trace.WriteLine("GetProducts Proxy exiting with failure: " + ex.Message);
			}

			// Runs on both the success path and the failure path, so the caller always gets the
			// updated request back.
			payloadToReturn.UpdateDataToReturn(request);
			return payloadToReturn;
		}

		private ProductInfo GetProductInfoFromResponse(GetProductsResponseProduct[] response, RequestInfo request)
		{
			ProductInfo ds = null;

			// A failure part way through, such as a failed detail call, reaches GetProducts, which
			// marks the request failed.
			ds = new ProductInfo();

			// A single Products row is the parent of every Product row added below.
			ProductInfo.ProductsRow productsRow = ds.Products.NewProductsRow();
			ds.Products.AddProductsRow(productsRow);

			foreach(GetProductsResponseProduct responseProduct in response)
			{
				ProductInfo.ProductRow productRow = ds.Product.NewProductRow();

				productRow.ProductsRow = productsRow;

				productRow.Id = responseProduct.Id;
				productRow.Name = responseProduct.Name;
				productRow.ShortDescription = responseProduct.ShortDescription;
				productRow.Price = responseProduct.Price;            
				// The row's descriptive fields come from the list response, while the long
				// description, inventory and shipping date come from this per-product detail call.
				GetProductResponse productDetail = GetProductInfo(productRow.Id, request);
				productRow.LongDescription = productDetail.LongDescription;
				productRow.Inventory = productDetail.Inventory;
				productRow.ShippingDate = productDetail.ShippingDate;

				ds.Product.AddProductRow(productRow);

				// set up keywords info
				ProductInfo.KeywordsRow keywordsRow = ds.Keywords.NewKeywordsRow();
				// Each product gets exactly one Keywords row and one Categories row, even when it
				// has no keywords or categories.
				keywordsRow.ProductRow = productRow;
				ds.Keywords.AddKeywordsRow(keywordsRow);
				
				// A product without keywords or categories comes without their element.
				foreach(string keyword in productDetail.Keywords ?? new string[0])
				{
					ProductInfo.KeywordRow keywordRow = ds.Keyword.NewKeywordRow();
					keywordRow.Word = keyword;
					keywordRow.KeywordsRow = keywordsRow;
					ds.Keyword.AddKeywordRow(keywordRow);
				}

				// set up categories info
				ProductInfo.CategoriesRow categoriesRow = ds.Categories.NewCategoriesRow();
				categoriesRow.ProductRow = productRow;
				ds.Categories.AddCategoriesRow(categoriesRow);
				
				foreach (GetProductResponseCategory category in productDetail.Categories ?? new GetProductResponseCategory[0])
				{
					ProductInfo.CategoryRow categoryRow = ds.Category.NewCategoryRow();
					categoryRow.ID = category.Id;
					categoryRow.Name = category.Name;
					categoryRow.CategoriesRow = categoriesRow;
					ds.Category.AddCategoryRow(categoryRow);
				}
			}

			return ds;
		}

		/// <summary>
		/// A failure of the detail service is thrown to the caller.
		/// </summary>
		private GetProductResponse GetProductInfo(string productId, RequestInfo request)
		{
			GetProductResponse getProductResponse = null;
			
			GetProductService detailsService = new GetProductService();
			detailsService.Credentials = CredentialCache.DefaultCredentials;
			detailsService.Url = UrlConverter.UpdateUrl(detailsService.Url, sysConfigInstance.GetServerUrl(DefaultSystemIndentifiers.ProductSystem));

			GetProductRequest detailsServiceParams = new GetProductRequest();
			detailsServiceParams.Id = productId;

			// Calling ToString on a string returns the same text, so the trace shows the product
			// id unchanged.
			System.Diagnostics.Trace.WriteLine("Calling SOA for product - " + productId.ToString(System.Globalization.CultureInfo.CurrentCulture.NumberFormat));
			getProductResponse = detailsService.GetProduct(detailsServiceParams);      

			return getProductResponse;
		}
	}
}

/*
 * Fetches the full category list from the product system's SOA services and turns it into a
 * CategoryInfo data set for the offline reference cache. GetCategories is the proxy method named
 * in a request's proxy context. It takes the RequestInfo from the incoming reference payload and
 * calls the categories service once. It then calls the single-category service for each returned
 * category to add a long description and parent ID. The result or the failure is written onto that
 * same RequestInfo, which goes back on the payload for the service agent's callback.
 */
using System;
using Microsoft.ApplicationBlocks.SmartClient.Offline;
using Ellavio.SOA.ServiceAgent.BluePrintGetCategories;
using Ellavio.SOA.ServiceAgent.BluePrintGetCategory;
using Ellavio.Common;
using System.Diagnostics;
using System.Net;

namespace Ellavio.SOA.ServiceAgent
{
    public class CategoryOnlineProxy
    {
        SystemConfigurationInfo config;

        public CategoryOnlineProxy()
        {
            config = SystemConfigurationInfo.Instance;
        }


        public Payload GetCategories(Payload refPayload)
        {
            RequestInfo requestInfo = null;

            ReferenceCacheDataPayload refCachePayload = refPayload as ReferenceCacheDataPayload;

            try
            {
                Trace.WriteLine("GetCategories Proxy Called");
                // This is the RequestInfo the agent attached to the data definition; results and
                // status are written back onto this object rather than returned separately.
                requestInfo = (RequestInfo)(refCachePayload.DataDefinition.AssociatedRequestData);

                GetCategoriesService service = new GetCategoriesService();
                service.Credentials = CredentialCache.DefaultCredentials;
                // The endpoint is rebuilt from the client's compiled-in URL and the configured
                // product system server URL, so each call follows current configuration.
                service.Url = UrlConverter.UpdateUrl(service.Url, config.GetServerUrl(DefaultSystemIndentifiers.ProductSystem));

                GetCategoriesRequest categoriesRequest = new GetCategoriesRequest();

                categoriesRequest.ItemElementName = ItemChoiceType.NameContains;
                categoriesRequest.Item = "";
                Trace.WriteLine("Calling SOA for categories");
                // Any exception from here on, including one from a per-category call, lands in the
                // catch below and fails the whole request.
                GetCategoriesResponseCategory[] response = service.GetCategories(categoriesRequest);

                CategoryInfo catInfo = GetCategoryInfoFromResponse(response,requestInfo);

                requestInfo.Results = catInfo;
                requestInfo.Success = true;
                Trace.WriteLine("GetCategories Proxy exiting successfully");
            }
            catch (Exception ex)
            {
                // A failure is not rethrown; the agent learns of it through Success and
                // FailureReason on the returned payload.
                requestInfo.Success = false;
                requestInfo.FailureReason = ex.Message;
                Trace.WriteLine("GetCategories Proxy exiting with failure: " + ex.Message);
            }

            // Runs after success and failure alike, so the payload always carries the RequestInfo
            // back.
            refCachePayload.UpdateDataToReturn(requestInfo);

            return refCachePayload;
        }

        /// <summary>
        /// Builds one CategoryList row and hangs every category row off it; a failure partway
        /// reaches GetCategories, which marks the request failed.
        /// </summary>
        private CategoryInfo GetCategoryInfoFromResponse(GetCategoriesResponseCategory[] response, RequestInfo request)
        {
            CategoryInfo info = null;
            
            info = new CategoryInfo();
            // The single list row is added first, and every category row below is attached to it
            // as its parent.
            CategoryInfo.CategoryListRow row = info.CategoryList.NewCategoryListRow();
            info.CategoryList.AddCategoryListRow(row);

            foreach (GetCategoriesResponseCategory respCat in response)
            {
                CategoryInfo.CategoryRow cat = info.Category.NewCategoryRow();
                cat.CategoryListRow = row;
                cat.CategoryId = respCat.Id;
                cat.Name = respCat.Name;
                // Set to empty first, so that if reading or assigning the response's short
                // description throws, the empty catch leaves the row with an empty value instead
                // of aborting.
                cat.ShortDescription = "";

                try
                { cat.ShortDescription = respCat.ShortDescription;}
                catch{}

                // One extra service call per category, so n categories cost n + 1 round trips;
                // a category the service doesn't know yields null and the row keeps empty defaults.
                GetCategoryResponse getCat = GetCategoryInfo(cat.CategoryId, request);

                //Now populate with the additional services we get from getcategory
                cat.LongDescription = "";
                // These defaults are kept when getCat is null.
                cat.ParentId = "";

                if (getCat != null)
                {
                    try
                    {
                        if (getCat.LongDescription != null)
                            cat.LongDescription = getCat.LongDescription;
                    }
                    catch{}

                    // Either a missing parent object or a parent without an Id leaves ParentId
                    // empty.
                    if (getCat.ParentCategory != null && getCat.ParentCategory.Id != null)
                        cat.ParentId = getCat.ParentCategory.Id;
                    else
                        cat.ParentId = "";
                }
                try
                {
                    // A row the table rejects is only traced, so that category is missing from the
                    // result while the rest are still added.
                    info.Category.AddCategoryRow(cat);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Error adding category row for " + cat.Name + " : " +  ex.Message);
                }
            }
           
            return info;
        }

        /// <summary>
        /// Returns null for a category the service doesn't know, so one missing category does not
        /// fail the whole list; a failed call is thrown to the caller.
        /// </summary>
        private GetCategoryResponse GetCategoryInfo(string categoryId, RequestInfo request)
        {
            GetCategoryResponse response = null;

            GetCategoryService getCatService = new GetCategoryService();
            // Credentials and server URL are handled as in the list call in GetCategories,
            // repeated on a new client for every category.
            getCatService.Credentials = CredentialCache.DefaultCredentials;
            getCatService.Url = UrlConverter.UpdateUrl(getCatService.Url, config.GetServerUrl(DefaultSystemIndentifiers.ProductSystem));

            GetCategoryRequest getCatRequest = new GetCategoryRequest();
            getCatRequest.Id = categoryId;

            Trace.WriteLine("Calling SOA for category - " + categoryId.ToString(System.Globalization.CultureInfo.CurrentCulture.NumberFormat));
            response = getCatService.GetCategory(getCatRequest);
            return response;
        }
    }
}

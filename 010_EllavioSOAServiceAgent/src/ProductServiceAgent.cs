/*
 * Serves a category's product dataset from the reference-data cache. On a miss while online, it
 * sends a Retrieve request for "GetProducts" and then reads the cache again. The result of that
 * second read is whatever has been stored under the same key by then, for example by RefreshCache.
 * RefreshCache replaces the entry with the request's results, and those results expire after the
 * configured product refresh time. ClearCache removes one entry for each category listed in the
 * cached "Categories" data.
 */
using System;
using Ellavio.Common;
using System.Diagnostics;
using Microsoft.ApplicationBlocks.SmartClient.Offline;

namespace Ellavio.SOA.ServiceAgent
{
	public class ProductServiceAgent : EllavioServiceAgent 
	{
		public ProductServiceAgent() 
			: base("Ellavio.SOA.ServiceAgent.ProductOnlineProxy")
		{
		}

		private string GetCacheKey(string categoryId)
		{
			// For example, category "42" gives the key "ProductsForCategory_42"; GetProducts,
			// RefreshCache (through the request's CacheKey) and ClearCache all rely on this one
			// format.
			return "ProductsForCategory_" + categoryId;
		}

		public ProductInfo GetProducts(string callerName, string categoryId)
		{
			ProductInfo productInfo = null;
			RequestInfo request = null;

			// A null or empty category id throws ArgumentNullException.
			if(categoryId != null && categoryId.Length > 0)
			{
				string key = GetCacheKey(categoryId);
				try
				{
					lock(cacheLock)
					{
						productInfo = (ProductInfo) offlineBlockBuilderInstance.ReferenceDataCache.Retrieve(GetCacheKey(categoryId));
					}
				}
				catch
				{
					// Any failure while reading the cache is reported as CacheCorrupt, and the
					// original exception is not attached.
					throw new ServiceAgentException("CategoryCache is corrupt", null, ServiceAgentExceptionType.CacheCorrupt);
				}

				// A cache hit is returned whether or not the agent is online; the connection state
				// only matters on a miss.
				bool isOnline = loginInstance.IsOnline;

				if(productInfo == null)
				{
					if(isOnline == true)
					{
						try
						{
							request = GetRequestInfo();

							object [] arguments;

							if(isOnline == true)
							{
								arguments = new object[1];
								arguments[0] = categoryId;
								// The cache key goes into the request so the results can later be
								// stored under the same key that is read back below.
								SetRequestInfo(request, isOnline, RequestAction.Retrieve, arguments, "GetProducts", GetCacheKey(categoryId), callerName);
								RequestData(request);
							}

							lock(cacheLock)
							{
								productInfo = (ProductInfo) offlineBlockBuilderInstance.ReferenceDataCache.Retrieve(GetCacheKey(categoryId));
							}
						}
						catch(Exception ex)
						{
							throw new ServiceAgentException("GetProducts failed", ex, ServiceAgentExceptionType.ServiceFailure);
						}
						finally
						{
							// The leased request goes back to the pool on success, on failure and
							// on a null result.
							if(request != null)
								ReturnRequestInfo(request);
						}
					}
					else
					{
						// When offline and nothing is cached, the caller gets null rather than an
						// exception.
						return null;
					}
				}
			}
			else
			{
				throw new ArgumentNullException("CategoryId");
			}

			return productInfo;
		}

		public override void ClearCache(string callerName)
		{
			// ClearCache can only find product entries through the cached category list; if there
			// is no "Categories" entry, nothing is removed.
			object categoryData = offlineBlockBuilderInstance.ReferenceDataCache.Retrieve("Categories");

			if(categoryData != null)
			{
				CategoryInfo categoryInfo = (CategoryInfo) categoryData;
				string key;

				foreach(CategoryInfo.CategoryRow row in categoryInfo.Category.Rows)
				{
					try
					{
						key = GetCacheKey(row.CategoryId);
						offlineBlockBuilderInstance.ReferenceDataCache.Remove(key);
					}
					catch
					{
						//do nothing, this may mean that the category is not in the cache
					}
				}
			}
		}

		protected override void AddToCache(RequestInfo requestInfo)
		{
		}

		/// <summary>
		/// Success gives an Info message with empty text. Failure gives an Error message carrying
		/// FailureReason. The title is always empty and the category is always Product.
		/// </summary>
		protected override MessageEventArgs FormatMessage(RequestInfo requestInfo)
		{
			string title = ""; 
			string processMessage = ""; 
			RequestCategory category = RequestCategory.Product; 
			RequestAction action = requestInfo.Action; 
			int subaction = requestInfo.RequestSubAction; 
			string message;
			MessageType msgType = MessageType.Info; 
			string callerId = requestInfo.CallerId;

			if(requestInfo.Success)
			{
				message = "";
			}
			else
			{
				msgType = MessageType.Error;
				message = requestInfo.FailureReason;
			}

			MessageEventArgs args = new MessageEventArgs(title, processMessage, category, action, subaction, message, msgType, callerId);	

			return args;
		}

		protected override void UpdateCacheEntry(RequestInfo requestInfo, bool replacing)
		{
		}

		protected override void RefreshCache(RequestInfo requestInfo)
		{
			Trace.WriteLine("ProductAgent RefreshCache entered");
			if(requestInfo != null)
			{
				object resultsData = requestInfo.Results;
				
				try
				{
					// The old entry is removed first, so when the results are null the key is
					// simply left empty.
					offlineBlockBuilderInstance.ReferenceDataCache.Remove(requestInfo.CacheKey);
				}
				catch
				{
					//do nothing, the entry may not be in the cache
				}

				if(resultsData != null)
				{
					OnlineProxyContext onlineDetails = new OnlineProxyContext(requestInfo.OnlineProxyAssemblyName,
																			  requestInfo.OnlineProxyClassName,
																			  requestInfo.OnlineProxyMethodName);

					// The definition holds the key, the refresh expiration for the product system,
					// the proxy's assembly, class and method names, and the request itself.
					ReferenceDataDefinition definition = new ReferenceDataDefinition(requestInfo.CacheKey, 
																					 SystemConfigurationInfo.Instance.GetRefreshExpiration(DefaultSystemIndentifiers.ProductSystem), 
																					 onlineDetails, 
																					 requestInfo);

					try
					{
						offlineBlockBuilderInstance.ReferenceDataCache.Store(definition, resultsData);
					}
					catch(Exception ex)
					{
						// A failed store is only traced, so the next GetProducts for this key
						// misses the cache again.
						Trace.WriteLine("Error putting new employee info into the cache: " + ex.Message);
					}
				}
			}
			else
			{
				Trace.WriteLine("Request Info is null");
			}
			Trace.WriteLine("ProductAgent RefreshCache exited");
		}


	}

}

/*
 * Keeps one shared holder of the service-agent settings, created on first use of Instance, which
 * loads them from the offline reference data cache under a fixed key. The property getter reloads
 * from that cache on each read, and the setter replaces the cache entry; both update the in-memory
 * copy. The server address and refresh expiration lookups read only that copy, so they reflect the
 * last load or successful set.
 */
using System;
using Ellavio.Common;
using Microsoft.ApplicationBlocks.SmartClient.Offline;

namespace Ellavio.SOA.ServiceAgent
{
	/// <summary>
	/// Summary description for SystemConfigurationInfo.
	/// </summary>
	public class SystemConfigurationInfo
	{

		static SystemConfigurationInfo instance = null;
		
		private const string ServiceAgentConfigurationCacheKey = "ServiceAgentConfig";
		private ServiceAgentConfiguration config;
		private OfflineBlockBuilder offlineBlockBuilderInstance;

		private SystemConfigurationInfo()
		{
			offlineBlockBuilderInstance = OfflineBlockBuilder.Instance;
			config = RetrieveServiceAgentCacheEntry();
		}

		public static SystemConfigurationInfo Instance
		{
			get
			{
				if(instance == null)
					instance = new SystemConfigurationInfo();

				return instance;
			}
		}

		public ServiceAgentConfiguration ServiceAgentConfig
		{
			get
			{
				// Each read overwrites the in-memory copy; if retrieval fails it becomes null, and
				// later lookups then fall back to a null address or the default expiration.
				config = RetrieveServiceAgentCacheEntry();
				return config;
			}
			set
			{
				ServiceAgentConfiguration oldValue = config;
				try
				{
					UpdateServiceAgentCacheEntry(value);
					config = value;
				}
				catch
				{
					// The old settings stay in effect, and the caller learns they were not kept.
					config = oldValue;
					throw;
				}
			}
		}

		private static void UpdateServiceAgentCacheEntry(ServiceAgentConfiguration config) 
		{
			OfflineBlockBuilder builderInstance = OfflineBlockBuilder.Instance;
			try 
			{
				// A failed removal, such as when nothing is stored yet, is ignored so that the
				// store below still runs.
				builderInstance.ReferenceDataCache.Remove(ServiceAgentConfigurationCacheKey);
			} 
			catch 
			{
			}
			ReferenceDataDefinition cacheDefinition = new ReferenceDataDefinition(ServiceAgentConfigurationCacheKey, (OnlineProxyContext)null);
			builderInstance.ReferenceDataCache.Store(cacheDefinition, config);
		}

		private static ServiceAgentConfiguration RetrieveServiceAgentCacheEntry()
		{
			ServiceAgentConfiguration configuration = null;
			OfflineBlockBuilder builderInstance = OfflineBlockBuilder.Instance;
			try 
			{
				configuration = (ServiceAgentConfiguration)builderInstance.ReferenceDataCache.Retrieve(ServiceAgentConfigurationCacheKey);
			} 
			catch 
			{
				configuration = null;
			}
			return configuration;
		}


		public Uri GetServerUrl(string systemId)
		{
			Uri serverUrl = null;
			try
			{
				// Uses the settings as last loaded or set; with none, or for an unknown system, the
				// lookup throws and null is returned.
				ServiceAgentConfiguration.SystemInfoRow systemInfoRow = config.SystemInfo.FindBySystemId(systemId);
				UriBuilder url = new UriBuilder("http", systemInfoRow.ServerName, systemInfoRow.Port);
				serverUrl = url.Uri;

			}
			catch
			{
				serverUrl = null;
			}

			return serverUrl;
		}


		public int GetRefreshExpiration(string systemId)
		{
			// Returned whenever no settings are loaded or the system id has no cache row.
			int expiration = 30;
			try
			{
				ServiceAgentConfiguration.CacheInfoRow cacheInfoRow = config.CacheInfo.FindBySystemId(systemId);
				expiration = cacheInfoRow.CacheExpiration;

			}
			catch
			{
				// just swallow the exception and return the default 30 seconds
			}

			return expiration;
		}
	}
}

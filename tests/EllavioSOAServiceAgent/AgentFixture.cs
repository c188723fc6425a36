using System;
using System.IO;
using System.Reflection;
using Ellavio.Common;
using Ellavio.SOA.ServiceAgent;
using Xunit;

namespace Ellavio.SOA.ServiceAgent.Tests
{
    /// <summary>
    /// The service agent's singletons are shared, so its tests run one after another, with the
    /// offline block's cache and queue in a folder of their own.
    /// </summary>
    [CollectionDefinition("ServiceAgent")]
    public class ServiceAgentCollection : ICollectionFixture<AgentFixture> { }

    public class AgentFixture
    {
        public AgentFixture()
        {
            string home = Path.Combine(Path.GetTempPath(), "ellavio-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
        }

        /// <summary>
        /// Points every system of the agent's settings at this machine's port.
        /// </summary>
        public static ServiceAgentConfiguration PointAt(int port)
        {
            ServiceAgentConfiguration config = new ServiceAgentConfiguration();
            foreach (FieldInfo system in typeof(DefaultSystemIndentifiers).GetFields())
            {
                config.SystemInfo.AddSystemInfoRow((string)system.GetValue(null), "localhost", port);
                config.CacheInfo.AddCacheInfoRow((string)system.GetValue(null), 30);
            }
            SystemConfigurationInfo.Instance.ServiceAgentConfig = config;
            return config;
        }
    }
}

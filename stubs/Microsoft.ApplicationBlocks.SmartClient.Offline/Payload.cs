// Replacement of the offline application block: the agent base, contexts, payloads and data definitions.
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;

namespace Microsoft.ApplicationBlocks.SmartClient.Offline
{
    public enum ConnectionState { Online, Offline }

    /// <summary>Payloads name their agent by Guid; it comes from the type name, so a payload kept
    /// on disk reaches the same agent class after a restart. Each agent registers on construction.</summary>
    public abstract class ServiceAgent
    {
        static readonly Hashtable agents = Hashtable.Synchronized(new Hashtable());

        protected ServiceAgent()
        {
            Guid = new Guid(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(GetType().FullName)));
            agents[Guid] = this;
        }

        public Guid Guid { get; }

        public virtual void ReportError(Payload payload) { }

        internal static ServiceAgent Find(Guid guid) { return (ServiceAgent)agents[guid]; }
    }

    /// <summary>The agent's public method called back with the finished payload.</summary>
    [Serializable]
    public class ServiceAgentContext
    {
        internal string Method;
        public ServiceAgentContext(string callbackMethod) { Method = callbackMethod; }
    }

    /// <summary>The online proxy: a class with a parameterless constructor and a method taking the payload.</summary>
    [Serializable]
    public class OnlineProxyContext
    {
        internal string Assembly, Type, Method;
        public OnlineProxyContext(string assembly, string type, string method) { Assembly = assembly; Type = type; Method = method; }
    }

    [Serializable]
    public class Payload
    {
        internal OnlineProxyContext Proxy;
        internal Guid Agent;
        internal ServiceAgentContext Callback;

        public Payload(OnlineProxyContext proxy, Guid agent, ServiceAgentContext callback, object requestData)
        {
            Proxy = proxy; Agent = agent; Callback = callback; RequestData = requestData;
        }

        public object RequestData { get; }
        public object Results { get; set; }
        public Exception FailureReason { get; internal set; }
    }

    [Serializable]
    public class ReferenceCacheDataPayload : Payload
    {
        public ReferenceCacheDataPayload(Guid agent, ServiceAgentContext callback, ReferenceDataDefinition definition)
            : base(definition.Proxy, agent, callback, null) { DataDefinition = definition; }

        public ReferenceDataDefinition DataDefinition { get; }
        public void UpdateDataToReturn(object data) { Results = data; }
    }

    /// <summary>A cache key, its lifetime in minutes (0: no expiry) and where its data comes from.</summary>
    [Serializable]
    public class ReferenceDataDefinition
    {
        internal string Key;
        internal int Expiration;
        internal OnlineProxyContext Proxy;

        public ReferenceDataDefinition(string key, int expiration, OnlineProxyContext proxy, object associatedRequestData)
        {
            Key = key; Expiration = expiration; Proxy = proxy; AssociatedRequestData = associatedRequestData;
        }

        public ReferenceDataDefinition(string key, OnlineProxyContext proxy) : this(key, 0, proxy, null) { }

        public object AssociatedRequestData { get; }
    }
}

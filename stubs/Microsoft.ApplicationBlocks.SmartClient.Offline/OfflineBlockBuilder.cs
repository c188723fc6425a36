// Replacement of the offline application block: the builder, connection state, data loader,
// write queue and reference-data cache. Work runs synchronously on the caller's thread, but for the
// connection checks, which run on a timer; the queue and cache are kept in files under the user's
// application data folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;

namespace Microsoft.ApplicationBlocks.SmartClient.Offline
{
    public class OfflineBlockBuilder : IDisposable
    {
        static readonly string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SmartClientOffline");
        public static readonly OfflineBlockBuilder Instance = new OfflineBlockBuilder();

        public ConnectionManager ConnectionManager { get; } = new ConnectionManager();
        public DataLoaderManager DataLoaderManager { get; } = new DataLoaderManager();
        public PayloadConsumer PayloadConsumer { get; } = new PayloadConsumer();
        public QueueManager QueueManager { get; } = new QueueManager();
        public ReferenceDataCache ReferenceDataCache { get; } = new ReferenceDataCache();

        /// <summary>Nothing more is sent; queued payloads stay on disk.</summary>
        public void Stop() { ConnectionManager.GoOffline(); }
        public void Dispose() { Stop(); }

        internal static T Load<T>(string file) where T : new()
        {
            try { return (T)FromBytes(File.ReadAllBytes(Path.Combine(folder, file))); }
            catch { return new T(); }
        }

        internal static void Save(string file, object data)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, file), ToBytes(data));
        }

        internal static byte[] ToBytes(object data)
        {
            MemoryStream stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, data);
            return stream.ToArray();
        }

        internal static object FromBytes(byte[] bytes) { return new BinaryFormatter().Deserialize(new MemoryStream(bytes)); }

        /// <summary>Calls the proxy method with the payload, then the agent's callback; a failing
        /// proxy instead sets FailureReason and calls ReportError (Results falls back to RequestData).</summary>
        internal static void Execute(Payload payload)
        {
            ServiceAgent agent = ServiceAgent.Find(payload.Agent);
            try
            {
                OnlineProxyContext proxy = payload.Proxy;
                Assembly assembly = Array.Find(AppDomain.CurrentDomain.GetAssemblies(), a => a.GetName().Name == proxy.Assembly) ?? Assembly.Load(proxy.Assembly);
                Type type = assembly.GetType(proxy.Type, true);
                type.GetMethod(proxy.Method).Invoke(Activator.CreateInstance(type), new object[] { payload });
            }
            catch (Exception e)
            {
                payload.FailureReason = e is TargetInvocationException ? e.InnerException : e;
                payload.Results = payload.Results ?? payload.RequestData;
                agent.ReportError(payload);
                return;
            }
            agent.GetType().GetMethod(payload.Callback.Method).Invoke(agent, new object[] { payload });
        }
    }

    public class ConnectionManager
    {
        const int CheckInterval = 3000;
        readonly Timer timer;
        Uri server;

        public ConnectionManager() { timer = new Timer(Check); }

        public ConnectionState ConnectionState { get; private set; } = ConnectionState.Offline;

        /// <summary>While set, the server's host and port are checked every few seconds: a refused
        /// connection takes the state offline, an accepted one brings it back online as GoOnline
        /// does. Null stops the checks.</summary>
        public Uri Server
        {
            set
            {
                server = value;
                timer.Change(value == null ? Timeout.Infinite : CheckInterval, Timeout.Infinite);
            }
        }

        /// <summary>Raised when the state changes, whoever changes it.</summary>
        public event ConnectionStateChangedEventHandler ConnectionStateChangedEvent;

        /// <summary>Sends the payloads queued while offline, in order, before returning.</summary>
        public void GoOnline()
        {
            ChangeState(ConnectionState.Online);
            OfflineBlockBuilder.Instance.PayloadConsumer.Run();
        }

        public void GoOffline() { ChangeState(ConnectionState.Offline); }

        void Check(object state)
        {
            Uri checkedServer = server;
            if (checkedServer == null)
                return;
            bool reached;
            try
            {
                using (TcpClient client = new TcpClient())
                    reached = client.ConnectAsync(checkedServer.Host, checkedServer.Port).Wait(CheckInterval);
            }
            catch (AggregateException) { reached = false; }
            if (server != checkedServer)
                return;
            if (!reached)
                ChangeState(ConnectionState.Offline);
            else if (ConnectionState == ConnectionState.Offline)
                GoOnline();
            timer.Change(CheckInterval, Timeout.Infinite);
        }

        void ChangeState(ConnectionState state)
        {
            if (ConnectionState == state)
                return;
            ConnectionState = state;
            ConnectionStateChangedEventHandler handler = ConnectionStateChangedEvent;
            if (handler != null)
                handler(this, new ConnectionStateChangedEventArgs(state));
        }
    }

    public delegate void ConnectionStateChangedEventHandler(object sender, ConnectionStateChangedEventArgs e);

    public class ConnectionStateChangedEventArgs : EventArgs
    {
        public ConnectionStateChangedEventArgs(ConnectionState currentState) { CurrentState = currentState; }

        public ConnectionState CurrentState { get; private set; }
    }

    public class DataLoaderManager
    {
        /// <summary>The definition's associated data goes to the proxy as it is (not copied).</summary>
        public void LoadData(Guid agent, ServiceAgentContext callback, ReferenceDataDefinition definition)
        {
            OfflineBlockBuilder.Execute(new ReferenceCacheDataPayload(agent, callback, definition));
        }
    }

    public class PayloadConsumer
    {
        internal static readonly List<Payload> Queue = OfflineBlockBuilder.Load<List<Payload>>("queue.bin");
        readonly object running = new object();

        /// <summary>A copy is queued at once; online the queue is then sent.</summary>
        public void Enqueue(Payload payload)
        {
            lock (Queue)
            {
                Queue.Add((Payload)OfflineBlockBuilder.FromBytes(OfflineBlockBuilder.ToBytes(payload)));
                OfflineBlockBuilder.Save("queue.bin", Queue);
            }
            Run();
        }

        internal void Run()
        {
            lock (running)
                while (OfflineBlockBuilder.Instance.ConnectionManager.ConnectionState == ConnectionState.Online)
                {
                    Payload next;
                    lock (Queue)
                    {
                        if (Queue.Count == 0) return;
                        next = Queue[0];
                        Queue.RemoveAt(0);
                        OfflineBlockBuilder.Save("queue.bin", Queue);
                    }
                    OfflineBlockBuilder.Execute(next);
                }
        }
    }

    public class QueueManager
    {
        public int Size { get { lock (PayloadConsumer.Queue) return PayloadConsumer.Queue.Count; } }
    }

    /// <summary>Entries are kept serialized, so each Retrieve returns a fresh copy; a missing or
    /// expired key gives null.</summary>
    public class ReferenceDataCache
    {
        readonly Hashtable entries = OfflineBlockBuilder.Load<Hashtable>("cache.bin");

        public void Store(ReferenceDataDefinition definition, object data)
        {
            lock (entries)
            {
                entries[definition.Key] = new object[] { OfflineBlockBuilder.ToBytes(data), definition.Expiration > 0 ? DateTime.Now.AddMinutes(definition.Expiration) : DateTime.MaxValue };
                OfflineBlockBuilder.Save("cache.bin", entries);
            }
        }

        public object Retrieve(string key)
        {
            lock (entries)
            {
                object[] entry = (object[])entries[key];
                return entry == null || (DateTime)entry[1] < DateTime.Now ? null : OfflineBlockBuilder.FromBytes((byte[])entry[0]);
            }
        }

        public void Remove(string key)
        {
            lock (entries)
            {
                entries.Remove(key);
                OfflineBlockBuilder.Save("cache.bin", entries);
            }
        }
    }
}

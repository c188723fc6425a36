// Stands in for the COM+ host (System.EnterpriseServices.ServicedComponent). Creating a component
// goes through ServicedComponentProxy, as COM+ interposes on every serviced component: the
// component is activated when handed out and deactivated by Dispose, and each call passes on to
// it. For an [EventClass] the proxy delivers each call of its interfaces to every transient
// subscription of that class and interface in the catalog instead, on the caller's thread; a
// call from another thread goes to a subscriber through the synchronization context it subscribed
// from (a window's message loop), if it had one, without the caller waiting.
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using System.Threading;
using NetComAdmin;

namespace System.EnterpriseServices
{
    [ServicedComponentProxy]
    public abstract class ServicedComponent : ContextBoundObject, IDisposable
    {
        protected internal virtual void Activate() { }

        protected internal virtual void Deactivate() { }

        public void Dispose()
        {
            Deactivate();
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    sealed class ServicedComponentProxyAttribute : ProxyAttribute
    {
        public override MarshalByRefObject CreateInstance(Type serverType)
        {
            return (MarshalByRefObject)new ServicedComponentProxy(serverType).GetTransparentProxy();
        }
    }

    sealed class ServicedComponentProxy : RealProxy
    {
        readonly ServicedComponent component;
        readonly bool isEventClass;

        public ServicedComponentProxy(Type serverType) : base(serverType)
        {
            component = (ServicedComponent)FormatterServices.GetUninitializedObject(serverType);
            isEventClass = serverType.IsDefined(typeof(EventClassAttribute), true);
        }

        public override IMessage Invoke(IMessage msg)
        {
            if (msg is IConstructionCallMessage)
            {
                component.GetType().GetConstructor(Type.EmptyTypes).Invoke(component, null);
                if (!isEventClass)
                    component.Activate();
                return new ConstructionReturnMessage();
            }
            IMethodCallMessage call = (IMethodCallMessage)msg;
            if (isEventClass && Fire(call))
                return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
            return RemotingServices.ExecuteMessage(component, call);
        }

        /// <summary>Calls the event method on each subscriber; false if it is no event method.</summary>
        bool Fire(IMethodCallMessage call)
        {
            Type eventClass = component.GetType();
            foreach (Type sink in eventClass.GetInterfaces())
            {
                InterfaceMapping map = eventClass.GetInterfaceMap(sink);
                int index = Array.IndexOf(map.TargetMethods, (MethodInfo)call.MethodBase);
                if (index < 0)
                    continue;
                ICatalogCollection subscriptions = (ICatalogCollection)new COMAdminCatalogClass().GetCollection("TransientSubscriptions");
                subscriptions.Populate();
                for (int i = 0; i < subscriptions.Count; i++)
                {
                    ICatalogObject subscription = (ICatalogObject)subscriptions[i];
                    if ((string)subscription.get_Value("EventCLSID") == "{" + eventClass.GUID + "}"
                        && (string)subscription.get_Value("InterfaceID") == "{" + sink.GUID + "}")
                    {
                        SynchronizationContext apartment = (SynchronizationContext)subscription.get_Value("SubscriberContext");
                        MethodInfo method = map.InterfaceMethods[index];
                        object subscriber = subscription.get_Value("SubscriberInterface");
                        if (apartment == null || subscription.get_Value("SubscriberThread") == Thread.CurrentThread)
                            method.Invoke(subscriber, call.Args);
                        else
                            apartment.Post(delegate { method.Invoke(subscriber, call.Args); }, null);
                    }
                }
                return true;
            }
            return false;
        }
    }

    /// <summary>The answer to a construction call (Mono reads its out arguments, none here).</summary>
    sealed class ConstructionReturnMessage : ReturnMessage, IConstructionReturnMessage
    {
        public ConstructionReturnMessage() : base(null, null, 0, null, null) { }

        object[] IMethodReturnMessage.OutArgs { get { return new object[0]; } }
    }
}

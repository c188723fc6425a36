// Stands in for the COM+ attributes of System.EnterpriseServices: here they only mark the classes
// (the proxy in ServicedComponent.cs reads EventClass).
namespace System.EnterpriseServices
{
    public enum TransactionOption { Disabled = 0 }

    public enum SynchronizationOption { Disabled = 0 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ObjectPoolingAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public int MinPoolSize { get; set; }
        public int MaxPoolSize { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class EventClassAttribute : Attribute
    {
        public bool FireInParallel { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class EventTrackingEnabledAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TransactionAttribute : Attribute
    {
        /// <summary>
        /// The options passed to this attribute and the two below are dropped in this stub, while
        /// the real attributes keep them in a Value property.
        /// </summary>
        public TransactionAttribute(TransactionOption val) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JustInTimeActivationAttribute : Attribute
    {
        public JustInTimeActivationAttribute(bool val) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SynchronizationAttribute : Attribute
    {
        public SynchronizationAttribute(SynchronizationOption val) { }
    }
}

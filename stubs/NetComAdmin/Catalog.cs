// Stands in for NetComAdmin, the interop assembly of the COM+ admin catalog: one store per
// process of named collections (TransientSubscriptions, Applications). Adds and removals on a
// collection count only after SaveChanges; Populate reads what is saved. A subscriber set into
// the catalog keeps its apartment, as COM marshals an interface pointer: the thread that set it
// and that thread's synchronization context (SubscriberThread, SubscriberContext).
using System.Collections;
using System.Threading;

namespace NetComAdmin
{
    public interface ICOMAdminCatalog
    {
        object GetCollection(string bstrCollName);
    }

    public interface ICatalogCollection
    {
        object Add();
        void Populate();
        int Count { get; }
        object this[int lIndex] { get; }
        void Remove(int lIndex);
        int SaveChanges();
    }

    public interface ICatalogObject
    {
        object Name { get; }
        object get_Value(string bstrPropName);
        void set_Value(string bstrPropName, object value);
    }

    public class COMAdminCatalogClass : ICOMAdminCatalog
    {
        static readonly Hashtable collections = new Hashtable();

        public object GetCollection(string bstrCollName)
        {
            lock (collections)
            {
                if (collections[bstrCollName] == null)
                    collections[bstrCollName] = new ArrayList();
                return new CatalogCollection((ArrayList)collections[bstrCollName]);
            }
        }
    }

    class CatalogCollection : ICatalogCollection
    {
        readonly ArrayList saved, items = new ArrayList(), added = new ArrayList(), removed = new ArrayList();

        public CatalogCollection(ArrayList saved) { this.saved = saved; }

        public object Add()
        {
            CatalogObject item = new CatalogObject();
            items.Add(item);
            added.Add(item);
            return item;
        }

        public void Populate()
        {
            lock (saved)
            {
                items.Clear();
                items.AddRange(saved);
            }
            added.Clear();
            removed.Clear();
        }

        public int Count { get { return items.Count; } }

        public object this[int lIndex] { get { return items[lIndex]; } }

        public void Remove(int lIndex)
        {
            removed.Add(items[lIndex]);
            added.Remove(items[lIndex]);
            items.RemoveAt(lIndex);
        }

        public int SaveChanges()
        {
            int changes = added.Count + removed.Count;
            lock (saved)
            {
                foreach (object item in removed)
                    saved.Remove(item);
                saved.AddRange(added);
            }
            added.Clear();
            removed.Clear();
            return changes;
        }
    }

    class CatalogObject : ICatalogObject
    {
        readonly Hashtable values = new Hashtable();

        public object Name { get { return values["Name"]; } }
        public object get_Value(string bstrPropName) { return values[bstrPropName]; }
        public void set_Value(string bstrPropName, object value)
        {
            values[bstrPropName] = value;
            if (bstrPropName == "SubscriberInterface")
            {
                values["SubscriberThread"] = Thread.CurrentThread;
                values["SubscriberContext"] = SynchronizationContext.Current;
            }
        }
    }
}

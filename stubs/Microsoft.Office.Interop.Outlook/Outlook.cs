// Stands in for Outlook's object model (Microsoft.Office.Interop.Outlook), with the members the
// Ellavio add-in uses. One Application holds a mailbox store in memory: its root with Inbox and
// Deleted Items, folders made under it, and the items saved in them, found again by EntryID.
// As in Outlook, an item from Items.Add is stored by its first Save, which raises the folder's
// ItemAdd; later saves raise ItemChange and Delete raises ItemRemove.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlDefaultFolders { olFolderDeletedItems = 3, olFolderInbox = 6, olFolderTasks = 13 }

    public enum OlItemType { olTaskItem = 3 }

    public enum OlUserPropertyType { olText = 1 }

    public enum OlTaskStatus { olTaskNotStarted = 0, olTaskInProgress = 1, olTaskComplete = 2, olTaskWaiting = 3, olTaskDeferred = 4 }

    public delegate void ItemsEvents_ItemAddEventHandler(object Item);
    public delegate void ItemsEvents_ItemChangeEventHandler(object Item);
    public delegate void ItemsEvents_ItemRemoveEventHandler();

    public class Application
    {
        readonly NameSpace session;
        readonly Explorer explorer = new Explorer();

        public Application()
        {
            session = new NameSpace(this);
            explorer.CurrentFolder = session.GetDefaultFolder(OlDefaultFolders.olFolderInbox);
        }

        public NameSpace GetNamespace(string Type) { return session; }

        public Explorer ActiveExplorer() { return explorer; }
    }

    public class NameSpace
    {
        readonly Hashtable defaultFolders = new Hashtable();
        internal readonly Hashtable items = new Hashtable();
        int lastEntryId;

        internal NameSpace(Application application)
        {
            MAPIFolder mailbox = new MAPIFolder(application, this, null, "Mailbox");
            defaultFolders[OlDefaultFolders.olFolderInbox] = mailbox.Folders.Add("Inbox");
            defaultFolders[OlDefaultFolders.olFolderDeletedItems] = mailbox.Folders.Add("Deleted Items");
        }

        internal string NewEntryId() { return (++lastEntryId).ToString("X24"); }

        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType) { return (MAPIFolder)defaultFolders[FolderType]; }

        public object GetItemFromID(string EntryIDItem, object EntryIDStore)
        {
            if (!items.ContainsKey(EntryIDItem))
                throw new COMException("The item could not be found.");
            return items[EntryIDItem];
        }
    }

    public class MAPIFolder
    {
        readonly MAPIFolder parent;

        internal MAPIFolder(Application application, NameSpace session, MAPIFolder parent, string name)
        {
            Application = application;
            Session = session;
            this.parent = parent;
            Name = name;
            EntryID = session.NewEntryId();
            Folders = new Folders(this);
            Items = new Items(this);
        }

        public Application Application { get; }
        public NameSpace Session { get; }
        public object Parent { get { return parent; } }
        public string Name { get; }
        public string EntryID { get; }
        public string FolderPath { get { return parent == null ? @"\\" + Name : parent.FolderPath + @"\" + Name; } }
        public Folders Folders { get; }
        public Items Items { get; }
        public string WebViewURL { get; set; } = "";
        public bool WebViewOn { get; set; }
    }

    public class Folders : IEnumerable
    {
        readonly MAPIFolder owner;
        readonly ArrayList folders = new ArrayList();

        internal Folders(MAPIFolder owner) { this.owner = owner; }

        public int Count { get { return folders.Count; } }

        /// <summary>The subfolder of that name; as in Outlook, asking for one that is absent throws.</summary>
        public MAPIFolder this[object Index]
        {
            get
            {
                foreach (MAPIFolder folder in folders)
                    if (folder.Name == (string)Index)
                        return folder;
                throw new COMException("The folder " + Index + " could not be found.");
            }
        }

        public MAPIFolder Add(string Name, object Type = null)
        {
            MAPIFolder folder = new MAPIFolder(owner.Application, owner.Session, owner, Name);
            folders.Add(folder);
            return folder;
        }

        public IEnumerator GetEnumerator() { return folders.ToArray().GetEnumerator(); }
    }

    public class Items : IEnumerable
    {
        internal readonly MAPIFolder folder;
        internal readonly ArrayList saved = new ArrayList();

        internal Items(MAPIFolder folder) { this.folder = folder; }

        public event ItemsEvents_ItemAddEventHandler ItemAdd;
        public event ItemsEvents_ItemChangeEventHandler ItemChange;
        public event ItemsEvents_ItemRemoveEventHandler ItemRemove;

        /// <summary>A new item of the folder, not stored until it is saved.</summary>
        public object Add(object Type) { return new TaskItem(this); }

        public IEnumerator GetEnumerator() { return saved.ToArray().GetEnumerator(); }

        internal void Saved(TaskItem item)
        {
            if (item.EntryID == null)
            {
                item.EntryID = folder.Session.NewEntryId();
                saved.Add(item);
                folder.Session.items[item.EntryID] = item;
                ItemAdd?.Invoke(item);
            }
            else
                ItemChange?.Invoke(item);
        }

        internal void Deleted(TaskItem item)
        {
            saved.Remove(item);
            folder.Session.items.Remove(item.EntryID);
            ItemRemove?.Invoke();
        }
    }

    public class TaskItem
    {
        readonly Items items;
        static readonly DateTime None = new DateTime(4501, 1, 1);

        internal TaskItem(Items items) { this.items = items; }

        public string EntryID { get; internal set; }
        public string Subject { get; set; } = "";
        public string Body { get; set; } = "";
        public DateTime DueDate { get; set; } = None;
        public DateTime DateCompleted { get; set; } = None;
        public OlTaskStatus Status { get; set; }
        public UserProperties UserProperties { get; } = new UserProperties();

        public void Save() { items.Saved(this); }

        /// <summary>Takes the item out of its folder (Outlook would move it to Deleted Items).</summary>
        public void Delete() { items.Deleted(this); }

        /// <summary>Would open the item's window for the user to fill in and save.</summary>
        public void Display(object Modal) { }
    }

    public class UserProperties
    {
        readonly Hashtable properties = new Hashtable();

        public UserProperty Add(string Name, OlUserPropertyType Type, object AddToFolderFields, object DisplayFormat)
        {
            return (UserProperty)(properties[Name] = new UserProperty());
        }

        /// <summary>The property of that name, or null when the item has none.</summary>
        public UserProperty this[object Index] { get { return (UserProperty)properties[Index]; } }
    }

    public class UserProperty
    {
        public object Value { get; set; }
    }

    public class Explorer
    {
        public MAPIFolder CurrentFolder { get; set; }

        /// <summary>The document of the home page shown for the current folder, set as the page loads.</summary>
        public object HTMLDocument { get; set; }
    }
}

using System;
using System.Runtime.InteropServices;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace Ellavio.OutlookAddin
{
    /// <summary>
    /// provides some utility functions to interact with outlook
    /// </summary>
    [CLSCompliant(false)]
    [ComVisible(false)]
    public class OutlookUtil 
    {
        /// <summary>
        /// The name of the Ellavio main folder under mailbox
        /// </summary>
        public static readonly string ellavioFolderName = "Ellavio";

        /// <summary>
        /// the name of the task folder under Ellavio Folder
        /// </summary>
        public static readonly string ellavioTaskFolderName = "Ellavio Tasks";

        /// <summary>
        /// reference to outlook application
        /// </summary>
        private Outlook.Application _outlookApplication= null;

        /// <summary>
        /// reference to MAPI Name Space
        /// </summary>
        private Outlook.NameSpace _mapiNamespace = null;
        /// <summary>
        /// Parent of the Inbox, which is the root holding every top-level folder of the default
        /// mailbox.
        /// </summary>
        private Outlook.MAPIFolder _mailbox = null;

        /// <summary>
        /// Resolves the namespace and mailbox root once; throws if the profile has no default
        /// Inbox.
        /// </summary>
        [CLSCompliant(false)]
        public OutlookUtil(Outlook.Application outlook)
        {
            this._outlookApplication = outlook;

            this._mapiNamespace = outlook.GetNamespace("MAPI");

			// Inbox's Parent is typed as object in interop, hence the cast.
			this._mailbox = ( Outlook.MAPIFolder ) this._mapiNamespace.GetDefaultFolder(
				Outlook.OlDefaultFolders.olFolderInbox).Parent;
			
        }

        /// <summary>
        /// Gets the ellavio folder object
        /// </summary>
        /// <returns></returns>
        public Outlook.MAPIFolder GetEllavioFolder()
        {
            // Looked up by name directly under the mailbox root only, not searched recursively; an
            // absent folder makes the indexer throw rather than return null.
            // Get a reference for the ellavio folder.
            return this._mailbox.Folders[OutlookUtil.ellavioFolderName];
        }

        /// <summary>
        /// Gets the ellavio task folder object
        /// </summary>
        /// <returns></returns>
        public Outlook.MAPIFolder GetEllavioTaskFolder()
        {
            // The task folder must sit directly inside the Ellavio folder; if either level is
            // absent the indexer throws.
            // Get a reference for the ellavio task folder.
            return this._mailbox.Folders[OutlookUtil.ellavioFolderName].Folders[OutlookUtil.ellavioTaskFolderName];
        }

        /// <summary>
        /// Gets the reference to current outlook explorer
        /// </summary>
        public Outlook.Explorer CurrentExplorer
        {
            get
            {
                // Can be null when no explorer window is open, for example when Outlook runs
                // without a visible window.
                return this._outlookApplication.ActiveExplorer();
            }
        }

        /// <summary>
        /// Gets the reference to current outlook folder
        /// </summary>
        public Outlook.MAPIFolder CurrentFolder
        {
            get
            {
                // Throws a null reference when there is no active explorer.
                return CurrentExplorer.CurrentFolder;
            }
        }

        /// <summary>
        /// it searches a folder under the mailbox 
        /// note mailbox means all the folders you can see under your account in outlook
        /// </summary>
        /// <param name="folderName">name of the folder to be searched</param>
        /// <returns>true if exists</returns>
        public bool FolderExists(string folderName)
        {
            //get the root folder. All other folders fall under this
            Outlook.MAPIFolder rootFolder = (Outlook.MAPIFolder)this._mapiNamespace.GetDefaultFolder(
                Outlook.OlDefaultFolders.olFolderInbox).Parent;

            // Searches from a freshly fetched mailbox root rather than the cached one, so the
            // result reflects the current default store.
            return this.FolderExists(folderName, rootFolder);
        }

        /// <summary>
        /// searches a folder under the provided folder instance (it does recursive search also)
        /// </summary>
        /// <param name="folderName">name of the folder to be searched</param>
        /// <param name="container">under which the search will be performed</param>
        /// <returns>true if expected folder is found</returns>
        public bool FolderExists(string folderName, Outlook.MAPIFolder container)
        {
            //get the deleted items folder, which is skipped
            Outlook.MAPIFolder deletedItemsFolder = (Outlook.MAPIFolder)this._mapiNamespace.GetDefaultFolder(
                Outlook.OlDefaultFolders.olFolderDeletedItems);

            // Depth-first search: each child's subtree is searched before its next sibling.
            foreach (Outlook.MAPIFolder child in container.Folders)
            {
                // Deleted Items and everything beneath it are skipped, so a deleted folder with
                // the same name does not count.
                if (deletedItemsFolder.EntryID != child.EntryID)
                {
                    // Name comparison is exact and case-sensitive; a match at any depth returns
                    // true at once.
                    if (child.Name == folderName || this.FolderExists(folderName, child))
                    {
                        return true;
                    }
                }
            }

            // Also returned when the container has no subfolders.
            return false;
        }

        /// <summary>
        /// gets the reference of the folder searched for
        /// </summary>
        /// <param name="folderName">name of the folder</param>
        /// <returns>instance of the folder object</returns>
        public Outlook.MAPIFolder FindFolder(string folderName)
        {
            //get the root folder. All other folders fall under this
            Outlook.MAPIFolder rootFolder = (Outlook.MAPIFolder)this._mapiNamespace.GetDefaultFolder(
                Outlook.OlDefaultFolders.olFolderInbox).Parent;

            // Returns null when no folder with that name exists outside Deleted Items.
            return this.FindFolder(folderName, rootFolder);
        }

        /// <summary>
        /// gets the reference of the folder searched for under a container
        /// </summary>
        /// <param name="folderName">name of the folder to be searched</param>
        /// <param name="container">under which the search happens</param>
        /// <returns>reference to folder object if found, else null</returns>
        [CLSCompliant(false)]
        public Outlook.MAPIFolder FindFolder(string folderName, Outlook.MAPIFolder container)
        {
            //get the deleted items folder, which is skipped
            Outlook.MAPIFolder deletedItemsFolder = (Outlook.MAPIFolder)this._mapiNamespace.GetDefaultFolder(
                Outlook.OlDefaultFolders.olFolderDeletedItems);

            // First match in depth-first order wins; if several folders share the name, the one
            // reached earliest is returned.
            foreach (Outlook.MAPIFolder child in container.Folders)
            {
                // Compared by EntryID, not by name, so a user folder that happens to be called
                // like Deleted Items is still searched.
                if (deletedItemsFolder.EntryID != child.EntryID)
                {
                    if (child.Name == folderName)
                    {
                        return child;
                    }

                    // Avoids a recursive call, and a fresh Deleted Items lookup, for leaf folders.
                    if (child.Folders.Count > 0)
                    {
                        Outlook.MAPIFolder folder = this.FindFolder(folderName, child);
                        if (folder != null)
                        {
                            return folder;
                        }
                    }
                }
            }

            return null;
        }
	}
}

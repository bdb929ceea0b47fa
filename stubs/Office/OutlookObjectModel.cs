// Stands in for the Outlook object model of the Outlook interop assembly (Microsoft.Office.Interop.Outlook)
// that the Outlook add-in (003) is handed by its host: Outlook is not installed here, so the running
// Outlook is an in-memory session whose default folders hold real items. Only the members callers use.
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Outlook
{
    public partial class Application
    {
        private readonly NameSpace _session;
        private readonly Explorer _explorer = new Explorer();

        // The running Outlook the host hands to its add-ins, with its MAPI session.
        public Application(NameSpace session) => _session = session;

        public NameSpace GetNamespace(string Type) => _session;

        public Explorer ActiveExplorer() => _explorer;
    }

    public class NameSpace
    {
        private readonly Dictionary<OlDefaultFolders, MAPIFolder> _folders = new Dictionary<OlDefaultFolders, MAPIFolder>();

        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
        {
            if (!_folders.TryGetValue(FolderType, out var folder))
            {
                _folders[FolderType] = folder = new MAPIFolder();
            }
            return folder;
        }
    }

    public enum OlDefaultFolders
    {
        olFolderInbox,
    }

    public class MAPIFolder
    {
        public Items Items { get; } = new Items();
    }

    // The folder's items (mails and other kinds), in the order they were added.
    public class Items : List<object>
    {
    }

    public class MailItem
    {
        public string Subject { get; set; }
        public string MessageClass { get; set; }

        // The item lives in the in-memory store, so its changes are already kept.
        public void Save()
        {
        }
    }

    public class Explorer
    {
        public Selection Selection { get; } = new Selection();
    }

    // The items selected in the explorer.
    public class Selection : List<object>
    {
    }
}

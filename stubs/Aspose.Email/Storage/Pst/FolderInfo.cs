// Stand-in for Aspose.Email (a paid library, not used here): a plain stand-in. Reading and writing PST/MSG
// files is not feasible without it, so the entry points that open a file or parse a message refuse with
// NotSupportedException; no licence is ever reported valid.
// A PST folder held in memory: its subfolders and the items added to it.
using Aspose.Email.Mapi;

namespace Aspose.Email.Storage.Pst;

public class FolderInfo
{
    private readonly List<FolderInfo> _subFolders = new();
    private readonly List<IMapiMessageItem> _items = new();

    public FolderInfo(string displayName, string? containerClass = null)
    {
        DisplayName = displayName;
        ContainerClass = containerClass;
    }

    public string EntryIdString { get; } = Guid.NewGuid().ToString("N");
    public string DisplayName { get; }
    public string? ContainerClass { get; private set; }
    public int ContentCount => _items.Count;

    public FolderInfoCollection GetSubFolders() => new(_subFolders.ToList());

    public IEnumerable<FolderInfo> EnumerateFolders() => _subFolders.ToList();

    public FolderInfo? GetSubFolder(string name) =>
        _subFolders.FirstOrDefault(f => string.Equals(f.DisplayName, name, StringComparison.OrdinalIgnoreCase));

    public FolderInfo AddSubFolder(string name) => AddSubFolder(name, null);

    public FolderInfo AddSubFolder(string name, string? containerClass)
    {
        var folder = new FolderInfo(name, containerClass);
        _subFolders.Add(folder);
        return folder;
    }

    public void ChangeContainerClass(string containerClass) => ContainerClass = containerClass;

    public void AddMessage(MapiMessage message) => _items.Add(message);

    public void AddMapiMessageItem(IMapiMessageItem item) => _items.Add(item);

    public MessageInfoCollection GetContents(int startIndex, int count) =>
        new(_items.Skip(startIndex).Take(count)
            .Select(i => new MessageInfo { MessageClass = i is MapiContact ? "IPM.Contact" : "IPM.Note" })
            .ToList());

    internal FolderInfo? Find(string entryId) =>
        EntryIdString == entryId ? this : _subFolders.Select(f => f.Find(entryId)).FirstOrDefault(f => f != null);
}

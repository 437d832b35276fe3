/*
 * A node in a folder tree with a parent link, a child list, size, change time and display state
 * flags such as expanded, selected, checked and loading.
 */
namespace TalleRex.Core.WebPortal.Dto.StorageSpace;
public class FolderNode
{
    public string Name { get; set; }
    public string Path { get; set; }
    public bool IsEditable { get; set; }
    public bool IsExpanded { get; set; }
    public bool IsSelected { get; set; }
    public bool IsChecked { get; set; }
    public bool IsDirectory { get; set; }
    public bool IsLoadingChildren { get; set; }
    public long Size { get; set; }
    public DateTime Changed { get; set; }
    /// <summary>
    /// Starts true while Children starts null, so this flag does not reflect the list until someone
    /// sets it.
    /// </summary>
    public bool HasChildren { get; set; } = true;
    public FolderNode ParentNode { get; set; }
    public IList<FolderNode> Children { get; set; }
}

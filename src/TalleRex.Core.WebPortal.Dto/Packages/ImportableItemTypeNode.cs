/*
 * One node of a tree of importable item types, holding display text, flags for expansion, checking
 * and lazy child loading, and its child nodes.
 */
using System.Collections.Generic;
using System.Linq;

namespace TalleRex.Core.WebPortal.Dto.Packages;

public class ImportableItemTypeNode
{
    public ImportableItemTypeNode()
    {
        ChildItems = new List<ImportableItemTypeNode>();
    }

    public string ItemTypeId { get; set; }
    public string Text { get; set; }
    public bool IsLoadingChildren { get; set; }
    /// <summary>
    /// Computed from ChildItems on each read, so ChildItems must be non-null; the constructor
    /// supplies an empty list, which makes this false on a new node.
    /// </summary>
    public bool HasChildItems => ChildItems.Any();
    public IList<ImportableItemTypeNode> ChildItems { get; set; }
    public bool IsExpanded { get; set; }
    public bool IsFolder { get; set; }
    public bool IsRootNode { get; set; }
    public bool IsHostHeaderNode { get; set; }
    public bool Checked { get; set; }
    public bool ChildItemsLoaded { get; set; }
}

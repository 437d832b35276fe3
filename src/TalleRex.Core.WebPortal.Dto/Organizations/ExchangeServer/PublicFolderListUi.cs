/*
 * Describes public folders both as a tree of PublicFolderNode values, where each node holds its
 * own ChildNodes array, and as a flat array of ExchangeAccountUi entries.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;

public class PublicFolderListUi
{
    public PublicFolderNode[] Nodes { get; set; }
    public ExchangeAccountUi[] Folders { get; set; }
}

public class PublicFolderNode
{
    public int Id { get; set; }
    public bool IsRootNode { get; set; }
    public string Text { get; set; }
    public string Path { get; set; }
    /// <summary>
    /// SplittedPath is stored alongside Path rather than computed from it, so code that changes one
    /// must keep the other in step.
    /// </summary>
    public string[] SplittedPath { get; set; }
    public bool IsExpanded { get; set; }
    public PublicFolderNode[] ChildNodes { get; set; }
}

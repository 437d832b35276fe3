/*
 * Turns file-system entries into folder-tree nodes and searches that tree by path. MapFolderNodes
 * builds one node per entry, links each to the given parent and flags whether it can be edited. It
 * leaves Children unset. FindNode walks a node list and each node's Children depth-first.
 */
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.StorageSpace;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.FileManager;

public static class FileManagerHelper
{
    public static readonly string ARCHIVE_FORMAT = ".zip";
    public static readonly string DATABASE_FORMAT = ".mdb";

    // Files allowed for inline editor
    public static readonly string ALLOWED_EDIT_EXTENSIONS = ".txt,.htm,.html,.cfc,.cfml,.cfm,.php,.pl,.sql,.cs,.vb,.ascx,.aspx,.inc,.asp,.config,.xml,.xsl,.xslt,.xsd,.master,.htaccess,.htpasswd,.cshtml,.vbhtml,.ini,.config";

    public static IList<FolderNode> MapFolderNodes(SystemFileUi[] systemFiles, FolderNode? parentNode)
    {
        // Directories are never editable. For files, the extension list is split on every call.
        // "page.HTML" yields ".HTML", which matches ".html" because the comparison ignores case.
        // HasChildren is true only for non-empty directories.
        return [.. systemFiles.Select(file => new FolderNode
        {
            Name = file.Name,
            Path = file.UncPath,
            IsEditable = !file.IsDirectory && !string.IsNullOrEmpty(file.UncPath) && ALLOWED_EDIT_EXTENSIONS.Split(',').Contains(Path.GetExtension(file.UncPath), StringComparer.OrdinalIgnoreCase),

            IsDirectory = file.IsDirectory,
            HasChildren = file != null && !file.IsEmpty && file.IsDirectory,
            Size = file.Size,
            Changed = file.Changed,

            ParentNode = parentNode,
        })];
    }

    /// <summary>
    /// Find a folder node reference by path
    /// </summary>
    public static FolderNode? FindNode(IEnumerable<FolderNode>? nodes, string path)
    {
        // Besides a null root list, this also ends recursion at nodes whose Children was never
        // filled.
        if (nodes == null)
            return null;

        foreach (var node in nodes)
        {
            // Paths are compared exactly and case-sensitively. A node is checked before its
            // descendants, so the first match in this order wins over any duplicate path deeper or
            // later.
            if (node.Path == path)
                return node;

            var found = FindNode(node.Children, path);
            if (found != null)
                return found;
        }

        return null;
    }
}

/*
 * A folder-picker form control that pairs a text box with a lazily loaded folder tree for one
 * package. The tree starts as a single root node built from StartingPath, defaulting to "\\".
 * Expanding a node asks the file controller for that node's entries. Selecting a node writes its
 * path, optionally stripped of StartingPath, into Path and raises PathChanged. Typing raises
 * PathChanged, rebuilds the root, reloads its children and marks the child whose path matches
 * Path. _selected tracks the single selected node so that its flag can be cleared before another
 * node is marked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.TreeView;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto;
using TalleRex.Core.WebPortal.Dto.StorageSpace;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Shared
{
    public class TreeViewInput : ComponentBase
    {
        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private IFileController FileController { get; set; }
        [Parameter] public int PackageId { get; set; }
        [Parameter] public string Path { get; set; }
        [Parameter] public string RootFolderName { get; set; }
        [Parameter] public bool IncludeFiles { get; set; }
        [Parameter] public EventCallback<string> PathChanged { get; set; }
        /// <summary>
        /// Root path from where the component starts with the tree
        /// </summary>
        [Parameter] public string StartingPath { get; set; }
        [Parameter] public bool ExpandRoot { get; set; }
        /// <summary>
        /// Defines that the path is relative to the starting path,
        /// the starting path is not part of the path
        /// </summary>
        [Parameter] public bool IsPathRelativeToStarting { get; set; }

        /// <summary>
        /// Holds exactly one root node; SetRootFolder replaces it, discarding every loaded child
        /// and expansion state.
        /// </summary>
        private List<FolderNode> _folderNodes;
        /// <summary>
        /// The node currently flagged IsSelected; it is unflagged before another node is flagged,
        /// so at most one node shows as selected.
        /// </summary>
        private FolderNode _selected;

        /// <summary>
        /// The text box gets Path one way, and edits go to OnInputPathChanged. The tree reads
        /// HasChildren, IsExpanded and IsSelected from each FolderNode through delegates, so view
        /// state lives in the nodes. Expand and Change are routed to LoadNodes and
        /// ChangeFolderNode.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "tree-view-input");

            builder.OpenComponent<TextInput<string>>(2);
            builder.AddComponentParameter(3, "Value", Path);
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, OnInputPathChanged));
            builder.CloseComponent();

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "tree-view");

            builder.OpenComponent<TreeView<FolderNode>>(7);
            builder.AddComponentParameter(8, "TextProperty", (Expression<Func<FolderNode, string>>)(x => x.Name));
            builder.AddComponentParameter(9, "ChildrenProperty", (Expression<Func<FolderNode, IEnumerable<FolderNode>>>)(x => x.Children));
            builder.AddComponentParameter(10, "Data", (IEnumerable<FolderNode>)_folderNodes);
            builder.AddComponentParameter(11, "Expand", EventCallback.Factory.Create<FolderNode>(this, LoadNodes));
            builder.AddComponentParameter(12, "Change", EventCallback.Factory.Create<FolderNode>(this, ChangeFolderNode));
            builder.AddComponentParameter(13, "HasChildren", new Func<FolderNode, bool>(x => x.HasChildren));
            builder.AddComponentParameter(14, "Expanded", new Func<FolderNode, bool>(x => x.IsExpanded));
            builder.AddComponentParameter(15, "Selected", new Func<FolderNode, bool>(x => x.IsSelected));
            // Node template: a folder or file icon chosen by IsDirectory, the name, and a spinner
            // while that node's children are loading.
            builder.AddAttribute(16, "TreeContext", (RenderFragment<FolderNode>)(treeContext => contextBuilder =>
            {
                contextBuilder.OpenElement(17, "i");
                contextBuilder.AddAttribute(18, "class", treeContext.IsDirectory ? "brilalin-folder" : "fas fa-file");
                contextBuilder.CloseElement();
                contextBuilder.AddMarkupContent(19, " ");
                contextBuilder.AddContent(20, treeContext.Name);

                if (treeContext.IsLoadingChildren)
                {
                    contextBuilder.OpenComponent<Spinner>(21);
                    contextBuilder.AddComponentParameter(22, "Class", "ml-2");
                    contextBuilder.CloseComponent();
                }
            }));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            SetRootFolder();
            
            base.OnInitialized();
        }

        /// <summary>
        /// The root gets HasChildren true so it can be expanded before anything is fetched. Its
        /// name falls back to the localized "RootFolder" text when RootFolderName is null.
        /// </summary>
        private void SetRootFolder()
        {
            var root = StartingPath ?? "\\";
            
            _folderNodes = new List<FolderNode>()
            {
                new()
                {
                    Name = RootFolderName ?? LocalizationHelper.Localize<TreeViewInput>(this, "RootFolder"),
                    HasChildren = true,
                    IsDirectory = true,
                    Path = root,
                    Children = new List<FolderNode>(),
                    IsExpanded = ExpandRoot
                }
            };
        }

        private bool IsSelectedPath(string path)
        {
            // Case is ignored, so a child at "\\WWW" matches a Path of "\\www".
            return ToRelativePath(path).EqualsIgnoreCase(Path);
        }

        private string ToRelativePath(string path)
        {
            // The prefix is cut by length, not compared. For example, with StartingPath "\\site",
            // the path "\\site\\img" becomes "\\img".
            return IsPathRelativeToStarting && StartingPath != null ? path.Substring(StartingPath.Length) : path;
        }

        private async Task LoadNodes(FolderNode node)
        {
            // The flag is set and a render is forced before the await, so the spinner is visible
            // while the fetch runs.
            node.IsLoadingChildren = true;
            StateHasChanged();

            try
            {
                // A node without a path is listed as the root "\\".
                var systemFiles = await FileController.GetFiles(PackageId, node.Path ?? "\\", IncludeFiles);
                var children = systemFiles.Select(x => new FolderNode
                    {
                        Name = x.Name,
                        Path = node.Path?.TrimEnd('\\') + "\\" + x.Name,
                        IsDirectory = x.IsDirectory,
                        HasChildren = !x.IsEmpty
                    }
                ).ToList();

                // Lazy filter over the new children; the loop below breaks after the first match,
                // so only one child can become selected, replacing any earlier selection.
                var currentFolders = children.Where(x => IsSelectedPath(x.Path ?? ""));
                
                foreach (var item in currentFolders)
                {
                    if (_selected != null)
                    {
                        _selected.IsSelected = false;
                        _selected = null;
                    }
                    
                    _selected = item;
                    item.IsSelected = true;
                    break;
                }

                // Children are replaced only after a successful fetch; on failure the node keeps
                // its old children and a 5-second error toast is shown.
                node.Children = children;
            }
            catch (System.Exception e)
            {
                await ErrorHelper.ToastError(JS, e,timeoutMs: 5000);
            }
            finally
            {
                // Runs on success and failure alike, so the spinner never stays on.
                node.IsLoadingChildren = false;
                StateHasChanged();
            }
        }

        private async Task ChangeFolderNode(FolderNode node)
        {
            // Computed before the selection swap; a null node path becomes "", which is then
            // trimmed as well when paths are relative.
            var path = ToRelativePath(node.Path ?? "");

            if (_selected != null)
            {
                _selected.IsSelected = false;
                _selected = null;
            }

            node.IsSelected = true;
            _selected = node;
            
            // Path is set locally so the text box shows the new value without waiting for the
            // parent, then the same value is sent through PathChanged.
            Path = path;
            await PathChanged.InvokeAsync(path);
        }

        /// <summary>
        /// Reports the typed text first, then rebuilds the tree from the root. Path then becomes
        /// the selected child's path, relative to StartingPath when configured, or empty if no
        /// root child matched.
        /// </summary>
        private async Task OnInputPathChanged(string newPath)
        {
            await PathChanged.InvokeAsync(newPath);
            SetRootFolder();
            // The previous selection belongs to the discarded tree, so it is dropped rather than
            // unflagged.
            _selected = null;
            await LoadNodes(_folderNodes.First());
            
            Path = _selected == null ? "" : ToRelativePath(_selected.Path ?? "");
        }
    }
}

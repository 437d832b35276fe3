/*
 * A Blazor page lets the user pick resources from a backup package, chosen by the packageId query
 * value, and import them. On start it fetches one root node of importable item types. Expanding a
 * node in the tree loads its children from the backup controller once, and host-header nodes get a
 * three-level layout built from pipe-separated strings. Import asks for confirmation, walks the
 * tree to collect the ItemTypeId of each checked node, and sends that list. The shared _isLoading
 * flag swaps the content for a spinner during the first load and during import.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.TreeView;
using TalleRex.Core.WebPortal.Controllers.Backup;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.JSInterop;
using Button = TalleRex.Core.WebPortal.Components.FormControls.Button.Button;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics.Tools;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/account/space-statistics/import-resources")]
public class ImportResources : ComponentBase
{
    /// <summary>
    /// Added as an empty attribute to each element and in the folder icon markup so the scoped
    /// stylesheet rules match them.
    /// </summary>
    private const string CssScope = "b-d3v5megpsu";

    /// <summary>
    /// Read from the query string and passed to every backup controller call on this page.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Inject]
    private IBackupController BackupController { get; set; }

    [Inject]
    private IJSRuntime JsRuntime { get; set; }

    [Inject]
    private CommonJS CommonJs { get; set; }

    /// <summary>
    /// Data source for the tree; after a successful start it holds exactly one root node, and if
    /// the first load fails it is never assigned.
    /// </summary>
    private List<ImportableItemTypeNode> _importableItemNodes;
    private bool _isLoading;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _isLoading = true;
            var root = await BackupController.GetImportableItemTypes(PackageId);
            // The tree takes a sequence, so the single root is wrapped in a one-element list.
            _importableItemNodes =[root];

            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            // Errors only raise a toast, so the page still renders without a tree.
            await ErrorHelper.ToastError(JsRuntime, ex);
        }
        finally
        {
            // Cleared in finally so the spinner goes away whether the fetch worked or failed.
            _isLoading = false;
        }
    }

    private async Task LoadNodes(ImportableItemTypeNode node)
    {
        // ChildItemsLoaded is set only after a fetch ends, so expanding the node again does not
        // fetch again; the root's children come with the first load.
        if (node.IsRootNode || node.ChildItemsLoaded)
        {
            return;
        }
        node.IsLoadingChildren = true;

        if (node.IsHostHeaderNode)
        {
            await LoadHostHeaderNotes(node);
        }
        else
        {
            await LoadCommonNotes(node);
        }

        node.IsLoadingChildren = false;
        node.ChildItemsLoaded = true;
    }

    private async Task LoadCommonNotes(ImportableItemTypeNode node)
    {
        // Anything non-numeric or null becomes type 0. Each child id joins the type and the item
        // text, e.g. type 5 and item "site1" give "5|site1".
        var itemTypeId = int.TryParse(node.ItemTypeId, out var itemType)
            ? itemType
            : 0;

        var items = await BackupController.GetImportableItems(PackageId, itemTypeId);

        node.ChildItems = items
            .Select(x => new ImportableItemTypeNode { Text = x, ItemTypeId = $"{itemTypeId}|{x}" })
            .ToList();
    }

    private async Task LoadHostHeaderNotes(ImportableItemTypeNode node)
    {
        // Host-header ids carry a one-character prefix that is cut off before parsing, e.g. "+12"
        // gives 12. The negated value, -12, is then used to request the host-header items.
        var itemTypeId = int.TryParse(node.ItemTypeId?[1..], out var itemType)
            ? itemType
            : 0;

        // Grouping node built here rather than fetched. It opens already expanded and is marked
        // loaded so expanding it never triggers a fetch.
        var headerNode = new ImportableItemTypeNode
        {
            ChildItemsLoaded = true,
            IsExpanded = true,
            Text = "HostHeader",
            ItemTypeId = node.ItemTypeId
        };

        var items = await BackupController.GetImportableItems(PackageId, -itemType);
        foreach (var item in items)
        {
            // Fields used: 0 is the group text, 1 is the group key, and 3 is the leaf text, so
            // each item needs at least four fields. For type 12, "a|b|c|d" joins group "+12|b"
            // (text "a") as leaf "+12|a|b|c|d" (text "d").
            var objectData = item.Split('|');

            // Items that share field 1 reuse the group node made for the first of them.
            var headerChildNode = headerNode.ChildItems.FirstOrDefault(x => x.ItemTypeId == "+" + itemTypeId + "|" + objectData[1]);
            if (headerChildNode == null)
            {
                headerChildNode = new ImportableItemTypeNode
                {
                    Text = objectData[0],
                    ItemTypeId = "+" + itemTypeId + "|" + objectData[1],
                    ChildItemsLoaded = true
                };
                headerNode.ChildItems.Add(headerChildNode);
            }

            // The leaf id keeps the whole item string, so the import receives every field.
            var childNode = new ImportableItemTypeNode
            {
                Text = objectData[3],
                ItemTypeId = "+" + itemTypeId + "|" + item,
                ChildItemsLoaded = true
            };

            headerChildNode.ChildItems.Add(childNode);
        }

        node.ChildItems.Add(headerNode);
    }
    
    private async Task ImportAction()
    {
        // If the user declines, nothing is sent and the loading flag stays unchanged.
        var confirm = await JsHelper.Confirm(JsRuntime, LocalizationHelper.Localize<ImportResources>(this,"ConfirmImport"));
        if (confirm)
        {
            try
            {
                _isLoading = true;
                // Only nodes already in the tree are visited, so children of nodes never expanded
                // are not sent.
                var nodeKeys = new List<string>();
                foreach (var node in _importableItemNodes)
                {
                    GetCheckedNodes(node, nodeKeys);
                }
                
                await BackupController.ImportItems(PackageId, nodeKeys);
                await JsHelper.ToastSuccess(JsRuntime);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JsRuntime, ex);
            }
            finally
            {
                _isLoading = false;
            }
        }
    }

    /// <summary>
    /// Depth-first, parent before children; a checked node is added even if its children are
    /// checked too. Nodes without an ItemTypeId are skipped.
    /// </summary>
    private static void GetCheckedNodes(ImportableItemTypeNode node, ICollection<string> selectedNodes)
    {
        if (node.Checked)
        {
            if (node.ItemTypeId != null)
            {
                selectedNodes.Add(node.ItemTypeId);
            }
        }

        if (!node.ChildItems.Any())
        {
            return;
        }

        foreach (var child in node.ChildItems)
        {
            GetCheckedNodes(child, selectedNodes);
        }
    }

    /// <summary>
    /// Sequence numbers are fixed literals that must stay unique and stable so Blazor can diff
    /// renders; 25–33 belong to the per-node template in BuildTreeNode.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "import-page");
        builder.AddAttribute(2, CssScope);
        builder.OpenComponent<PageContainerExt>(3);
        builder.AddComponentParameter(4, "Control", Control.SpaceTools_Import);
        builder.AddComponentParameter(5, "CustomIconClass", " ");
        builder.AddComponentParameter(6, "ShowSpinner", _isLoading);
        // Page content goes to the container as a RenderFragment delegate, so it is rebuilt on
        // each render.
        builder.AddAttribute(7, "ChildContent", (RenderFragment)BuildPageContent);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildPageContent(RenderTreeBuilder builder)
    {
        // While loading, only the spinner is rendered; the tree and buttons are left out.
        if (_isLoading)
        {
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "import-loading");
            builder.AddAttribute(10, CssScope);
            builder.OpenComponent<Spinner>(11);
            builder.AddComponentParameter(12, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "import-content");
        builder.AddAttribute(15, CssScope);
        builder.OpenComponent<TreeView<ImportableItemTypeNode>>(16);
        builder.AddComponentParameter(17, "TextProperty", (Expression<Func<ImportableItemTypeNode, string>>)(x => x.Text));
        builder.AddComponentParameter(18, "ChildrenProperty", (Expression<Func<ImportableItemTypeNode, IEnumerable<ImportableItemTypeNode>>>)(x => x.ChildItems));
        builder.AddComponentParameter(19, "Data", (IEnumerable<ImportableItemTypeNode>)_importableItemNodes);
        // Nodes with IsExpanded set, such as the HostHeader group, open without a click.
        builder.AddComponentParameter(20, "Expanded", new Func<ImportableItemTypeNode, bool>(x => x.IsExpanded));
        // Expanding a node runs LoadNodes; the EventCallback re-renders the page once the task
        // completes, which shows the new children.
        builder.AddComponentParameter(21, "Expand", EventCallback.Factory.Create<ImportableItemTypeNode>(this, LoadNodes));
        // No node is ever marked selected; picking items works through the checkboxes.
        builder.AddComponentParameter(22, "Selected", new Func<ImportableItemTypeNode, bool>(_ => false));
        // Folders report children before any are loaded, so the tree shows an expander that can
        // start the lazy load.
        builder.AddComponentParameter(23, "HasChildren", new Func<ImportableItemTypeNode, bool>(x => x.IsFolder || x.HasChildItems));
        builder.AddAttribute(24, "TreeContext", (RenderFragment<ImportableItemTypeNode>)BuildTreeNode);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "import-actions");
        builder.AddAttribute(36, CssScope);

        builder.OpenComponent<Button>(37);
        builder.AddComponentParameter(38, "Type", ButtonType.Button);
        builder.AddComponentParameter(39, "Style", ButtonStyle.Light);
        builder.AddComponentParameter(40, "Disabled", _isLoading);
        builder.AddComponentParameter(41, "OnClick", EventCallback.Factory.Create(this, async () => await CommonJs.NavigateBack()));
        builder.AddAttribute(42, "ChildContent", (RenderFragment)(content =>
            content.AddContent(43, LocalizationHelper.Localize<ImportResources>(this, "Cancel"))));
        builder.CloseComponent();

        // Whitespace markup that keeps a space between the two buttons.
        builder.AddMarkupContent(44, "\r\n                    ");

        builder.OpenComponent<Button>(45);
        builder.AddComponentParameter(46, "Type", ButtonType.Button);
        builder.AddComponentParameter(47, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(48, "Disabled", _isLoading);
        builder.AddComponentParameter(49, "OnClick", EventCallback.Factory.Create(this, ImportAction));
        builder.AddAttribute(50, "ChildContent", (RenderFragment)(content =>
            content.AddContent(51, LocalizationHelper.Localize<ImportResources>(this, "ImportResources"))));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Folders get an icon and no checkbox, so only non-folder nodes can be checked and collected
    /// by GetCheckedNodes.
    /// </summary>
    private RenderFragment BuildTreeNode(ImportableItemTypeNode treeContext) => builder =>
    {
        if (treeContext.IsFolder)
        {
            builder.AddMarkupContent(25, "<i class=\"brilalin-folder\" " + CssScope + "></i>");
        }
        else
        {
            builder.OpenComponent<CheckBox>(26);
            builder.AddComponentParameter(27, "Checked", treeContext.Checked);
            // Writes the new state straight onto the node, which is where GetCheckedNodes reads it
            // at import time.
            builder.AddComponentParameter(28, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => { treeContext.Checked = value; }));
            builder.CloseComponent();
        }

        if (!string.IsNullOrEmpty(treeContext.Text))
        {
            builder.OpenElement(29, "span");
            builder.AddAttribute(30, CssScope);
            // The node text is used as a localization key for the ServiceItemTypeNames resources.
            builder.AddContent(31, LocalizationHelper.Localize(typeof(ServiceItemTypeNames), treeContext.Text));
            builder.CloseElement();
        }

        // Shows a small spinner next to the node while LoadNodes is fetching its children.
        if (treeContext.IsLoadingChildren)
        {
            builder.OpenComponent<Spinner>(32);
            builder.AddComponentParameter(33, "Class", "ml-2");
            builder.CloseComponent();
        }
    };
}

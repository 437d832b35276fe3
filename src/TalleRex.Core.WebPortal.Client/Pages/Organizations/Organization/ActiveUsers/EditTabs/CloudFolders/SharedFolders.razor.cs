/*
 * Shows the folders an account can reach within an organization item and lets the user refresh,
 * grant access to another folder with optional write permission, or revoke access per row after a
 * confirmation prompt. The table fetches its rows through LoadSharedFoldersTableData, which also
 * refills the toolbar dropdown with the folders the account lacks, from the same proxy response.
 * Add and delete run their proxy call inside the table's ShowLoading and then call Reload, so both
 * lists are fetched again after each change. The handlers use the table reference captured during
 * rendering, so they assume the table has rendered first.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using SharedFolderRow = (string folder, bool isShared, bool allowWrite);

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.CloudFolders;

public class SharedFolders : ComponentBase
{
    [Parameter] public int AccountId { get; set; }

    [Parameter] public int OrgItemId { get; set; }

    [Inject]
    private IJSRuntime JS { get; set; } = null!;

    [Inject]
    private IPersonalFolderController PersonalFolderProxy { get; set; } = null!;

    /// <summary>
    /// Reads the table's loading state; until the table reference is captured this is false, so the
    /// toolbar controls start enabled.
    /// </summary>
    private bool IsLoading => _tableSharedFoldersRef?.IsLoading ?? false;

    private ISimpleTable? _tableSharedFoldersRef;

    /// <summary>
    /// Starts empty, so the dropdown has no options until the first load fills it from the folders
    /// without access.
    /// </summary>
    private DropdownSelectorItem<string>[] _toAddItems = [];

    /// <summary>
    /// The pending selection and write flag for Add; nothing here clears them after an add
    /// completes.
    /// </summary>
    private string? _newFolderName;
    private bool _newFolderAllowWrite;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleTable<SharedFolderRow>>(0);
        builder.AddComponentParameter(1, "ShowInPanel", false);
        builder.AddComponentParameter(2, "ShowPageSize", false);
        builder.AddComponentParameter(3, "ShowColumnVisibility", true);
        // The table calls this delegate to obtain its rows.
        builder.AddComponentParameter(4, "Data", new Func<Task<SharedFolderRow[]>>(LoadSharedFoldersTableData));
        builder.AddAttribute(5, "ActionsBar", (RenderFragment)RenderActionsBar);
        builder.AddAttribute(6, "Columns", (RenderFragment)RenderColumns);
        // Captures the rendered table so the click handlers can drive its loading overlay and
        // reloads.
        builder.AddComponentReferenceCapture(7, value =>
        {
            _tableSharedFoldersRef = (SimpleTable<SharedFolderRow>)value;
        });
        builder.CloseComponent();
    }

    private void RenderActionsBar(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "cloud-folders-shared-toolbar-left");

        builder.OpenComponent<Button>(2);
        // Evaluated at render time, so the button follows IsLoading only when this component
        // re-renders.
        builder.AddComponentParameter(3, "Disabled", IsLoading);
        builder.AddComponentParameter(4, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(5, "IconClass", "brilalin-refresh");
        builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(OnRefreshClick)));
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(content =>
            content.AddContent(0, LocalizationHelper.Localize<SharedFolders>(this, "Refresh"))));
        builder.CloseComponent();

        builder.OpenComponent<DropdownSelector<string>>(8);
        builder.AddComponentParameter(9, "Items", (System.Collections.Generic.IReadOnlyList<DropdownSelectorItem<string>>)_toAddItems);
        builder.AddComponentParameter(10, "DefaultLabel", LocalizationHelper.Localize<SharedFolders>(this, "SelectFolder"));
        builder.AddComponentParameter(11, "Disabled", IsLoading);
        builder.AddComponentParameter(12, "Class", "styled-as-input cloud-folders-folder-selector");
        builder.AddComponentParameter(13, "SelectedValue", _newFolderName);
        // Creating the callback with this as receiver makes the component re-render after a pick,
        // which re-evaluates the Add button's Disabled state.
        builder.AddComponentParameter(14, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value =>
        {
            _newFolderName = value;
        }));
        builder.CloseComponent();

        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "cloud-folders-shared-checkbox");
        builder.OpenComponent<CheckBox>(17);
        builder.AddComponentParameter(18, "Label", LocalizationHelper.Localize<SharedFolders>(this, "AllowWrite"));
        builder.AddComponentParameter(19, "Checked", _newFolderAllowWrite);
        builder.AddComponentParameter(20, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value =>
        {
            _newFolderAllowWrite = value;
        }));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenComponent<Button>(21);
        // Add stays disabled until a folder is chosen, which is what lets OnAddClick pass
        // _newFolderName with the null-forgiving operator.
        builder.AddComponentParameter(22, "Disabled", string.IsNullOrEmpty(_newFolderName) || IsLoading);
        builder.AddComponentParameter(23, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(24, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(OnAddClick)));
        builder.AddAttribute(25, "ChildContent", (RenderFragment)(content =>
            content.AddContent(0, LocalizationHelper.Localize<SharedFolders>(this, "Add"))));
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void RenderColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<SharedFolderRow>>(0);
        builder.AddComponentParameter(2, "Title", LocalizationHelper.Localize<SharedFolders>(this, "FolderName"));
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment<SharedFolderRow>)(context => content =>
        {
            content.AddContent(0, context.folder);
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<SharedFolderRow>>(4);
        builder.AddComponentParameter(6, "Title", LocalizationHelper.Localize<SharedFolders>(this, "AllowRead"));
        // Bound to isShared, which every loaded row sets to true, so this read-only box always
        // appears checked.
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment<SharedFolderRow>)(context => content =>
        {
            content.OpenComponent<CheckBox>(0);
            content.AddComponentParameter(1, "Checked", context.isShared);
            content.AddComponentParameter(2, "Disabled", true);
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<SharedFolderRow>>(8);
        builder.AddComponentParameter(10, "Title", LocalizationHelper.Localize<SharedFolders>(this, "AllowWrite"));
        builder.AddComponentParameter(11, "ChildContent", (RenderFragment<SharedFolderRow>)(context => content =>
        {
            content.OpenComponent<CheckBox>(0);
            content.AddComponentParameter(1, "Checked", context.allowWrite);
            content.AddComponentParameter(2, "Disabled", true);
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<SharedFolderRow>>(12);
        builder.AddComponentParameter(14, "Title", LocalizationHelper.Localize<SharedFolders>(this, "Actions"));
        builder.AddComponentParameter(15, "ChildContent", (RenderFragment<SharedFolderRow>)(context => content =>
        {
            content.OpenElement(0, "button");
            content.AddAttribute(1, "type", "button");
            content.AddAttribute(2, "class", "cloud-folders-delete-btn");
            content.AddAttribute(3, "disabled", IsLoading);
            // Each row's lambda captures its own folder name, so the delete targets the row that
            // was clicked.
            content.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(() => OnDeleteClick(context.folder))));
            content.AddMarkupContent(5, "<i class=\"brilalin-trash\"></i>");
            content.CloseElement();
        }));
        builder.CloseComponent();
    }

    private async Task<(string folder, bool isShared, bool allowWrite)[]> LoadSharedFoldersTableData()
    {
        var response = await PersonalFolderProxy.GetSharedFolders(OrgItemId, AccountId);
        // Uses the folder name for both constructor arguments of each dropdown item.
        _toAddItems = response.FoldersWithoutAccess
            .Select(x => new DropdownSelectorItem<string>(x, x))
            .ToArray();

        // Re-renders this component so the toolbar it supplies to the table gets the new dropdown
        // items, since the table refreshing its rows does not re-run this component's render.
        StateHasChanged();

        // Each FoldersWithAccess entry maps to a row whose key is the folder and whose value is
        // the write flag, with isShared fixed to true; for example an entry ("Docs", false)
        // becomes ("Docs", true, false).
        return response.FoldersWithAccess
            .Select(x => (x.Key, true, x.Value))
            .ToArray();
    }

    private async Task OnAddClick()
    {
        // Only the proxy call runs under the loading overlay, and Reload follows it, so the table
        // and dropdown show the added folder.
        await _tableSharedFoldersRef!.ShowLoading(async () =>
        {
            await PersonalFolderProxy.AddSharedFolderAccess(OrgItemId, AccountId, _newFolderName!, _newFolderAllowWrite);
        });

        await _tableSharedFoldersRef.Reload();
    }

    private async Task OnDeleteClick(string folder)
    {
        // Asks through a JavaScript confirm dialog with a localized message that includes the
        // folder name; if the user cancels, nothing is removed or reloaded.
        var doAction = await JsHelper.Confirm(JS, LocalizationHelper.LocalizeFormat<SharedFolders>(this, "DeleteConfirm", folder));
        if (doAction)
        {
            // Same pattern as adding: the removal runs under the loading overlay, then the reload
            // moves the folder back into the dropdown options.
            await _tableSharedFoldersRef!.ShowLoading(async () =>
            {
                await PersonalFolderProxy.RemoveSharedFolderAccess(OrgItemId, AccountId, folder);
            });

            await _tableSharedFoldersRef.Reload();
        }
    }

    private async Task OnRefreshClick()
    {
        // Refetches rows and dropdown items without changing any access.
        await _tableSharedFoldersRef!.Reload();
    }
}

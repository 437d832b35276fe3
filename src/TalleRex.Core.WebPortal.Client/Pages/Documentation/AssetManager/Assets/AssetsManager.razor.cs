/*
 * Renders a Blazor asset-list page for the user given by UserId, built by hand in C# render-tree
 * code rather than Razor markup. OnInitializedAsync loads that user's profile and the signed-in
 * user's permissions, then fixes the bulk-action list and the toolbar flags used by rendering. The
 * table pulls rows through a delegate that reads _assetState and _filters each time it loads, so
 * every filter handler first changes those fields and then calls Reload on the captured table. Row
 * buttons archive an asset, open the access-request modal, go to the replace page or open the logs
 * page.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.IconWithPopover;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Globalization;
using System.Linq.Expressions;
using AssetsFiltersComponent = TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Shared.Components.AssetFilter;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets;

/// <summary>
/// Because rendering is written by hand, each sequence number passed to the builder must stay a
/// fixed constant at its call site so Blazor's diffing can match elements across renders.
/// </summary>
public class AssetsManager : ComponentBase
{
    /// <summary>
    /// Used to fetch the profile shown in the actions bar, to build every page URL, to load the
    /// table rows and as a parameter to the filter and modal children.
    /// </summary>
    [Parameter]
    public int UserId { get; set; }
    [Inject]
    private IArchivedAssetsController ArchivedAssetsController { get; set; } = null!;
    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;
    [Inject]
    private IUsersController Users { get; set; } = null!;
    [Inject]
    private IJSRuntime Js { get; set; } = null!;
    [Inject]
    private IAssetManagerAssetsController AssetsProxy { get; set; } = null!;
    [Inject]
    private AuthStateProvider Auth { get; set; } = null!;

    /// <summary>
    /// Assigned by reference capture in RenderContent, so it is null until the first render;
    /// handlers dereference it with ! and assume rendering has already happened.
    /// </summary>
    private ISimpleTable? _table;
    /// <summary>
    /// Also assigned by reference capture in RenderContent; RequestAccess relies on the modal
    /// having been rendered.
    /// </summary>
    private DocAccessRequestCreationModal? _accessCreationModal;
    /// <summary>
    /// Stays null until InitTableActionTypes runs at the end of OnInitializedAsync; it is read only
    /// in RenderActionsBar.
    /// </summary>
    private DropdownItem<TableActionType>[] _actionTypes = null!;
    /// <summary>
    /// Built once per component from every AssetState value, each paired with its localized label,
    /// and reused on every render of the state dropdown.
    /// </summary>
    private readonly DropdownSelectorItem<AssetState>[] _stateOptions = Enum.GetValues<AssetState>()
        .Select(state => new DropdownSelectorItem<AssetState>(state, state.Localize())).ToArray();

    /// <summary>
    /// Set from the signed-in user's permission on the asset index; delete access alone also grants
    /// this flag.
    /// </summary>
    private bool _hasEditAccess;
    private bool _hasDeleteAccess;
    /// <summary>
    /// Comes from the deleted-assets control, not the asset index, and only decides whether the
    /// deleted-assets button is rendered.
    /// </summary>
    private bool _hasViewDeletedAssetsAccess;
    /// <summary>
    /// Null until GetUserInfo returns; while it is null, the bulk TableActions block is left out of
    /// the actions bar.
    /// </summary>
    private UserUi? _user;
    private AssetState _assetState = AssetState.Active;
    /// <summary>
    /// Kept as one instance that the handlers change in place, and passed to GetAssetsWithTags on
    /// every table load.
    /// </summary>
    private AssetFiltersUi _filters = new();

    /// <summary>
    /// The profile is fetched before InitTableActionTypes because that method reads _user.Role.
    /// Permissions come from the current authenticated user, not from UserId's user. Example: index
    /// access with Delete but not Create gives _hasDeleteAccess true and therefore _hasEditAccess
    /// true.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        _user = await Users.GetUserInfo(UserId);
        var user = await Auth.GetCurrentUser();
        var access = AuthHelper.GetPermission(user, Control.DocumentationAssetManager_AssetIndex);
        var deleteAccess = AuthHelper.GetPermission(user, Control.DocumentationAssetManager_DeletedAssets);

        _hasDeleteAccess = access.HasFlag(RoleAccessTypeUi.Delete);
        _hasEditAccess = _hasDeleteAccess || access.HasFlag(RoleAccessTypeUi.Create);
        _hasViewDeletedAssetsAccess = deleteAccess.HasFlag(RoleAccessTypeUi.View);

        InitTableActionTypes();
    }

    private void InitTableActionTypes()
    {
        // Without edit access the list is empty rather than null, so TableActions still receives
        // an array when _user is set.
        if (!_hasEditAccess)
        {
            _actionTypes = [];
            return;
        }

        // SelectAll always comes first. Any role other than Client gets the two status actions; a
        // null _user also takes this branch, because null?.Role is not equal to Client. Clients
        // instead get the six visibility actions. Delete is appended last only with delete access.
        // Example: a Client with Create but not Delete ends with 7 items.
        var actions = new List<TableActionType> { TableActionType.SelectAll };
        if (_user?.Role != UserRoleUi.Client)
        {
            actions.Add(TableActionType.RemoveStatus);
            actions.Add(TableActionType.AddStatus);
        }
        else
        {
            actions.Add(TableActionType.AddAssetVisibilityGroup);
            actions.Add(TableActionType.EditAssetVisibilityGroup);
            actions.Add(TableActionType.RemoveAssetVisibilityGroup);
            actions.Add(TableActionType.AddAssetVisibilityUser);
            actions.Add(TableActionType.EditAssetVisibilityUser);
            actions.Add(TableActionType.RemoveAssetVisibilityUser);
        }

        if (_hasDeleteAccess)
        {
            actions.Add(TableActionType.Delete);
        }

        // Each action is paired with its localized label for the dropdown.
        _actionTypes = actions.Select(item =>
            new DropdownItem<TableActionType>(item, item.Localize())).ToArray();
    }

    /// <summary>
    /// The localized confirm text is formatted with the asset title as its argument under the
    /// invariant culture. Cancelling returns before any call is made.
    /// </summary>
    private async Task OnDeleteClick(int id, string title)
    {
        var confirmed = await JsHelper.ConfirmYesNo(Js,
                        string.Format(CultureInfo.InvariantCulture, LocalizationHelper.Localize(this, "ConfirmDelete"), title),
                        "brilalin-trash",
                        true);

        if (!confirmed)
        {
            return;
        }

        try
        {
            // The spinner is scoped to the try block, so it is disposed when the block exits,
            // including before the catch shows an error toast. The table reloads only after the
            // archive call succeeds.
            await using var spinner = await JsHelper.ShowSpinner(Js);
            await ArchivedAssetsController.MoveAssetToArchive(id);
            await JsHelper.ToastSuccess(Js);
            await _table!.Reload(true);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// The field must be set before Reload, because the table's data delegate reads _assetState
    /// only when the reload runs.
    /// </summary>
    private Task StateFilterChanged(AssetState state)
    {
        _assetState = state;
        return _table!.Reload(true);
    }

    private async Task OnTagsFilterChanged(List<DocTag> tags)
    {
        // The spread builds a new collection, so later changes to the caller's list do not reach
        // _filters.
        _filters.FilterByTags = [.. tags];
        await _table!.Reload(true);
    }

    /// <summary>
    /// Only the section, category and type selections are copied. Replacing _filters with the
    /// argument would drop the tag filter set by OnTagsFilterChanged.
    /// </summary>
    private async Task OnAssetFilterChanged(AssetFiltersUi filters)
    {
        _filters.SelectedSectionId = filters.SelectedSectionId;
        _filters.SelectedCategoryId = filters.SelectedCategoryId;
        _filters.SelectedTypeId = filters.SelectedTypeId;
        await _table!.Reload(true);
    }

    /// <summary>
    /// Opens the shared modal for this asset id as an asset item; on success, its OnSuccess
    /// callback set in RenderContent shows a toast and reloads the table with false.
    /// </summary>
    private Task RequestAccess(int id)
    {
        return _accessCreationModal!.OpenDialog(id, DocItemType.Asset, true);
    }

    /// <summary>
    /// The confirmation is awaited while the query dictionary is being built, so navigation waits
    /// for the user's answer. Either answer navigates; the bool becomes "True" or "False" in the
    /// copy-data query parameter.
    /// </summary>
    private async Task NavigateToReplacePage(int id)
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.DocumentationAssetManager_AssetAdd, UserId, queryParams: new()
        {
            { QueryParam.DocumentationAssets_ReplaceId, $"{id}" },
            { QueryParam.DocumentationAssets_CopyDataFromOrigin, $"{await JsHelper.ConfirmYesNo(Js, LocalizationHelper.Localize(this,"ConfirmCopyDataFromOrigin"), "fal fa-repeat", true)}" }
        }));
    }

    /// <summary>
    /// The outer page container is tied to the asset-index control. Inside it, Authorize hands its
    /// RoleAccessTypeUi to RenderContent, and that role later decides whether the replace button is
    /// enabled.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "assets-page");
        builder.OpenComponent<PageContainerExt>(2);
        builder.AddComponentParameter(3, "Control", Control.DocumentationAssetManager_AssetIndex);
        builder.AddComponentParameter(4, "ContainerClass", "");
        builder.AddComponentParameter(5, "Class", "assets-panel");
        builder.AddComponentParameter(6, "BodyClass", "assets-body");
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(page =>
        {
            // Each nested RenderFragment gets its own builder, so sequence numbers start again at
            // 0 inside each lambda.
            page.OpenComponent<Authorize>(0);
            page.AddComponentParameter(1, "Access", (AuthAccessType?)AuthAccessType.View);
            page.AddComponentParameter(2, "ChildContent",
                (RenderFragment<RoleAccessTypeUi>)(role => content => RenderContent(content, role)));
            page.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// The grid and the access-request modal are siblings, and the modal sits outside the grid div.
    /// </summary>
    private void RenderContent(RenderTreeBuilder builder, RoleAccessTypeUi role)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "assets-grid");
        builder.OpenComponent<SimpleTable<AssetManagerAssetUi>>(2);
        builder.AddComponentParameter(3, "ShowInPanel", false);
        // The lambda captures the component, not the current values, so each table load sends the
        // state and filters that are current at that moment.
        builder.AddComponentParameter(4, "Data",
            (Func<Task<AssetManagerAssetUi[]>>)(() => AssetsProxy.GetAssetsWithTags(UserId, _assetState, _filters)));
        builder.AddComponentParameter(5, "DefaultOrderByAsc", Field(x => x.Name));
        builder.AddComponentParameter(6, "Selectable", true);
        builder.AddComponentParameter(7, "SeparateResponsiveControl", true);
        builder.AddComponentParameter(8, "ActionsBar", (RenderFragment)RenderActionsBar);
        builder.AddComponentParameter(9, "Columns", (RenderFragment)(columns => RenderColumns(columns, role)));
        // The cast assumes Blazor passes the SimpleTable instance opened just above; it is stored
        // through the ISimpleTable interface.
        builder.AddComponentReferenceCapture(10, value => _table = (SimpleTable<AssetManagerAssetUi>)value);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenComponent<DocAccessRequestCreationModal>(11);
        builder.AddComponentParameter(12, "UserId", UserId);
        builder.AddComponentParameter(13, "TitleIconClass", "fal fa-key");
        builder.AddComponentParameter(14, "OnSuccess", EventCallback.Factory.Create(this, async () =>
        {
            await JsHelper.ToastSuccess(Js);
            await _table!.Reload(false);
        }));
        builder.AddComponentReferenceCapture(15, value => _accessCreationModal = (DocAccessRequestCreationModal)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Produces two rows: create, deleted-assets and bulk actions first, then the state, property
    /// and tag filters. The conditional blocks keep their own fixed sequence numbers, so showing or
    /// hiding them does not shift the numbers of later elements.
    /// </summary>
    private void RenderActionsBar(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "assets-toolbar assets-primary-row");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "assets-create");
        builder.OpenComponent<Button>(4);
        builder.AddComponentParameter(5, "IconClass", "brilalin-plus");
        builder.AddComponentParameter(6, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(7, "NavigateUrl", UrlInfo.BuildUrl(Control.DocumentationAssetManager_AssetAdd, UserId));
        // The create button always renders here and passes Create as its required access; whatever
        // gating it applies is handled by the Button component.
        builder.AddComponentParameter(8, "Access", (AuthAccessType?)AuthAccessType.Create);
        builder.AddComponentParameter(9, "ChildContent",
            (RenderFragment)(text => text.AddContent(0, LocalizationHelper.Localize(this, "CreateAsset"))));
        builder.CloseComponent();
        builder.CloseElement();

        if (_hasViewDeletedAssetsAccess)
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "assets-deleted");
            builder.OpenComponent<Button>(12);
            builder.AddComponentParameter(13, "IconClass", "brilalin-trash");
            builder.AddComponentParameter(14, "Style", ButtonStyle.Secondary);
            builder.AddComponentParameter(15, "NavigateUrl", UrlInfo.BuildUrl(Control.DocumentationAssetManager_DeletedAssets, UserId));
            builder.AddComponentParameter(16, "Access", (AuthAccessType?)AuthAccessType.View);
            builder.AddComponentParameter(17, "ChildContent",
                (RenderFragment)(text => text.AddContent(0, LocalizationHelper.Localize(this, "DeletedAssets"))));
            builder.CloseComponent();
            builder.CloseElement();
        }

        // Needs _user because TableActions takes the user's role; _actionTypes has been set by
        // then, since both are assigned during initialization.
        if (_user != null)
        {
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "assets-actions");
            builder.OpenComponent<TableActions<AssetManagerAssetUi>>(20);
            builder.AddComponentParameter(21, "UserRole", _user.Role);
            builder.AddComponentParameter(22, "UserId", (int?)UserId);
            builder.AddComponentParameter(23, "DocItemType", DocItemType.Asset);
            builder.AddComponentParameter(24, "ActionTypes", _actionTypes);
            builder.AddComponentParameter(25, "ApplyOnSelect", true);
            builder.AddComponentParameter(26, "ShowActionIcons", true);
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();

        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", "assets-toolbar assets-filter-row");

        builder.OpenElement(29, "div");
        builder.AddAttribute(30, "class", "assets-state-filter");
        builder.OpenComponent<DropdownSelector<AssetState>>(31);
        builder.AddComponentParameter(32, "Items", (IReadOnlyList<DropdownSelectorItem<AssetState>>)_stateOptions);
        builder.AddComponentParameter(33, "SelectedValue", _assetState);
        // Each selection goes to StateFilterChanged, which stores the value and reloads the table.
        builder.AddComponentParameter(34, "SelectedValueChanged", EventCallback.Factory.Create<AssetState>(this, StateFilterChanged));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(35, "div");
        builder.AddAttribute(36, "class", "assets-property-filters");
        builder.OpenComponent<AssetsFiltersComponent>(37);
        // This component reports only its section, category and type selections through
        // OnAssetFilterChanged.
        builder.AddComponentParameter(38, "SelectedValuesChanged", EventCallback.Factory.Create<AssetFiltersUi>(this, OnAssetFilterChanged));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(39, "div");
        builder.AddAttribute(40, "class", "assets-tag-filters");
        builder.OpenComponent<DocsTagsFilter>(41);
        builder.AddComponentParameter(42, "UserId", UserId);
        // Tag selections arrive as a list, which OnTagsFilterChanged copies into _filters before
        // reloading.
        builder.AddComponentParameter(43, "SelectedValuesChanged", EventCallback.Factory.Create<List<DocTag>>(this, OnTagsFilterChanged));
        builder.AddComponentParameter(44, "HasAssetsTags", false);
        builder.AddComponentParameter(45, "SelectorsClass", "assets-tag-selector");
        builder.AddComponentParameter(46, "PeerPlaceholder", LocalizationHelper.Localize(this, "SelectPeers"));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Each column goes through AddColumn with its own region sequence from 0 to 8, so the numbers
    /// inside one column template never clash with another's.
    /// </summary>
    private void RenderColumns(RenderTreeBuilder builder, RoleAccessTypeUi role)
    {
        AddColumn(builder, 0, new (string, object?)[]
        {
            ("Field", Field(x => x.Name)), ("Sortable", true), ("Filterable", true),
            ("Width", 240), ("MinWidth", 180), ("Class", "asset-name-column")
        }, context => cell =>
        {
            cell.OpenElement(0, "div");
            cell.AddAttribute(1, "class", "asset-name");
            // Rows with Allowed access get a link to the edit page. Any other access value shows a
            // warning icon, solid when a request was sent and regular otherwise, with a matching
            // localized title, and the name as plain text.
            if (context.Access == DocRowAccessType.Allowed)
            {
                cell.OpenComponent<LinkButton>(2);
                cell.AddComponentParameter(3, "Url", UrlInfo.BuildUrl(Control.DocumentationAssetManager_AssetEditGeneral, UserId, queryParams: new()
                {
                    { QueryParam.Id, $"{context.Id}" }
                }));
                cell.AddComponentParameter(4, "ChildContent", (RenderFragment)(text => text.AddContent(0, context.Name)));
                cell.CloseComponent();
            }
            else
            {
                var requestSent = context.Access == DocRowAccessType.RequestSent;
                var iconClass = (requestSent ? "fas" : "far") + " fa-exclamation-circle fa-lg text-warning mr-1";
                var title = LocalizationHelper.Localize(this, requestSent ? "RequestSentTitle" : "IsPrivateTitle");
                cell.OpenComponent<IconWithPopover>(5);
                cell.AddComponentParameter(6, "IconModel", IconWithPopoverHelper.GetIconWithTitle(iconClass, title, ColorStyle.Default));
                cell.CloseComponent();
                cell.AddContent(7, context.Name);
            }
            cell.CloseElement();
        });

        AddColumn(builder, 1, new (string, object?)[]
        {
            ("Field", Field(x => x.Tags)), ("Width", 200), ("MinWidth", 160)
        }, context => cell =>
        {
            cell.OpenElement(0, "div");
            cell.AddAttribute(1, "class", "asset-tags");
            cell.OpenComponent<Tags>(2);
            cell.AddComponentParameter(3, "Values", context.Tags);
            cell.CloseComponent();
            cell.CloseElement();
        });

        AddColumn(builder, 2, new (string, object?)[]
        {
            ("Field", Field(x => x.TypeDescription)), ("Sortable", true), ("Filterable", true), ("Width", 160)
        }, context => cell => RenderPreview(cell, context.TypeDescription));

        AddColumn(builder, 3, new (string, object?)[]
        {
            ("Field", Field(x => x.DispositionStatusDescription)), ("Sortable", true), ("Filterable", true), ("Width", 160)
        }, context => cell =>
        {
            cell.OpenElement(0, "span");
            cell.AddAttribute(1, "class", "asset-status");
            cell.AddContent(2, context.DispositionStatusDescription);
            cell.CloseElement();
        });

        AddColumn(builder, 4, new (string, object?)[]
        {
            ("Width", 200), ("Field", Field(x => x.DispositionNotes)), ("Sortable", true), ("Filterable", true)
        }, context => cell => RenderPreview(cell, context.DispositionNotes));

        AddColumn(builder, 5, new (string, object?)[]
        {
            ("Field", Field(x => x.QrCodeSerialNumber)), ("Sortable", true), ("Filterable", true), ("Width", 160)
        }, context => cell => RenderPreview(cell, context.QrCodeSerialNumber));

        AddColumn(builder, 6, new (string, object?)[]
        {
            ("Width", 100), ("Field", Field(x => x.IsAuthorizationRequired))
        }, context => cell =>
        {
            cell.OpenElement(0, "span");
            // When authorization is not required the concatenation adds null, which leaves just
            // "asset-status " with a trailing space.
            cell.AddAttribute(1, "class", "asset-status " + (context.IsAuthorizationRequired ? "asset-status-required" : null));
            cell.AddContent(2, LocalizationHelper.Localize(this, context.IsAuthorizationRequired ? "Yes" : "No"));
            cell.CloseElement();
        });

        AddColumn(builder, 7, new (string, object?)[]
        {
            ("Field", Field(x => x.Device)), ("Sortable", false), ("Filterable", false), ("Width", 180)
        }, context => cell =>
        {
            cell.OpenElement(0, "div");
            cell.AddAttribute(1, "class", "asset-devices");
            // A null device list is treated as empty, so the cell renders an empty div.
            foreach (var device in context.Device ?? Array.Empty<DeviceInfoUi>())
            {
                cell.OpenComponent<LinkButton>(2);
                // Each device link is built from the device's ItemId plus its Guid and Id as query
                // parameters.
                cell.AddComponentParameter(3, "Url", UrlInfo.BuildUrl(Control.SpaceExchangeServer_DeviceDetails, UserId, null, device.ItemId, new QueryParams
                {
                    { QueryParam.SpaceExchangeServer_All_AccountId, device.Guid.ToString() },
                    { QueryParam.SpaceExchangeServer_DeviceDetails_DeviceId, device.Id.ToString() }
                }));
                cell.AddComponentParameter(4, "ChildContent", (RenderFragment)(text => text.AddContent(0, device.Name)));
                cell.CloseComponent();
            }
            cell.CloseElement();
        });

        AddColumn(builder, 8, new (string, object?)[]
        {
            ("Title", LocalizationHelper.Localize(this, "Actions")), ("Width", 180), ("MinWidth", 180),
            ("Align", (ColumnAlign?)ColumnAlign.Center)
        }, context => cell =>
        {
            var allowed = context.Access == DocRowAccessType.Allowed;

            cell.OpenElement(0, "div");
            cell.AddAttribute(1, "class", "asset-row-actions");
            // Stops click events from bubbling out of the actions cell to parent elements of the
            // table, so pressing a button does not also act on the row.
            cell.AddEventStopPropagationAttribute(2, "onclick", true);

            cell.OpenComponent<LinkButton>(3);
            // The request-access button shows only when access is not Allowed. The delete, replace
            // and logs buttons show only when it is, so exactly one of the two groups is visible
            // per row.
            cell.AddComponentParameter(4, "Visible", !allowed);
            cell.AddComponentParameter(5, "Class", "asset-action");
            cell.AddComponentParameter(6, "IconClass", "fal fa-key");
            cell.AddComponentParameter(7, "Title", LocalizationHelper.Localize(this, "RequestAccess"));
            cell.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create(this, () => RequestAccess(context.Id)));
            cell.CloseComponent();

            cell.OpenComponent<LinkButton>(9);
            cell.AddComponentParameter(10, "Visible", allowed);
            cell.AddComponentParameter(11, "Class", "asset-action asset-action-danger");
            cell.AddComponentParameter(12, "IconClass", "brilalin-trash");
            cell.AddComponentParameter(13, "Title", LocalizationHelper.Localize(this, "DeleteAsset"));
            cell.AddComponentParameter(14, "Access", (AuthAccessType?)AuthAccessType.Delete);
            cell.AddComponentParameter(15, "OnClick", EventCallback.Factory.Create(this, () => OnDeleteClick(context.Id, context.Name)));
            cell.CloseComponent();

            cell.OpenComponent<LinkButton>(16);
            cell.AddComponentParameter(17, "Visible", allowed);
            cell.AddComponentParameter(18, "Class", "asset-action");
            cell.AddComponentParameter(19, "IconClass", "fal fa-repeat");
            cell.AddComponentParameter(20, "Title", LocalizationHelper.Localize(this, "ReplaceAsset"));
            // This uses the role from Authorize rather than _hasEditAccess, so the replace button
            // can be disabled while the bulk actions are still offered.
            cell.AddComponentParameter(21, "Disabled", !role.HasFlag(RoleAccessTypeUi.Edit));
            cell.AddComponentParameter(22, "OnClick", EventCallback.Factory.Create(this, () => NavigateToReplacePage(context.Id)));
            cell.CloseComponent();

            cell.OpenComponent<LinkButton>(23);
            cell.AddComponentParameter(24, "Visible", allowed);
            cell.AddComponentParameter(25, "Class", "asset-action");
            cell.AddComponentParameter(26, "IconClass", "far fa-atlas");
            cell.AddComponentParameter(27, "Title", LocalizationHelper.Localize(this, "Logs"));
            cell.AddComponentParameter(28, "Url", UrlInfo.BuildUrl(Control.DocumentationAssetManager_AssetEditLogs, UserId, queryParams: new()
            {
                { QueryParam.Id, $"{context.Id}" }
            }));
            cell.CloseComponent();

            cell.CloseElement();
        });
    }

    /// <summary>
    /// The same text is used both as content and as the title attribute, so hovering shows the full
    /// value as a browser tooltip.
    /// </summary>
    private static void RenderPreview(RenderTreeBuilder builder, string? text)
    {
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", "asset-preview");
        builder.AddAttribute(2, "title", text);
        builder.AddContent(3, text);
        builder.CloseElement();
    }

    /// <summary>
    /// The region gives each column its own sequence space. Each parameter at index i gets sequence
    /// i + 1, and ChildContent gets Length + 1. Example: the tags column has 3 parameters, so it
    /// uses sequences 1 to 3 and 4 for ChildContent. Parameters are matched by name, so their order
    /// in the array does not matter, but each call site must keep the same count across renders.
    /// </summary>
    private static void AddColumn(RenderTreeBuilder builder, int sequence, (string Name, object? Value)[] parameters,
        RenderFragment<AssetManagerAssetUi> template)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<SimpleColumn<AssetManagerAssetUi>>(0);
        for (var i = 0; i < parameters.Length; i++)
        {
            builder.AddComponentParameter(i + 1, parameters[i].Name, parameters[i].Value);
        }
        builder.AddComponentParameter(parameters.Length + 1, "ChildContent", template);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// An identity method whose parameter type forces each lambda to compile as an expression tree
    /// typed to object. Value-type properties such as IsAuthorizationRequired are wrapped in a
    /// conversion node inside that expression.
    /// </summary>
    private static Expression<Func<AssetManagerAssetUi, object>> Field(Expression<Func<AssetManagerAssetUi, object>> field)
    {
        return field;
    }
}

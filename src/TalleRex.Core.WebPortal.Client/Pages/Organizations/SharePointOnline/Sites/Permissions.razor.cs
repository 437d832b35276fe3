/*
 * Renders an authorized page for one SharePoint Online site list: it shows the site URL, site
 * title and library title, manages the list's user and group permissions, and edits a OneDrive
 * shortcut name applied to all users. OnInitializedAsync loads the site collection first, then the
 * list name, the shortcut name and the pickable accounts, and BuildRenderTree draws from the
 * fields these fill. The permissions table pulls its own rows through SiteCollectionProxy and
 * expands group rows into a members sub-table that is loaded once per group. Add, Delete and the
 * permission update each show a spinner, call the proxy, then reload the table and refresh the
 * selectable permissions for the chosen account, with any exception shown as an error toast.
 */
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.SharePointOnline;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.SharePointOnline.Sites;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/share-point-online/sites/permissions")]
public class Permissions : ComponentBase
{
    #region Props

    /// <summary>
    /// The query-string values are bound from the URL; OrgItemId goes to every proxy call, and Id
    /// is passed with the site URL to every list-level call.
    /// </summary>
    [SupplyParameterFromQuery(Name= "orgItemId")] [Parameter] public int OrgItemId { get; set; }

    /// <summary>
    /// PackageId is used only to build the Cancel link.
    /// </summary>
    [SupplyParameterFromQuery(Name = "packageId")] [Parameter] public int PackageId { get; set; }

    [SupplyParameterFromQuery(Name = "id")] [Parameter] public Guid Id { get; set; }

    /// <summary>
    /// The query key here is "SiteCollectionID" with that capitalization, unlike the lowercase keys
    /// above; the value fetches the site collection and feeds the Cancel link.
    /// </summary>
    [SupplyParameterFromQuery(Name = "SiteCollectionID")] [Parameter] public int SiteCollectionId { get; set; }

    [Inject] private IJSRuntime JS { get; set; }
    
    [Inject]
    private NavigationManager navigationManager { get; set; }

    [Inject] private ISharePointOnlineController SiteCollectionProxy { get; set; }
    /// <summary>
    /// Starts true and is cleared only at the end of a successful OnInitializedAsync, so the
    /// container keeps its spinner if loading throws.
    /// </summary>
    private bool _isLoading = true;


    /// <summary>
    /// Gates the shortcut Save button. With the all-users checkbox off, saving is always allowed
    /// and a null name is then sent. With it on, the trimmed name must be non-empty, so "  " trims
    /// to "" and disables Save.
    /// </summary>
    private bool AllowSave
    {
        get
        {
            if (_createShortcutForAllUsers)
            {
                return !string.IsNullOrEmpty(_shortcutName?.Trim());
            }
            return true;
        }
    }
    
    #endregion
    /// <summary>
    /// Stays null until GetSiteCollection returns; BuildRenderTree shows only a spinner while it is
    /// null, and most proxy calls read its Url.
    /// </summary>
    private SharePointOnlineSiteUi _siteCollection;
    private string _listName;
    /// <summary>
    /// Holds the name loaded by GetOneDriveShortcutName, then the text box's live value, since the
    /// box binds on every input.
    /// </summary>
    private string _shortcutName = "";
    private bool _createShortcutForAllUsers = false;
    /// <summary>
    /// Records whether a non-empty all-users shortcut is known to be stored, kept apart from the
    /// checkbox so that toggling the checkbox without saving does not change IsShortcutExpected.
    /// </summary>
    private bool _shortcutSavedForAllUsers = false;
    private bool _isDriveSaving = false;
    private ShortcutOverrideDialog? _overrideDialog;
    private MessageBox? _messageBox;
    
    /// <summary>
    /// Both are filled by reference capture during rendering, so they are null before the
    /// permissions section first renders; _tableMembers points at whichever members sub-table
    /// rendered last.
    /// </summary>
    private SimpleTable<LibraryUserPermissionUi>? _table;
    private SimpleTable<LibraryUserPermissionUi>? _tableMembers;
    /// <summary>
    /// Mirror whether each table has a selection and drive the Disabled state of the Delete and Set
    /// Override buttons.
    /// </summary>
    private bool _permissionsSelected = false;
    private bool _membersSelected = false;

    /// <summary>
    /// Starts with an empty-key entry labelled as no drive map, followed by entries for character
    /// codes 69 through 90 (Range(69,22) yields 22 codes). Each of those entries is keyed by its
    /// character and labelled with that character plus a colon.
    /// </summary>
    private DropdownItem<string>[] _driveLetters = new[]
    {
        new DropdownItem<string>() { Key = "", Label = LocalizationHelper.Localize(typeof(Permissions), "DontCreateDriveMap") },
    }.Union(Enumerable.Range(69,22).Select(i => { var res = new DropdownItem<string>(){Key = $"{Convert.ToChar(i)}" }; var @char= Convert.ToChar(i); res.Label = $"{@char}:" ; return res ;})).ToArray();

    /// <summary>
    /// Built by hand, with each sequence number a fixed literal so the renderer can match frames
    /// between renders. Gaps are harmless, but a new frame needs a fresh unused number rather than
    /// a renumbering of existing ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_SharepointOnlineListPermissions);
        builder.AddComponentParameter(2, "ShowSpinner", _isLoading);
        // Everything inside the container depends on _siteCollection; the ShortcutOverrideDialog
        // is built after the container and exists either way.
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
        {
            // Remains a spinner if GetSiteCollection throws, because _siteCollection is then never
            // assigned.
            if (_siteCollection is null)
            {
                content.OpenComponent<Spinner>(4);
                content.AddComponentParameter(5, "DisplayLabel", true);
                content.CloseComponent();
                return;
            }

            content.OpenComponent<MessageBox>(6);
            // Re-captures the MessageBox instance into _messageBox on each render.
            content.AddComponentReferenceCapture(7, value => _messageBox = (MessageBox)value);
            content.CloseComponent();

            content.OpenComponent<EditorWithLabel>(8);
            content.AddComponentParameter(9, "Label", LocalizationHelper.Localize(this, "SiteUrl", null));
            content.AddAttribute(10, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<FormControl>(11);
                editor.AddAttribute(12, "ChildContent", (RenderFragment)(control =>
                {
                    control.OpenComponent<LinkButton>(13);
                    control.AddComponentParameter(14, "Url", _siteCollection.Url);
                    control.AddAttribute(15, "ChildContent", (RenderFragment)(link => link.AddContent(16, _siteCollection.Url)));
                    control.CloseComponent();
                }));
                editor.CloseComponent();
            }));
            content.CloseComponent();

            content.OpenComponent<EditorWithLabel>(17);
            content.AddComponentParameter(18, "Label", LocalizationHelper.Localize(this, "SiteTitle", null));
            content.AddAttribute(19, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<FormControl>(20);
                editor.AddAttribute(21, "ChildContent", (RenderFragment)(control => control.AddContent(22, _siteCollection.Title)));
                editor.CloseComponent();
            }));
            content.CloseComponent();

            content.OpenComponent<EditorWithLabel>(23);
            content.AddComponentParameter(24, "Label", LocalizationHelper.Localize(this, "LibraryTitle", null));
            content.AddAttribute(25, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<FormControl>(26);
                editor.AddAttribute(27, "ChildContent", (RenderFragment)(control => control.AddContent(28, _listName)));
                editor.CloseComponent();
            }));
            content.CloseComponent();

            content.OpenComponent<FormGroup>(29);
            content.AddAttribute(30, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<CheckBox>(31);
                group.AddComponentParameter(32, "Class", "d-inline mr-1");
                group.AddComponentParameter(33, "Label", LocalizationHelper.Localize(this, "CreateShortcutsForAllUsers", null));
                group.AddComponentParameter(34, "Checked", _createShortcutForAllUsers);
                // Only flips the in-memory flag and stores nothing until Save; the flag also
                // decides whether the name box shows and what ParentName the dialog receives.
                group.AddComponentParameter(35, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _createShortcutForAllUsers = value));
                group.CloseComponent();
            }));
            content.CloseComponent();

            // The name box exists only while the checkbox is on; its text stays in _shortcutName
            // while the box is hidden.
            if (_createShortcutForAllUsers)
            {
                content.OpenComponent<EditorWithLabel>(36);
                content.AddComponentParameter(37, "Label", LocalizationHelper.Localize(this, "ShortcutName", null));
                content.AddAttribute(38, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<TextInput<string>>(39);
                    editor.AddComponentParameter(40, "Class", "d-inline mr-1");
                    editor.AddComponentParameter(41, "BindOnInput", true);
                    editor.AddComponentParameter(42, "Value", _shortcutName);
                    editor.AddComponentParameter(43, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _shortcutName = value));
                    editor.CloseComponent();
                }));
                content.CloseComponent();
            }

            content.OpenComponent<FormGroup>(44);
            content.AddAttribute(45, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<Button>(46);
                group.AddComponentParameter(47, "Style", ButtonStyle.Primary);
                group.AddComponentParameter(48, "OnClick", EventCallback.Factory.Create(this, OnSaveShortcutNameClick));
                group.AddComponentParameter(49, "IsLoading", _isDriveSaving);
                group.AddComponentParameter(50, "Class", "mt-1");
                // Re-evaluated on each render, and BindOnInput updates _shortcutName per
                // keystroke, so the button enables as soon as a non-blank name is typed.
                group.AddComponentParameter(51, "Disabled", !AllowSave);
                group.AddAttribute(52, "ChildContent", (RenderFragment)(button => button.AddContent(53, LocalizationHelper.Localize(this, "Save", null))));
                group.CloseComponent();
            }));
            content.CloseComponent();

            content.OpenComponent<EditorWithLabel>(54);
            content.AddComponentParameter(55, "Label", LocalizationHelper.Localize(this, "Permissions", null));
            content.AddAttribute(56, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<SimpleTable<LibraryUserPermissionUi>>(57);
                // Data is a delegate, so the table calls GetListUserPermissionsById itself on each
                // load or Reload, reading the site URL at call time.
                editor.AddComponentParameter(58, "Data", new Func<Task<LibraryUserPermissionUi[]>>(() => SiteCollectionProxy.GetListUserPermissionsById(OrgItemId, _siteCollection.Url, Id)));
                editor.AddComponentParameter(59, "ShowPager", false);
                editor.AddComponentParameter(60, "ShowInPanel", false);
                editor.AddComponentParameter(61, "ShowColumnVisibility", false);
                editor.AddComponentParameter(62, "ShowPageSize", false);
                editor.AddComponentParameter(63, "Selectable", true);
                // Only User, AzureADGroup and SharePointGroup rows can be selected; rows of any
                // other member type never reach Delete, Set Override or SetPermissions.
                editor.AddComponentParameter(64, "SelectableItem", (Func<LibraryUserPermissionUi, bool>)IsPermissionRowSelectable);
                editor.AddComponentParameter(65, "OnSelectedChanged", EventCallback.Factory.Create<LibraryUserPermissionUi[]>(this, OnPermissionsSelected));
                editor.AddAttribute(66, "Columns", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<SimpleColumn<LibraryUserPermissionUi>>(67);
                    columns.AddComponentParameter(68, "Field", (Expression<Func<LibraryUserPermissionUi, object>>)(x => x.UserPrincipalName));
                    columns.AddComponentParameter(69, "ChildContent", (RenderFragment<LibraryUserPermissionUi>)(context => cell =>
                    {
                        // Group rows get a link that expands their details row. Its label falls
                        // back from display name to account name to SharePoint login name, while
                        // other rows just show their UPN.
                        if (context.MemberType == MemberTypeUi.AzureADGroup || context.MemberType == MemberTypeUi.SharePointGroup)
                        {
                            cell.OpenComponent<LinkButton>(70);
                            cell.AddComponentParameter(71, "OnClick", EventCallback.Factory.Create(this, () => OnToggleGroupDetails(context)));
                            cell.AddAttribute(72, "ChildContent", (RenderFragment)(link =>
                                link.AddContent(73, context.User?.DisplayName ?? context.User?.AccountName ?? context.SharePointLoginName)));
                            cell.CloseComponent();
                            return;
                        }
                        cell.AddContent(74, context.UserPrincipalName);
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<SimpleColumn<LibraryUserPermissionUi>>(76);
                    columns.AddComponentParameter(77, "Field", (Expression<Func<LibraryUserPermissionUi, object>>)(x => x.MemberType));
                    columns.AddComponentParameter(78, "ChildContent", (RenderFragment<LibraryUserPermissionUi>)(context => cell =>
                        cell.AddContent(79, LocalizationHelper.Localize(context.MemberType))));
                    columns.CloseComponent();

                    columns.OpenComponent<SimpleColumn<LibraryUserPermissionUi>>(81);
                    columns.AddComponentParameter(82, "Field", (Expression<Func<LibraryUserPermissionUi, object>>)(x => x.PermissionLevelsStr));
                    columns.CloseComponent();

                    columns.OpenComponent<SimpleColumn<LibraryUserPermissionUi>>(84);
                    columns.AddComponentParameter(85, "Field", (Expression<Func<LibraryUserPermissionUi, object>>)(x => x.ShortcutOverrideEnabled));
                    columns.AddComponentParameter(86, "Align", (ColumnAlign?)ColumnAlign.Center);
                    columns.AddComponentParameter(87, "ChildContent", (RenderFragment<LibraryUserPermissionUi>)(context => cell =>
                    {
                        if (context.MemberType == MemberTypeUi.User)
                        {
                            // A read-only checkbox: it shows the flag but cannot change it here.
                            cell.OpenComponent<CheckBox>(88);
                            cell.AddComponentParameter(89, "Checked", context.ShortcutOverrideEnabled);
                            cell.AddComponentParameter(90, "Disabled", true);
                            cell.CloseComponent();
                            return;
                        }
                        // Members is non-null only after LoadGroupMembers has fetched it for this
                        // group. An expanded group then shows overridden against total, for
                        // example 2 and 5 when two of five members have ShortcutOverrideEnabled.
                        if (context.Members != null)
                        {
                            var total = context.Members.Length;
                            var overridden = context.Members.Count(x => x.ShortcutOverrideEnabled);
                            cell.OpenElement(91, "span");
                            cell.AddContent(93, LocalizationHelper.LocalizeFormat(this, "OverridesFormat", overridden, total));
                            cell.CloseElement();
                            return;
                        }
                        // A group not yet expanded shows a muted placeholder instead of a count;
                        // other member types get an empty cell.
                        if (context.MemberType == MemberTypeUi.AzureADGroup || context.MemberType == MemberTypeUi.SharePointGroup)
                        {
                            cell.OpenElement(94, "span");
                            cell.AddAttribute(95, "class", "text-muted");
                            cell.AddContent(97, LocalizationHelper.Localize(this, "<expand to load>", null));
                            cell.CloseElement();
                        }
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<SimpleColumn<LibraryUserPermissionUi>>(99);
                    columns.AddComponentParameter(100, "Field", (Expression<Func<LibraryUserPermissionUi, object>>)(x => x.OverridenShortcutName));
                    columns.AddComponentParameter(101, "ChildContent", (RenderFragment<LibraryUserPermissionUi>)(context => cell =>
                    {
                        // For users, override off shows "<inherited>", override on with an empty
                        // name shows "<disabled>", and override on with a name shows that name, so
                        // enabled with "Reports" prints "Reports". Non-user rows leave the cell
                        // empty.
                        if (context.MemberType == MemberTypeUi.User)
                        {
                            cell.AddContent(102, context.ShortcutOverrideEnabled
                                ? string.IsNullOrEmpty(context.OverridenShortcutName)
                                    ? LocalizationHelper.Localize(this, "<disabled>", null)
                                    : context.OverridenShortcutName
                                : LocalizationHelper.Localize(this, "<inherited>", null));
                        }
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<SimpleColumn<LibraryUserPermissionUi>>(104);
                    columns.AddComponentParameter(105, "Title", LocalizationHelper.Localize(this, "SyncStatus", null));
                    columns.AddComponentParameter(106, "Align", (ColumnAlign?)ColumnAlign.Center);
                    columns.AddComponentParameter(107, "ChildContent", (RenderFragment<LibraryUserPermissionUi>)(context => cell =>
                    {
                        // Only user rows get a sync icon; group rows show their members' status in
                        // the details table instead.
                        if (context.MemberType == MemberTypeUi.User)
                        {
                            cell.AddContent(108, RenderSyncStatus(context));
                        }
                    }));
                    columns.CloseComponent();
                }));
                // Details template for an expanded row; its Data delegate goes through
                // LoadGroupMembers, which caches on the row, so re-expanding reuses the fetched
                // members.
                editor.AddAttribute(109, "Details", (RenderFragment<LibraryUserPermissionUi>)(context => details =>
                {
                    details.OpenComponent<SimpleTable<LibraryUserPermissionUi>>(110);
                    details.AddComponentParameter(111, "Data", new Func<Task<LibraryUserPermissionUi[]>>(() => LoadGroupMembers(context)));
                    details.AddComponentParameter(112, "ShowPager", false);
                    details.AddComponentParameter(113, "ShowInPanel", false);
                    details.AddComponentParameter(114, "ShowColumnVisibility", false);
                    details.AddComponentParameter(115, "Title", LocalizationHelper.Localize(this, "Members", null));
                    details.AddComponentParameter(116, "ShowPageSize", false);
                    details.AddComponentParameter(117, "Selectable", true);
                    // Member selections set only _membersSelected, which enables Set Override but
                    // not Delete.
                    details.AddComponentParameter(118, "OnSelectedChanged", EventCallback.Factory.Create<LibraryUserPermissionUi[]>(this, OnMembersSelected));
                    details.AddAttribute(119, "Columns", (RenderFragment)(columns =>
                    {
                        columns.OpenComponent<SimpleColumn<LibraryUserPermissionUi>>(120);
                        columns.AddComponentParameter(121, "Field", (Expression<Func<LibraryUserPermissionUi, object>>)(x => x.UserPrincipalName));
                        columns.CloseComponent();

                        columns.OpenComponent<SimpleColumn<LibraryUserPermissionUi>>(123);
                        columns.AddComponentParameter(124, "Field", (Expression<Func<LibraryUserPermissionUi, object>>)(x => x.ShortcutOverrideEnabled));
                        columns.CloseComponent();

                        columns.OpenComponent<SimpleColumn<LibraryUserPermissionUi>>(126);
                        columns.AddComponentParameter(127, "Field", (Expression<Func<LibraryUserPermissionUi, object>>)(x => x.OverridenShortcutName));
                        // Same three-way shortcut label as the user rows of the main table,
                        // applied to every member row.
                        columns.AddComponentParameter(128, "ChildContent", (RenderFragment<LibraryUserPermissionUi>)(shortcutContext => cell =>
                            cell.AddContent(129, shortcutContext.ShortcutOverrideEnabled
                                ? string.IsNullOrEmpty(shortcutContext.OverridenShortcutName)
                                    ? LocalizationHelper.Localize(this, "<disabled>", null)
                                    : shortcutContext.OverridenShortcutName
                                : LocalizationHelper.Localize(this, "<inherited>", null))));
                        columns.CloseComponent();

                        columns.OpenComponent<SimpleColumn<LibraryUserPermissionUi>>(131);
                        columns.AddComponentParameter(132, "Title", LocalizationHelper.Localize(this, "SyncStatus", null));
                        columns.AddComponentParameter(133, "Align", (ColumnAlign?)ColumnAlign.Center);
                        columns.AddComponentParameter(134, "ChildContent", (RenderFragment<LibraryUserPermissionUi>)(syncContext => cell =>
                            cell.AddContent(135, RenderSyncStatus(syncContext))));
                        columns.CloseComponent();
                    }));
                    // Reassigned each time a details table renders, so it follows the most
                    // recently expanded group.
                    details.AddComponentReferenceCapture(136, value => _tableMembers = (SimpleTable<LibraryUserPermissionUi>)value);
                    details.CloseComponent();
                }));
                editor.AddAttribute(137, "ActionsBar", (RenderFragment)(actions =>
                {
                    actions.OpenElement(138, "div");
                    actions.AddAttribute(139, "class", "d-flex flex-wrap align-items-center permissions-actions");

                    actions.OpenComponent<Button>(141);
                    actions.AddComponentParameter(142, "IconClass", "fas-trash");
                    actions.AddComponentParameter(143, "Style", ButtonStyle.Secondary);
                    actions.AddComponentParameter(144, "OnClick", EventCallback.Factory.Create(this, OnDeleteClick));
                    // Delete needs a main-table selection; member selections do not count.
                    actions.AddComponentParameter(145, "Disabled", !_permissionsSelected);
                    actions.AddAttribute(146, "ChildContent", (RenderFragment)(button => button.AddContent(147, LocalizationHelper.Localize(this, "Delete", null))));
                    actions.CloseComponent();

                    actions.OpenComponent<Button>(149);
                    actions.AddComponentParameter(150, "IconClass", "fas-edit");
                    actions.AddComponentParameter(151, "Style", ButtonStyle.Secondary);
                    actions.AddComponentParameter(152, "OnClick", EventCallback.Factory.Create(this, OnSetOverrideClick));
                    // Set Override is enabled when either table has a selection.
                    actions.AddComponentParameter(153, "Disabled", !_permissionsSelected && !_membersSelected);
                    actions.AddAttribute(154, "ChildContent", (RenderFragment)(button => button.AddContent(155, LocalizationHelper.Localize(this, "SetOverride", null))));
                    actions.CloseComponent();

                    actions.OpenComponent<Select2<Select2Group, string>>(157);
                    actions.AddComponentParameter(158, "Multiple", false);
                    actions.AddComponentParameter(159, "Class", "w-auto mr-1 min-w-200px");
                    actions.AddComponentParameter(160, "PlaceHolder", LocalizationHelper.Localize(this, "Select User", null));
                    actions.AddComponentParameter(161, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, OnUserChanged));
                    // Empty until RefershUsers finishes, since initialization does not await it.
                    actions.AddComponentParameter(162, "Items", _users);
                    actions.CloseComponent();

                    // The permission picker appears only after an account is chosen; OnUserChanged
                    // hides it by clearing _permissions and _perm while the new list loads.
                    if (!string.IsNullOrEmpty(_upn))
                    {
                        actions.OpenComponent<Select2<Select2Item, RoleDefinitionUi?>>(163);
                        actions.AddComponentParameter(164, "Multiple", false);
                        actions.AddComponentParameter(165, "Class", "w-auto min-w-200px");
                        actions.AddComponentParameter(166, "PlaceHolder", LocalizationHelper.Localize(this, "Select Permission", null));
                        actions.AddComponentParameter(167, "Items", _permissions);
                        actions.AddComponentParameter(168, "SelectedValue", _perm);
                        actions.AddComponentParameter(169, "SelectedValueChanged", EventCallback.Factory.Create<RoleDefinitionUi?>(this, value => _perm = value));
                        actions.CloseComponent();
                    }

                    actions.OpenComponent<Button>(170);
                    actions.AddComponentParameter(171, "IconClass", "fas fa-plus");
                    actions.AddComponentParameter(172, "Style", ButtonStyle.Secondary);
                    actions.AddComponentParameter(173, "OnClick", EventCallback.Factory.Create(this, AddClick));
                    // Add needs both an account and a permission; OnUserChanged clears _perm after
                    // each add, which disables the button again.
                    actions.AddComponentParameter(174, "Disabled", !_perm.HasValue || string.IsNullOrEmpty(_upn));
                    actions.AddAttribute(175, "ChildContent", (RenderFragment)(button => button.AddContent(176, LocalizationHelper.Localize(this, "Add", null))));
                    actions.CloseComponent();

                    actions.OpenComponent<Button>(178);
                    actions.AddComponentParameter(179, "IconClass", "fas fa-sync-alt");
                    actions.AddComponentParameter(180, "Style", ButtonStyle.Secondary);
                    // The null-forgiving _table is set by the time this bar renders, because the
                    // bar belongs to the captured table.
                    actions.AddComponentParameter(181, "OnClick", EventCallback.Factory.Create(this, () => _table!.Reload(true)));
                    actions.AddAttribute(182, "ChildContent", (RenderFragment)(button => button.AddContent(183, LocalizationHelper.Localize(this, "Refresh", null))));
                    actions.CloseComponent();

                    actions.CloseElement();
                }));
                editor.AddComponentReferenceCapture(184, value => _table = (SimpleTable<LibraryUserPermissionUi>)value);
                editor.CloseComponent();
            }));
            content.CloseComponent();

            content.OpenElement(185, "div");
            content.AddAttribute(186, "class", "mt-2");
            content.OpenComponent<Button>(188);
            content.AddComponentParameter(189, "Style", ButtonStyle.Secondary);
            content.AddComponentParameter(190, "IconClass", "fas fa-times");
            // Cancel returns to the site collection edit page, carrying PackageId, OrgItemId and
            // SiteCollectionId as a query parameter.
            content.AddComponentParameter(191, "NavigateUrl", UrlInfo.BuildUrl(Control.SpaceExchangeServer_SharepointOnlineEditSitecollection, null, PackageId, OrgItemId,
                new QueryParams
                {
                    { QueryParam.SpaceExchangeServer_SharepointEditSitecollection_SiteCollectionId, $"{SiteCollectionId}" }
                }));
            content.AddAttribute(192, "ChildContent", (RenderFragment)(button => button.AddContent(193, LocalizationHelper.Localize(this, "Cancel", null))));
            content.CloseComponent();
            content.CloseElement();
        }));
        builder.CloseComponent();

        // Built outside the container so it is present even while loading; its Url is null until
        // the site collection loads.
        builder.OpenComponent<ShortcutOverrideDialog>(195);
        builder.AddComponentParameter(196, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(197, "Id", Id);
        builder.AddComponentParameter(198, "ListName", _listName);
        builder.AddComponentParameter(199, "Url", _siteCollection?.Url);
        // ParentName is the current, possibly unsaved, text box value when the checkbox is on, and
        // empty otherwise.
        builder.AddComponentParameter(200, "ParentName", _createShortcutForAllUsers ? _shortcutName : "");
        // After a save the page only re-renders; the table rows are not reloaded here.
        builder.AddComponentParameter(201, "OnSaved", EventCallback.Factory.Create(this, OnOverrideSaved));
        builder.AddComponentReferenceCapture(202, value => _overrideDialog = (ShortcutOverrideDialog)value);
        builder.CloseComponent();
    }

    private static bool IsPermissionRowSelectable(LibraryUserPermissionUi item) =>
        item.MemberType == MemberTypeUi.User
        || item.MemberType == MemberTypeUi.AzureADGroup
        || item.MemberType == MemberTypeUi.SharePointGroup;

    private void OnPermissionsSelected()
    {
        // Reads Selected after the event; a null table or null Selected makes the lifted
        // comparison false.
        _permissionsSelected = _table?.Selected?.Count > 0;
        StateHasChanged();
    }

    private void OnMembersSelected()
    {
        // This covers only the most recently captured member table, which is the one on screen:
        // the table shows the details of one group row at a time.
        _membersSelected = _tableMembers?.Selected?.Count > 0;
        StateHasChanged();
    }

    /// <summary>
    /// Account keys starting with this prefix go to security groups, and keys starting with the
    /// next one go to Microsoft 365 groups. The match is ordinal, so case must match exactly.
    /// </summary>
    private const string _groupKeyPrefix = "c:0t.c|tenant|";
    private const string _m365GroupKeyPrefix = "c:0o.c|federateddirectoryclaimprovider|";

    /// <summary>
    /// Removes the suffix only when it ends the text, using an ordinal match: "Sales (group)"
    /// becomes "Sales", and "Sales" is unchanged.
    /// </summary>
    private static string StripSuffix(string text, string suffix)
        => text.EndsWith(suffix, StringComparison.Ordinal) ? text[..^suffix.Length] : text;

    /// <summary>
    /// Loads pickable accounts from GetUsersForPermissions and splits them into Select2 option
    /// groups by key prefix. Errors are toasted and leave _users as it was. It runs unawaited from
    /// OnInitializedAsync, so it calls StateHasChanged itself.
    /// </summary>
    private async Task RefershUsers()
    {
        try
        {
            var users = await SiteCollectionProxy.GetUsersForPermissions(OrgItemId);
            // Individuals are the keys matching neither prefix, so each key lands in exactly one
            // of the three arrays.
            var indivs = users
                .Where(x => !x.Key.StartsWith(_groupKeyPrefix, StringComparison.Ordinal) && !x.Key.StartsWith(_m365GroupKeyPrefix, StringComparison.Ordinal))
                .Select(x => new Select2Item { Id = x.Key, Text = x.Value })
                .ToArray();
            var sgroups = users
                .Where(x => x.Key.StartsWith(_groupKeyPrefix, StringComparison.Ordinal))
                .Select(x => new Select2Item { Id = x.Key, Text = StripSuffix(x.Value, " (group)") })
                .ToArray();
            var m365groups = users
                .Where(x => x.Key.StartsWith(_m365GroupKeyPrefix, StringComparison.Ordinal))
                .Select(x => new Select2Item { Id = x.Key, Text = StripSuffix(x.Value, " (Microsoft 365 group)") })
                .ToArray();

            // Groups are added in the order users, security groups, Microsoft 365 groups, and an
            // empty category gets no heading.
            var selectGroups = new List<Select2Group>();
            if (indivs.Length > 0)
                selectGroups.Add(new Select2Group { Text = LocalizationHelper.Localize(this, "Group_Users", null), Items = indivs });
            if (sgroups.Length > 0)
                selectGroups.Add(new Select2Group { Text = LocalizationHelper.Localize(this, "Group_SecurityGroups", null), Items = sgroups });
            if (m365groups.Length > 0)
                selectGroups.Add(new Select2Group { Text = LocalizationHelper.Localize(this, "Group_Microsoft365Groups", null), Items = m365groups });

            _users = selectGroups.ToArray();
            StateHasChanged();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Must finish first, because both follow-up calls need _siteCollection.Url.
            _siteCollection = await SiteCollectionProxy.GetSiteCollection(OrgItemId, SiteCollectionId);

            // Parallelize independent remote calls
            var listNameTask = SiteCollectionProxy.GetSiteListName(OrgItemId, _siteCollection.Url, Id);
            var shortcutTask = SiteCollectionProxy.GetOneDriveShortcutName(OrgItemId, _siteCollection.Url, Id);
            // Initialization does not wait for it, so the page can render before the account
            // picker fills; RefershUsers handles its own errors.
            _ = RefershUsers(); // already async internally

            // If either task faults, the exception goes to the catch below, and neither field is
            // assigned.
            await Task.WhenAll(listNameTask, shortcutTask);

            // Both tasks are complete here, so these awaits only unwrap the results.
            _listName = await listNameTask;
            _shortcutName = await shortcutTask;

            // A stored non-empty name starts the checkbox checked and marks the shortcut as saved:
            // "Team Docs" checks it, while "" leaves both flags false.
            _createShortcutForAllUsers = !string.IsNullOrEmpty(_shortcutName);
            _shortcutSavedForAllUsers = _createShortcutForAllUsers;

            _isLoading = false;
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }

        // Runs after both success and a toasted failure.
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Empty until RefershUsers completes.
    /// </summary>
    private Select2Group[] _users = [];

    /// <summary>
    /// Sets _upn, clears the permission options and choice, renders, then fetches the permissions
    /// this account may be given on the list. Each becomes an option whose Id is the value's
    /// ToString and whose text is its localized name. It is also called with the current _upn after
    /// Add, Delete and SetPermissions to rebuild the list.
    /// </summary>
    private async Task OnUserChanged(string item)
    {
        try
        {
            _upn = item;
            _permissions = null;
            _perm = null;
            // Rendering now hides the permission picker until the new list arrives.
            StateHasChanged();

            // An empty choice leaves the picker hidden and Add disabled.
            if (!string.IsNullOrEmpty(_upn))
            {
                var perms = await SiteCollectionProxy.GetUserSelectablePermissions(OrgItemId, _upn, _siteCollection?.Url,
                    Id);
                // A later choice of account has started its own lookup, so this reply is dropped.
                if (_upn != item)
                {
                    return;
                }
                _permissions = perms.Select(x => new Select2Item
                {
                    Id = x.ToString(),
                    Text = LocalizationHelper.Localize(x),
                }).ToArray();
            }

            StateHasChanged();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    /// <summary>
    /// _upn is the chosen account key from the picker, _permissions holds the options for that
    /// account, and _perm is the chosen permission; OnUserChanged resets the last two.
    /// </summary>
    private string _upn;
    private Select2Item[] _permissions;
    private RoleDefinitionUi? _perm;

    private async Task AddClick()
    {
        try
        {
            // The spinner handle may be null; it is disposed in the finally, so it closes even
            // when the add throws, and the outer catch then toasts.
            var spinner = await JsHelper.ShowSpinner(JS);
            try
            {
                // The null-forgiving _perm relies on the Add button being disabled while _perm has
                // no value.
                await SiteCollectionProxy.AddUserPermmissions(OrgItemId, _upn, _siteCollection?.Url, Id, new[] { _perm!.Value });
                await _table!.Reload(true);
                // Re-fetching for the same account resets _perm and rebuilds the options, since
                // the selectable permissions can differ after the add.
                await OnUserChanged(_upn);
            }
            finally
            {
                if (spinner is not null)
                {
                    await spinner.DisposeAsync();
                }
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    /// <summary>
    /// Removes the permission levels of each selected main-table row after a confirmation naming
    /// them. Each removal is a separate awaited call, so a failure partway keeps the earlier
    /// removals, skips the reload and goes to the toast.
    /// </summary>
    private async Task OnDeleteClick()
    {
        try
        {
            var selected = _table?.Selected;
            // An empty or missing selection returns without asking for confirmation.
            if (selected is null || selected.Count == 0)
            {
                return;
            }

            // Each name falls back to the UPN when the row has no user display name.
            var names = string.Join(", ", selected.Select(x => x.User?.DisplayName ?? x.UserPrincipalName));
            var confirmed = await JsHelper.Confirm(JS, LocalizationHelper.LocalizeFormat(this, "Confirm_Delete", names));
            if (!confirmed)
            {
                return;
            }

            var spinner = await JsHelper.ShowSpinner(JS);
            try
            {
                foreach (var item in selected)
                {
                    // Passes the row's full PermissionLevels, so every level it holds is removed.
                    await SiteCollectionProxy.RemoveUserPermmissions(OrgItemId, item.UserPrincipalName, _siteCollection?.Url, Id, item.PermissionLevels!);
                }
                await _table!.Reload(true);
                await OnUserChanged(_upn);
            }
            finally
            {
                if (spinner is not null)
                {
                    await spinner.DisposeAsync();
                }
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    private async Task OnSetOverrideClick()
    {
        try
        {
            // Combines main-table and member selections into one array for the dialog. Union drops
            // entries that are equal under the items' default equality, and a null table or
            // selection adds nothing.
            var overrideRecords = (_table?.Selected?.ToArray() ?? []).Union(_tableMembers?.Selected ?? []).ToArray();
            await _overrideDialog!.OpenModal(overrideRecords);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    /// <summary>
    /// Makes each selected main-table row hold exactly perms, removing levels not in perms and
    /// adding the ones it lacks. A row holding {A, B} with perms {B, C} loses A and gains C, and a
    /// row already at {B, C} makes no calls.
    /// </summary>
    private async Task SetPermissions(params RoleDefinitionUi[] perms)
    {
        try
        {
            var spinner = await JsHelper.ShowSpinner(JS);
            try
            {
                foreach (var rec in _table!.Selected)
                {
                    var remove = rec.PermissionLevels.Where(x => !perms.Contains(x)).ToArray();
                    if (remove.Length > 0)
                    {
                        await SiteCollectionProxy.RemoveUserPermmissions(OrgItemId, rec.UserPrincipalName, _siteCollection?.Url, Id, remove);
                    }
                    var add = perms.Where(x => !rec.PermissionLevels.Contains(x)).ToArray();
                    if (add.Length > 0)
                    {
                        await SiteCollectionProxy.AddUserPermmissions(OrgItemId, rec.UserPrincipalName, _siteCollection?.Url, Id, add);
                    }
                }
                await _table!.Reload(true);
                await OnUserChanged(_upn);
            }
            finally
            {
                if (spinner is not null)
                {
                    await spinner.DisposeAsync();
                }
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }
    
    /// <summary>
    /// Saves the all-users shortcut, sending _shortcutName when the checkbox is on and null when it
    /// is off. _isDriveSaving drives the button's loading state and is cleared in the outer finally
    /// on success and failure alike.
    /// </summary>
    private async Task OnSaveShortcutNameClick()
    {
        try
        {
            var spinner = await JsHelper.ShowSpinner(JS);
            try
            {
                _isDriveSaving = true;
                StateHasChanged();

                // The null-forgiving _siteCollection holds because the Save button renders only
                // after the site collection is set.
                await SiteCollectionProxy.SetOneDriveShortcut(OrgItemId, _siteCollection!.Url, Id, _listName!,
                    _createShortcutForAllUsers ? _shortcutName : null);
                // Reached only on success, so a failed save keeps the previous saved state;
                // whitespace-only names count as not saved.
                _shortcutSavedForAllUsers = _createShortcutForAllUsers && !string.IsNullOrWhiteSpace(_shortcutName);
                await JsHelper.ToastSuccess(JS);
            }
            finally
            {
                if (spinner is not null)
                {
                    await spinner.DisposeAsync();
                }
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            _isDriveSaving = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Hands the expand and collapse of the group's details row to the main table, which then
    /// renders the Details template for it.
    /// </summary>
    private void OnToggleGroupDetails(LibraryUserPermissionUi group)
    {
        _table!.ToggleDetailsRow(group);
    }

    /// <summary>
    /// Fetches a group's members with their shortcut overrides once and stores them on the row,
    /// passing the display name (or SharePoint login name) and the group's permission levels. On
    /// failure it toasts and returns an empty array without setting Members, so the next expansion
    /// retries.
    /// </summary>
    private async Task<LibraryUserPermissionUi[]> LoadGroupMembers(LibraryUserPermissionUi group)
    {
        if (group.Members is null)
        {
            try
            {
                group.Members = await SiteCollectionProxy.GetGroupMembersWithOverrides(OrgItemId, _siteCollection.Url, Id,
                    group.User?.DisplayName ?? group.SharePointLoginName, group.PermissionLevels);
                // Re-rendering switches the group's override cell from the placeholder to the
                // member count.
                StateHasChanged();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
                return [];
            }
        }
        return group.Members;
    }

    private void OnOverrideSaved()
    {
        StateHasChanged();
    }

    /// <summary>
    /// Returns an icon for a row's sync status. Error and warning use the row's ShortcutSyncMessage
    /// as the tooltip and fall back to localized text, while Ok always uses localized text. Each
    /// branch has its own sequence numbers, so branches never share frames.
    /// </summary>
    private RenderFragment RenderSyncStatus(LibraryUserPermissionUi item) => builder =>
    {
        switch (item.ShortcutSyncStatus)
        {
            case OneDriveShortcutSyncStatusUi.Error:
                builder.OpenElement(203, "i");
                builder.AddAttribute(204, "class", "fas fa-exclamation-circle text-danger");
                builder.AddAttribute(205, "title", item.ShortcutSyncMessage ?? LocalizationHelper.Localize(this, "SyncStatusError", null));
                builder.CloseElement();
                break;
            case OneDriveShortcutSyncStatusUi.Warning:
                builder.OpenElement(207, "i");
                builder.AddAttribute(208, "class", "fas fa-exclamation-triangle text-warning");
                builder.AddAttribute(209, "title", item.ShortcutSyncMessage ?? LocalizationHelper.Localize(this, "SyncStatusWarning", null));
                builder.CloseElement();
                break;
            case OneDriveShortcutSyncStatusUi.Ok:
                builder.OpenElement(211, "i");
                builder.AddAttribute(212, "class", "fas fa-check-circle text-success");
                builder.AddAttribute(213, "title", LocalizationHelper.Localize(this, "SyncStatusOk", null));
                builder.CloseElement();
                break;
            default:
                // No status recorded yet — only show a placeholder for rows that are
                // expected to have a shortcut, to avoid noise on clean rows.
                if (IsShortcutExpected(item))
                {
                    builder.OpenElement(215, "i");
                    builder.AddAttribute(216, "class", "fas fa-clock text-muted");
                    builder.AddAttribute(217, "title", LocalizationHelper.Localize(this, "SyncStatusNotChecked", null));
                    builder.CloseElement();
                }
                break;
        }
    };

    /// <summary>
    /// Decides whether a row with no recorded status gets the not-checked clock. A row without an
    /// override expects a shortcut only when an all-users shortcut is saved. A row with an override
    /// expects one only when its override name is non-empty, so override on with "" (shown as
    /// "&lt;disabled&gt;") gives false.
    /// </summary>
    private bool IsShortcutExpected(LibraryUserPermissionUi item)
    {
        if (!item.ShortcutOverrideEnabled) // inherits from the site-level setting
            return _shortcutSavedForAllUsers;
        return !string.IsNullOrEmpty(item.OverridenShortcutName);
    }
}

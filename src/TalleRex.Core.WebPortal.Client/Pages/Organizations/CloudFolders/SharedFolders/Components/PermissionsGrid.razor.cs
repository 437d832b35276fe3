/*
 * A Blazor component, built in code, that shows a folder's permission entries in a selectable
 * table with an actions bar for editing them. The table pulls rows through the LoadData callback,
 * and the component keeps that last result, hash included, in _allPermissions. Every edit (add,
 * change access, delete) builds a complete permission list from that cached set and the table
 * selection, and passes it with the hash to UpdateAccess. The table then reloads, which calls
 * LoadData again. A loading flag per operation drives its own button's spinner and disables the
 * other buttons while it runs.
 */
using System.Threading;
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.Popover;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.SharedFolders.Components
{
    public class PermissionsGrid() : ComponentBase
    {
        /// <summary>
        /// Assigned by the reference capture in BuildRenderTree, so it is null until the first
        /// render; the actions bar and UpdateAccessInternal read it through Table.
        /// </summary>
        private SimpleTable<PermissionUi> _table = null!;
        /// <summary>
        /// Last result returned by LoadData. Edits change its Permissions in place before sending
        /// them, and its Hash is sent back with every update; it stays null until the table has
        /// loaded once.
        /// </summary>
        private PermissionWithHashUi? _allPermissions;

        /// <summary>
        /// Access given to newly added accounts. It starts as ReadWrite and is nullable because the
        /// dropdown's ValueChanged reports a nullable value.
        /// </summary>
        private FolderPermissionType? _selectedFolderPermissionType = FolderPermissionType.ReadWrite;
        /// <summary>
        /// Accounts picked in the user selector and waiting to be added; AddUser empties it after a
        /// successful update.
        /// </summary>
        private ExchangeAccountRow[] _selectedUsers = Array.Empty<ExchangeAccountRow>();

        /// <summary>
        /// Each operation sets only its own flag. The actions bar disables every other button while
        /// any flag is set.
        /// </summary>
        private bool _isReadOnlyLoading;
        private bool _isReadWriteLoading;
        private bool _isDeleteLoading;
        private bool _isAddLoading;
        private bool _isFixPermissionsLoading;

        [Inject]
        public required IJSRuntime Js { get; set; }

        [Inject]
        public required IOrganizationSharedController OrganizationSharedController { get; set; }

        [Parameter]
        public string FolderName { get; set; } = string.Empty;

        [Parameter]
        public int OrgItemId { get; set; }

        [Parameter]
        public int PackageId { get; set; }

        [Parameter]
        public bool IsShowFixPermissionsButton { get; set; }

        [Parameter]
        public bool IsShowRefreshButton { get; set; }

        /// <summary>
        /// Called on every table load, including the reload after each update.
        /// </summary>
        [Parameter, EditorRequired]
        public Func<Task<PermissionWithHashUi>> LoadData { get; set; } = null!;

        /// <summary>
        /// Receives the whole resulting permission list plus the hash from the last load, not just
        /// the changed entries.
        /// </summary>
        [Parameter, EditorRequired]
        public Func<PermissionWithHashUi, Task> UpdateAccess { get; set; } = null!;

        /// <summary>
        /// Optional. When it is null, the fix button only toggles its loading flag.
        /// </summary>
        [Parameter]
        public Func<Task>? FixFolderPermissions { get; set; }

        private SimpleTable<PermissionUi> Table
        {
            get => _table!;
        }

        /// <summary>
        /// Used by SimpleTable as its Data source. It caches the full result so the hash and list
        /// are available to later edits, and yields an empty array when Permissions is null.
        /// </summary>
        private async Task<PermissionUi[]> LoadDataInternal()
        {
            _allPermissions = await LoadData();
            return _allPermissions.Permissions ?? [];
        }

        /// <summary>
        /// Appends one entry per selected account to the cached list, then submits the whole list
        /// in All mode. Security and distribution groups are flagged as groups and keep their
        /// account id, which is used for the member popover and the settings link.
        /// </summary>
        private async Task AddUser()
        {
            _isAddLoading = true;
            foreach (var u in _selectedUsers)
            {
                var acc = new PermissionUi
                {
                    Account = u.AccountName,
                    DisplayName = u.DisplayName,
                    UserPrincipalName = u.UserPrincipalName,
                    Access = _selectedFolderPermissionType,
                    IsGroup = u.AccountType is ExchangeAccountType.SecurityGroup or ExchangeAccountType.DistributionGroup
                };
                if (acc.IsGroup)
                {
                    acc.GroupAccountId = u.AccountId;
                }
                // New entries are kept only when a list has already been loaded; otherwise the
                // loop builds entries that are not stored.
                if (_allPermissions != null)
                {
                    _allPermissions.Permissions = _allPermissions.Permissions?.Append(acc).ToArray() ??
                                                  [
                                                      acc
                                                  ];
                }
            }

            try
            {
                await UpdateAccessInternal(SelectedState.All);
                // The selector is cleared only after UpdateAccessInternal returns normally; on an
                // exception the picked users stay, while finally still clears the loading flag.
                _selectedUsers = Array.Empty<ExchangeAccountRow>();
            }
            finally
            {
                _isAddLoading = false;
            }
        }

        private async Task ReadOnlyClick()
        {
            _isReadOnlyLoading = true;
            try
            {
                await UpdateAccessInternal(SelectedState.Selected, FolderPermissionType.ReadOnly);
            }
            finally
            {
                _isReadOnlyLoading = false;
            }
        }

        private async Task ReadWriteClick()
        {
            _isReadWriteLoading = true;
            try
            {
                await UpdateAccessInternal(SelectedState.Selected, FolderPermissionType.ReadWrite);
            }
            finally
            {
                _isReadWriteLoading = false;
            }
        }

        private async Task DeleteClick()
        {
            _isDeleteLoading = true;
            try
            {
                await UpdateAccessInternal(SelectedState.Unselected);
            }
            finally
            {
                _isDeleteLoading = false;
            }
        }

        /// <summary>
        /// Turns the cached list into the list to submit. Selected sets the new access on the
        /// selected rows and keeps all rows. Unselected keeps only the rows not selected, so the
        /// selected ones are removed. All sends the list as is. Example: rows A, B, C with B
        /// selected give A, B(ReadOnly), C for ReadOnly, and A, C for delete.
        /// </summary>
        private async Task UpdateAccessInternal(SelectedState selectedState,
            FolderPermissionType? folderPermissionType = null)
        {
            // The spinner handle is disposed when the method exits, whether the update succeeds or
            // throws.
            await using var _ = await JsHelper.ShowSpinner(Js);

            var accounts = Array.Empty<PermissionUi>();
            if (_allPermissions?.Permissions != null)
            {
                // When nothing has been loaded, accounts stays empty and the hash sent is null.
                accounts = selectedState switch
                {
                    SelectedState.Selected => _allPermissions.Permissions.Select(x =>
                    {
                        // Contains and Except compare entries using PermissionUi's equality. The
                        // access change is written onto the cached object itself, so
                        // _allPermissions holds it too.
                        if (Table.Selected.Contains(x))
                        {
                            x.Access = folderPermissionType;
                        }
                        return x;
                    }).ToArray(),
                    SelectedState.Unselected => _allPermissions.Permissions.Except(Table.Selected).ToArray(),
                    SelectedState.All => _allPermissions.Permissions,
                    _ => throw new NotSupportedException($"Value of state '{selectedState}' is not supported")
                };
            }
            await UpdateAccess(new()
            {
                Permissions = accounts,
                Hash = _allPermissions?.Hash
            });
            // Reloading calls LoadDataInternal, which replaces _allPermissions and its hash with
            // the server's current state.
            await RefreshData();
        }

        /// <summary>
        /// Builds the security-group settings URL for this package and organization, carrying the
        /// folder name and group id as query parameters. It returns null for entries without a
        /// group id.
        /// </summary>
        private string? BuildGroupSettingsEditUrl(int? groupAccountId)
        {
            if (groupAccountId is not null)
            {
                return UrlInfo.BuildUrl(Control.SpaceExchangeServer_SecurGroupSettings, 
                    packageId: PackageId,
                    orgItemId: OrgItemId,
                    queryParams: new() { {QueryParam.SpaceExchangeServer_EnterprisestorageFolderSettings_FolderId, FolderName}, {QueryParam.Id, groupAccountId.ToString()} });
            }
            return null;
        }

        /// <summary>
        /// Issues one controller call to read a group's members. It returns null, with no call,
        /// when the entry has no group id.
        /// </summary>
        private async Task<ExchangeAccountUi[]?> GetMembersList(int? groupAccountId)
        {
            if (groupAccountId is null)
            {
                return null;
            }

            var result = await OrganizationSharedController.GetSecurityGroupGeneralSettings(OrgItemId, groupAccountId.Value);
            return result.MembersAccounts;
        }


        /// <summary>
        /// The flag is cleared in finally, so the fix button's spinner stops even if the callback
        /// throws.
        /// </summary>
        private async Task FixFolderPermissionsInternal()
        {
            _isFixPermissionsLoading = true;
            try
            {
                if (FixFolderPermissions != null)
                {
                    await FixFolderPermissions();
                }
            }
            finally
            {
                _isFixPermissionsLoading = false;
            }
        }

        /// <summary>
        /// Asks the table to fetch again, which goes through LoadDataInternal.
        /// </summary>
        private async Task RefreshData()
        {
            await Table.Reload();
        }

        /// <summary>
        /// Renders a single SimpleTable with panel, page size, pager and column visibility turned
        /// off, and row selection turned on. Rows come from LoadDataInternal, and column and
        /// actions-bar content come from the methods below.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SimpleTable<PermissionUi>>(0);
            builder.AddComponentParameter(1, "ShowInPanel", false);
            builder.AddComponentParameter(2, "ShowPageSize", false);
            builder.AddComponentParameter(3, "ShowPager", false);
            builder.AddComponentParameter(4, "ShowColumnVisibility", false);
            builder.AddComponentParameter(5, "Selectable", true);
            builder.AddComponentParameter(6, "Data", new Func<Task<PermissionUi[]>>(LoadDataInternal));
            builder.AddComponentParameter(7, "Columns", (RenderFragment)BuildColumns);
            builder.AddComponentParameter(8, "ActionsBar", (RenderFragment)BuildActionsBar);
            // Captures the rendered table instance so selection and Reload can be reached from
            // code.
            builder.AddComponentReferenceCapture(9, value => _table = (SimpleTable<PermissionUi>)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Two columns, display name and access. Each column's Field names the bound property, and
        /// its ChildContent supplies the custom cell rendering.
        /// </summary>
        private void BuildColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SimpleColumn<PermissionUi>>(0);
            builder.AddComponentParameter(1, "Field", (Expression<Func<PermissionUi, object>>)(x => x.DisplayName));
            builder.AddComponentParameter(2, "ChildContent",
                (RenderFragment<PermissionUi>)(context => cell => BuildAccountCell(cell, context)));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<PermissionUi>>(3);
            builder.AddComponentParameter(4, "Field", (Expression<Func<PermissionUi, object>>)(x => x.Access));
            builder.AddComponentParameter(5, "ChildContent",
                (RenderFragment<PermissionUi>)(context => cell => BuildAccessCell(cell, context)));
            builder.CloseComponent();
        }

        /// <summary>
        /// A group row shows its name as a link wrapped in a popover of members, loaded
        /// asynchronously. Other rows show plain text: the display name followed by the principal
        /// name in parentheses.
        /// </summary>
        private void BuildAccountCell(RenderTreeBuilder builder, PermissionUi permission)
        {
            if (permission.IsGroup)
            {
                builder.OpenComponent<SimpleAsyncArea<ExchangeAccountUi[]>>(0);
                builder.AddComponentParameter(1, "Data",
                    new Func<CancellationToken, Task<ExchangeAccountUi[]>>(_ => GetMembersList(permission.GroupAccountId)!));
                builder.AddComponentParameter(2, "ChildContent",
                    (RenderFragment<ExchangeAccountUi[]>)(members => area => BuildMembersPopover(area, permission, members)));
                builder.CloseComponent();
                return;
            }

            builder.AddContent(3, permission.DisplayName + " (" + permission.UserPrincipalName + ")");
        }

        /// <summary>
        /// Hovering over or focusing the group link opens a popover to the right that lists the
        /// group's members.
        /// </summary>
        private void BuildMembersPopover(RenderTreeBuilder builder, PermissionUi permission, ExchangeAccountUi[]? members)
        {
            builder.OpenComponent<Popover>(0);
            builder.AddComponentParameter(1, "RenderInComponent", true);
            builder.AddComponentParameter(2, "PopoverTitle", "Members:");
            builder.AddComponentParameter(3, "IsHtml", true);
            builder.AddComponentParameter(4, "Placement", PopoverPlacement.Right);
            builder.AddComponentParameter(5, "Trigger", "hover focus");
            builder.AddComponentParameter(6, "PopoverContent", (RenderFragment)(content => BuildMembersList(content, members)));
            builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(link => BuildGroupLink(link, permission)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Writes one div per member name, then a bold total line. For example, three members give
        /// three name lines followed by the localized "Total" format string filled with 3. Nothing
        /// is rendered when members is null.
        /// </summary>
        private void BuildMembersList(RenderTreeBuilder builder, ExchangeAccountUi[]? members)
        {
            if (members != null)
            {
                foreach (var member in members)
                {
                    // Reusing the same sequence numbers on every loop pass is the normal pattern
                    // for loops in RenderTreeBuilder code.
                    builder.OpenElement(0, "div");
                    builder.AddContent(1, member.DisplayName);
                    builder.CloseElement();
                }

                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "font-weight-bold");
                builder.AddContent(4, string.Format(LocalizationHelper.Localize(this, "Total", null), members.Length));
                builder.CloseElement();
            }
        }

        /// <summary>
        /// The href comes from BuildGroupSettingsEditUrl, so it points to the group's settings page
        /// with this folder as context.
        /// </summary>
        private void BuildGroupLink(RenderTreeBuilder builder, PermissionUi permission)
        {
            builder.OpenElement(0, "a");
            builder.AddAttribute(1, "href", BuildGroupSettingsEditUrl(permission.GroupAccountId));
            builder.AddContent(2, permission.DisplayName);
            builder.CloseElement();
        }

        /// <summary>
        /// Leaves the cell empty when an entry has no access value; otherwise it shows the
        /// localized name of the enum value.
        /// </summary>
        private static void BuildAccessCell(RenderTreeBuilder builder, PermissionUi permission)
        {
            if (permission.Access.HasValue)
            {
                builder.AddContent(0, LocalizationHelper.Localize(permission.Access.Value, null));
            }
        }

        /// <summary>
        /// The ReadOnly, ReadWrite and Delete buttons need at least one selected row and are
        /// disabled while any other operation runs. Each one's own flag only drives its spinner.
        /// </summary>
        private void BuildActionsBar(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-row");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "flex-grow-1");

            builder.OpenComponent<Button>(4);
            builder.AddComponentParameter(5, "Type", ButtonType.Button);
            builder.AddComponentParameter(6, "Style", ButtonStyle.Secondary);
            builder.AddComponentParameter(7, "IconClass", "fas fa-file-alt");
            builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(ReadOnlyClick)));
            builder.AddComponentParameter(9, "Disabled",
                _isReadWriteLoading || _isDeleteLoading || _isAddLoading || _isFixPermissionsLoading || Table.Selected.Count == 0);
            builder.AddComponentParameter(10, "IsLoading", _isReadOnlyLoading);
            builder.AddComponentParameter(11, "ChildContent", LocalizedText("ReadOnly"));
            builder.CloseComponent();
            builder.AddMarkupContent(12, " ");

            builder.OpenComponent<Button>(13);
            builder.AddComponentParameter(14, "Type", ButtonType.Button);
            builder.AddComponentParameter(15, "Style", ButtonStyle.Secondary);
            builder.AddComponentParameter(16, "IconClass", "fas fa-pencil");
            builder.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(ReadWriteClick)));
            builder.AddComponentParameter(18, "Disabled",
                _isReadOnlyLoading || _isDeleteLoading || _isAddLoading || _isFixPermissionsLoading || Table.Selected.Count == 0);
            builder.AddComponentParameter(19, "IsLoading", _isReadWriteLoading);
            builder.AddComponentParameter(20, "ChildContent", LocalizedText("ReadWrite"));
            builder.CloseComponent();
            builder.AddMarkupContent(21, " ");

            builder.OpenComponent<Button>(22);
            builder.AddComponentParameter(23, "Type", ButtonType.Button);
            builder.AddComponentParameter(24, "Style", ButtonStyle.Danger);
            builder.AddComponentParameter(25, "Class", "mr-1");
            builder.AddComponentParameter(26, "IconClass", "fas fa-trash");
            builder.AddComponentParameter(27, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(DeleteClick)));
            builder.AddComponentParameter(28, "Disabled",
                _isReadOnlyLoading || _isReadWriteLoading || _isAddLoading || _isFixPermissionsLoading || Table.Selected.Count == 0);
            builder.AddComponentParameter(29, "IsLoading", _isDeleteLoading);
            builder.AddComponentParameter(30, "ChildContent", LocalizedText("Delete"));
            builder.CloseComponent();

            // The fix button does not depend on row selection, only on no other operation running.
            if (IsShowFixPermissionsButton)
            {
                builder.OpenComponent<Button>(31);
                builder.AddComponentParameter(32, "IconClass", "fas fa-check");
                builder.AddComponentParameter(33, "Class", "mr-1");
                builder.AddComponentParameter(34, "IsLoading", _isFixPermissionsLoading);
                builder.AddComponentParameter(35, "Disabled",
                    _isReadOnlyLoading || _isReadWriteLoading || _isDeleteLoading || _isAddLoading);
                builder.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(FixFolderPermissionsInternal)));
                builder.AddComponentParameter(37, "ChildContent", LocalizedText("FixFolderPermissions"));
                builder.CloseComponent();
            }

            builder.OpenComponent<UserSelector>(38);
            // Accounts already in the list are hidden from the selector, so the same account is
            // not offered again for adding.
            builder.AddComponentParameter(39, "InVisibleUsers", _allPermissions?.Permissions?.Select(x => x.Account).ToArray());
            builder.AddComponentParameter(40, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(41, "Multiple", true);
            builder.AddComponentParameter(42, "Class", "w-auto selector");
            builder.AddComponentParameter(43, "Users", _selectedUsers);
            // Writes the selector's choice back into _selectedUsers. Because the callback targets
            // this component, it re-renders and the add button's disabled state updates.
            builder.AddComponentParameter(44, "UsersChanged",
                EventCallback.Factory.Create<ExchangeAccountRow[]>(this, value => _selectedUsers = value));
            builder.CloseComponent();
            builder.AddMarkupContent(45, " ");

            builder.OpenComponent<DropdownEnum<FolderPermissionType>>(46);
            builder.AddComponentParameter(47, "Value", _selectedFolderPermissionType);
            builder.AddComponentParameter(48, "ValueChanged",
                EventCallback.Factory.Create<FolderPermissionType?>(this, value => _selectedFolderPermissionType = value));
            builder.CloseComponent();
            builder.AddMarkupContent(49, " ");

            builder.OpenComponent<Button>(50);
            builder.AddComponentParameter(51, "IconClass", "fas fa-plus");
            builder.AddComponentParameter(52, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(AddUser)));
            builder.AddComponentParameter(53, "IsLoading", _isAddLoading);
            // With a null selection the length check is false, so only an empty array disables the
            // add button.
            builder.AddComponentParameter(54, "Disabled",
                _isReadOnlyLoading || _isReadWriteLoading || _isDeleteLoading || _isFixPermissionsLoading || _selectedUsers?.Length == 0);
            builder.AddComponentParameter(55, "ChildContent", LocalizedText("AddPermission"));
            builder.CloseComponent();
            builder.AddMarkupContent(56, " ");

            builder.OpenComponent<Button>(57);
            builder.AddComponentParameter(58, "IconClass", "fas fa-sync");
            builder.AddComponentParameter(59, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(RefreshData)));
            // The refresh button is always rendered, and its visibility follows
            // IsShowRefreshButton.
            builder.AddComponentParameter(60, "Visible", IsShowRefreshButton);
            builder.AddComponentParameter(61, "ChildContent", LocalizedText("RefreshData"));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Wraps a localization lookup keyed on this component in a fragment, for use as button
        /// content.
        /// </summary>
        private RenderFragment LocalizedText(string key)
        {
            return text => text.AddContent(0, LocalizationHelper.Localize(this, key, null));
        }
    }
}

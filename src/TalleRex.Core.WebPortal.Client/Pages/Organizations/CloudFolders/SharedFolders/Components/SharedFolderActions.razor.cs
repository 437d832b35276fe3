/*
 * Code-behind for a Blazor component that applies one permission choice to many shared folders at
 * once. The user picks a permission type from the dropdown, and ApplyAction opens a modal dialog.
 * Confirming the dialog runs a background task that turns the accounts selected in the local
 * account table into permission entries. It merges those entries into each selected folder's
 * current permissions and saves the result. Folder rows come from the cascading SimpleTable, and
 * the folder selection is cleared once every folder has been saved.
 */
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using NodaTime;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.SharedFolders.Components;

public partial class SharedFolderActions
{
    [Inject]
    public IJSRuntime Js { get; set; }
    
    [Inject]
    public IEnterpriseStorageFoldersController EnterpriseStorageFoldersController { get; set; }
    
    [Parameter]
    public int OrgItemId { get; set; }
    
    [CascadingParameter]
    public SimpleTable<SharedFolderRow> SimpleTable { get; set; }
    
    [CascadingParameter]
    public BackgroundActions BackgroundActions { get; set; }
    
    private SimpleTable<ExchangeAccountRow> ExchangeAccountTable { get; set; }
    
    /// <summary>
    /// This is an expression-bodied property, so the array and its localized labels are rebuilt on
    /// every access, such as each render.
    /// </summary>
    private DropdownSelectorItem<FolderPermissionType?>[] _folderPermissionItems =>
    [
        new DropdownSelectorItem<FolderPermissionType?>(
            FolderPermissionType.ApplyToLabelAndItemPermissions,
            LocalizationHelper.Localize(FolderPermissionType.ApplyToLabelAndItemPermissions)),
        new DropdownSelectorItem<FolderPermissionType?>(
            FolderPermissionType.ReplaceAccountsPermissions,
            LocalizationHelper.Localize(FolderPermissionType.ReplaceAccountsPermissions)),
    ];
   
    
    /// <summary>
    /// A new filter is created on each access, which keeps the account query tied to the current
    /// OrgItemId even if the parameter changes.
    /// </summary>
    private ExchangeAccountTablePagedFilter Filter
        => new ExchangeAccountTablePagedFilter { OrgItemId = OrgItemId };
    
    private FolderPermissionType? _selectedFolderPermissionType;
    private ModalDialog _setFolderPermissionDialog;
    
    private int _selectedExchangeAccountsCount;
    
    protected override async Task OnInitializedAsync()
    {
        // This default lets the dialog open without touching the dropdown; a null choice makes
        // ApplyAction do nothing.
        _selectedFolderPermissionType = FolderPermissionType.ReplaceAccountsPermissions;
        await base.OnInitializedAsync();
    }
    
    private async Task ApplyAction()
    {
        switch (_selectedFolderPermissionType)
        {
            case null:
                break;
            case FolderPermissionType.ApplyToLabelAndItemPermissions or FolderPermissionType.ReplaceAccountsPermissions:
                await OpenSetFolderPermissionDialog();
                break;
            default:
                // Any enum value other than the two handled above fails loudly instead of being
                // ignored.
                throw new ArgumentOutOfRangeException();
        }
    }

    private async Task OpenSetFolderPermissionDialog()
    {
        await _setFolderPermissionDialog.OpenDialog();
    }

    private async Task ModalOkClick()
    {
        // Without a cascaded BackgroundActions, confirming the dialog has no effect.
        if (BackgroundActions is {})
        {
            await BackgroundActions.RunActionAsync(async () =>
            {
                // The spinner is disposed when the lambda exits, including when a folder update
                // throws.
                await using var spinner = await JsHelper.ShowSpinner(Js);

                // The entries are built once and reused for every folder; with no accounts
                // selected they are empty, so each folder is saved with its old permissions
                // unchanged.
                var permissions = BindPermissions(_selectedFolderPermissionType).ToArray();
                if (SimpleTable is not null)
                {
                    foreach (var folderRow in SimpleTable.Selected)
                    {
                        // Rows with a null Name are skipped, because the name is the identity sent
                        // to the controller.
                        if (folderRow.Name is { } folderIdentity)
                        {
                            var folderPermissions = await EnterpriseStorageFoldersController.GetEnterpriseFolderPermissions(OrgItemId, folderIdentity);
                            folderPermissions.Permissions = UpdatePermissions(folderPermissions.Permissions, permissions);
                            // The cast requires the injected controller to also implement
                            // ICancellableProxy; each folder's save gets its own 60-minute
                            // timeout.
                            await (EnterpriseStorageFoldersController as ICancellableProxy<IEnterpriseStorageFoldersController>)!.WithTimeout(x => x.SetEnterpriseFolderPermissions(OrgItemId, folderIdentity, folderPermissions), TimeSpan.FromMinutes(60));
                        }
                    }

                    // This runs only after every folder has been saved; an exception earlier
                    // leaves the selection in place.
                    await SimpleTable.SelectWhere(_ => false);
                }
            }, LocalizationHelper.Localize(this, "UpdatePermissionsTask"), LocalizationHelper.Localize(this, "UpdatePermissionsTaskSuccessResult"), LocalizationHelper.Localize(this, "UpdatePermissionsTaskErrorResult"));
        }
    }
    
    /// <summary>
    /// Each selected account becomes one entry whose Access is the chosen permission type.
    /// Distribution groups and mail universal groups are flagged as groups and also carry their
    /// AccountId.
    /// </summary>
    private List<PermissionUi> BindPermissions(FolderPermissionType? actionType)
    {
        if(actionType is null) return [];
        
        var permissions = new List<PermissionUi>();
        if (ExchangeAccountTable is null) return permissions;
        
        foreach (var account in ExchangeAccountTable.Selected)
        {
            var permissionUi = new PermissionUi
            {
                Account = account.AccountName,
                DisplayName = account.DisplayName,
                Access = actionType,
                IsGroup = account.AccountType is Dto.Organizations.Organization.ExchangeAccountType.DistributionGroup or Dto.Organizations.Organization.ExchangeAccountType.MailUniversalGroup,
            };

            if (permissionUi.IsGroup)
            {
                permissionUi.GroupAccountId = account.AccountId;
            }
            
            permissions.Add(permissionUi);
        }

        return permissions;
    }
    
    /// <summary>
    /// New entries come first, then each old entry whose Account matches no new one, compared
    /// case-insensitively. Example: old [alice, bob] and new [ALICE] give [ALICE, bob], so the new
    /// ALICE entry replaces alice. A null old array yields just the new entries.
    /// </summary>
    private PermissionUi[] UpdatePermissions(PermissionUi[] oldPermissions, PermissionUi[] newPermissions)
    {
        var updatedPermissions = new List<PermissionUi>();
        updatedPermissions.AddRange(newPermissions);

        if (oldPermissions is {})
        {
            foreach (var oldPermission in oldPermissions)
            {
                if (!updatedPermissions.Any(permission => string.Compare(oldPermission.Account, permission.Account, StringComparison.OrdinalIgnoreCase) == 0))
                {
                    updatedPermissions.Add(oldPermission);
                }
            }
        }
        
        return updatedPermissions.ToArray();
    }
    
    private void ExchangeAccountSelectionChanged(ExchangeAccountRow[] obj)
    {
        // Only the selection count is kept; the selected accounts themselves are read from
        // ExchangeAccountTable when the dialog is confirmed.
        _selectedExchangeAccountsCount = obj.Length;
    }
}

/*
 * A Blazor page that lists an organization's enterprise storage shared folders in a paged table
 * and lets the operator delete folders, remove one account's access from the selected folders,
 * open folder reports and fix folder permissions. On start it checks whether the users domain
 * exists and reads organization statistics to decide whether adding a folder is disabled, then
 * loads all storage accounts. Each table load records the user names found on the returned rows,
 * and UserGroups shows only accounts among those names. Picking an account selects the rows that
 * list it, and RemoveAccess acts on that selection.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.SharedFolders.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.SharedFolders;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/cloud-folders/shared-folders/index")]
public partial class Index
{
    [Inject]
    public IJSRuntime Js { get; set; } = null!;

    [Inject]
    public NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    public IOrganizationSharedController OrganizationSharedController { get; set; } = null!;

    [Inject]
    public IEnterpriseStorageFoldersController EnterpriseStorageFoldersController { get; set; } = null!;

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// A new filter is built on each read and carries only OrgItemId; LoadData merges it with the
    /// table's paging arguments.
    /// </summary>
    private EnterpriseStorageFoldersFilter Filter => new EnterpriseStorageFoldersFilter
    {
        OrgItemId = OrgItemId
    };

    /// <summary>
    /// None is listed first, and OnFolderReportItemChanged does nothing for it.
    /// </summary>
    private DropdownSelectorItem<FolderReportType?>[] FolderReportItems =>
        new DropdownSelectorItem<FolderReportType?>[]
        {
            new(FolderReportType.None, LocalizationHelper.Localize(FolderReportType.None)),
            new(FolderReportType.Folders, LocalizationHelper.Localize(FolderReportType.Folders)),
            new(FolderReportType.FolderFileCheck, LocalizationHelper.Localize(FolderReportType.FolderFileCheck))
        };

    private SimpleTable<SharedFolderRow>? _table;
    private SimpleTable<SharedFolderRow>? Table => _table;

    /// <summary>
    /// Returns an empty list until LoadAccounts has run. Before the first table load _users is
    /// null, so every account passes the filter. Example: accounts A (user), G (SecurityGroup) and
    /// B (user), with _users holding A and G, give a "Users" group with A and a "Groups" group with
    /// G. An empty group is left out.
    /// </summary>
    private IReadOnlyList<DropdownSelectorGroup<string>> UserGroups
    {
        get
        {
            if (_accounts == null)
                return Array.Empty<DropdownSelectorGroup<string>>();

            var filtered = _accounts
                .Where(x => _users == null || _users.Contains(x.AccountName))
                .ToArray();

            var groups = filtered
                .Where(x => x.AccountType is ExchangeAccountType.SecurityGroup or ExchangeAccountType.DefaultSecurityGroup)
                .ToArray();

            // Every account placed in groups is removed here, and Except also returns each
            // remaining account only once.
            var users = filtered.Except(groups).ToArray();

            var result = new List<DropdownSelectorGroup<string>>();

            if (users.Length > 0)
            {
                result.Add(new DropdownSelectorGroup<string>(
                    LocalizationHelper.Localize(this, "Users"),
                    users.Select(ToDropdownItem).ToArray()));
            }

            if (groups.Length > 0)
            {
                result.Add(new DropdownSelectorGroup<string>(
                    LocalizationHelper.Localize(this, "Groups"),
                    groups.Select(ToDropdownItem).ToArray()));
            }

            return result;
        }
    }

    /// <summary>
    /// The dropdown value is AccountName, or empty when it is null. Example: DisplayName "Ann" with
    /// UserPrincipalName "ann" gives the label "Ann (ann)". Without a principal name the label is
    /// DisplayName alone, or empty.
    /// </summary>
    private static DropdownSelectorItem<string> ToDropdownItem(ExchangeAccountRow account)
    {
        var label = !string.IsNullOrEmpty(account.UserPrincipalName)
            ? $"{account.DisplayName} ({account.UserPrincipalName})"
            : account.DisplayName ?? string.Empty;

        return new DropdownSelectorItem<string>(account.AccountName ?? string.Empty, label);
    }

    private OrganizationStatisticsUi _orgStatistics = null!;
    private string? _selectedUserName;
    private bool _addFolderButtonDisabled;

    private async Task<FolderExtraData> EnterpriseFolderExtraData(string folderName) =>
        await EnterpriseStorageFoldersController.GetEnterpriseFolderExtraData(OrgItemId, folderName);

    protected override async Task OnInitializedAsync()
    {
        // The domain check and the statistics must both be loaded before
        // CheckPossibilityToAddNewFolder, which reads both.
        var isUserDomainExists = await EnterpriseStorageFoldersController.CheckUsersDomainExists(OrgItemId);
        _orgStatistics = await OrganizationSharedController.GetOrganizationStatisticsByOrganization(OrgItemId);

        if (!isUserDomainExists)
            _messageBox.ShowMessage(MessageBoxType.Warning, LocalizationHelper.Localize(this, "WebSiteIsNotCreated"));

        CheckPossibilityToAddNewFolder(isUserDomainExists, _orgStatistics);

        await LoadAccounts();

        await base.OnInitializedAsync();
    }

    private async Task LoadAccounts()
    {
        var filter = new ExchangeAccountTablePagedFilter
        {
            OrgItemId = OrgItemId,
            FilterColumn = string.Empty,
            FilterValue = "%",
            OrderBy = string.Empty,
        };

        var result = await EnterpriseStorageFoldersController.SearchESAccounts(filter);
        _accounts = result.Data;
    }

    /// <summary>
    /// Without the users domain, adding is always disabled. Otherwise a limit of -1 skips that
    /// check, and any other limit disables adding once nothing is left. Example: 5 allocated
    /// folders with 5 created gives 0 and disables the button. Nothing here sets the flag back to
    /// false.
    /// </summary>
    private void CheckPossibilityToAddNewFolder(bool isUserDomainExists, OrganizationStatisticsUi organizationStatistics)
    {
        if (isUserDomainExists)
        {
            if ((organizationStatistics.AllocatedEnterpriseStorageFolders != -1) && ((organizationStatistics.AllocatedEnterpriseStorageFolders - organizationStatistics.CreatedEnterpriseStorageFolders) <= 0))
                _addFolderButtonDisabled = true;

            if ((organizationStatistics.AllocatedEnterpriseStorageSpace != -1) && ((organizationStatistics.AllocatedEnterpriseStorageSpace - organizationStatistics.UsedEnterpriseStorageSpace) <= 0))
            {
                _addFolderButtonDisabled = true;
                return;
            }
        }
        else
        {
            _addFolderButtonDisabled = true;
        }
    }

    /// <summary>
    /// Nothing is sent unless the confirm dialog is accepted. The spinner is disposed when the
    /// using block exits, including on error, and any failure from the delete or reload is shown as
    /// an error toast.
    /// </summary>
    private async Task OnDeleteClick(string fileName)
    {
        if (await JsHelper.Confirm(Js, string.Format(LocalizationHelper.Localize(this, "ConfirmDeleteFolder"), fileName)))
        {
            try
            {
                await using (await JsHelper.ShowSpinner(Js))
                {
                    await EnterpriseStorageFoldersController.DeleteEnterpriseFolder(OrgItemId, fileName);

                    await JsHelper.ToastSuccess(Js);
                    // The table is reloaded so the deleted folder leaves the list.
                    await Table.Reload();
                }
            }
            catch (Exception err)
            {
                await ErrorHelper.ToastError(Js, err);
            }
        }
    }

    /// <summary>
    /// Null and None match no case, so the page stays where it is.
    /// </summary>
    private void OnFolderReportItemChanged(FolderReportType? folderReportType)
    {
        switch (folderReportType)
        {
            case FolderReportType.Folders:
                NavigationManager.NavigateTo(
                    UrlInfo.BuildUrl(Control.SpaceExchangeServer_CloudFoldersReport,
                        packageId: PackageId, orgItemId: OrgItemId));
                break;
            case FolderReportType.FolderFileCheck:
                NavigationManager.NavigateTo(
                    UrlInfo.BuildUrl(Control.SpaceExchangeServer_CloudFolderFileCheckReport,
                        packageId: PackageId, orgItemId: OrgItemId));
                break;
        }
    }

    /// <summary>
    /// The folder name is passed as the folder id query value of the settings page.
    /// </summary>
    private string BuildEditUrl(string folderName) =>
        UrlInfo.BuildUrl(Control.SpaceExchangeServer_EnterpriseStorageFolderSettings,
            packageId: PackageId, orgItemId: OrgItemId,
            queryParams: new QueryParams
            {
                { QueryParam.SpaceExchangeServer_EnterprisestorageFolderSettings_FolderId, folderName }
            });

    /// <summary>
    /// Changing the account selects again the rows in the table that list that account.
    /// </summary>
    private async Task UserChanged(string? selectedUserName)
    {
        _selectedUserName = selectedUserName;
        await OnRefreshedCallback();
    }

    /// <summary>
    /// The remove-access flag is set while the selection runs and cleared afterwards. A row is
    /// selected only when it has a Name, has a Users list, and that list holds the selected name.
    /// </summary>
    private async Task OnRefreshedCallback()
    {
        _removeAccessButtonDisabled = true;
        await Table.SelectWhere(x => x?.Name != null && x.Users != null && x.Users.Any(fp => fp == _selectedUserName));
        _removeAccessButtonDisabled = false;
    }

    /// <summary>
    /// Works only when at least one row is selected and an account is chosen; otherwise it just
    /// clears the button flag. Accounts are loaded again after the removal so the dropdown reflects
    /// the change.
    /// </summary>
    private async Task RemoveAccess()
    {
        _removeAccessButtonDisabled = true;

        var selectedFoldersName = Table.Selected.Select(x => x.Name).ToArray();
        if (selectedFoldersName.Length > 0 && _selectedUserName != null)
        {
            if (await JsHelper.Confirm(Js, LocalizationHelper.Localize(this, "ConfirmRemoveAccess")))
            {
                try
                {
                    await using (await JsHelper.ShowSpinner(Js))
                    {
                        await EnterpriseStorageFoldersController.RemoveSharedFoldersAccess(OrgItemId, selectedFoldersName, _selectedUserName);

                        await LoadAccounts();

                        await JsHelper.ToastSuccess(Js);
                        await Table.Reload(false);
                    }
                }
                catch (Exception err)
                {
                    await ErrorHelper.ToastError(Js, err);
                }
            }
        }
        // Reached on every path, so the button flag is always cleared.
        _removeAccessButtonDisabled = false;
    }

    /// <summary>
    /// Besides paging the folders, this replaces _users with the user names from the rows on this
    /// page, so UserGroups follows the current page. Rows with a null Users list add nothing.
    /// </summary>
    private async Task<SimpleTablePagedData<SharedFolderRow>> LoadData(SimpleTablePagedFilter arg)
    {
        var result = await EnterpriseStorageFoldersController.GetEnterpriseFolders(TableDataHelper.ToDto(arg, Filter));
        _users = result.Data.SelectMany(x => x.Users ?? Array.Empty<string>()).ToArray();
        return await TableDataHelper.ForSimpleTable(result);
    }

    /// <summary>
    /// Set while a row selection or an access removal runs.
    /// </summary>
    private bool _removeAccessButtonDisabled;
    /// <summary>
    /// User names from the last loaded page; null until the first load.
    /// </summary>
    private string[]? _users;
    /// <summary>
    /// Set only while FixFolderPermissions runs.
    /// </summary>
    private bool _isFixPermissionsLoading;
    private MessageBox? _messageBox;
    /// <summary>
    /// All storage accounts from the last LoadAccounts call; null before it completes.
    /// </summary>
    private ExchangeAccountRow[]? _accounts;

    /// <summary>
    /// The loading flag is cleared after success or failure, because the error is caught and shown
    /// as a toast.
    /// </summary>
    private async Task FixFolderPermissions()
    {
        _isFixPermissionsLoading = true;
        try
        {
            await EnterpriseStorageFoldersController.FixFoldersPermissions(OrgItemId);

            await JsHelper.ToastSuccess(Js);
        }
        catch (Exception err)
        {
            await ErrorHelper.ToastError(Js, err);
        }
        _isFixPermissionsLoading = false;
    }
}

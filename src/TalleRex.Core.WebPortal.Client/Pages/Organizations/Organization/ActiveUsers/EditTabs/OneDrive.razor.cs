/*
 * A page for viewing and changing who owns one user's OneDrive, picked by the OrgItemId and
 * UserPrincipalName query values. LoadData fetches the organization's accounts and the current
 * owners, then builds grouped dropdown options where anyone who is already an owner is disabled.
 * Adding or deleting owners goes through the OneDrive controller, then calls LoadData again and
 * reloads the table so the dropdown and table stay in step. The shared fields are refreshed only
 * by LoadData.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Shared.Comparison;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs;

[Authorize]
[Layout(typeof(MainLayout))]
public partial class OneDrive : ComponentBase
{
    /// <summary>
    /// Sets the Users and SecurityGroups flags on the options sent with every GetAccounts call in
    /// LoadData.
    /// </summary>
    private readonly ExchangeAccountOptions _options = new()
    {
        Users = true,
        SecurityGroups = true
    };

    private SimpleTable<SiteUserUi> _table = null!;
    /// <summary>
    /// Replaced in full by OnOwnersToAddChanged and read by AddSelection, which does not clear it
    /// afterwards.
    /// </summary>
    private string[] _toBeAdded = Array.Empty<string>();
    /// <summary>
    /// Stays null until the first LoadData finishes.
    /// </summary>
    private DropdownSelectorGroup<string>[] _accountGroups = null!;
    /// <summary>
    /// True only while AddSelection runs, including its reload step.
    /// </summary>
    private bool _processing;

    [Inject] protected IExchangeAccountController AccountController { get; set; } = null!;
    [Inject] protected IUserOneDriveController Controller { get; set; } = null!;
    [Inject] protected IJSRuntime Js { get; set; } = null!;
    [Inject] protected NavigationManager NavigationManager { get; set; } = null!;
    [Inject] protected IStringLocalizer<OneDrive> L { get; set; } = null!;

    [SupplyParameterFromQuery(Name = "accountId")]
    [Parameter]
    public int AccountId { get; set; }

    [Required]
    [SupplyParameterFromQuery(Name = "name")]
    [Parameter]
    public string UserPrincipalName { get; set; } = null!;

    [SupplyParameterFromQuery(Name = "orgItemId")]
    [Parameter]
    public int OrgItemId { get; set; }

    [SupplyParameterFromQuery(Name = "packageId")]
    [Parameter]
    public int PackageId { get; set; }

    private IEnumerable<ExchangeAccountUi> _accounts = new List<ExchangeAccountUi>();
    private List<SiteUserUi>? OneDriveOwners { get; set; }

    /// <summary>
    /// Turns each current owner into an account whose DisplayName is the owner's Title;
    /// GetGroupedAccounts compares only that name. Returns null before the owners are loaded, and
    /// builds a new list on each read.
    /// </summary>
    private List<ExchangeAccountUi>? DisabledAccounts
    {
        get
        {
            return OneDriveOwners?.Select(u => new ExchangeAccountUi
            {
                DisplayName               = u.Title,
                UserPrincipalName         = u.UserPrincipalName,
                PrimaryEmailAddress       = u.UserPrincipalName
            }).ToList();
        }
    }

    protected override async Task OnInitializedAsync()
    {
        await LoadData();
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// The order matters: GetGroupedAccounts reads both _accounts and the owners through
    /// DisabledAccounts, so both must be loaded first.
    /// </summary>
    private async Task LoadData()
    {
        _accounts = await AccountController.GetAccounts(OrgItemId, _options);
        OneDriveOwners = (await Controller.GetOneDriveOwners(OrgItemId, UserPrincipalName)).ToList();
        _accountGroups = GetGroupedAccounts();
    }

    private async Task AddSelection()
    {
        await using (var spinner = await JsHelper.ShowSpinner(Js, L["AddNewOwner"]))
        {
            _processing = true;
            StateHasChanged();

            try
            {
                // Each owner is added separately, so one failure shows an error toast and the loop
                // goes on with the rest.
                foreach (var item in _toBeAdded)
                {
                    try
                    {
                        await Controller.SetOneDriveNewOwner(OrgItemId, UserPrincipalName, item);
                    }
                    catch (Exception ex)
                    {
                        await ErrorHelper.ToastError(Js, ex);
                    }
                }

                // The data is reloaded and the success toast shown even if some additions failed.
                await LoadData();
                await _table.Reload(true);

                await JsHelper.ToastSuccess(Js);
            }
            finally
            {
                // Runs even if reloading throws, so the flag and UI are reset before the exception
                // goes up to the caller.
                _processing = false;
                StateHasChanged();
            }
        }
    }

    private DropdownSelectorGroup<string>[] GetGroupedAccounts()
    {
        // Groups accounts by their display account type; each group key is localized to become its
        // heading.
        var groupedOn = _accounts.GroupBy(x => x.AccountType.ToDisplayAccountType());
        var groupedOrdered = groupedOn.Select(group =>
            {
                var arrayAccounts = group.ToArray();
                Array.Sort(arrayAccounts, new ExchangeAccountUiComparer());
                // Owners are matched by display name, so any account that shares a name with an
                // owner is disabled too.
                var disabled = DisabledAccounts ?? new List<ExchangeAccountUi>();
                
                // The value is the UPN, or a string built from AzureObjectId when the UPN is null.
                // For DisplayName "Ann" and UPN "ann@x", the label is "Ann (ann@x)"; with an empty
                // UPN it is "Ann " with a trailing space.
                var res = new DropdownSelectorGroup<string>
                {
                    Text = LocalizationHelper.Localize<OneDrive>(this, group.Key.ToString()),
                    Items = arrayAccounts.Select(account => new DropdownSelectorItem<string>(
                        account.UserPrincipalName ?? $"c:0t.c|tenant|{account.AzureObjectId}",
                        $"{account.DisplayName} {(string.IsNullOrEmpty(account.UserPrincipalName) ? string.Empty : $"({account.UserPrincipalName})")}",
                        disabled.Select(d => d.DisplayName).Contains(account.DisplayName))).ToArray()
                };

                return res;
            })
            .OrderBy(x => x.Text);
        return groupedOrdered.ToArray();
    }

    private Task OnOwnersToAddChanged(IReadOnlyList<string> selectedValues)
    {
        _toBeAdded = selectedValues.ToArray();

        return Task.CompletedTask;
    }

    private async Task DeleteOwner(SiteUserUi owner)
    {
        try
        {
            // Nothing is removed, and no spinner appears, unless the user confirms.
            if (await JsHelper.Confirm(Js, LocalizationHelper.LocalizeFormat<OneDrive>(this, "DeleteConfirm", owner.Title)))
            {
                await using var spinner = await JsHelper.ShowSpinner(Js);

                // The owner is removed by LoginName, not by UPN.
                await Controller.RemoveOneDriveOwner(OrgItemId, UserPrincipalName, owner.LoginName);

                await LoadData();
                await _table.Reload(true);

                await JsHelper.ToastSuccess(Js);
            }
        }
        catch (Exception ex)
        {
            // An error from the confirm, the removal or the reload ends up here as a toast.
            await ErrorHelper.ToastError(Js, ex);
        }
    }
    private void ExitToActiveUsers()
    {
        // Goes back to the users list for the same package and organization.
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_Users, packageId: PackageId, orgItemId: OrgItemId));
    }
}

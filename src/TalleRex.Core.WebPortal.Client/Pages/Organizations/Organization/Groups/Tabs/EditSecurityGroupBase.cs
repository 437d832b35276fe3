/*
 * Base for security group edit tabs. It reads the organization, package and group ids from the
 * query string and loads the group's general settings into Model on initialization. Derived tabs
 * add their own loading by overriding InitializeAsync, which runs after Model is set. A failure in
 * either step clears Model and sets LoadFailed instead of propagating.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Groups.Tabs;

public class EditSecurityGroupBase: ComponentBase
{
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int SecurityGroupId { get; set; }

    [CascadingParameter]
    public BackgroundActions BackgroundActions { get; set; } = null!;

    [Inject] public ISecurityGroupsController Controller { get; set; } = null!;
    [Inject] public IOrganizationSharedController SharedController { get; set; } = null!;
    [Inject] public IJSRuntime Js { get; set; } = null!;

    protected bool IsLoading { get; set; }
    protected bool LoadFailed { get; set; }

    protected OrganizationSecurityGroupUi? Model { get; set; }

    /// <summary>
    /// Builds an account for the loaded group itself, typed SecurityGroupSelf for the default group
    /// and SecurityGroup otherwise; it is null until Model is loaded.
    /// </summary>
    protected ExchangeAccountUi? SelfAccount
    {
        get
        {
            if (Model is not null)
            {
                return new ExchangeAccountUi
                {
                    AccountName = Model.AccountName,
                    AccountType = Model.IsDefault ? ExchangeAccountType.SecurityGroupSelf: ExchangeAccountType.SecurityGroup
                };
            }

            return default;
        }
    }

    protected override async Task OnInitializedAsync()
    {
        await LoadAsync();
    }

    protected async Task LoadAsync()
    {
        // The flags are set and rendered before loading starts, and resetting LoadFailed lets a
        // repeated call start clean.
        IsLoading = true;
        LoadFailed = false;
        StateHasChanged();
        try
        {
            await ModelInitialize();

            await InitializeAsync();
        }
        catch (Exception)
        {
            Model = null;
            LoadFailed = true;
        }
        // IsLoading is cleared after both success and failure, before the final rerender.
        IsLoading = false;
        StateHasChanged();
    }

    protected async Task ModelInitialize()
    {
        Model = await SharedController.GetSecurityGroupGeneralSettings(OrgItemId, SecurityGroupId);
    }

    /// <summary>
    /// Runs only after ModelInitialize succeeds, so overrides can use Model; the base version does
    /// nothing.
    /// </summary>
    protected virtual async Task InitializeAsync()
    {
        await Task.CompletedTask;
    }
}

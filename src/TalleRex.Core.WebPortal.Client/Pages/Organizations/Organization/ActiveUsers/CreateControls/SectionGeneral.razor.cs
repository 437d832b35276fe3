using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;

/// <summary>
/// The create-user page's general section: the sign-in name (account name at a domain of the organization), its
/// photo and extra addresses, Microsoft 365 and its licences, the password and how it reaches the user, and the
/// flags the creation options show. The page reads the licences on offer through AllOffers and has the section
/// write its state into the model with PopulateModel before validating.
/// </summary>
public partial class SectionGeneral : IDisposable
{
    private OrganizationDomainNameUi _domain = new();
    private DropdownSelectorItem<string>[] _twoFactorProviders = [];

    [Inject] private IUserOffice365LicensesController LicensesController { get; set; } = default!;

    [Parameter] public OrgUserCreationModel Model { get; set; } = default!;

    [Parameter] public int OrgItemId { get; set; }

    [Parameter] public int PackageId { get; set; }

    /// <summary>
    /// The sign-in address (account@domain), each time it changes.
    /// </summary>
    [Parameter] public EventCallback<string> EmailChanged { get; set; }

    [Parameter] public EventCallback<OffersListItem[]> OnLoadedLicenses { get; set; }

    [Parameter] public EventCallback OnLoadingLicenses { get; set; }

    [CascadingParameter(Name = "Page")] protected Create? Page { get; set; }

    /// <summary>
    /// The licences on offer for the new user, as last loaded (empty until the licences have loaded).
    /// </summary>
    public OffersListItem[] AllOffers { get; private set; } = [];

    protected override async Task OnInitializedAsync()
    {
        if (Page is not null)
        {
            Page.OnLicensesChanged += SetOffers;
        }

        _twoFactorProviders = Enum.GetValues<TwoFactorProviderUi>()
            .Select(p => new DropdownSelectorItem<string>(p.ToString(), LocalizationHelper.Localize(p)))
            .ToArray();

        if (Model.CreationOptions.TwoFactorRequired && string.IsNullOrEmpty(Model.TwoFactorProvider))
        {
            Model.TwoFactorProvider = Model.CreationOptions.TwoFactorRequiredDefault;
        }

        // SharePoint's section of the page shows when the organization's users have SharePoint Online (as the
        // user roles' options read it).
        try
        {
            var groups = await LicensesController.GetOrgUsersO365ResourceGroups(OrgItemId);
            Page?.SetSharePointOnlineEnabled(groups.Any(g => g.Name == "SharePointOnline"));
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Could not read the Microsoft 365 resource groups of organization {OrgItemId}: {ex.Message}");
        }
    }

    /// <summary>
    /// Writes the sign-in name and the extra addresses (at the current account name) into the model.
    /// </summary>
    public void PopulateModel()
    {
        Model.UserPrincipalName = $"{Model.AccountName}@{Model.DomainName}";
        Model.AdditionalEmails = Model.AdditionalEmails
            .Select(e => $"{Model.AccountName}@{e.Split('@').Last()}")
            .ToArray();
    }

    private async Task OnAccountNameChanged(ChangeEventArgs args)
    {
        Model.AccountName = args.Value?.ToString()?.Trim();
        await OnPrincipalNameChanged();
    }

    private async Task OnDomainChanged(OrganizationDomainNameUi domain)
    {
        _domain = domain;
        Model.DomainName = domain.DomainName;
        await OnPrincipalNameChanged();
    }

    private async Task OnPrincipalNameChanged()
    {
        Model.UserPrincipalName = $"{Model.AccountName}@{Model.DomainName}";

        if (EmailChanged.HasDelegate)
        {
            await EmailChanged.InvokeAsync(Model.UserPrincipalName);
        }
    }

    private async Task OnIsO365UserChanged(bool isO365User)
    {
        Model.IsO365User = isO365User;

        if (!isO365User)
        {
            Model.OfferIds = [];
        }

        if (Page is not null)
        {
            await Page.NotifyIsUserGroupsChanged(isO365User);
            await Page.NotifyIsO365UserChanged();
        }
    }

    private void OnOfferIdsChanged(string[] offerIds)
    {
        Model.OfferIds = offerIds ?? [];
    }

    private async Task OnLicensesLoading()
    {
        if (OnLoadingLicenses.HasDelegate)
        {
            await OnLoadingLicenses.InvokeAsync();
        }
    }

    private async Task OnLicensesLoaded(OffersListItem[] offers)
    {
        AllOffers = offers ?? [];

        if (OnLoadedLicenses.HasDelegate)
        {
            await OnLoadedLicenses.InvokeAsync(AllOffers);
        }
    }

    /// <summary>
    /// The page's licences (of the service level and the user roles) replace the selection.
    /// </summary>
    private Task SetOffers(string[] offerIds)
    {
        Model.OfferIds = offerIds ?? [];
        StateHasChanged();
        return Task.CompletedTask;
    }

    public void Dispose()
    {
        if (Page is not null)
        {
            Page.OnLicensesChanged -= SetOffers;
        }
    }
}

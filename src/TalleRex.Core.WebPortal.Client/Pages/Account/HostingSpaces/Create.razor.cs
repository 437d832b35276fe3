/*
 * Blazor page for creating a hosting space for the user given by the "userId" query value. After
 * the first render it loads the user's details, available hosting plans and organization service
 * levels, then fills the dropdowns and a default model. BindHostingPlanAsync runs on load and
 * whenever the plan or the resources checkbox changes; it decides which option panels show and
 * asks the server for the plan's hosting context. CreateSpaceAsync submits the model; a returned
 * error name is shown together with any exceeded quotas, and success navigates to the new
 * package's home.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Shared.Quotas;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using System.Data;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.HostingSpaces;

[Layout(typeof(Shared.MainLayout))]
[Authorize]
[Route("/account/user-spaces/create")]
[Route("/create-space")]
public partial class Create
{
    [Inject] public Services.AuthStateProvider Auth { get; set; } = null!;
    [Inject] public CommonJS CommonJs { get; set; } = null!;
    [Inject] public IPackageAddonsController PackageAddonsController { get; set; } = null!;
    [Inject] public IPackageController PackageController { get; set; } = null!;
    [Inject] public IUsersController UsersController { get; set; } = null!;
    [Inject] public IOrganizationServiceLevelsController OrganizationServiceLevelsController { get; set; } = null!;
    [Inject] public IQuotaViewerController QuotaViewerController { get; set; } = null!;
    [Inject] public NavigationManager Nav { get; set; } = null!;

    /// <summary>
    /// Bound from the query string; when absent it stays 0 and is still passed to the controllers.
    /// </summary>
    [Parameter] [SupplyParameterFromQuery(Name = "userId")] 
    public int UserId { get; set; }

    /// <summary>
    /// Replaced wholesale by LoadAsync; the change handlers below then mutate this one instance.
    /// </summary>
    private HostingSpaceCreateUi _model = new();
    private string _customerName = string.Empty;
    private DropdownSelectorItem<int?>[] _hostingPlans = [];
    private DropdownSelectorItem<int?>[] _organizationServiceLevels = [];
    private DropdownSelectorItem<PackageStatusUi>[] _statuses = [];
    private string? _errorMessage;
    private string? _domainWarning;

    private bool _isLoading = true;
    private bool _loadFailed;
    private bool _isSaving;

    /// <summary>
    /// These flags are set only by BindHostingPlanAsync and LoadHostingContextAsync; the domain,
    /// web and host name flags are not reset when the panel hides, so they keep the last loaded
    /// context's values.
    /// </summary>
    private bool _chkCreateResourcesVisible;
    private bool _chkCreateHostedOrganizationVisible;
    private bool _domainsVisible;
    private bool _webVisible;
    private bool _hostNameVisible;
    private bool _resourcesPanelVisible;

    /// <summary>
    /// Enum.GetValues orders members by underlying value, so this is the lowest-valued status; it
    /// throws if the enum has no members.
    /// </summary>
    private static PackageStatusUi DefaultStatus =>
        Enum.GetValues<PackageStatusUi>().First();

    /// <summary>
    /// Loading after the first render lets the JS toast calls run, which is why LoadAsync calls
    /// StateHasChanged itself.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender) await LoadAsync();
        await base.OnAfterRenderAsync(firstRender);
    }

    private async Task LoadAsync()
    {
        _isLoading = true;
        _loadFailed = false;
        _errorMessage = null;
        _domainWarning = null;
        // Forces a render so the loading state shows before the awaits below.
        StateHasChanged();

        try
        {
            var auth = await Auth.GetCurrentUser();
            // Returning here still runs the finally block, so _isLoading is cleared before the
            // navigation completes.
            if (auth.Role == UserRoleUi.Reseller)
            {
                await JsHelper.ToastError(CommonJs, LocalizationHelper.Localize<Create>(this, "UnauthorizedAccess"));
                Nav.NavigateTo(UrlInfoAddressHelper.Home);
                return;
            }

            var userInfo = await UsersController.GetUserInfo(UserId);
            _customerName = string.IsNullOrWhiteSpace(userInfo.CompanyName)
                ? userInfo.UserName
                : userInfo.CompanyName;

            // Both requests start before either is awaited; WhenAll faults if either fails, and
            // the later awaits only read finished results.
            var hostingPlansTask = PackageAddonsController.GetUserAvailableHostingPlans(UserId, userInfo.OwnerId);
            var serviceLevelsTask = OrganizationServiceLevelsController.GetOrganizationServiceLevels();

            await Task.WhenAll(hostingPlansTask, serviceLevelsTask);

            var availablePlans = await hostingPlansTask;
            _hostingPlans = availablePlans
                .Select(plan => new DropdownSelectorItem<int?>(
                    plan.PlanId,
                    plan.PlanName ?? string.Empty))
                .ToArray();

            var serviceLevels = await serviceLevelsTask;
            _organizationServiceLevels = serviceLevels
                .Select(x => new DropdownSelectorItem<int?>(x.Id, x.Name))
                .ToArray();

            _statuses = Enum.GetValues<PackageStatusUi>()
                .Select(x => new DropdownSelectorItem<PackageStatusUi>(x, x.Localize()))
                .ToArray();

            _model = new HostingSpaceCreateUi
            {
                CreateSpaceResources = true,
                CreateHostedOrganization = true,
                CreateWebSite = true,
                StatusId = DefaultStatus,
                OrganizationServiceLevelId = serviceLevels.FirstOrDefault(x => x.IsDefault)?.Id,
            };

            // PlanId is still null here, so binding treats it as 0, hides the resources panel and
            // makes no context call.
            await BindHostingPlanAsync();
        }
        catch (Exception ex)
        {
            // Marks a failed load separately from _errorMessage, which is reserved for save
            // errors.
            _loadFailed = true;
            await ErrorHelper.ToastError(CommonJs, ex, LocalizationHelper.Localize<Create>(this, "Error_LoadFailed"));
        }
        finally
        {
            _isLoading = false;
            StateHasChanged();
        }
    }

    private async Task PlanChanged(int? planId)
    {
        _model.PlanId = planId;
        // Equals copes with null keys; the name becomes null when no plan matches, which makes
        // GetHeaderTitle fall back to the generic title.
        _model.SelectedPlanName = _hostingPlans.FirstOrDefault(x => Equals(x.Key, planId))?.Label;
        await BindHostingPlanAsync();
    }

    private void StatusChanged(PackageStatusUi status)
    {
        _model.StatusId = status;
    }

    private void ServiceLevelChanged(int? serviceLevelId)
    {
        _model.OrganizationServiceLevelId = serviceLevelId;
    }

    private async Task CreateSpaceResourcesChanged(bool createResources)
    {
        _model.CreateSpaceResources = createResources;
        await BindHostingPlanAsync();
    }

    private void CreateHostedOrganizationChanged(bool createHostedOrganization)
    {
        _model.CreateHostedOrganization = createHostedOrganization;
        RefreshDomainWarning();
    }

    private void DomainNameChanged(string domainName)
    {
        _model.DomainName = domainName;
        RefreshDomainWarning();
    }

    private async Task BindHostingPlanAsync()
    {
        // Example: choosing plan 5 with resources checked makes the panel visible and fetches its
        // context, while unchecking resources hides the panel without any server call.
        var planId = _model.PlanId ?? 0;
        _chkCreateResourcesVisible = planId > 0;
        _resourcesPanelVisible = _model.CreateSpaceResources && _chkCreateResourcesVisible;

        if (!_resourcesPanelVisible)
        {
            _chkCreateHostedOrganizationVisible = false;
            RefreshDomainWarning();
            return;
        }

        var loggedInUserInfo = await Auth.GetCurrentUser();
        // A missing logged-in user id becomes 0, which makes LoadHostingContextAsync skip the
        // fetch.
        await LoadHostingContextAsync(planId, loggedInUserInfo.UserId ?? 0);
        RefreshDomainWarning();
    }

    private async Task LoadHostingContextAsync(int planId, int loggedUserId)
    {
        var createOrgEnabled = false;

        if (planId > 0 && loggedUserId > 0)
        {
            var context = await PackageController.HostingSpaceCreateConfigureInfo(loggedUserId, planId);
            _hostNameVisible = context.HostNameVisible;
            _model.HostName = context.HostName;
            createOrgEnabled = context.CreateHostedOrganizationEnabled;
            _domainsVisible = context.SystemEnabled;
            _webVisible = context.WebEnalbed;
        }

        // This can only clear the website flag; nothing in this class sets it back to true after
        // LoadAsync, even if a later plan enables web.
        _model.CreateWebSite = _model.CreateWebSite && _webVisible;
        _chkCreateHostedOrganizationVisible = _chkCreateResourcesVisible && createOrgEnabled;
        // Each bind overwrites the user's hosted organization choice with whether its checkbox is
        // shown.
        _model.CreateHostedOrganization = _chkCreateHostedOrganizationVisible;
    }

    private async Task CreateSpaceAsync()
    {
        _isSaving = true;
        _errorMessage = null;

        try
        {
            // A non-empty ErrorName in the result means the space was not created and the page
            // stays open.
            var result = await PackageController.AddPackageWithResources(UserId, _model);

            if (!string.IsNullOrEmpty(result.ErrorName))
            {
                await ShowExceedingQuotasErrorAsync(result);
                return;
            }

            await JsHelper.ToastSuccess(
                CommonJs,
                LocalizationHelper.LocalizeFormat<Create>(this, "Success_Created", GetHeaderTitle()));
            // The result's Code is used as the new package id in the home URL.
            Nav.NavigateTo(UrlInfo.BuildUrl(
                Control.Home_Index,
                userId: UserId,
                packageId: result.Code));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(CommonJs, ex, LocalizationHelper.Localize<Create>(this, "CaughtException"));
        }
        finally
        {
            _isSaving = false;
        }
    }

    private async Task ShowExceedingQuotasErrorAsync(PackageResultUi result)
    {
        await JsHelper.ToastError(CommonJs, result.ErrorName!);

        // Only the first table is read; when ExceedingQuotas is null the comparison is false, so
        // the table is null.
        var exceedingTable = result.ExceedingQuotas?.Tables.Count > 0
            ? result.ExceedingQuotas.Tables[0]
            : null;

        // Without quota rows the error name alone becomes the inline message.
        if (exceedingTable is null || exceedingTable.Rows.Count == 0)
        {
            _errorMessage = result.ErrorName!;
            return;
        }

        var quotas = new List<string>();

        foreach (DataRow row in exceedingTable.Rows)
        {
            // Each row costs one sequential server call for its title; rows must have "QuotaName"
            // and "QuotaValue" columns.
            var title = await QuotaViewerController.GetQuotaTitle(row["QuotaName"].ToString()!, string.Empty);
            // A row with value 10 renders as its title followed by "(10)".
            quotas.Add(string.Format(CultureInfo.CurrentCulture, "{0} ({1})", title, row["QuotaValue"]));
        }

        // The localized prefix is joined directly to the comma-separated quota list, with no
        // separator added.
        _errorMessage = $"{LocalizationHelper.Localize<Create>(this, "ExceedingQuotas")}{string.Join(", ", quotas)}";
    }

    private void RefreshDomainWarning()
    {
        // The warning needs all three: visible resources panel, hosted organization checked and a
        // name that IDN mapping changes.
        _domainWarning = _resourcesPanelVisible && _model.CreateHostedOrganization && IsIdnDomain(_model.DomainName)
            ? LocalizationHelper.Localize<Create>(this, "IDNDOMAIN_NO_ORGANIZATION")
            : null;
    }

    private string GetHeaderTitle()
    {
        return !string.IsNullOrWhiteSpace(_model.SelectedPlanName)
            ? _model.SelectedPlanName!
            : LocalizationHelper.Localize<Create>(this, "HeaderTitleNew");
    }

    private void NavigateToSpaceHome()
    {
        // Leaves to the user's home without a package id and does not save anything.
        Nav.NavigateTo(UrlInfo.BuildUrl(Control.Home_Index, userId: UserId));
    }

    private static bool IsIdnDomain(string? domainName)
    {
        if (string.IsNullOrEmpty(domainName)) return false;

        try
        {
            var idn = new IdnMapping();
            // GetAscii returns a plain ASCII name unchanged but for case. Any punycode conversion
            // makes the result differ.
            return !string.Equals(idn.GetAscii(domainName), domainName, StringComparison.OrdinalIgnoreCase);
        }
        catch (Exception)
        {
            // Names that IDN mapping rejects are treated as not IDN, so they raise no warning.
            return false;
        }
    }
}

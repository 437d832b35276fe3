/*
 * Blazor page that loads one organization's general settings, together with the option lists its
 * form needs, and saves them back. OnInitializedAsync first processes the Google API and
 * ManageEngine SDP refresh-token requests, then runs LoadAsync, which fills Model, reads both
 * token states and builds the dropdown lists. Location groups load lazily after a render, once
 * Google shared-contacts sync is set to selected locations. HandleSubmit copies the chosen manager
 * onto Model, then saves the settings, custom attributes, snapshot report schedule and Azure apps
 * report schedule in turn, and shows one success or error toast.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.CustomFields;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Globalization;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.GeneralSettings;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/organization/general-settings")]
public partial class Index : ComponentBase
{
    /// <summary>
    /// Set when any step of LoadAsync throws, and cleared at the start of each load.
    /// </summary>
    private bool _loadFailed;
    private bool _isSaving;
    private TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm _form = null!;
    /// <summary>
    /// Both sections stay null until the page has rendered; HandleSubmit calls into each of them.
    /// </summary>
    private CustomAttributesSection _customAttributesSection = null!;
    private CustomerSnapshotReportSection _reportSection = null!;

    private TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ManageEngineSdpRefreshTokenState? _manageEngineSdpClientRefreshTokenState = null!;
    private GoogleApiRefreshTokenState? _googleApiRefreshTokenState = null!;
    /// <summary>
    /// Holds the manager selected in the form; it is seeded from Model.ManagerAccount and copied to
    /// DefaultDistributionListManagerAccountId on save.
    /// </summary>
    private int? _managerAccountId;

    /// <summary>
    /// _locationsLoaded is set even when loading fails, so a failure is not retried on every
    /// render; _isLoadingLocations blocks a second load while one is still awaiting.
    /// </summary>
    private bool _locationsLoaded;
    private bool _isLoadingLocations;
    /// <summary>
    /// Id of the schedule matched to this organization; it stays null when no schedule matches.
    /// </summary>
    private int? _azureAppsReportScheduleId;
    private bool _isSendingReport;
    private string? _migrationSourceOrgName;

    /// <summary>
    /// A schedule belongs to this organization when its parameter with this name holds OrgItemId.
    /// </summary>
    private const string AzureAppsReportTaskId = "SCHEDULE_TASK_AZURE_APPS_EXPIRATION_MAINTENANCE";
    private const string AzureAppsReportOrgItemIdParam = "ORGANIZATION_ITEM_ID";

    [Inject]
    protected IOrganizationGeneralSettingsController Proxy { get; set; } = null!;

    [Inject]
    protected ICustomFieldsController CustomFieldsController { get; set; } = null!;

    [Inject]
    protected IOrganizationServiceLevelsController OrganizationServiceLevelsController { get; set; } = null!;

    [Inject]
    protected NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    protected IJSRuntime JS { get; set; } = null!;

    [Inject]
    protected TalleRex.Core.WebPortal.Client.Services.IconsService I { get; set; } = null!;

    [Inject]
    protected IEnterpriseStorageFoldersController EnterpriseStorageFoldersController { get; set; } = null!;

    [Inject]
    protected IOrganizationSharedController OrganizationSharedController { get; set; } = null!;

    [Parameter, SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// Built anew on each access, so the labels use the current localization; SortedDictionary
    /// orders the entries by enum value.
    /// </summary>
    private SortedDictionary<OrganizationGeneralSettingsLocationType, string> LocationsTypesDictionary => new()
    {
        [OrganizationGeneralSettingsLocationType.All] = LocalizationHelper.Localize<Index>(this, "LocationsTypeAll"),
        [OrganizationGeneralSettingsLocationType.Selected] = LocalizationHelper.Localize<Index>(this, "LocationsTypeSelected")
    };

    /// <summary>
    /// LoadAsync reads the token states after both refresh-token requests have finished.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await GoogleApiProcessClientRefreshTokenRequest();
        await ManageEngineSdpProcessClientRefreshTokenRequest();
        await LoadAsync();
        await base.OnInitializedAsync();
    }

    private async Task LoadAsync()
    {
        _isLoading = true;
        _loadFailed = false;
        // Renders the loading state before the first await.
        StateHasChanged();

        try
        {
            Model = await Proxy.GetOrganizationGeneralSettings(OrgItemId, PackageId);

            // Must be set before GetManagers, which adds the current manager to the list when it
            // is missing.
            _managerAccountId = Model.ManagerAccount?.AccountId;
            _managers = await GetManagers();
            // This may set Model.SendAzureAppsReportToCustomer, so it has to run after Model is
            // assigned.
            await LoadAzureAppsReportSchedule();

            _daysOfWeek = GetDaysOfWeek();
            _adSyncDirections = GetADSyncDirections();
            _azureResources = await GetAzureStorageAccountResources();
            _destinationOrganizations = await GetDestinationOrganizations();
            if (CanSeeMigrationOptions())
            {
                _migrationSourceOrgName = await Proxy.GetMigrationSourceOrganizationName(OrgItemId);
                // A returned source name means this organization already has a migration source;
                // the destination settings are then cleared on the model, and a later save sends
                // them cleared.
                if (!CanSetDestinationMigrationOrg())
                {
                    Model.OrgMigrationModeEnabled = false;
                    Model.OrgMigrationModeDestinationOrgItemId = null;
                }
            }
            _googleApiRefreshTokenState = await Proxy.GetGoogleApiRefreshTokenState(OrgItemId);
            _manageEngineSdpClientRefreshTokenState = await Proxy.GetManageEngineSdpRefreshTokenState(OrgItemId);
            _addManagerAsMember = new DropdownSelectorItem<bool?>[]
            {
                new(true, LocalizationHelper.Localize<Index>(this, "Yes")),
                new(false, LocalizationHelper.Localize<Index>(this, "No"))
            };

            var customFields = await CustomFieldsController.GetOrganizationCustomFields(OrgItemId);
            // Builds one entry per CustomFieldType value, using the organization's display name
            // for that field or, when it has none, the enum name.
            _customerFields = Enum.GetValues<CustomFieldType>()
                .Select(x => new DropdownSelectorItem<CustomFieldType>(x,
                    customFields.FirstOrDefault(c => c.CustomFieldId == x)?.DisplayName ?? x.ToString()))
                .ToArray();

            var serviceLevels = await OrganizationServiceLevelsController.GetOrganizationServiceLevels();
            _organizationServiceLevels = serviceLevels
                .Select(x => new DropdownSelectorItem<int?>(x.Id, x.Name))
                .ToArray();
        }
        catch (Exception)
        {
            // Lists assigned before the exception keep their values; the page is only flagged as
            // failed.
            _loadFailed = true;
        }
        finally
        {
            _isLoading = false;
        }
    }

    private static IReadOnlyList<DropdownSelectorItem<int?>> GetDaysOfWeek()
    {
        // Keys are the DayOfWeek numbers, Sunday 0 to Saturday 6, labeled with invariant-culture
        // day names.
        return Enum.GetValues<DayOfWeek>()
            .Select(x => new DropdownSelectorItem<int?>((int)x, System.Globalization.DateTimeFormatInfo.InvariantInfo.GetDayName(x)))
            .ToArray();
    }

    private async Task<IReadOnlyList<DropdownSelectorItem<string>>> GetAzureStorageAccountResources()
    {
        try
        {
            var resources = await Proxy.GetTenantAzureStorageAccountResources(OrgItemId);
            return resources
                .Select(x => new DropdownSelectorItem<string>(x.Id, x.Name ?? ""))
                .ToArray();
        }
        catch (Exception)
        {
            // A failure here gives an empty list instead of failing the whole load.
            return Array.Empty<DropdownSelectorItem<string>>();
        }
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Runs after every render; the flags make the load start once, and only after LoadAsync
        // has finished.
        if (!_locationsLoaded && !_isLoadingLocations && !_isLoading &&
            Model.GoogleDomainSharedContactsSyncEnabled &&
            Model.GoogleDomainSharedContactsSyncLocationsType == OrganizationGeneralSettingsLocationType.Selected)
        {
            await LoadLocationGroups();
        }
    }

    private async Task LoadLocationGroups()
    {
        _isLoadingLocations = true;
        StateHasChanged();

        try
        {
            var groups = new List<DropdownSelectorGroup<int>>();
            // Builds one group per organization of UserId, ordered by name. Locations with
            // non-positive ids are dropped, and organizations left with no locations get no group.
            var orgs = await OrganizationSharedController.GetOrgsByUserId(UserId);
            foreach (var org in orgs.OrderBy(x => x.Name))
            {
                // A null result is treated as an empty list.
                var activeLocations = await OrganizationSharedController.GetOrganizationLocationsFromDb(org.OrgItemId) ?? [];
                var items = activeLocations
                    .Where(x => x.Id > 0)
                    .OrderBy(x => x.LocationName, StringComparer.CurrentCultureIgnoreCase)
                    .Select(x => new DropdownSelectorItem<int>(x.Id, x.LocationName ?? x.Id.ToString(CultureInfo.InvariantCulture)))
                    .ToArray();
                if (items.Length > 0)
                {
                    groups.Add(new DropdownSelectorGroup<int>(org.Name ?? string.Empty, items));
                }
            }

            _locationGroups = groups;
        }
        catch (Exception ex)
        {
            // On failure _locationGroups keeps its previous value.
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            _locationsLoaded = true;
            _isLoadingLocations = false;
            StateHasChanged();
        }
    }

    private async Task<IReadOnlyList<DropdownSelectorItem<int?>>> GetManagers()
    {
        var result = await EnterpriseStorageFoldersController.SearchESAccounts(new TalleRex.Core.WebPortal.Dto.EnterpriseStorage.ExchangeAccountTablePagedFilter
        {
            OrgItemId = OrgItemId,
            FilterColumn = string.Empty,
            FilterValue = "%",
            OrderBy = string.Empty,
        });
        // Only accounts whose type is in _managerAccountTypes are kept. The label is "Display
        // (UPN)" when a UPN exists, else just the display name, and labels are sorted ignoring
        // case.
        var list = (result.Data ?? Array.Empty<TalleRex.Core.WebPortal.Dto.EnterpriseStorage.ExchangeAccountRow>())
            .Where(x => _managerAccountTypes.Contains(x.AccountType))
            .Select(x => new DropdownSelectorItem<int?>(
                x.AccountId,
                string.IsNullOrEmpty(x.UserPrincipalName) ? x.DisplayName ?? string.Empty : $"{x.DisplayName} ({x.UserPrincipalName})"))
            .OrderBy(x => x.Label, StringComparer.CurrentCultureIgnoreCase)
            .ToList();

        // If the saved manager, say id 42, is missing from the search results, it is inserted at
        // index 0 so the dropdown can still show the current value.
        if (Model.ManagerAccount is { } current && list.All(x => x.Key != current.AccountId))
        {
            list.Insert(0, new DropdownSelectorItem<int?>(current.AccountId, current.DisplayName ?? current.AccountName ?? string.Empty));
        }

        return list;
    }

    private async Task<List<DropdownSelectorItem<int?>>> GetDestinationOrganizations()
    {
        // Skips the request and returns an empty list when the model cannot manage migration.
        if (!CanSeeMigrationOptions())
        {
            return new List<DropdownSelectorItem<int?>>();
        }

        var orgs = await Proxy.GetMigrationOrganizations(PackageId, OrgItemId);
        return orgs.Select(o => new DropdownSelectorItem<int?>(o.OrgItemId, o.Name)).ToList();
    }

    private bool CanSeeMigrationOptions()
    {
        return Model.CanManageMigration;
    }

    private bool CanSetDestinationMigrationOrg()
    {
        // True when the organization has no migration source name.
        return string.IsNullOrEmpty(_migrationSourceOrgName);
    }

    private static IReadOnlyList<DropdownSelectorItem<ADSyncDirection>> GetADSyncDirections()
    {
        return Enum.GetValues<ADSyncDirection>()
            .Select(x => new DropdownSelectorItem<ADSyncDirection>(x, x.ToString()))
            .ToArray();
    }

    private static string DropdownClass(EditContext editContext, Expression<Func<object>> field)
    {
        // Adds the "invalid" class when the edit context holds validation messages for the field.
        return editContext.GetValidationMessages(field).Any() ? "styled-as-input invalid" : "styled-as-input";
    }

    private void OnServiceLevelChanged(EditContext editContext, int? value)
    {
        Model.OrganizationServiceLevelId = value;
        // Notifying the edit context marks the field as modified and lets field-level validation
        // run again for it.
        editContext.NotifyFieldChanged(editContext.Field(nameof(Model.OrganizationServiceLevelId)));
    }

    private async Task HandleSubmit()
    {
        // The steps run in order; an exception skips the later ones, while earlier saves stay
        // persisted.
        _isSaving = true;
        try
        {
            // The manager dropdown binds _managerAccountId, so its value is copied onto Model
            // before sending.
            Model.DefaultDistributionListManagerAccountId = _managerAccountId;
            await Proxy.UpdateOrganizationGeneralSettings(OrgItemId, Model);
            await _customAttributesSection.UpdateCustomAttributes();
            await _reportSection.UpdateCustomerSnapshotReportSchedule();
            await UpdateAzureAppsReportSchedule();
            await JsHelper.ToastSuccess(JS);
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(JS, exception);
        }
        finally
        {
            _isSaving = false;
        }
    }

    private async Task LoadAzureAppsReportSchedule()
    {
        // Only the first matching schedule is used. When none matches, the send flag keeps the
        // value Model already had.
        var schedules = await Proxy.GetSchedulesByTaskId(AzureAppsReportTaskId, PackageId);
        foreach (var schedule in schedules)
        {
            // Parameter ids are compared ignoring case; schedules with no parameters give a null
            // match.
            var param = schedule.Parameters?.FirstOrDefault(p => string.Equals(p.ParameterId, AzureAppsReportOrgItemIdParam, StringComparison.OrdinalIgnoreCase));
            // A missing parameter gives null, which never equals the id text, e.g. "17" for
            // OrgItemId 17.
            if (param?.ParameterValue == OrgItemId.ToString())
            {
                _azureAppsReportScheduleId = schedule.ScheduleId;
                Model.SendAzureAppsReportToCustomer = true;
                break;
            }
        }
    }
}

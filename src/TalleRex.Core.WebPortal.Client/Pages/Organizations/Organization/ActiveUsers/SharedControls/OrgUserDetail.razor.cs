/*
 * Builds and fills an organization user's detail form, bound to the Model parameter. On
 * initialization it loads dropdown sources from the injected controllers: device profiles, service
 * levels when the package includes that resource group, and job titles and departments from AD
 * values and existing roles. It also loads custom fields and the current user's peer permission,
 * and merges Model's own values into the lists so existing selections stay selectable. A caller
 * passes a chosen organization user to NotifyOrganizationUserChanged, which raises
 * OnOrganizationUserChanged and reaches ApplyOrganizationUser to copy that user's profile onto
 * Model. Before saving, callers run PopulateRemoteAd to move remote AD and password reset choices
 * from component state into Model.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.CustomFields;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

/// <summary>
/// Shared user details for create/clone/edit
/// </summary>
public partial class OrgUserDetail
{
    [Inject]
    private IStringLocalizer<OrgUserDetail> L { get; set; }

    [Inject]
    private IPackageQuotasController QuotasController { get; set; } = null!;

    [Inject]
    private IPackageController PackageController { get; set; } = null!;

    [Inject]
    private IOrganizationSharedController OrganizationSharedController { get; set; } = null!;

    [Inject]
    private IJSRuntime Js { get; set; }

    [Inject]
    private ICustomFieldsController CustomFieldsController { get; set; } = null!;

    [Inject]
    private IconsService I { get; set; } = null!;

    [Inject]
    private IActiveUsersCreateController CreateController { get; set; }

    [Inject]
    private IActiveUserEditController ActiveUserEditController { get; set; }

    [Inject]
    private IActiveUserDetailController ActiveUserDetailController { get; set; }

    [Inject]
    private AuthStateProvider AuthStateProvider { get; set; }

    /// <summary>
    /// Device profile options, keyed by nullable int; stays empty until OnInitializedAsync replaces
    /// it.
    /// </summary>
    private List<DropdownSelectorItem<int?>> _deviceProfiles = new();

    /// <summary>
    /// Service level options; filled only when the package context lists the service levels group,
    /// and may later grow in ApplyOrganizationUser.
    /// </summary>
    private List<DropdownSelectorItem<int>> _serviceLevels = new();

    private List<DropdownSelectorItem<string>> _jobTitles = new();

    private List<DropdownSelectorItem<string>> _departments = new();

    /// <summary>
    /// Null until GetPackageContext returns, so ServiceLevelsVisible reads false before then.
    /// </summary>
    private PackageContextUi _packageContext;
    private LocationAddress _locationAddress;
    private CustomFieldUi[] _customFields;
    /// <summary>
    /// Stays null unless InitializePeerBindingSettings finds a peer user or user id 1.
    /// </summary>
    private RoleAccessTypeUi? _peerPermission;
    private SectionRemoteAd _sectionRemoteAdRef;
    /// <summary>
    /// Replaced in OnInitializedAsync with a model carrying only RemoteAdSectionVisible from the
    /// create options; PopulateRemoteAd later reads it back.
    /// </summary>
    private UserRemoteAdModel _remoteAdModel = new();
    /// <summary>
    /// Set together with _sendPasswordResetVisible by NotifyCreateInRemoteAdChanged and copied into
    /// Model by PopulateRemoteAd.
    /// </summary>
    private bool _sendPasswordReset;
    private bool _sendPasswordResetVisible;

    /// <summary>
    /// Indicates if the user is or was an Azure user
    /// </summary>
    [Parameter]
    public bool IsAzureUser { get; set; }

    /// <summary>
    /// The organization item id
    /// </summary>
    [Parameter, EditorRequired]
    public int OrgItemId { get; set; }

    /// <summary>
    /// The package id the organization belongs to
    /// </summary>
    [Parameter, EditorRequired]
    public int PackageId { get; set; }

    /// <summary>
    /// The bookkeeping account id for the organization
    /// </summary>
    [Parameter, EditorRequired]
    public int AccountId { get; set; }

    /// <summary>
    /// Id of the user in RemoteAd. Zero if the user doesn't exist in RemoteAd
    /// </summary>
    [Parameter, EditorRequired]
    public int UserId { get; set; }

    /// <summary>
    /// Default of bookkeeping account for remote ad users mapping section
    /// </summary>
    [Parameter]
    public int RemoteAdUserId { get; set; }

    [Parameter]
    public EventCallback<OrgUserDetailModel> ModelChanged { get; set; }

    [Parameter]
    public OrgUserDetailModel Model { get; set; } = new();

    /// <summary>
    /// True only when the package context is loaded and its Groups contain
    /// ResourceGroupsUi.ServiceLevels; gates VIP and service level handling.
    /// </summary>
    private bool ServiceLevelsVisible => _packageContext is not null
                                         && _packageContext.Groups.Contains(ResourceGroupsUi.ServiceLevels);

    /// <summary>
    /// Displays ad section for user peers
    /// </summary>
    [Parameter]
    public bool ShowPeers { get; set; }

    [Parameter]
    public bool IsOnPremiseSyncEnabled { get; set; }

    [Parameter]
    public bool IsRemoteAdMapped { get; set; }

    /// <summary>
    /// Subscribed to ApplyOrganizationUser during initialization and raised through
    /// NotifyOrganizationUserChanged.
    /// </summary>
    public event Func<OrganizationUserUi, bool, Task> OnOrganizationUserChanged;

    protected override async Task OnInitializedAsync()
    {
        // Subscribed first, so a notification raised while the awaits below are still running
        // reaches ApplyOrganizationUser.
        OnOrganizationUserChanged += ApplyOrganizationUser;

        var deviceProfiles = await ActiveUserDetailController.GetWinAgentSettingsDataList(OrgItemId);

        _deviceProfiles = deviceProfiles
            .Select(p =>
                new DropdownSelectorItem<int?>(
                    key: p.Id,
                    label: p.Name,
                    disabled: false,
                    iconClass: null
                )
            )
            .ToList();

        // Must finish before the service level check below and before ServiceLevelsVisible is
        // read.
        _packageContext = await PackageController.GetPackageContext(PackageId);

        var peerInitOptions = await CreateController.GetOptions(OrgItemId, PackageId, AccountId);
        _remoteAdModel = new UserRemoteAdModel
        {
            RemoteAdSectionVisible = peerInitOptions.RemoteAdSectionVisible
        };

        if (_packageContext is not null && _packageContext.Groups.Contains(ResourceGroupsUi.ServiceLevels))
        {
            var serviceLevels =
                await OrganizationSharedController.GetOrganizationServiceLevels(OrgItemId);

            if (serviceLevels is not null)
            {
                var serviceLevelsItems = serviceLevels.Select(s =>
                        new DropdownSelectorItem<int>
                        (
                            s.LevelId,
                            s.LevelName
                        )
                    )
                    .ToList();

                // When a service level is not required, a placeholder with key 0 goes first so the
                // user can leave the level unset; when it is required, no such empty choice
                // exists.
                var serviceLevelsRequired = await OrganizationSharedController.IsServiceLevelRequired(PackageId, OrgItemId);
                if (!serviceLevelsRequired)
                {
                    serviceLevelsItems
                        .Insert(index: 0, new DropdownSelectorItem<int>(
                            key: 0,
                            label: L["SelectServiceLevel"]
                        ));
                }

                // Add current level in case if not contained in suggested list
                // (i.e. if it was assigned via API call with custom value, not selected from dropdown list).
                if (Model.ServiceLevel is not null
                    && serviceLevelsItems.All(s => s.Key != Model.ServiceLevel.LevelId))
                {
                    serviceLevelsItems.Add(new DropdownSelectorItem<int>(Model.ServiceLevel.LevelId, Model.ServiceLevel.LevelName));
                }

                _serviceLevels = serviceLevelsItems;
            }
        }

        // Clears IsVip whenever service levels are not visible, because VIP only applies alongside
        // service levels; a true IsVip survives only when both are true.
        Model.IsVip &= ServiceLevelsVisible;

        await InitializeCustomFields();
        await InitializePeerBindingSettings();

        Model.IsVip &= ServiceLevelsVisible;

        await InitializeCustomFields();
        await InitializePeerBindingSettings();
        await InitializeAdLists();
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Builds each list by uniting AD property values with values taken from existing user roles,
    /// then adding Model's value. For example, AD titles Dev and QA, role titles QA and an empty
    /// string, and a model title Ops yield Dev, Ops, QA. Blank entries are dropped, duplicates
    /// removed and the rest sorted with the default string comparer.
    /// </summary>
    private async Task InitializeAdLists()
    {
        try
        {
            // 1) job titles from AD
            string[] titlesAd;
            // An AD lookup failure or null result becomes an empty array, so titles from roles
            // still load.
            try
            {
                titlesAd = await OrganizationSharedController.GetUserADPropertyValues(OrgItemId, "title") ?? [];
            }
            catch { titlesAd = []; }

            // 2) job titles from existing users roles
            var titlesRoles = await OrganizationSharedController.GetJobTitlesFromUserRoles(OrgItemId) ?? [];

            var allJobTitles = titlesAd.Union(titlesRoles).ToList();

            // Add current model value if not null or empty:
            if (!string.IsNullOrWhiteSpace(Model.JobTitle))
            {
                allJobTitles.Add(Model.JobTitle);
            }

            _jobTitles = allJobTitles
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .Distinct()
                .OrderBy(x => x)
                .Select(x => new DropdownSelectorItem<string>(x, x))
                .ToList();
        }
        catch (Exception ex)
        {
            Console.WriteLine("Error loading Job Titles: " + ex.Message);
        }

        // Same steps as the job titles block, using the department AD property and departments
        // from user roles.
        try
        {
            string[] titlesAd;
            try
            {
                titlesAd = await OrganizationSharedController.GetUserADPropertyValues(OrgItemId, "department") ?? [];
            }
            catch { titlesAd = []; }

            var titlesrolesDep = await OrganizationSharedController.GetDepartmentsFromUserRoles(OrgItemId) ?? [];

            var allDepartments = titlesAd.Union(titlesrolesDep).ToList();

            // Add current model value if not null or empty:
            if (!string.IsNullOrWhiteSpace(Model.Department))
            {
                allDepartments.Add(Model.Department);
            }

            _departments = allDepartments
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .Distinct()
                .OrderBy(x => x)
                .Select(x => new DropdownSelectorItem<string>(x, x))
                .ToList();
        }
        catch (Exception ex)
        {
            Console.WriteLine("Error loading Departments: " + ex.Message);
        }
    }

    /// <summary>
    /// Callers run this before submitting. The remote AD section, when its reference is set,
    /// populates first; then its choices and the password reset flag are copied onto Model.
    /// </summary>
    public void PopulateRemoteAd()
    {
        _sectionRemoteAdRef?.PopulateModel();

        Model.CreateInRemoteAdDeviceId = _remoteAdModel.CreateInRemoteAdDeviceId;

        Model.NewRemoteAdMappedUsers = _remoteAdModel.NewRemoteAdMappedUsers;

        // Remote AD is allowed only when no device was chosen for creating the user in remote AD
        // and the section is visible; choosing a device turns it off.
        Model.IsRemoteAdAllowed = !_remoteAdModel.CreateInRemoteAdDeviceId.HasValue &&
                                  IsRemoteAdSectionVisible();

        Model.SendPasswordReset = _sendPasswordReset;
    }

    public bool IsRemoteAdSectionVisible()
    {
        return _remoteAdModel.RemoteAdSectionVisible;
    }

    private void SendPasswordResetChanged(bool arg)
    {
        Model.SendPasswordReset = _sendPasswordReset;
    }

    private async Task InitializePeerBindingSettings()
    {
        // Only peers and the user with id 1 get a permission looked up; for every other user
        // _peerPermission keeps its value.
        var user = await AuthStateProvider.GetCurrentUser();

        if (user.IsPeer || user.UserId == 1)
        {
            _peerPermission = AuthHelper.GetPermission(user, PeerPerm.IntegratePhoneSystem);
        }
    }

    private async Task InitializeCustomFields()
    {
        // A load failure shows a toast error and leaves _customFields as it was, null on first
        // load, instead of stopping initialization.
        try
        {
            _customFields = await CustomFieldsController.GetOrganizationCustomFields(OrgItemId);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    /// <summary>
    /// The spinner is disposed when the method ends, after the model update.
    /// </summary>
    private async Task LocationChanged(int? locationId)
    {
        await using var _ = await JsHelper.ShowSpinner(Js, L["LocationChanging"]);

        // A null, zero or negative location id leaves the model unchanged.
        if (locationId.HasValue && locationId.Value > 0)
        {
            // Copies the location's fields onto the existing LocationAddressModel one by one
            // rather than replacing it, so fields not listed here, such as extensions and second
            // phones, keep their values.
            var newModel = await ActiveUserEditController.ApplyLocation(OrgItemId, locationId.Value);

            Model.LocationAddressModel.Address1 = newModel.LocationAddressModel.Address1;
            Model.LocationAddressModel.City = newModel.LocationAddressModel.City;
            Model.LocationAddressModel.Country = newModel.LocationAddressModel.Country;
            Model.LocationAddressModel.State = newModel.LocationAddressModel.State;
            Model.LocationAddressModel.PostalCode = newModel.LocationAddressModel.PostalCode;
            Model.LocationAddressModel.Fax = newModel.LocationAddressModel.Fax;
            Model.Office = newModel.Office;
            Model.LocationAddressModel.PhoneNumber = newModel.LocationAddressModel.PhoneNumber;

            Model.LocationExcludeFromManagerRequirement = newModel.LocationExcludeFromManagerRequirement;
        }
    }

    private void SetManager(OrganizationUserUi manager)
    {
        // A null manager, or one with no account id, stores 0 as the manager account id.
        Model.ManagerAccountId = manager?.AccountId ?? 0;
        StateHasChanged();
    }

    /// <summary>
    /// Copies the selected organization user's profile onto Model, fetches that user's birth and
    /// hire dates separately, and, when service levels are visible, resolves and sets the user's
    /// level and VIP flag before re-rendering.
    /// </summary>
    async Task ApplyOrganizationUser(OrganizationUserUi user, bool fromRemoteAd)
    {
        Model.JobTitle = user.JobTitle;
        Model.Company = user.Company;
        Model.Department = user.Department;
        Model.Office = user.Office;

        var organizationUserDates = await CreateController.GetOrganizationUserDates(user.AccountId);
        // A date at or before DateTime.MinValue is treated as unset and becomes null, so the form
        // shows it empty rather than as year one.
        if (organizationUserDates.BirthDate is not null && organizationUserDates.BirthDate <= DateTime.MinValue)
        {
            organizationUserDates.BirthDate = null;
        }
        if (organizationUserDates.HireDate is not null && organizationUserDates.HireDate <= DateTime.MinValue)
        {
            organizationUserDates.HireDate = null;
        }

        Model.BirthDate = organizationUserDates.BirthDate;
        Model.HireDate = organizationUserDates.HireDate;

        SetManager(user.Manager);

        Model.LocationAddressModel.Address1 = user.Address;
        Model.LocationAddressModel.City = user.City;
        // Only the country code is carried over; a new country object replaces the old one.
        Model.LocationAddressModel.Country = new()
        {
            Code = user.Country
        };
        Model.LocationAddressModel.State = user.State;
        Model.LocationAddressModel.PostalCode = user.Zip;
        Model.LocationAddressModel.PhoneNumber = user.BusinessPhone;
        Model.LocationAddressModel.ExtensionPhone = user.Extension1;
        Model.LocationAddressModel.PhoneNumber2 = user.DirectPhone;
        Model.LocationAddressModel.ExtensionPhone2 = user.Extension2;
        Model.LocationAddressModel.SecondaryPhone = user.MobilePhone;
        Model.LocationAddressModel.Fax = user.Fax;
        Model.HomePhone = user.HomePhone;
        Model.Pager = user.Pager;
        Model.WebPage = user.WebPage;

        Model.Custom1 = user.Custom1;
        Model.Custom2 = user.Custom2;
        Model.Custom3 = user.Custom3;
        Model.Custom4 = user.Custom4;
        Model.Custom5 = user.Custom5;
        Model.Custom6 = user.Custom6;
        Model.Custom7 = user.Custom7;
        Model.Custom8 = user.Custom8;
        Model.Custom9 = user.Custom9;
        Model.Custom10 = user.Custom10;
        // Device profile and location are overwritten only when the source user has values, so
        // existing choices survive a user without them.
        if (user.DeviceProfileOverride.HasValue)
        {
            Model.DeviceProfileOverride = user.DeviceProfileOverride;
        }
        if (user.OrganizationLocationId.HasValue)
        {
            Model.OrganizationLocationId = user.OrganizationLocationId.Value;
        }

        if (ServiceLevelsVisible)
        {
            // A level id of zero or below skips the lookup and leaves Model.LevelId unchanged.
            if (user.LevelId > 0)
            {
                var serviceLevel = await OrganizationSharedController.GetSupportServiceLevel(user.LevelId);
                // The quota is looked up by the level's name with a prefix; a level named Gold
                // gives "ServiceLevel.Gold".
                var quota = await QuotasController.GetQuotaByName(PackageId, "ServiceLevel." + serviceLevel.LevelName);
                // The level is added to the options only if missing and the package has a quota
                // for it with a nonzero allocated value; Model.LevelId is set in every case.
                if (!_serviceLevels.Any(x => x.Key == serviceLevel.LevelId) &&
                    quota is not null && quota.QuotaAllocatedValue != 0)
                {
                    _serviceLevels.Add(new(serviceLevel.LevelId, serviceLevel.LevelName));
                }

                Model.LevelId = serviceLevel.LevelId;
            }

            Model.IsVip = user.IsVIP;
        }
        StateHasChanged();
    }

    /// <summary>
    /// Does nothing when no handler is subscribed. With several handlers, the delegate's Invoke
    /// returns only the last handler's task, so only that one is awaited.
    /// </summary>
    public async Task NotifyOrganizationUserChanged(OrganizationUserUi organizationUser, bool fromRemoteAd = false)
    {
        if (OnOrganizationUserChanged is not null)
        {
            await OnOrganizationUserChanged.Invoke(organizationUser, fromRemoteAd);
        }
    }

    /// <summary>
    /// Showing the password reset option also turns it on, and hiding it turns it off, so a hidden
    /// option never stays on.
    /// </summary>
    public async Task NotifyCreateInRemoteAdChanged(bool createInRemoteAd)
    {
        if (createInRemoteAd)
        {
            _sendPasswordResetVisible = true;
            _sendPasswordReset = true;
        }
        else
        {
            _sendPasswordResetVisible = false;
            _sendPasswordReset = false;
        }

        StateHasChanged();
        await Task.CompletedTask;
    }

    // Add new job title to local list and sort
    private void OnNewJobTitleAdded(string newTitle) 
    {
        // Keys are compared with ordinal, case-sensitive equality, so "Dev" and "dev" both get
        // added.
        if (!_jobTitles.Any(j => j.Key == newTitle))
        {
            _jobTitles.Add(new DropdownSelectorItem<string>(newTitle, newTitle));
            
            // Re-sort list alphabetically
            _jobTitles = _jobTitles.OrderBy(x => x.Label).ToList();
            
            StateHasChanged();
        }
    }

    //Add new department to local list and sort 
    private void OnNewDepartmentAdded(string newDept)
    {
        // As with job titles, a department whose key is already present is ignored and causes no
        // re-render.
        if (!_departments.Any(d => d.Key == newDept))
        {
            _departments.Add(new DropdownSelectorItem<string>(newDept, newDept));
            _departments = _departments.OrderBy(x => x.Label).ToList();
            StateHasChanged();
        }
    }
}

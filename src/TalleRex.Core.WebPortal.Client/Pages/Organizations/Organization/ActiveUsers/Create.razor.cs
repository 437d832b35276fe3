/*
 * Runs the form that creates a user in an organization. It loads the creation options for the
 * organization, package and account in the query, fills an OrgUserCreationModel that the form
 * sections write into, and on submit validates, sends the model to the create call and returns to
 * the users list. It also matches the organization's User Roles against job title, department and
 * location, merges their settings, and lays that merge over the form. Each merge is compared with
 * the one applied before, so only values the roles changed move and the administrator's own
 * choices stay. Some role conflicts block saving until the administrator decides them. Public
 * events pass changes on to the components that subscribe to them.
 */
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.MicrosoftOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using System.Text.RegularExpressions;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    public partial class Create
    {
        #region Services
        /// <summary>
        /// Backend calls for the creation options, the service level licences and the final create
        /// call.
        /// </summary>
        [Inject] private IActiveUsersCreateController Controller { get; set; }
        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private MenuSingleton Menu { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private IconsService IconsService { get; set; }
        [Inject] private IUserRolesController UserRolesController { get; set; }
        /// <summary>
        /// Read once at start-up to decide whether the User Roles section may be shown.
        /// </summary>
        [Inject] private AuthStateProvider Auth { get; set; }
        [Inject] private CommonJS CommonJs { get; set; }
        /// <summary>
        /// Only used to load the hosting plan add-on offers once a service level with licences is
        /// chosen.
        /// </summary>
        [Inject] protected IMicrosoftOnlineSharedController MicrosoftOnlineSharedController { get; set; }

        /// <summary>
        /// Only used to load the organization's Intune apps, the first time a User Role adds one.
        /// </summary>
        [Inject] protected IApplicationsController ApplicationsController { get; set; }
        #endregion

        #region Parameters

        /// <summary>
        /// Query string values; PackageId and UserId may be absent and are then filled from the
        /// menu defaults before anything uses them.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "orgItemId")] public int OrgItemId { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "packageId")] public int? PackageId { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "accountId")] public int AccountId { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "remoteAdUserId")] public int RemoteAdUserId { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "userId")] public int? UserId { get; set; }

        #endregion

        #region Fields

        /// <summary>
        /// The single model the whole page edits and finally sends to the create call; the sections
        /// copy their values into it in PopulateModel.
        /// </summary>
        private OrgUserCreationModel _model;
        /// <summary>
        /// A separate model for the remote AD panel, seeded from _model at start-up and copied back
        /// into _model only in DoSubmit.
        /// </summary>
        private UserRemoteAdModel _remoteAdModel;
        private TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm _editFormRef;
        /// <summary>
        /// Section references are null while a section is not rendered, so every use checks for
        /// null first.
        /// </summary>
        private SectionGroups? _sectionGroupsRef;
        private SectionGeneral? _sectionGeneralRef;
        private SectionRds? _sectionRdsRef;
        private SectionCloudFolders? _sectionCloudFoldersRef;
        private SectionRemoteAd? _sectionRemoteAdRef;
        private SectionExchange? _sectionExchangeRef;
        private SectionExchangeOnline? _sectionExchangeOnlineRef;
        public IntuneAppsList? _intuneAppsRef;
        private SectionServiceLevel? _sectionServiceLevel;
        private SectionMicrosoft365Groups? _sectionMicrosoft365Groups;
        private SectionSharePointPermissions? _sectionSharePointPermissions;
        /// <summary>
        /// Set while the licence list is being loaded, between OnLoadingLicenses and
        /// OnLoadedLicenses.
        /// </summary>
        private bool _loadingLicenses;
        /// <summary>
        /// Guards against a second submit while one is still running.
        /// </summary>
        private bool _isSaving;
        /// <summary>
        /// Anchors and collapsed states of the sections that hold blocking conflicts;
        /// RevealFirstUnresolvedConflictAsync opens one and scrolls to its anchor.
        /// </summary>
        private ElementReference _exchangeOnlineAnchor;
        private ElementReference _cloudFoldersAnchor;
        private ElementReference _sharePointAnchor;
        private bool _exchangeOnlineCollapsed;
        private bool _cloudFoldersCollapsed;
        private bool _sharePointCollapsed;
        private CountryParameter _country;
        /// <summary>
        /// The ids the current _userRolesMerge was built from; null until the first merge, which
        /// forces that first merge to run.
        /// </summary>
        private int[]? _mergedUserRoleIds;
        /// <summary>
        /// True once the licence list has come in, even when it is empty; the Microsoft 365
        /// warnings read it.
        /// </summary>
        private bool _licensesLoaded;
        /// <summary>
        /// The organization's Intune apps, loaded on first need and then kept for the rest of the
        /// page's life.
        /// </summary>
        private List<IntuneAppOrgUi>? _orgIntuneApps;
        /// <summary>
        /// Set by every request to apply the roles; a round already running sees it and runs
        /// another round.
        /// </summary>
        private bool _userRolesApplyRequested;
        /// <summary>
        /// Set only when the roles must be matched again, so rounds for a changed selection skip
        /// the match call.
        /// </summary>
        private bool _userRolesRematchRequested;

        private bool _isLoading = true;
        private string _sectionGroupsTitle = "Groups";
        
        // User Role
        private UserRoleReferenceUi[] _userRoles = [];
        /// <summary>
        /// The roles the last match returned; the selection is built from these plus the manual
        /// additions, minus the manual removals.
        /// </summary>
        private int[] _matchedUserRoleIds = [];
        private UserRoleMatchExplanationUi[] _matchExplanations = [];
        /// <summary>
        /// Manual choices are stored relative to the match, so they survive a new match: a role
        /// removed by hand stays removed even when it matches again.
        /// </summary>
        private readonly HashSet<int> _manuallyAddedUserRoles = new();
        private readonly HashSet<int> _manuallyRemovedUserRoles = new();
        private UserRoleMergeResultUi _userRolesMerge = new();
        /// <summary>
        /// The merge last laid over the general settings; the next merge is compared with it to see
        /// what the roles changed.
        /// </summary>
        private UserRoleDefinitionUi _appliedMerge = new();
        /// <summary>
        /// Kept apart from _appliedMerge because the Microsoft 365 settings are only applied while
        /// the user is a Microsoft 365 user, so they are compared with the merge last applied
        /// there.
        /// </summary>
        private UserRoleDefinitionUi _appliedO365Merge = new();
        /// <summary>
        /// Kept apart because the password options are only applied while no password is sent; a
        /// later apply compares with the merge used when they last applied.
        /// </summary>
        private UserRoleDefinitionUi _appliedPasswordMerge = new();
        /// <summary>
        /// True while a round of RunUserRolesApplyAsync is running; keeps a second round from
        /// starting beside it.
        /// </summary>
        private bool _applyingUserRoles;
        private bool _canViewUserRoles;
        // The settings the User Roles changed, keyed by the setting's name. Remembers what a setting had before
        // the first merge changed it, so that field can be put back once no role sets it anymore.
        private readonly Dictionary<string, object?> _valuesBeforeMerge = new();
        // The blocking conflicts already left to the administrator, so no User Role setting is imposed on a
        // value the administrator has chosen anew.
        private readonly HashSet<string> _clearedConflicts = new();
        // The licences on offer for the new user, as last loaded.
        private OffersListItem[] _availableLicenses = [];
        // The settings of each User Role on its own, by id, for the warnings on the Microsoft 365 sections.
        private readonly Dictionary<int, UserRoleDefinitionUi> _roleDefinitions = [];

        // The conflicts that keep the user from being saved until the administrator decides them.
        private static readonly HashSet<string> BlockingConflictFields = new()
        {
            "MailboxType", "SharedFoldersPermission", "DeclaimerId", "EmailSignatureId", "ReplySignatureId", "SiteListPermissions"
        };
        #endregion

        #region Initialize
        /// <summary>
        /// Start-up order matters: the defaults fill PackageId before GetOptions reads
        /// PackageId.Value, and the model must exist before the remote AD and country models copy
        /// from it.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await this.InitDefaultsAsync();

            // Loads what the organization allows for a new user; the model keeps these options and
            // the company name is taken from them.
            var creationOptions = await this.Controller.GetOptions(this.OrgItemId, this.PackageId!.Value, this.AccountId);

            // The principal name starts as a bare "@", which the general section then completes
            // with the user's name.
            _model = new OrgUserCreationModel()
            {
                PackageId = this.PackageId.Value,
                ItemId = this.OrgItemId,
                AccountId = this.AccountId,
                UserPrincipalName = "@",
                CreationOptions = creationOptions,
                Company = creationOptions.CompanyName,
            };

            // The remote AD panel works on its own copy of these values; DoSubmit copies them back
            // before saving.
            _remoteAdModel = new UserRemoteAdModel()
            {
                IsRemoteAdAllowed = _model.IsRemoteAdAllowed,
                CreateInRemoteAdDeviceId = _model.CreateInRemoteAdDeviceId,
                NewRemoteAdMappedUsers = _model.NewRemoteAdMappedUsers,
                RemoteAdSectionVisible = _model.CreationOptions.RemoteAdSectionVisible,
            };

            _country = new()
            {
                CountryCode = _model.Country,
            };
            
            // Whether the user may see the User Roles section.
            AuthUser? authUser = await this.Auth.GetCurrentUser();
            // Read permission on UserRolesView is enough to see the section.
            _canViewUserRoles = AuthHelper.HasPermission(authUser, PeerPerm.UserRolesView, RoleAccessTypeUi.Read);

            // The User Roles the organization has defined. Failing to load them stops nothing: the form goes on
            // without User Roles and the error is shown.
            try
            {
                // An empty list also switches the role logic off: RunUserRolesApplyAsync returns
                // at once while no User Roles exist.
                _userRoles = await this.UserRolesController.GetUserRoleReferences(this.OrgItemId);
            }
            catch (Exception ex)
            {
                _userRoles = [];
                await ErrorHelper.ToastError(this.JS, ex, this.Localize("UserRoles_LoadFailed"));
            }

            // Cleared only after every step above, so the form is not shown with a half-built
            // model.
            _isLoading = false;
        }

        /// <summary>
        /// Values from the query string win; the menu defaults only fill what the query left empty.
        /// </summary>
        private async Task InitDefaultsAsync()
        {
            var defaults = await this.Menu.Defaults.Value;

            this.UserId ??= defaults.UserId;
            this.PackageId ??= defaults.PackageId;
        }
        #endregion

        #region Submit
        #region Before Submit
        /// <summary>
        /// The flag is cleared in finally, so a failed save does not leave the form locked against
        /// another try.
        /// </summary>
        private async Task OnBeforeSubmit(EditContext editContext)
        {
            if (_isSaving) return;
            _isSaving = true;
            try { await ValidateAndSubmit(editContext); }
            finally { _isSaving = false; }
        }
        /// <summary>
        /// Order of steps: sections copy their values into the model, the form validates, then
        /// undecided role conflicts are checked, then the default location is confirmed, then the
        /// model is saved.
        /// </summary>
        private async Task ValidateAndSubmit(EditContext editContext)
        {
            // The spinner is disposed when this method returns, on every path, including the
            // cancelled location prompt.
            await using var spinner = await JsHelper.ShowSpinner(this.JS);

            // Must come before validation, since several fields are only written into the model by
            // the sections here.
            this.PopulateModel();

            var validationSucceeded = await _editFormRef.Validate();

            // A role conflict the administrator has not decided blocks saving like a missing required field.
            var unresolved = GetUnresolvedConflictKeys();
            // Conflicts are only reported once the ordinary validation has passed; a form with
            // plain validation errors goes the invalid-submit way instead.
            if (validationSucceeded && unresolved.Count > 0)
            {
                await JsHelper.ToastWarning(JS, this.LocalizeFormat("UserRoles_UnresolvedConflicts",
                    String.Join(", ", DescribeConflicts(unresolved))));

                // Opens the section of the first open conflict so the administrator lands on the
                // field to decide.
                await RevealFirstUnresolvedConflictAsync(unresolved);
            }
            else
            {
                if (validationSucceeded)
                {
                    // Location 0 is the default location; saving with it needs the administrator's
                    // confirmation, and declining stops the save with a warning.
                    if (_model.Location == 0)
                    {
                        var confirmMessage = this.Localize("Confirm that Default Location is correct");

                        if (!await JsHelper.Confirm(JS, confirmMessage))
                        {
                            await JsHelper.ToastWarning(JS, this.Localize("Please select location"), timeout: 5000);
                            return;
                        }
                    }

                    await DoSubmit();
                }
                else if (_editFormRef.OnInvalidSubmit.HasDelegate)
                {
                    // Lets the form show its own validation messages, as a normal invalid submit
                    // would.
                    await _editFormRef.OnInvalidSubmit.InvokeAsync(editContext);
                }
            }
        }

        private async Task DoSubmit()
        {
            try
            {
                await using var spinner = await JsHelper.ShowSpinner(JS);

                // The remote AD settings live in the panel's own model; they are copied over before saving.
                _model.CreateInRemoteAdDeviceId = _remoteAdModel.CreateInRemoteAdDeviceId;
                // Without this copy the remote AD choices made in the panel would not reach the
                // create call.
                _model.NewRemoteAdMappedUsers = _remoteAdModel.NewRemoteAdMappedUsers;

                // Only a set activation date is converted; the time is sent in UTC.
                if (_model.ScheduledActivationDate.HasValue)
                {
                    _model.ScheduledActivationDate = _model.ScheduledActivationDate.Value.ToUniversalTime();
                }

                // The user is created in one call; the returned warnings do not stop success, they
                // are only shown after it.
                var warnings = await this.Controller.Create(_model);

                await JsHelper.ToastSuccess(this.JS, this.Localize("Success.ORGANIZATION_CREATE_USER_SETTINGS"));
                
                // A null list of warnings is treated as no warnings.
                foreach (var warningMessage in warnings ?? [])
                {
                    await JsHelper.ToastWarning(JS, warningMessage);
                }
                
                // Back to the organization's users list with the same user, package and
                // organization context the page was opened with.
                var url = UrlInfo.BuildUrl(
                    Control.SpaceExchangeServer_Users,
                    this.UserId,
                    this.PackageId,
                    this.OrgItemId
                );

                // Only reached on success; on an error the page stays open with all entries kept.
                this.NavigationManager.NavigateTo(url);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, this.Localize("Error.ORGANIZATION_CREATE_USER_SETTINGS"));
            }
        }
        #endregion

        /// <summary>
        /// Leaves without saving, to the same list the save returns to.
        /// </summary>
        private void OnCancel()
        {
            var url = UrlInfo.BuildUrl(
                Control.SpaceExchangeServer_Users,
                this.UserId,
                this.PackageId,
                this.OrgItemId
            );

            this.NavigationManager.NavigateTo(url);
        }

        /// <summary>
        /// Called before validation. Sections that are not rendered have a null reference and are
        /// skipped, so their values stay as the model already holds them.
        /// </summary>
        private void PopulateModel()
        {
            // The history text is built from the roles selected at this moment.
            _model.UserRoleSourceDetail = BuildUserRoleSourceDetail();
            _sectionGroupsRef?.PopulateModel();
            _sectionGeneralRef?.PopulateModel();
            _sectionRdsRef?.PopulateModel();
            _sectionCloudFoldersRef?.PopulateModel();
            _sectionRemoteAdRef?.PopulateModel();
            _sectionExchangeRef?.PopulateModel();
            _sectionExchangeOnlineRef?.PopulateModel();
        }
        #endregion

        #region RemoteAd
        /// <summary>
        /// Only a complete address matching the pattern is copied into the welcome e-mail, so
        /// partial typing leaves the last valid one in place.
        /// </summary>
        private void OnEmailChanged(string email)
        {
            // When email is valid
            if(Regex.IsMatch(email, @"^([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15}$"))
            {
                _model.SendWelcomeUserEmail = email;
                this.StateHasChanged();
            }
        }
        #endregion

        #region ServiceLevels

        /// <summary>
        /// Loads the licences of the chosen service level; the other Microsoft 365 data is only
        /// loaded when that level has licences.
        /// </summary>
        private async Task OnServiceLevelChanged()
        {
            _model.ServiceLevelOfferWithUpgrades = await this.Controller.GetServiceLevelLicensesWithUpgrades(_model.ServiceLevel);

            // An empty list leaves IsO365User and the add-ons as they were.
            if (_model.ServiceLevelOfferWithUpgrades.Length > 0)
            {
                await using var serviceLevelRequestSpinner = await JsHelper.ShowSpinner(JS, this.Localize("ServiceLevelsDependsOptions"));

                _model.IsEnforceLicenseAssignment = await this.Controller.IsEnforceLicenseAssignment(_model.ServiceLevel);

                // A service level with licences makes the new user a Microsoft 365 user.
                _model.IsO365User = true;
                
                _model.HostingPlanAddonsOffers = await this.MicrosoftOnlineSharedController.GetHostingPlanAddonsOffers();
            }

            // Also asks for a new match of the User Roles. When this runs inside a round of
            // RunUserRolesApplyAsync, that round sees the request and runs once more.
            await this.ApplyUserRoles();
        }

        private void OnServiceLevelsLoaded()
        {
            StateHasChanged();
        }

        /// <summary>
        /// Only marks the start of loading; OnLoadedLicenses clears the mark.
        /// </summary>
        private void OnLoadingLicenses()
        {
            _loadingLicenses = true;
            StateHasChanged();
        }

        /// <summary>
        /// Keeps the licences on offer for the warnings and the role logic, then selects every
        /// licence that the service level or the User Roles ask for and that is on offer.
        /// </summary>
        private async Task OnLoadedLicenses(OffersListItem[] licenses)
        {
            _availableLicenses = licenses;
            _licensesLoaded = true;

            // Entries of ServiceLevelOfferWithUpgrades carry the offer id before the first '|':
            // for "A|B" the id is "A". Only ids found in the loaded list, compared without case,
            // are kept.
            var offerIds = _model.ServiceLevelOfferWithUpgrades
                .Where(l => licenses.Any(li => li.OfferId.EqualsIgnoreCase(l.Split('|')[0])))
                .Select(l => l.Split('|')[0])
                .Union(_model.UserRoleLicensesOffers.Where(l => licenses.Any(li => li.OfferId.EqualsIgnoreCase(l))))
                .Distinct()
                .ToArray();

            // Subscribers to OnLicensesChanged set the licences; the loading mark is cleared only
            // after they are done.
            await this.OnLicensesNeedToChange(offerIds);
            _loadingLicenses = false;
            this.StateHasChanged();
        }

        /// <summary>
        /// The User Roles to use: the matched ones and the manually added ones, minus the manually removed ones.
        /// </summary>
        private IReadOnlyList<int> SelectedUserRoleIds => [.. _matchedUserRoleIds.Concat(_manuallyAddedUserRoles).Distinct().Where(id => !_manuallyRemovedUserRoles.Contains(id))];

        /// <summary>
        /// Called when job title, department or location changes, and after a service level change.
        /// </summary>
        private Task ApplyUserRoles()
        {
            // Job title, department or location changed: the User Roles are matched again on the next round.
            _userRolesRematchRequested = true;
            return this.RunUserRolesApplyAsync();
        }

        /// <summary>
        /// Turns the full selection into changes against the match. With matched {1, 2} and
        /// selected {2, 5}, the added set becomes {5} and the removed set {1}. A later match of {1,
        /// 3} then gives the selection {3, 5}.
        /// </summary>
        private Task OnUserRolesSelectionChanged(IReadOnlyList<int> selected)
        {
            var selectedSet = selected.ToHashSet();

            _manuallyAddedUserRoles.Clear();
            _manuallyAddedUserRoles.UnionWith(selectedSet.Where(id => !_matchedUserRoleIds.Contains(id)));

            _manuallyRemovedUserRoles.Clear();
            _manuallyRemovedUserRoles.UnionWith(_matchedUserRoleIds.Where(id => !selectedSet.Contains(id)));

            return this.RunUserRolesApplyAsync();
        }

        /// <summary>
        /// Used when a section appears, such as the Microsoft 365 sections; a round without a new
        /// match lays the current merge over it.
        /// </summary>
        private async Task ApplyUserRolesToNewSections()
        {
            await this.RunUserRolesApplyAsync();
        }

        /// <summary>
        /// Puts the merge over the current values, in rounds one after another when the User Roles change while
        /// a round is running, so no two rounds write onto the form at once.
        /// </summary>
        private async Task RunUserRolesApplyAsync()
        {
            // The request is taken before the check: a round already running then carries the changes over.
            _userRolesApplyRequested = true;

            // A call that finds a round running only leaves its request behind. With no User Roles
            // loaded nothing is applied at all.
            if (_applyingUserRoles || _userRoles.Length == 0) return;

            _applyingUserRoles = true;
            try
            {
                // Each pass clears the request first, so a change made during a pass, even one
                // triggered by this pass, causes one more pass.
                while (_userRolesApplyRequested)
                {
                    _userRolesApplyRequested = false;

                    // Only a change of job title, department or location asks for a new match.
                    if (_userRolesRematchRequested)
                    {
                        _userRolesRematchRequested = false;
                        // Missing job title or department are matched as empty strings.
                        var jobTitle = _model.JobTitle ?? String.Empty;
                        var department = _model.Department ?? String.Empty;
                        var location = _model.Location;
                        _matchedUserRoleIds = await this.UserRolesController.GetMatchingUserRoleIds(
                            this.OrgItemId, jobTitle, department, location);

                        // Why each one matched.
                        _matchExplanations = await TryExplainMatchAsync(jobTitle, department, location);
                    }

                    // An error in any round ends all rounds with one toast; the flag is cleared in
                    // finally so later changes can apply again.
                    await ApplyUserRolesCore();
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, this.Localize("UserRoles_ApplyFailed"));
            }
            finally
            {
                _applyingUserRoles = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Lays one merge over the form. Each setting is compared with the merge applied last time,
        /// so only settings the roles changed are written and the administrator's own edits stay.
        /// The previous merge is recorded at the end for the next comparison.
        /// </summary>
        private async Task ApplyUserRolesCore()
        {
            // The model always carries the current selection, even when the merge call below is
            // skipped.
            _model.UserRoleIds = [.. this.SelectedUserRoleIds];
            var selectedUserRoleIds = _model.UserRoleIds;

            // The roles are merged again only when the selection changed.
            if (_mergedUserRoleIds is null
                || !selectedUserRoleIds.OrderBy(static i => i).SequenceEqual(_mergedUserRoleIds.OrderBy(static i => i)))
            {
                // The comparison ignores order, so [3, 1] after [1, 3] does not call the merge
                // again.
                _userRolesMerge = selectedUserRoleIds.Length == 0
                    // None chosen: an empty merge.
                    ? new UserRoleMergeResultUi()
                    : await this.UserRolesController.MergeUserRoles(this.OrgItemId, selectedUserRoleIds);

                _mergedUserRoleIds = selectedUserRoleIds;
            }

            // Fills the per-role settings used for the Microsoft 365 warnings.
            await this.LoadRoleDefinitionsAsync(selectedUserRoleIds);

            var merged = _userRolesMerge.Merged;

            // Decisions on conflicts that no longer exist are forgotten.
            _clearedConflicts.IntersectWith(_userRolesMerge.Conflicts.Select(static c => c.Key ?? String.Empty));

            // Taken before any step below, because _appliedMerge is only replaced at the end.
            var previous = _appliedMerge;

            // The service level first, for the licence options depend on it. A User Role's service level only
            // counts when the organization offers it.
            var serviceLevelOffered = merged.ServiceLevelId > 0
                && this._sectionServiceLevel?.ServiceLevels?.Any(sl => sl.Key == merged.ServiceLevelId) is true;

            // The service level comes first: changing it loads the licence data the Microsoft 365
            // settings depend on, and asks for a further round.
            var serviceLevel = this.MergeValue("ServiceLevelId", _model.ServiceLevel,
                previousSets: previous.ServiceLevelId > 0, previousValue: previous.ServiceLevelId,
                nextSets: serviceLevelOffered, nextValue: merged.ServiceLevelId);

            // The first time the merge has a ServiceLevelId conflict the level is set to none,
            // leaving the choice to the administrator.
            if (this.ClearsConflict("ServiceLevelId")) serviceLevel = 0;

            if (serviceLevel != _model.ServiceLevel)
            {
                _model.ServiceLevel = serviceLevel;
                await this.OnServiceLevelChanged();
            }

            // Groups, RDS collections and shared folders the roles add or drop; what the administrator picked
            // himself stays.
            if (_sectionGroupsRef is not null)
            {
                // Groups and distribution lists are treated as one set, compared without case.
                _sectionGroupsRef.Selection = Rebase(
                    _sectionGroupsRef.Selection,
                    previous.SecurityGroups.Union(previous.DistributionLists),
                    merged.SecurityGroups.Union(merged.DistributionLists),
                    StringComparer.OrdinalIgnoreCase);
            }

            // Sections that are hidden or not rendered are not touched.
            if (_model.CreationOptions.RdsSectionVisible && this._sectionRdsRef is not null)
            {
                _sectionRdsRef.SelectedRdsCollections = Rebase(
                    _sectionRdsRef.SelectedRdsCollections, previous.RdsCollectionIds, merged.RdsCollectionIds);
            }

            if (_model.CreationOptions.CloudFoldersSectionVisible && _sectionCloudFoldersRef is not null)
            {
                _sectionCloudFoldersRef.SelectedFolders = Rebase(
                    _sectionCloudFoldersRef.SelectedFolders, previous.SharedFolders, merged.SharedFolders,
                    StringComparer.OrdinalIgnoreCase);

                // The folder permission is a single value, so it goes through MergeValue and goes
                // back to the earlier value when no role sets it anymore.
                var sharedFolderPermission = this.MergeValue("SharedFoldersPermission", _sectionCloudFoldersRef.SelectedFolderAccessType,
                    previousSets: !String.IsNullOrEmpty(previous.SharedFoldersPermission), previousValue: previous.SharedFoldersPermission ?? String.Empty,
                    nextSets: !String.IsNullOrEmpty(merged.SharedFoldersPermission), nextValue: merged.SharedFoldersPermission ?? String.Empty);

                // An empty access type is what GetUnresolvedConflictKeys reads as undecided while
                // folders are chosen.
                _sectionCloudFoldersRef.SelectedFolderAccessType = this.ClearsConflict("SharedFoldersPermission") ? String.Empty : sharedFolderPermission;
            }

            await this.ApplySharePointPermissions(previous, merged);
            await this.ApplyIntuneApps(previous, merged);

            // MergeFlag only moves a flag when the roles changed it, so a flag the administrator
            // turned over stays that way until the roles' value changes again.
            _model.Vip = MergeFlag(_model.Vip, previous.IsVip, merged.IsVip);

            // Sending the password by e-mail or text message follows the roles, and whether a password is sent
            // at all goes with them.
            var sendEmail = MergeFlag(_model.IsSendPasswordRequestEmail, previous.SendPasswordRequestToEmail, merged.SendPasswordRequestToEmail);
            // Both options are computed first; the overall send flag is derived only when one of
            // them changed, so a send flag set by hand is kept otherwise.
            var sendMobile = MergeFlag(_model.IsSendPasswordRequestMobile, previous.SendPasswordRequestToMobile, merged.SendPasswordRequestToMobile);

            if (sendEmail != _model.IsSendPasswordRequestEmail || sendMobile != _model.IsSendPasswordRequestMobile)
            {
                _model.IsSendPasswordRequestEmail = sendEmail;
                _model.IsSendPasswordRequestMobile = sendMobile;
                _model.IsSendPassword = sendEmail || sendMobile;
            }

            if (!_model.IsSendPassword)
            {
                // The password options only apply when no password is sent.
                var previousPassword = _appliedPasswordMerge;
                // These four options are compared with _appliedPasswordMerge, which only moves
                // inside this branch; role changes made while a password was sent apply once
                // sending is turned off.
                _model.IsPasswordNeverExpire = MergeFlag(_model.IsPasswordNeverExpire, previousPassword.PasswordNeverExpired, merged.PasswordNeverExpired);
                _model.IsUserMustChangePassword = MergeFlag(_model.IsUserMustChangePassword, previousPassword.UserMustChangePassword, merged.UserMustChangePassword);
                _model.AutoRenewPassword = MergeFlag(_model.AutoRenewPassword, previousPassword.AutoRenewPassword, merged.AutoRenewPassword);
                _model.SavePasswordToVault = MergeFlag(_model.SavePasswordToVault, previousPassword.SavePassword, merged.SavePassword);

                _appliedPasswordMerge = merged;
            }

            // Each pair maps a model flag to the role setting of a different name; the names are
            // used as they stand.
            _model.ExcludedFromUiReport = MergeFlag(_model.ExcludedFromUiReport, previous.ExcludeFromInactivityReport, merged.ExcludeFromInactivityReport);
            _model.ExcludeFromMailchimpSync = MergeFlag(_model.ExcludeFromMailchimpSync, previous.ExcludeFromMailchimpSyncing, merged.ExcludeFromMailchimpSyncing);

            // Only the step from not asking to asking turns it on; an administrator who turns it
            // off again is not overruled by the same merge.
            if (merged.NewAzureAdUser && !previous.NewAzureAdUser && !_model.IsO365User)
            {
                // A role that newly asks for an Entra user turns the Microsoft 365 user on.
                _model.IsO365User = true;
                this.StateHasChanged();
            }

            // Microsoft 365 settings are only laid over while the user is a Microsoft 365 user;
            // their own previous merge keeps this comparison apart.
            if (_model.IsO365User)
            {
                await this.ApplyMicrosoft365Settings(merged);
            }

            // A null override means no role sets one.
            _model.DeviceProfileOverride = this.MergeValue(nameof(_model.DeviceProfileOverride), _model.DeviceProfileOverride,
                previousSets: previous.DeviceProfileOverride.HasValue, previousValue: previous.DeviceProfileOverride,
                nextSets: merged.DeviceProfileOverride.HasValue, nextValue: merged.DeviceProfileOverride);

            if (this.ClearsConflict(nameof(_model.DeviceProfileOverride))) _model.DeviceProfileOverride = null;

            // Recorded last, so every comparison in this round used the merge applied before it.
            _appliedMerge = merged;

            this.StateHasChanged();
        }

        /// <summary>
        /// Per-role settings are cached by id and never dropped, so each role is read once.
        /// </summary>
        private async Task LoadRoleDefinitionsAsync(int[] ids)
        {
            var toLoad = ids.Where(id => !_roleDefinitions.ContainsKey(id)).ToArray();

            // With one role selected, the merge just built is that role's own settings, so no
            // further call is needed.
            if (toLoad.Length == 1 && ids.Length == 1)
            {
                _roleDefinitions[toLoad[0]] = _userRolesMerge.Merged;
                return;
            }

            // The missing roles are read in parallel, each as a merge of one role. A role that
            // fails to load is logged and left out of the cache, so it is tried again on the next
            // call; cancellation is not caught.
            foreach (var (id, definition) in (await Task.WhenAll(toLoad.Select(async id =>
            {
                try
                {
                    return (id, (await this.UserRolesController.MergeUserRoles(this.OrgItemId, [id])).Merged);
                }
                catch (Exception ex) when (ex is not OperationCanceledException)
                {
                    Console.WriteLine($"Could not read the settings of User Role {id} of organization {this.OrgItemId}: {ex.Message}");
                    return (id, (UserRoleDefinitionUi?)null);
                }
            }))).Where(static l => l.Item2 is not null).Cast<(int id, UserRoleDefinitionUi merged)>())
            {
                _roleDefinitions[id] = definition;
            }
        }

        /// <summary>
        /// The warnings on the Microsoft 365 sections for the chosen User Roles, judged on what the form holds now.
        /// </summary>
        private List<UserRoleWarning> GetMicrosoft365Warnings()
        {
            // No warnings before any per-role settings are loaded or while no role is selected.
            if (_roleDefinitions.Count == 0 || this.SelectedUserRoleIds.Count == 0)
            {
                return [];
            }

            // Grouping by id keeps the first name when an id appears twice, where a plain
            // dictionary would throw.
            var names = _userRoles.GroupBy(static r => r.Id).ToDictionary(static g => g.Key, static g => g.First().Name ?? String.Empty);

            // Ordered by name for display.
            var definitions = this.SelectedUserRoleIds
                .Where(id => _roleDefinitions.ContainsKey(id) && names.ContainsKey(id))
                .Select(id => (name: names[id], definition: _roleDefinitions[id]))
                .OrderBy(static r => r.name, StringComparer.OrdinalIgnoreCase);

            // Offer names come from the general section's offer list, keyed without case; with no
            // general section the map is empty.
            var offerNames = (_sectionGeneralRef?.AllOffers ?? Array.Empty<OffersListItem>())
                .GroupBy(static o => o.OfferId, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(static g => g.Key, static g => g.First().DisplayName, StringComparer.OrdinalIgnoreCase);

            // Everything the form has chosen by now.
            var context = new UserRoleWarningContext(
                _model.IsO365User,
                _model.SharePointOnlineEnabled,
                _model.IsExchangeOnlineLicenseSelected,
                _sectionExchangeOnlineRef?.SelectedOnlineMailboxType ?? _model.ExchangeOnlineAccountType,
                _licensesLoaded,
                _availableLicenses.Select(static l => l.OfferId).ToArray(),
                offerNames);

            return UserRoleMicrosoft365Warnings.Evaluate(definitions, context);
        }

        private Task OnMailboxTypeChanged()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Adds the site lists the roles now grant and drops the ones only the previous roles granted. Site lists
        /// the administrator added himself stay.
        /// </summary>
        private async Task ApplySharePointPermissions(UserRoleDefinitionUi previous, UserRoleDefinitionUi merged)
        {
            // Site lists are compared by SiteListKey, so lists that differ only in case, spacing
            // or a trailing slash of the address count as one.
            var previousLists = previous.SiteListPermissions.Select(SiteListKey).ToHashSet();
            var nextLists = merged.SiteListPermissions.Select(SiteListKey).ToHashSet();

            // Keeps the form's lists that the previous roles did not grant, or that the new roles
            // still grant.
            var sharePoint = _model.SharePointPermissions
                .Where(p => !previousLists.Contains(SiteListKey(p)) || nextLists.Contains(SiteListKey(p)))
                .ToList();

            // Only lists the previous roles did not grant are added, so a list the administrator
            // removed while both merges grant it stays removed.
            sharePoint.AddRange(merged.SiteListPermissions
                .Where(p => !previousLists.Contains(SiteListKey(p)) && sharePoint.All(s => SiteListKey(s) != SiteListKey(p))));

            // Nothing changed: no render and no section reload.
            if (sharePoint.Select(SiteListKey).SequenceEqual(_model.SharePointPermissions.Select(SiteListKey)))
            {
                return;
            }

            _model.SharePointPermissions = sharePoint;
            this.StateHasChanged();

            // The section holds its own view of the lists and is told to read them again.
            if (this._sectionSharePointPermissions is not null)
            {
                await this._sectionSharePointPermissions.Reload();
            }
        }

        /// <summary>
        /// Adds and removes apps only by what differs between the two merges; apps the
        /// administrator chose stay unless a role that granted them is gone.
        /// </summary>
        private async Task ApplyIntuneApps(UserRoleDefinitionUi previous, UserRoleDefinitionUi merged)
        {
            if (!_model.CreationOptions.IntuneAppsVisible)
            {
                return;
            }

            // Both sets hold app ids, matched against the Id of the apps on the form.
            var removed = previous.IntuneOrgApps.Except(merged.IntuneOrgApps).ToHashSet();
            var added = merged.IntuneOrgApps.Except(previous.IntuneOrgApps).ToHashSet();

            if (removed.Count == 0 && added.Count == 0)
            {
                return;
            }

            var apps = _model.IntuneApps.Where(a => !removed.Contains(a.Id)).ToList();

            if (added.Count > 0)
            {
                // The organization's apps are only loaded when something must be added, and only
                // once.
                _orgIntuneApps ??= await this.ApplicationsController.GetOrgIntuneApps(this.OrgItemId);
                // An app already on the form is not added a second time.
                apps.AddRange(_orgIntuneApps.Where(a => added.Contains(a.Id) && apps.All(k => k.Id != a.Id)));
            }

            _model.IntuneApps = apps;
            this.StateHasChanged();

            if (this._intuneAppsRef is not null)
            {
                await this._intuneAppsRef.Reload();
            }
        }

        /// <summary>
        /// Puts the Microsoft 365 settings of the merge over the form: licences, mailbox type, exclusions,
        /// disclaimer and signatures, mailbox permissions and Microsoft 365 groups.
        /// </summary>
        private async Task ApplyMicrosoft365Settings(UserRoleDefinitionUi merged)
        {
            // Compared with the merge last applied here, not with _appliedMerge, so the first time
            // the user becomes a Microsoft 365 user every role setting is applied.
            var previous = _appliedO365Merge;

            // Always stored, so OnLoadedLicenses can still select the role licences when the
            // licence list arrives after this merge.
            _model.UserRoleLicensesOffers = merged.LicensesOffers;

            // Licences only when there are licences on offer and the roles changed theirs.
            if (_availableLicenses.Length > 0 && !previous.LicensesOffers.ToHashSet(StringComparer.OrdinalIgnoreCase).SetEquals(merged.LicensesOffers))
            {
                // Licences the roles no longer grant are dropped and new ones added; the result
                // keeps only offers in the loaded list.
                var current = _model.OfferIds ?? [];
                var offerIds = Rebase(current, previous.LicensesOffers, merged.LicensesOffers, StringComparer.OrdinalIgnoreCase)
                    .Where(o => _availableLicenses.Any(l => l.OfferId.EqualsIgnoreCase(o)))
                    .ToArray();

                // Subscribers are only told when the selection really changed, compared without
                // case.
                if (!offerIds.SequenceEqual(current, StringComparer.OrdinalIgnoreCase))
                {
                    await this.OnLicensesNeedToChange(offerIds);
                }
            }

            // The comparison uses the normalized role value, so the earlier value returns
            // correctly when no role sets a type anymore.
            var mailboxType = this.MergeValue("MailboxType", _sectionExchangeOnlineRef?.SelectedOnlineMailboxType ?? _model.ExchangeOnlineAccountType,
                previousSets: previous.MailboxType > 0, previousValue: NormalizeRoleMailboxType(previous.MailboxType),
                nextSets: merged.MailboxType > 0, nextValue: NormalizeRoleMailboxType(merged.MailboxType));

            // Type 0 is what GetUnresolvedConflictKeys reads as undecided.
            if (this.ClearsConflict("MailboxType")) mailboxType = 0;

            // The section's selection is updated as well as the model, since the mailbox type is
            // read from the section first.
            if (mailboxType != (_sectionExchangeOnlineRef?.SelectedOnlineMailboxType ?? _model.ExchangeOnlineAccountType))
            {
                _model.ExchangeOnlineAccountType = mailboxType;
                
                if (this._sectionExchangeOnlineRef is not null)
                {
                    this._sectionExchangeOnlineRef.SelectedOnlineMailboxType = mailboxType;
                }
            }

            _model.ExcludeFromMFACompliance = MergeFlag(_model.ExcludeFromMFACompliance, previous.ExcludeFromMfaCompliance, merged.ExcludeFromMfaCompliance);
            _model.BlockingExclude = MergeFlag(_model.BlockingExclude, previous.ExcludeFromMailboxLogonBlocking, merged.ExcludeFromMailboxLogonBlocking);
            _model.BlockLocalSignatures = MergeFlag(_model.BlockLocalSignatures, previous.BlockLocalSignatures, merged.BlockLocalSignatures);

            // Disclaimer and signatures count as set by a role only when a positive id is given;
            // the conflict key "DeclaimerId" is used as it stands.
            _model.DisclaimerId = this.MergeValue("DeclaimerId", _model.DisclaimerId,
                previousSets: previous.DeclaimerId.HasValue && previous.DeclaimerId.Value > 0, previousValue: previous.DeclaimerId,
                nextSets: merged.DeclaimerId.HasValue && merged.DeclaimerId.Value > 0, nextValue: merged.DeclaimerId);

            _model.EmailSignatureId = this.MergeValue(nameof(_model.EmailSignatureId), _model.EmailSignatureId,
                previousSets: previous.EmailSignatureId.HasValue && previous.EmailSignatureId.Value > 0, previousValue: previous.EmailSignatureId,
                nextSets: merged.EmailSignatureId.HasValue && merged.EmailSignatureId.Value > 0, nextValue: merged.EmailSignatureId);

            _model.ReplySignatureId = this.MergeValue(nameof(_model.ReplySignatureId), _model.ReplySignatureId,
                previousSets: previous.ReplySignatureId.HasValue && previous.ReplySignatureId.Value > 0, previousValue: previous.ReplySignatureId,
                nextSets: merged.ReplySignatureId.HasValue && merged.ReplySignatureId.Value > 0, nextValue: merged.ReplySignatureId);

            // A conflict left to the administrator leaves the field empty.
            if (this.ClearsConflict("DeclaimerId")) _model.DisclaimerId = null;
            // Null is what GetUnresolvedConflictKeys reads as undecided for these fields.
            if (this.ClearsConflict(nameof(_model.EmailSignatureId))) _model.EmailSignatureId = null;
            if (this.ClearsConflict(nameof(_model.ReplySignatureId))) _model.ReplySignatureId = null;

            // Mailbox permission lists are merged by user name without case, keeping users the
            // administrator added.
            _model.FullAccessUsers = Rebase(_model.FullAccessUsers, previous.FullAccessUsers, merged.FullAccessUsers, StringComparer.OrdinalIgnoreCase);
            _model.SendAsUsers = Rebase(_model.SendAsUsers, previous.SendAsUsers, merged.SendAsUsers, StringComparer.OrdinalIgnoreCase);
            _model.SendOnBehalfUsers = Rebase(_model.SendOnBehalfUsers, previous.SendOnBehalfUsers, merged.SendOnBehalfUsers, StringComparer.OrdinalIgnoreCase);

            // The groups are changed through the section, and only when the selection differs.
            if (this._sectionMicrosoft365Groups is not null)
            {
                var selected = _model.Microsoft365Groups.Select(static g => g.MailNickname ?? String.Empty).ToArray();
                var selection = Rebase(selected, previous.Microsoft365Groups, merged.Microsoft365Groups, StringComparer.OrdinalIgnoreCase);

                if (!selection.SequenceEqual(selected, StringComparer.OrdinalIgnoreCase))
                {
                    await this._sectionMicrosoft365Groups.SetSelectedValues(selection);
                }
            }

            // Recorded only here, so settings not applied while the user was not a Microsoft 365
            // user are still compared with the last applied merge.
            _appliedO365Merge = merged;
            this.StateHasChanged();
        }

        /// <summary>
        /// The current values without the ones only the previous merge added, plus the ones the next merge adds.
        /// </summary>
        private static T[] Rebase<T>(IEnumerable<T> current, IEnumerable<T> previous, IEnumerable<T> next, IEqualityComparer<T>? comparer = null)
        {
            // Worked example: current [a, b, x], previous [a, b], next [b, c] gives [b, x, c]: a
            // is dropped because only the previous merge had it, x stays as the administrator's, b
            // stays, c is added.
            comparer ??= EqualityComparer<T>.Default;

            var previousSet = previous.ToHashSet(comparer);
            var nextSet = next.ToHashSet(comparer);

            // The order of the current values is kept, with new values after them; Distinct
            // removes a value that the administrator already held and the next merge adds.
            return current
                .Where(v => !previousSet.Contains(v) || nextSet.Contains(v))
                .Concat(nextSet.Where(v => !previousSet.Contains(v)))
                .Distinct(comparer)
                .ToArray();
        }

        /// <summary>
        /// Role mailbox type 7 becomes OnlineMailbox; every other value is cast as it is.
        /// </summary>
        private static ExchangeAccountType NormalizeRoleMailboxType(int mailboxType)
        {
            if (mailboxType != 7)
            {
                return (ExchangeAccountType)mailboxType;
            }

            return ExchangeAccountType.OnlineMailbox;
        }

        /// <summary>
        /// A flag follows the merge only when the merge changed it.
        /// </summary>
        private static bool MergeFlag(bool current, bool previousMerge, bool nextMerge)
        {
            // With previous false and next true the flag becomes true; with both true the current
            // value stays, even if the administrator cleared it.
            if (previousMerge != nextMerge)
            {
                return nextMerge;
            }

            return current;
        }

        /// <summary>
        /// Adds the Microsoft 365 groups of the last applied merge to the groups already chosen,
        /// without removing any.
        /// </summary>
        private async Task SetDefaultMicrosoft365Groups()
        {
            if (_appliedO365Merge.Microsoft365Groups.Length > 0 && _model.IsO365User)
            {
                var selected = _model.Microsoft365Groups
                    .Select(static g => g.MailNickname ?? String.Empty);

                await this._sectionMicrosoft365Groups.SetSelectedValues(selected.Union(_appliedO365Merge.Microsoft365Groups, StringComparer.OrdinalIgnoreCase).ToArray());

                this.StateHasChanged();
            }
        }

        /// <summary>
        /// Sets a field from the merge only when the merged value changed, remembering the value it had before.
        /// When no role sets it anymore it goes back to that value, unless it was edited since.
        /// </summary>
        private T MergeValue<T>(string field, T current, bool previousSets, T previousValue, bool nextSets, T nextValue)
        {
            // Cases: the value the roles set is unchanged, so the current value stays even if
            // edited; the roles set a new value, so the old one is kept for later and the new one
            // returned; the roles stop setting it, so the kept value returns unless the field was
            // edited.
            var comparer = EqualityComparer<T>.Default;

            if (nextSets)
            {
                if (previousSets && comparer.Equals(previousValue, nextValue))
                {
                    return current;
                }

                // TryAdd keeps the first value only: after roles change a value from A to B,
                // dropping the roles still goes back to the value before A.
                _valuesBeforeMerge.TryAdd(field, current);

                return nextValue;
            }

            // Removing the entry means a later role that sets the field again remembers the value
            // of that moment.
            if (previousSets && _valuesBeforeMerge.Remove(field, out var before))
            {
                // Example: before 0, roles set 5 and then stop. With the field still at 5 it goes
                // back to 0; changed by hand to 8, it stays 8.
                return comparer.Equals(current, previousValue) ? (T)before! : current;
            }

            return current;
        }

        /// <summary>
        /// True the first time a conflict on the field is met, so the field is left for the administrator to decide.
        /// </summary>
        private bool ClearsConflict(string field) =>
            _userRolesMerge.Conflicts.Any(c => c.Key == field) && _clearedConflicts.Add(field);

        /// <summary>
        /// Address trimmed, trailing slashes removed and lowercased, then '|' and the id in D
        /// format; a permission with no site list gives a key of only '|'.
        /// </summary>
        private static string SiteListKey(SiteListPermissionUi permission) =>
            $"{(permission.SiteList?.SiteUrl ?? String.Empty).Trim().TrimEnd('/').ToLowerInvariant()}|{permission.SiteList?.Id:D}";

        /// <summary>
        /// The keys of the blocking conflicts the form has not decided yet.
        /// </summary>
        private HashSet<string> GetUnresolvedConflictKeys()
        {
            // The result holds conflict keys, so every site list conflict counts on its own.
            var unresolved = new HashSet<string>();
            // The Exchange Online fields only block while the user is a Microsoft 365 user and
            // Exchange Online is available.
            var exchangeOnlineVisible = _model is not null && _model.IsO365User && _model.CreationOptions?.ExchangeOnlineAvailable == true;

            // Blocking is decided by the conflict's field; advisory conflicts never block.
            foreach (var conflict in _userRolesMerge.Conflicts.Where(c => BlockingConflictFields.Contains(c.Field ?? String.Empty)))
            {
                // A conflict is open while its section applies and its field is still empty. For
                // SiteListPermissions it stays open until a permission whose key matches the
                // conflict key, without case, is on the form.
                var open = conflict.Field switch
                {
                    "MailboxType" => exchangeOnlineVisible
                        && (_sectionExchangeOnlineRef?.SelectedOnlineMailboxType ?? _model.ExchangeOnlineAccountType) == 0,
                    "DeclaimerId" => exchangeOnlineVisible && !_model.DisclaimerId.HasValue,
                    "EmailSignatureId" => exchangeOnlineVisible && !_model.EmailSignatureId.HasValue,
                    "ReplySignatureId" => exchangeOnlineVisible && !_model.ReplySignatureId.HasValue,
                    "SharedFoldersPermission" => _model.CreationOptions.CloudFoldersSectionVisible
                        && _sectionCloudFoldersRef?.SelectedFolders.Length > 0
                        && String.IsNullOrEmpty(_sectionCloudFoldersRef.SelectedFolderAccessType),
                    "SiteListPermissions" => _model is not null && _model.IsO365User && _model.SharePointOnlineEnabled
                        && !_model.SharePointPermissions.Any(p => String.Equals(SiteListKey(p), conflict.Key, StringComparison.OrdinalIgnoreCase)),
                    _ => false,
                };

                if (open)
                {
                    unresolved.Add(conflict.Key ?? String.Empty);
                }
            }

            return unresolved;
        }

        /// <summary>
        /// The conflicts only shown as advice, keyed by conflict key.
        /// </summary>
        private HashSet<string> GetAdvisoryConflictKeys() =>
            _userRolesMerge.Conflicts
                .Where(static c => !BlockingConflictFields.Contains(c.Field ?? String.Empty))
                .Select(static c => c.Key ?? String.Empty)
                .ToHashSet();

        /// <summary>
        /// Failing to explain the match does not stop the roles from applying: the error is logged
        /// and no explanations are kept; cancellation is not caught.
        /// </summary>
        private async Task<UserRoleMatchExplanationUi[]> TryExplainMatchAsync(string jobTitle, string department, int location)
        {
            try
            {
                return await this.UserRolesController.ExplainUserRoleMatch(this.OrgItemId, jobTitle, department, location);
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                Console.WriteLine($"Could not read why the User Roles of organization {this.OrgItemId} matched: {ex.Message}");
                return [];
            }
        }

        /// <summary>
        /// Why the chosen User Roles apply, for the user's history: the matched ones with what they matched on,
        /// and the ones added by hand.
        /// </summary>
        private string? BuildUserRoleSourceDetail()
        {
            // No roles selected gives null, not an empty string.
            var selected = this.SelectedUserRoleIds.ToHashSet();

            if (selected.Count == 0)
            {
                return null;
            }

            var parts = new List<string>();

            // Example: a matched role "Sales" gives "Sales: " and its match text; a role selected
            // but matched on nothing appears in neither part.
            foreach (var explanation in _matchExplanations.Where(e => selected.Contains(e.UserRoleId) && e.MatchedOn.Count > 0))
            {
                parts.Add(explanation.UserRoleName + ": " + UserRoleMatchText.ForHistory(explanation));
            }

            var explained = _matchExplanations.Select(static e => e.UserRoleId).ToHashSet();

            // A selected role counts as added by hand when it has no explanation or is not in the
            // last match; roles without a name are left out.
            var addedByHand = _userRoles
                .Where(r => selected.Contains(r.Id) && (!explained.Contains(r.Id) || !_matchedUserRoleIds.Contains(r.Id)))
                .Select(static r => r.Name)
                .Where(static n => !String.IsNullOrWhiteSpace(n))
                .ToList();

            if (addedByHand.Count > 0)
            {
                parts.Add("added by hand: " + String.Join(", ", addedByHand));
            }

            // Parts are joined with "; ", for example a role entry followed by "added by hand:
            // VIP".
            return parts.Count != 0 ? String.Join("; ", parts) : null;
        }

        /// <summary>
        /// Labels of the offered service levels by id; ids of 0 or below are left out, and a
        /// repeated id keeps its first label.
        /// </summary>
        private Dictionary<int, string> GetServiceLevelNames() =>
            _sectionServiceLevel?.ServiceLevels?
                .Where(static level => level.Key > 0)
                .GroupBy(static level => level.Key)
                .ToDictionary(static g => g.Key, static g => g.First().Label)
            ?? new Dictionary<int, string>();

        /// <summary>
        /// Opens the section of the first undecided conflict and scrolls to it.
        /// </summary>
        private async Task RevealFirstUnresolvedConflictAsync(HashSet<string> unresolvedKeys)
        {
            // The first open conflict in the merge's order decides which section opens.
            var conflict = _userRolesMerge.Conflicts.FirstOrDefault(c => unresolvedKeys.Contains(c.Key ?? String.Empty));

            if (conflict is null)
            {
                return;
            }

            ElementReference anchor;

            // Only fields with a section anchor can be revealed; any other field returns without
            // scrolling.
            switch (conflict.Field)
            {
                case "MailboxType":
                case "DeclaimerId":
                case "EmailSignatureId":
                case "ReplySignatureId":
                    _exchangeOnlineCollapsed = false;
                    anchor = _exchangeOnlineAnchor;
                    break;
                case "SharedFoldersPermission":
                    _cloudFoldersCollapsed = false;
                    anchor = _cloudFoldersAnchor;
                    break;
                case "SiteListPermissions":
                    _sharePointCollapsed = false;
                    anchor = _sharePointAnchor;
                    break;
                default:
                    return;
            }

            try
            {
                // The section must render expanded before it can be scrolled to; the short pause
                // gives the expanded content time to be laid out.
                await InvokeAsync(StateHasChanged);
                await Task.Delay(150);
                await this.CommonJs.ScrollIntoView(anchor, "start", "nearest");
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                Console.WriteLine("Could not scroll to the section of the undecided User Role setting: " + ex.Message);
            }
        }

        /// <summary>
        /// Names the conflicts for the warning toast: SharePoint conflicts and named shared folder
        /// conflicts by their display name, others by the localized field name.
        /// </summary>
        private IEnumerable<string> DescribeConflicts(HashSet<string> keys) =>
            _userRolesMerge.Conflicts
                .Where(c => keys.Contains(c.Key ?? String.Empty))
                .Select(c =>
                {
                    if (c.Kind == UserRoleSettingKindUi.SharePointPermission)
                    {
                        return this.LocalizeFormat("Conflict_SharePoint", c.DisplayName ?? String.Empty);
                    }

                    if (c.Field == "SharedFoldersPermission" && !String.IsNullOrEmpty(c.DisplayName))
                    {
                        return this.LocalizeFormat("Conflict_SharedFolder", c.DisplayName);
                    }

                    // Falls back to the key "Field_" plus the field, such as "Field_MailboxType".
                    return this.Localize("Field_" + c.Field);
                });
        #endregion

        #region Notifications
        /// <summary>
        /// Raised for the components that subscribe to them. With several subscribers on one of
        /// these Func events, only the task of the last one is awaited.
        /// </summary>
        public event Func<bool, bool, Task>? OnUserGroupsChanged;
        public event Func<bool, Task>? OnIsMailboxUserChanged;
        public event EventHandler<EventArgs>? OnIsO365UserChanged;
        public event Func<OrganizationUserUi, bool, Task>? OnOrganizationUserChanged;
        public event Func<OrganizationLocationUi, bool, Task>? OnOrganizationLocationChanged;
        public event Func<string[], Task>? OnLicensesChanged;

        /// <summary>
        /// The mailbox flag comes from the model and the second value from the caller; after
        /// rendering, the Microsoft 365 flag is passed on as the event's sender.
        /// </summary>
        public async Task NotifyIsUserGroupsChanged(bool onlineDistributionListsEnabled)
        {
            if (OnUserGroupsChanged != null)
            {
                await OnUserGroupsChanged.Invoke(_model.IsMailboxUser, onlineDistributionListsEnabled);
            }

            StateHasChanged();
            OnIsO365UserChanged?.Invoke(_model.IsO365User, EventArgs.Empty);
        }

        /// <summary>
        /// Renders first so the newly shown sections exist before the current role merge is laid
        /// over them.
        /// </summary>
        public async Task NotifyIsO365UserChanged()
        {
            await InvokeAsync(StateHasChanged);
            await this.ApplyUserRolesToNewSections();
        }

        /// <summary>
        /// Passes the new mailbox state with the Microsoft 365 flag to the groups subscribers, then
        /// to the mailbox subscribers.
        /// </summary>
        public async Task NotifyIsMailboxUserChanged(bool isMailboxUser)
        {
            if (OnUserGroupsChanged != null)
            {
                await OnUserGroupsChanged.Invoke(isMailboxUser, _model.IsO365User);
            }

            if (OnIsMailboxUserChanged != null)
            {
                await OnIsMailboxUserChanged.Invoke(isMailboxUser);
            }
        }

        public async Task NotifyOrganizationUserChanged(OrganizationUserUi organizationUser, bool fromRemoteAd = false)
        {
            if (OnOrganizationUserChanged != null)
            {
                await OnOrganizationUserChanged.Invoke(organizationUser, fromRemoteAd);
            }
        }

        public async Task NotifyLocationChanged(OrganizationLocationUi location, bool selectedLocationChanged)
        {
            if (OnOrganizationLocationChanged != null)
            {
                await OnOrganizationLocationChanged.Invoke(location, selectedLocationChanged);
            }
        }

        /// <summary>
        /// Also called by the role logic to set the licences; with no subscriber the request is
        /// dropped.
        /// </summary>
        public async Task OnLicensesNeedToChange(string[] offerIds)
        {
            if (OnLicensesChanged != null)
            {
                await OnLicensesChanged.Invoke(offerIds);
            }
        }

        /// <summary>
        /// The flag decides whether site list conflicts block saving and feeds the Microsoft 365
        /// warnings, so the page renders again.
        /// </summary>
        public void SetSharePointOnlineEnabled(bool sharePointOnlineEnabled)
        {
            _model.SharePointOnlineEnabled = sharePointOnlineEnabled;
            StateHasChanged();
        }
        #endregion
    }
}

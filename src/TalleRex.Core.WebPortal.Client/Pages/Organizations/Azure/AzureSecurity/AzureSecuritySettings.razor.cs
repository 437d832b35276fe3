/*
 * Blazor page for viewing and editing one hosted organization's Azure security settings, addressed
 * through the userId, orgItemId and packageId query values. On initialization it reads whether the
 * user may edit the hide-data-from-admin-report EMS setting, loads the settings model, binds the
 * diagnostic-settings controls only when monitoring is already enabled, and reads the expected
 * sensitivity label names. Submitting validates the form and rejects settings that conflict with
 * security defaults. Unless app permissions are read-only, it pushes the security-defaults,
 * modern-authentication and system-preferred MFA changes to the tenant before saving the model.
 * The diagnostic-settings handlers share the selected workspace and setting name on the model, and
 * each change rebinds the dependent dropdown.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure.AzureSecurity;
using TalleRex.Core.WebPortal.Controllers.MicrosoftOnline;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity;

[Authorize]
[Layout(typeof(Client.Shared.MainLayout))]
[Route("/organizations/azure/security-settings")]
public partial class AzureSecuritySettings
{
    private PageContainerExt _container = null!;
    private EditForm _editForm = null!;

    [Inject] private IStringLocalizer<AzureSecuritySettings> Loc { get; set; } = null!;
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private IConnectWiseController ConnectWiseController { get; set; } = null!;
    [Inject] private IAzureSecuritySettingsController AzureSecuritySettingsController { get; set; } = null!;
    [Inject] private IMicrosoftOnlineSharedController MicrosoftOnlineSharedController { get; set; } = null!;
    [Inject] private IStringLocalizer<AuthorizationPolicyUserConsentUi> LocUserConsent { get; set; } = null!;
    [Inject] private IUsersController UsersController { get; set; } = null!;
    [Inject] private IHostedOrganizationPoliciesController PoliciesController { get; set; } = null!;
    
    [Parameter, SupplyParameterFromQuery(Name = "userId")] public int UserId { get; set; }
    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")] public int OrgItemId { get; set; }
    [Parameter, SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }

    /// <summary>
    /// Parses the security compliance policy's label definitions JSON, matching property names
    /// case-insensitively, and keeps the names that are neither null nor empty; for example
    /// definitions named "A" and "" yield the names ["A"]. Any failure, such as a failed request or
    /// malformed JSON, is swallowed and leaves the previous definitions and names in place.
    /// </summary>
    private async Task LoadExpectedLabelNamesAsync()
    {
        try
        {
            var cfg = await PoliciesController.GetSecurityCompliancePolicy(UserId);
            // A missing policy or an empty JSON string leaves both label arrays as they were.
            if (cfg != null && !string.IsNullOrEmpty(cfg.SensitivityLabelsDefinitionsJson))
            {
                var defs = System.Text.Json.JsonSerializer.Deserialize<SensitivityLabelDefinitionUi[]>(
                    cfg.SensitivityLabelsDefinitionsJson,
                    new System.Text.Json.JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                if (defs != null)
                {
                    _labelDefinitions = defs;
                    _expectedLabelNames = defs.Select(l => l.Name).Where(n => !string.IsNullOrEmpty(n)).ToArray();
                }
            }
        }
        catch { }
    }

    /// <summary>
    /// In read-only mode this is true at once; otherwise all three tenant-setting flags must be
    /// set.
    /// </summary>
    private bool AllLoaded => Model.AppPermissionsReadOnly || (_authenticationSettingsLoaded && _systemPreferredMfaLoaded && _enableSecurityDefaultsLoaded);
    private bool IsO365SubscriptionExists { get; set; }
    private bool _isInitialising = false;
    private bool _sectionEmsSettingsHideDataFromAdminReportVisible = false;
    private bool _isLoading = false;
    private bool _enableSecurityDefaultsLoaded = false;
    private bool _authenticationSettingsLoaded = false;
    private bool _systemPreferredMfaLoaded = false;

    /// <summary>
    /// Built anew on each access, so the texts follow the current localizer; SortedDictionary
    /// orders the entries by enum value, not by text.
    /// </summary>
    private SortedDictionary<AzureSecurityLocationsType, string> LocationsTypesDictionary => new()
        {
            { AzureSecurityLocationsType.All, Loc["LocationsTypeAll"] },
            { AzureSecurityLocationsType.Selected, Loc["LocationsTypeSelected"] },
            { AzureSecurityLocationsType.None, Loc["LocationsTypeNone"] }
        };

    /// <summary>
    /// Copies the localized location types, leaving out None.
    /// </summary>
    private SortedDictionary<AzureSecurityLocationsType, string> LocationsTypesWithoutNoneDictionary =>
        new(LocationsTypesDictionary
            .Where(x => x.Key != AzureSecurityLocationsType.None)
            .ToDictionary(kvp => kvp.Key, kvp => kvp.Value));

    /// <summary>
    /// Texts are the enum names, such as "Monday", not localized strings, and a new array is built
    /// on each access.
    /// </summary>
    private static DropdownSelectorItem<DayOfWeek>[] DayOfWeekItems =>
    [
        new(DayOfWeek.Sunday, DayOfWeek.Sunday.ToString()),
        new(DayOfWeek.Monday, DayOfWeek.Monday.ToString()),
        new(DayOfWeek.Tuesday, DayOfWeek.Tuesday.ToString()),
        new(DayOfWeek.Wednesday, DayOfWeek.Wednesday.ToString()),
        new(DayOfWeek.Thursday, DayOfWeek.Thursday.ToString()),
        new(DayOfWeek.Friday, DayOfWeek.Friday.ToString()),
        new(DayOfWeek.Saturday, DayOfWeek.Saturday.ToString())
    ];

    /// <summary>
    /// The badge text, class and icon all switch on the same read-only flag, so they change
    /// together.
    /// </summary>
    private string AccessBadgeText => Model.AppPermissionsReadOnly ? Loc["AccessBadge_ReadOnly"] : Loc["AccessBadge_Full"];
    private string AccessBadgeClass => Model.AppPermissionsReadOnly ? "asec-status asec-status--warning" : "asec-status asec-status--active";
    private string AccessBadgeIcon => Model.AppPermissionsReadOnly ? "brilalin-eye" : "brilalin-check";

    private const string NewDropdownItemValue = "-1";
    private const int DiagnosticSettingsMaxCount = 5;
    private bool _showGenerateWorkspaceButton;
    private bool _isGeneratingWorkspace;
    private bool _isRepairingDiagnosticSettings;
    /// <summary>
    /// Filled by CheckGenerateWorkspaceButtonVisibility and read only there.
    /// </summary>
    private string _expectedWorkspaceName = null!;

    /// <summary>
    /// Only the Configured status counts; every other status gets the danger badge and cross icon.
    /// </summary>
    private bool IsDiagnosticConfigured => DiagnosticSettingsDetailsStatus == DiagnosticSettingsStatusEnum.Configured;
    private string DiagnosticStatusBadgeClass => IsDiagnosticConfigured ? "asec-status asec-status--active" : "asec-status asec-status--danger";
    private string DiagnosticStatusBadgeIcon => IsDiagnosticConfigured ? "brilalin-check" : "brilalin-cross";

    /// <summary>
    /// Completes without touching the context, so a form submit routed here does nothing.
    /// </summary>
    private static Task IgnoreImplicitSubmit(EditContext _) => Task.CompletedTask;

    /// <summary>
    /// Navigates to the home page for the same user without saving anything.
    /// </summary>
    private void Exit()
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Home_Index, UserId));
    }

    #region Diagnostic settings

    private bool DiagnosticSettingsDetailsShowRepairButton { get; set; } = false;
    private bool IsLoadingDiagnosticSettings { get; set; } = false;
    private DropdownSelectorItem<string>[] AzureWorkspaceItems { get; set; } = default!;
    private DropdownSelectorItem<string>[]? DiagnosticSettingItems { get; set; }

    private EditForm DiagnosticSettingsFormRef { get; set; } = null!;
    private ModalDialog DiagnosticSettingsModal { get; set; } = null!;
    private bool DiagnosticSettingsModalIsLoading { get; set; } = false;

    private EditForm SecurityComplianceReportModalFormRef { get; set; } = null!;
    private ModalDialog SecurityComplianceReportModal { get; set; } = null!;
    private bool SecurityComplianceReportModalIsLoading { get; set; } = false;

    /// <summary>
    /// Items load only the first time monitoring is turned on; turning it off keeps them, and if
    /// binding leaves them null, the next enabling tries again.
    /// </summary>
    private async Task DiagnosticSettingsMonitoringEnabledChanged(bool arg)
    {
        Model.DiagnosticSettingsMonitoringEnabled = arg;
        if (Model.DiagnosticSettingsMonitoringEnabled && DiagnosticSettingItems == null)
        {
            _isLoading = true;
            await BindDiagnosticSettings();
            _isLoading = false;
        }
    }

    /// <summary>
    /// The selected setting name is cleared before the workspace changes, so the rebound dropdown
    /// does not keep a name from the previous workspace.
    /// </summary>
    private async Task DiagnosticSettingsWorkspaceValueChanged(string arg)
    {
        // Reset name combobox
        Model.DiagnosticSettingsMonitorSettingWithName = null;
        Model.DiagnosticSettingsWorkspaceId = arg;

        // Rebind combobox
        await BindDiagnosticSettingsDropdown();
    }

    /// <summary>
    /// Stores the chosen setting name, then refreshes the details shown for it.
    /// </summary>
    private async Task DiagnosticSettingsValueChanged(string arg)
    {
        Model.DiagnosticSettingsMonitorSettingWithName = arg;
        await DiagnosticSettingsDetailsRefresh();
    }

    /// <summary>
    /// Re-applies the currently selected setting against the selected workspace's resource id. A
    /// failed result only shows its warning and leaves the dropdown as it was; the repairing flag
    /// is cleared in finally on every path.
    /// </summary>
    private async Task DiagnosticSettingsRepair()
    {
        try
        {
            _isRepairingDiagnosticSettings = true;

            var repairModel = new DiagnosticSettingsCreateUpdateUi
            {
                ItemId = OrgItemId,
                WorkspaceId = GetWorkspaceResourceId(),
                DiagnosticSettingName = Model.DiagnosticSettingsMonitorSettingWithName
            };
            var result = await AzureSecuritySettingsController.UpdateDiagnosticSetting(repairModel);
            if(!result.IsSuccess)
            {
                await JsHelper.ToastWarning(Js, result.WarningMessage!);
                return;
            }

            await BindDiagnosticSettingsDropdown();
            await JsHelper.ToastSuccess(Js, Loc["SuccessMessage.DiagnosticSettingsRepair"]);
        }
        catch(Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, Loc["ErrorMessage.DiagnosticSettingsRepair"]);
        }
        finally
        {
            _isRepairingDiagnosticSettings = false;
        }
    }

    /// <summary>
    /// Validation runs before the loading flag is set, so an invalid form returns without showing
    /// the spinner or calling the server.
    /// </summary>
    private async Task DiagnosticSettingsModalSubmit()
    {
        try
        {
            var isModelValid = DiagnosticSettingsFormRef.EditContext.Validate();
            if(!isModelValid)
            {
                return;
            }

            DiagnosticSettingsModalIsLoading = true;

            var createNewModel = new DiagnosticSettingsCreateUpdateUi
            {
                ItemId = OrgItemId,
                WorkspaceId = GetWorkspaceResourceId(),
                DiagnosticSettingName = DiagnosticSettingsModel.DiagnosticSettingName
            };
            var result = await AzureSecuritySettingsController.CreateDiagnosticSetting(createNewModel);
            // On a failed result the modal stays open with the entered name, so the user can
            // correct it.
            if(!result.IsSuccess)
            {
                await JsHelper.ToastWarning(Js, result.WarningMessage!);
                return;
            }

            // The new name is selected before the dropdown is rebound so that the created setting
            // appears selected.
            Model.DiagnosticSettingsMonitorSettingWithName = DiagnosticSettingsModel.DiagnosticSettingName;
            await BindDiagnosticSettingsDropdown();
            await DiagnosticSettingsModal.Close();
            await JsHelper.ToastSuccess(Js, Loc["SuccessMessage.DiagnosticSettingsCreateNew"]);
        }
        catch(Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, Loc["ErrorMessage.DiagnosticSettingsCreateNew"]);
        }
        finally
        {
            DiagnosticSettingsModalIsLoading = false;
        }
    }

    private async Task DiagnosticSettingsModalClose()
    {
        await DiagnosticSettingsModal.Close();
    }

    /// <summary>
    /// The button shows only when an expected name is known and no loaded workspace has that name,
    /// compared ignoring case; for example an expected "ws-a" and an existing "WS-A" hide it. It
    /// reads AzureWorkspaces, so it must run after the workspace list is loaded, and any failure
    /// simply hides the button.
    /// </summary>
    private async Task CheckGenerateWorkspaceButtonVisibility()
    {
        try
        {
            _expectedWorkspaceName = await AzureSecuritySettingsController.GetExpectedWorkspaceName(OrgItemId, UserId);

            // Show button only when: expected workspace name is known AND the expected workspace is not yet in the subscription
            _showGenerateWorkspaceButton = !string.IsNullOrWhiteSpace(_expectedWorkspaceName)
                && !AzureWorkspaces.Any(w => string.Equals(w.Name, _expectedWorkspaceName, StringComparison.OrdinalIgnoreCase));
        }
        catch
        {
            _showGenerateWorkspaceButton = false;
        }
    }

    /// <summary>
    /// A result that is not successful ends without a toast, and the button stays visible.
    /// </summary>
    private async Task GenerateWorkspace()
    {
        _isGeneratingWorkspace = true;
        try
        {
            var result = await AzureSecuritySettingsController.GenerateWorkspace(OrgItemId, UserId);
            if (result.IsSuccess)
            {
                // Reloading first puts the new workspace into the dropdown items before it is
                // selected; this reload also recomputes the button, which is then forced off.
                await BindDiagnosticSettings();

                // Auto-select the newly generated workspace.
                if (!string.IsNullOrWhiteSpace(result.WorkspaceCustomerId))
                {
                    // The dropdown's values are workspace customer ids, so the returned customer
                    // id selects the new entry directly.
                    Model.DiagnosticSettingsWorkspaceId = result.WorkspaceCustomerId;
                    await BindDiagnosticSettingsDropdown();
                }

                _showGenerateWorkspaceButton = false;
                await JsHelper.ToastSuccess(Js, Loc["SuccessMessage.GenerateWorkspace"]);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, Loc["ErrorMessage.GenerateWorkspace"]);
        }
        finally
        {
            _isGeneratingWorkspace = false;
        }
    }

    /// <summary>
    /// Without an O365 subscription it returns early, leaving the workspace items and the setting
    /// dropdown as they were. Errors are shown as a toast rather than passed to the caller.
    /// </summary>
    private async Task BindDiagnosticSettings()
    {
        try
        {
            IsO365SubscriptionExists = await MicrosoftOnlineSharedController.IsO365SubscriptionExists(OrgItemId);
            if(!IsO365SubscriptionExists) {
                return;
            }

            AzureWorkspaces = await MicrosoftOnlineSharedController.GetAzureWorkspacesSimplify(OrgItemId);
            // Each dropdown item uses the workspace customer id as its value and its name as its
            // text.
            AzureWorkspaceItems = AzureWorkspaces.Select(item => 
                new DropdownSelectorItem<string>(item.CustomerId, item.Name)).ToArray();

            await CheckGenerateWorkspaceButtonVisibility();
            await BindDiagnosticSettingsDropdown();
        }
        catch(Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, Loc["ErrorMessage.DiagnosticSettingsLoading"]);
        }
    }

    #endregion

    #region Roles

    /// <summary>
    /// Option texts come from the user-consent localizer under each enum member's name, ordered by
    /// enum value.
    /// </summary>
    private SortedDictionary<AuthorizationPolicyUserConsentUi, string> UserConsentTypesDictionary => new()
    {
        { AuthorizationPolicyUserConsentUi.DoNotAllowUserConsent, LocUserConsent[AuthorizationPolicyUserConsentUi.DoNotAllowUserConsent.ToString()] },
        { AuthorizationPolicyUserConsentUi.AllowUserConsentLowImpact, LocUserConsent[AuthorizationPolicyUserConsentUi.AllowUserConsentLowImpact.ToString()] },
        { AuthorizationPolicyUserConsentUi.MicrosoftManagedRecommended, LocUserConsent[AuthorizationPolicyUserConsentUi.MicrosoftManagedRecommended.ToString()] },
    };

    private Dictionary<AuthorizationPolicyUserConsentUi, string> UserConsentTypesTooltips => new()
    {
        { AuthorizationPolicyUserConsentUi.DoNotAllowUserConsent, LocUserConsent["DoNotAllowUserConsent.Tooltip"] },
        { AuthorizationPolicyUserConsentUi.AllowUserConsentLowImpact, LocUserConsent["AllowUserConsentLowImpact.Tooltip"] },
        { AuthorizationPolicyUserConsentUi.MicrosoftManagedRecommended, LocUserConsent["MicrosoftManagedRecommended.Tooltip"] },
    };

    /// <summary>
    /// Only the low-impact consent option carries a link; the other options have no entry here.
    /// </summary>
    private Dictionary<AuthorizationPolicyUserConsentUi, (string Url, string Text)> UserConsentTypesLinks => new()
    {
        {
            AuthorizationPolicyUserConsentUi.AllowUserConsentLowImpact,
            (LocUserConsent["AllowUserConsentLowImpact.LinkUrl"], LocUserConsent["AllowUserConsentLowImpact.LinkText"])
        }
    };

    #endregion

    private ModalDialog SecurityComplianceSnapshotModal { get; set; } = null!;
    private bool SecurityComplianceSnapshotModalIsLoading { get; set; }
    private SecurityComplianceDataColumnValueSnapshotUi[]? SecurityComplianceSnapshotData { get; set; }


    /// <summary>
    /// Errors from the access check, the model load or the diagnostics binding propagate out of
    /// initialization, since there is no catch; finally still clears the initialising flag. Label
    /// loading handles its own errors.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _isInitialising = true;
        try
        {
            _sectionEmsSettingsHideDataFromAdminReportVisible = await ConnectWiseController.UserHaveAccessToEditEmsSettingHideDataFromAdminReport();

            Model = await AzureSecuritySettingsController.GetSecuritySettings(UserId, OrgItemId);
            // Diagnostics are bound here only when monitoring is already on; otherwise they load
            // when the user enables it.
            if (Model.DiagnosticSettingsMonitoringEnabled)
            {
                await BindDiagnosticSettings();
            }

            await LoadExpectedLabelNamesAsync();
        }
        finally
        {
            _isInitialising = false;
        }
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// The loading flag guards against a second submit while a save is in progress.
    /// </summary>
    private async Task HandleSubmit()
    {
        if(_isLoading)
        {
            return;
        }

        try
        {
            var isModelValid = await _editForm.Validate();
            if(!isModelValid)
            {
                return;
            }

            // Security defaults cannot be combined with MFA enforced through a conditional access
            // rule, nor with any of the four identity protection policies; each case stops with a
            // warning before anything is sent.
            if (Model?.EmsSettingsSecurityDefaultsEnabled == true
                && Model.EmsSettingsEnforceMfaWithConditionalAccessRule)
            {
                await JsHelper.ToastWarning(Js, Loc["WarningMessage.EnableConditionalAccessPolicy"]);
                return;
            }

            if (Model.EmsSettingsSecurityDefaultsEnabled)
            {
                if (Model.IdentityProtectionLowRiskySignInRequireMfaEnabled
                    || Model.IdentityProtectionLowRiskyUserRequirePwChangeEnabled
                    || Model.IdentityProtectionMedHighRiskySignInBlockEnabled
                    || Model.IdentityProtectionMedHighRiskyUserBlockEnabled)
                {
                    await JsHelper.ToastWarning(Js, Loc["WarningMessage.EnableIdentityProtectionPolicies"]);
                    return;
                }
            }

            _isLoading = true;

            // With read-only app permissions the tenant is left untouched and only the model is
            // saved. The three updates run in order, and an exception in one skips the later ones
            // and the model save, though earlier updates stay applied.
            if (!Model.AppPermissionsReadOnly)
            {
                await UpdateSecurityDefaultsSettings();
                await UpdateO365ModernAuthentication();
                await UpdateSystemPreferredMfaPolicy();
            }

            var modelSaveResult = await AzureSecuritySettingsController.UpdateSecuritySettings(OrgItemId, Model);

            // A negative result selects a warning by its negated value, for example -3 shows
            // "WarningMessage.3"; zero or a positive value counts as success.
            if(modelSaveResult < 0)
            {
                await JsHelper.ToastWarning(Js, Loc[$"WarningMessage.{-modelSaveResult}"]);
                return;
            }

            await JsHelper.ToastSuccess(Js, Loc["SuccessMessage"]);
        }
        catch(Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Sends the modern-authentication choice only when that setting is visible for the
    /// organization.
    /// </summary>
    private async Task UpdateO365ModernAuthentication()
    {
        if(!Model.EmsSettingsO365ModernAuthenticationVisible)
        {
            return;
        }

        // Errors from this call are passed on to the caller, so the remaining updates and the model
        // save do not go ahead.
        await AzureSecuritySettingsController.SetOrganizationModernAuthentication(OrgItemId
            , Model.EmsSettingsEnableO365ModernAuthentication);
    }
}

/*
 * Loads, edits and saves an organization's Azure tenant settings, and runs the tenant application
 * actions: attach, regenerate, register and unbind. On first render it resumes any tenant-admin
 * OAuth round trip recorded in a cookie and finishes it on the server. It then loads the settings
 * in two controller steps, so the form appears after step one while step two fills in the rest.
 * Saving validates the form and then either redirects to the OAuth start URL, for attaching an
 * external tenant, or runs the save as a background action. The loading flags and Model are shared
 * by every flow and are re-rendered through explicit StateHasChanged calls.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Linq;
using System.Threading.Tasks;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;
using Consts = TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSettings
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/azure/azure-settings")]
    public partial class AzureSettingsGeneral : ComponentBase
    {
        [Inject] private IStringLocalizer<AzureSettingsGeneral> L { get; set; } = default!;
        [Inject] private IJSRuntime Js { get; set; } = default!;
        [Inject] private IOrganizationSharedController OrganizationSharedController { get; set; } = default!;
        [Inject] private IAzureSettingsGeneralController AzureSettingsGeneralController { get; set; } = default!;
        [Inject] private AuthStateProvider Auth { get; set; } = default!;
        [Inject] private NavigationManager NavigationManager { get; set; } = default!;
        [Inject] private MenuSingleton Menu { get; set; } = default!;
        [Inject] private CommonJS CommonJS { get; set; } = default!;

        /// <summary>
        /// Query-string values. OrgItemId is passed to every controller call, PackageId to the
        /// bind, save and auth-start calls, and UserId to the save call, the auth-start calls and
        /// the home URL.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        /// <summary>
        /// Supplied by an ancestor component; SaveAzureSettings runs the save through it with
        /// start, success and error titles.
        /// </summary>
        [CascadingParameter] public BackgroundActions BackgroundActions { get; set; } = default!;

        private bool _isLoading;
        private bool _isLoadingFirstStep;
        private OrgUi _organization = null!;
        /// <summary>
        /// Ensures the cookie-driven auth finish runs at most once per component instance.
        /// </summary>
        private bool _authCookieIsUsed = false;
        private string _customSpinnerLabel = null!;
        private bool _regeneratingTenantApp;
        /// <summary>
        /// Set to null at the start of every bind and when a bind fails, which is why the badge
        /// properties and ShowOrHideWarningMessage check for null.
        /// </summary>
        private AzureSettingsModel Model { get; set; } = null!;
        private bool _isSaving;
        private bool _saveAndExit;
        private PageContainerExt _container = null!;
        private EditForm _editForm = null!;
        /// <summary>
        /// True while the whole page initializes or while the first bind step is still pending.
        /// </summary>
        private bool Disabled => _isLoading || _isLoadingFirstStep;
        /// <summary>
        /// Cleared at the start of each bind and set to localized text when a bind throws;
        /// RetryLoading runs the bind again.
        /// </summary>
        private string _loadingError = null!;
        private bool _appIsRegistering;
        private bool _resetDeltaLink;
        /// <summary>
        /// Records the read-only flag as loaded by the last successful bind, before the user
        /// changes the toggle.
        /// </summary>
        private bool _appPermissionsReadOnlyBefore;
        private bool _isRunningHealthChecks;
        private bool _isGeneratingBprt;
        private bool _isRepairingCaPolicies;
        private bool _isRepairingDeviceQuota;
        private bool _isRepairingWcdConsent;
        private bool _isDownloadingPpkg;

        /// <summary>
        /// Takes the first state that matches, in a fixed order: no model, new tenant mode, no
        /// application, read-only, connected. A model with no application id and read-only on shows
        /// the no-application text, because that check comes first.
        /// </summary>
        private string TenantBadgeText
        {
            get
            {
                if (Model is null)
                    return string.Empty;
                if (Model.IsNewTenantMode)
                    return L["TenantBadge_NotAttached"];
                if (!Model.TenantAppIdExists)
                    return L["TenantBadge_NoApplication"];
                if (Model.AppPermissionsReadOnly)
                    return L["TenantBadge_ReadOnly"];
                return L["TenantBadge_Connected"];
            }
        }

        /// <summary>
        /// Uses the same order as the badge text. Missing application and read-only both map to the
        /// warning modifier, so only the text and the icon tell them apart.
        /// </summary>
        private string TenantBadgeClass
        {
            get
            {
                if (Model is null)
                    return "azs-status";
                if (Model.IsNewTenantMode)
                    return "azs-status azs-status--inactive";
                if (!Model.TenantAppIdExists)
                    return "azs-status azs-status--warning";
                if (Model.AppPermissionsReadOnly)
                    return "azs-status azs-status--warning";
                return "azs-status azs-status--active";
            }
        }

        /// <summary>
        /// Uses the same order as the badge text, with no icon until a model is loaded.
        /// </summary>
        private string TenantBadgeIcon
        {
            get
            {
                if (Model is null)
                    return string.Empty;
                if (Model.IsNewTenantMode)
                    return "brilalin-cross";
                if (!Model.TenantAppIdExists)
                    return "brilalin-attention";
                if (Model.AppPermissionsReadOnly)
                    return "brilalin-eye";
                return "brilalin-check";
            }
        }

        /// <summary>
        /// Turning read-only on leaves the user-management flag as it was; only turning it off
        /// forces that flag to false.
        /// </summary>
        private void OnAppPermissionsReadOnlyChanged(bool value)
        {
            Model.AppPermissionsReadOnly = value;
            if (!value)
                Model.AppPermissionsAllowUserManagement = false; // auto-off quando o read-only off
        }

        /// <summary>
        /// Both loading flags are raised first, so Disabled stays true through the organization
        /// lookup, the auth finish, the bind and the compliance wait.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            _isLoading = true;
            _isLoadingFirstStep = true;

            // Built before the try block, so the alert dropdown has its options even when loading
            // fails.
            _alertSettings = new DropdownSelectorItem<AlertSettingUi>[] {
                new(AlertSettingUi.Yes, L["AzureBudgetAlertYes"]),
                new(AlertSettingUi.No, L["AzureBudgetAlertNo"]),
                new(AlertSettingUi.SystemPolicy, L["AzureBudgetAlertSystemPolicy"]),
            };

            try
            {
                // Supplies the organization name that GetTitle appends to page titles.
                _organization = await OrganizationSharedController.GetOrgByItemId(OrgItemId);

                //When comeback from Auth the page is reloaded, so we need to check the cookie to update the UI
                CommonJS jsHelper = new CommonJS(Js);
                // The cookie holds the mode of a pending OAuth round trip; null means the page was
                // not reached from such a callback.
                string mode = await jsHelper.GetCookie(AzureSettingsModel.TenantAdminOAuthKey);
                if (mode is not null && !_authCookieIsUsed)
                {
                    try
                    {
                        _authCookieIsUsed = true;

                        // The mode only picks the spinner label and the success toast. An
                        // unrecognized mode leaves both unset but still finishes the auth process.
                        if (mode == AzureSettingsModel.AttachMode)
                            _customSpinnerLabel = L["Attaching to tenant..."]; //New Tenant
                        else if (mode == AzureSettingsModel.RegenerateMode)
                            _customSpinnerLabel = L["Regenerating tenant application..."]; //Regenerate
                        else if (mode == AzureSettingsModel.AppPermissionsReadOnlyOnMode)
                            _customSpinnerLabel = L["Updating App registration to Read-Only mode..."]; // App Permissions Read-Only toggle (on/off)
                        else if (mode == AzureSettingsModel.AppPermissionsReadOnlyOffMode)
                            _customSpinnerLabel = L["Updating App registration to Full mode..."];

                        // Renders the spinner label before the server call, which may take a
                        // while.
                        StateHasChanged();

                        var loggedUser = await Auth.GetCurrentUser();
                        // Completes the pending tenant-admin auth on the server for the current
                        // user's role and effective user id.
                        await AzureSettingsGeneralController.AuthProcessFinish(loggedUser.Role, loggedUser.EffectiveUserId);

                        if (mode == AzureSettingsModel.AttachMode)
                            await JsHelper.ToastSuccess(Js, L["Tenant attached successfully"]);
                        else if (mode == AzureSettingsModel.RegenerateMode)
                            await JsHelper.ToastSuccess(Js, L["Tenant application regenerated successfully"]);
                        else if (mode == AzureSettingsModel.AppPermissionsReadOnlyOnMode)
                            await JsHelper.ToastSuccess(Js, L["App registration was changed to Read-Only mode..."]);
                        else if (mode == AzureSettingsModel.AppPermissionsReadOnlyOffMode)
                            await JsHelper.ToastSuccess(Js, L["App registration was changed to Full mode..."]);

                        // Runs only after the finish call succeeds; when that call throws, the
                        // catch below skips this line and the cookie stays set.
                        await jsHelper.DeleteCookie(AzureSettingsModel.TenantAdminOAuthKey);
                    }
                    catch (Exception ex)
                    {
                        // Errors here are shown as a toast, so a failed auth finish does not stop
                        // the settings from loading.
                        await ErrorHelper.ToastError(Js, ex);
                    }
                }

                // Handles any pending BPRT OAuth callback before the settings are bound.
                await ProcessBprtOAuthCallbackIfNeeded();
                await BindAzureSettings();

                //Wait for Permissions to converge to the consented set after a toggle.
                await WaitAppPermissionsCompliance(mode);
            }
            catch (Exception ex)
            {
                // Any other failure during initialization is shown as a toast, and the finally
                // block still clears the loading flags.
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _isLoading = false;
                _isLoadingFirstStep = false;
            }

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Captures the bulk token from the current Model before the call and copies it onto the
        /// returned model when both are non-null. If Model holds a token and the server returns a
        /// model without one, the result carries the old token. A null result is returned
        /// unchanged, so the caller's Model becomes null.
        /// </summary>
        private async Task<T?> KeepBulkToken<T>(Func<Task<T?>> call)
            where T : AzureSettingsModel
        {
            var bulkToken = Model?.AzureBulkToken;
            var result = await call();
            if (result is not null && bulkToken is not null)
                result.AzureBulkToken = bulkToken;
            return result;
        }

        /// <summary>
        /// Runs only when the returning mode is one of the three App Permissions toggle modes, and
        /// only while the bound model still reports non-compliance.
        /// </summary>
        private async Task WaitAppPermissionsCompliance(string? mode)
        {
            if (mode != AzureSettingsModel.AppPermissionsReadOnlyOnMode
                && mode != AzureSettingsModel.AppPermissionsReadOnlyOffMode
                && mode != AzureSettingsModel.AppPermissionsAllowUserManagementOnMode)
                return; //only wait after an App Permissions toggle came back from auth

            if (Model is null || !Model.AppPermissionsNotCompliant)
                return; //already compliant (nothing to wait for)

            // Makes at most five checks with a five-second pause after each non-compliant result,
            // about 25 seconds at most. After the last attempt it returns quietly even if the
            // tenant is still not compliant.
            const int maxAttempts = 5;
            for (int attempt = 0; attempt < maxAttempts; attempt++)
            {
                // Each check replaces Model with the server's answer, keeping the bulk token.
                Model = await KeepBulkToken(() => AzureSettingsGeneralController.CheckAppPermissionsCompliance(Model!, OrgItemId));
                if (!Model.AppPermissionsNotCompliant)
                    return; //the tenant propagated

                await Task.Delay(5000); //give Graph time to converge
            }
        }

        /// <summary>
        /// Reruns the full two-step bind after a loading error.
        /// </summary>
        private Task RetryLoading() => BindAzureSettings();

        private async Task BindAzureSettings()
        {
            _isLoadingFirstStep = true;
            _loadingError = null;

            try
            {
                var loggedUser = await Auth.GetCurrentUser();
                // Clearing Model and rendering shows the empty loading state, and step one
                // receives this null model as its input.
                Model = null!;
                StateHasChanged();

                Model = await AzureSettingsGeneralController.BindAzureSettingsStep1(OrgItemId, PackageId,
                    Model, loggedUser.Role, loggedUser.EffectiveUserId);

                // Lets the form render with step-one data while step two is still loading.
                _isLoadingFirstStep = false;
                StateHasChanged();

                // Warnings are evaluated on step-one data, before step two returns.
                ShowOrHideWarningMessage();

                // Step two starts from the model that step one returned.
                Model = await AzureSettingsGeneralController.BindAzureSettingsStep2(OrgItemId, PackageId,
                    Model, loggedUser.Role, loggedUser.EffectiveUserId);

                Model.IsOpening = false;

                _appPermissionsReadOnlyBefore = Model.AppPermissionsReadOnly;

                // The first entry, with an empty-string value, means use the global policy,
                // followed by each available policy name as both value and label. For names A and
                // B, the dropdown holds three items: the global entry, then A, then B.
                _gdapPolicyItems = new[] {
                    new DropdownSelectorItem<string>(string.Empty, L["DefaultGdapPolicyName_UseGlobal"]),
                }.Concat(Model.AvailableGdapPolicyNames.Select(n => new DropdownSelectorItem<string>(n, n))).ToArray();
            }
            catch (Exception ex)
            {
                // On failure the page shows the loading error text instead of a partial model.
                Model = null!;
                _loadingError = L["LoadingError"];
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _isLoadingFirstStep = false;
            }
        }

        /// <summary>
        /// Completes without doing anything, so a submit routed here saves nothing; saving goes
        /// through Save.
        /// </summary>
        private static Task IgnoreImplicitSubmit(EditContext c) => Task.CompletedTask;

        /// <summary>
        /// The _isSaving guard drops a second click while a save is in progress. The exit choice is
        /// stored for HandleSubmit to read.
        /// </summary>
        private async Task Save(bool saveAndExit)
        {
            if (_isSaving)
                return;
            _isSaving = true;

            _saveAndExit = saveAndExit;

            try
            {
                // An invalid form returns here, and the finally block still releases the guard.
                var isValid = await _editForm.Validate();

                if (!isValid)
                    return;

                await HandleSubmit();
            }
            finally
            {
                _isSaving = false;
            }
        }

        private async Task HandleSubmit()
        {
            // Disposed when the method returns, which removes the spinner on every path, including
            // the redirect.
            await using GlobalSpinner icon = await JsHelper.ShowSpinner(Js, L["Saving..."], false);
            try
            {
                _isLoading = true;
                StateHasChanged();

                try
                {
                    // Attaching an external tenant saves nothing here. The page navigates to the
                    // OAuth start URL with AttachMode, and the callback finishes the work on the
                    // next load.
                    if (Model.IsNewTenantMode && Model.NewTenant.NewTenantMode == NewTenantMode.AttachExternalTenant)
                    {
                        string urlRedirect = await AzureSettingsGeneralController.GetAuthProcessStartUrl(Model, AzureSettingsModel.AttachMode, OrgItemId, UserId, PackageId);
                        NavigationManager.NavigateTo(urlRedirect, false);
                        return;
                    }

                    var loggedUser = await Auth.GetCurrentUser();
                    // The save runs as a background action and replaces Model with the server's
                    // result.
                    Model = await SaveAzureSettings(loggedUser);

                    if (_saveAndExit)
                    {
                        var url = UrlInfo.BuildUrl(Consts.Control.Home_Index, UserId);
                        NavigationManager.NavigateTo(url, false);
                    }

                    // Refreshes the warning banner from the saved model, including after
                    // navigation to home has been requested.
                    ShowOrHideWarningMessage();
                }
                catch (Exception ex)
                {
                    await ErrorHelper.ToastError(Js, ex);
                }
            }
            finally
            {
                // Resets the flags after success, failure or redirect, and renders the page
                // enabled again.
                _isSaving = false;
                _isLoading = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// The first matching case wins. If the customer denies GDAP for an admin account, that
        /// warning shows. Otherwise, a missing policy-matching relationship shows one of two
        /// warnings, chosen by new tenant mode. For example, a new tenant with no matching
        /// relationship and relationship visibility gets the first relationship warning, not the
        /// Create variant.
        /// </summary>
        private void ShowOrHideWarningMessage()
        {
            if (Model is not null && Model.CustomerDeniesGdap && Model.IsAdminAccount)
                _container.MessageBox.ShowMessage(MessageBoxType.Warning, L["CustomerDeniesGdapWarning"]);
            else if (Model is not null && !Model.PolicyMatchRelationshipExists && Model.IsNewTenantMode && Model.CanViewAdminRelationships)
                _container.MessageBox.ShowMessage(MessageBoxType.Warning, L["PolicyMatchRelationshipExistsWarning"]);
            else if (Model is not null && !Model.PolicyMatchRelationshipExists && Model.CanViewAdminRelationships)
                _container.MessageBox.ShowMessage(MessageBoxType.Warning, L["PolicyMatchRelationshipExistsWarningCreate"]);
            else
                _container.MessageBox.Hide();
        }

        /// <summary>
        /// The controller's warning text takes precedence over its success text for the extra
        /// toast; if neither is set, no toast is shown here. The menu is refreshed after every
        /// completed save.
        /// </summary>
        private async Task<AzureSettingsModel> SaveAzureSettings(Dto.Auth.AuthUser loggedUser)
        {
            var titleStart = L["Azure Settings save running"];
            var titleError = L["Azure Settings saved error"];
            var saveSuccessMessage = L["Azure Settings saved successfully"];

            return await BackgroundActions.RunActionAsync(async () =>
            {
                var result = await AzureSettingsGeneralController.SaveAzureSettings(Model, OrgItemId,
                    loggedUser.EffectiveUserId, PackageId, UserId, loggedUser.Role);

                if (!string.IsNullOrEmpty(result?.SaveResultMessageWarning))
                    await JsHelper.ToastWarning(Js, $"{L["Azure Settings saved successfully"]}. {result.SaveResultMessageWarning}");
                else if (!string.IsNullOrEmpty(result?.SaveResultMessage))
                    await JsHelper.ToastSuccess(Js, $"{L["Azure Settings saved successfully"]}. {result.SaveResultMessage}");

                Menu.UpdateMenuItems();

                return result;
            }, titleStart, saveSuccessMessage, titleError)!;
        }

        /// <summary>
        /// Shows an ellipsis until the organization is loaded, so the prefix Settings gives
        /// Settings followed by an ellipsis.
        /// </summary>
        private string GetTitle(string titlePrefix)
            => titlePrefix + " " + (_organization == null ? "..." : _organization.Name);

        private void OnCancelAndExit()
        {
            var url = UrlInfo.BuildUrl(Consts.Control.Home_Index, UserId);
            NavigationManager.NavigateTo(url, false);
        }

        /// <summary>
        /// A declined confirmation returns before any spinner or server call. After unbinding, the
        /// settings are bound again and the menu is refreshed, because the tenant state has
        /// changed.
        /// </summary>
        private async Task UnbindCustomer()
        {
            var confirm = await JsHelper.Confirm(Js, L["Are you sure you want to unbind this tenant?"], "brilalin-circle-cross");

            if (confirm == false)
                return;

            await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js, L["Unbinding Tenant..."], false);
            try
            {
                await AzureSettingsGeneralController.UnbindCustomer(OrgItemId);

                await BindAzureSettings();
                Menu.UpdateMenuItems();
                StateHasChanged();

                await JsHelper.ToastSuccess(Js, L["Tenant was Unbind successfully."]);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }

        private async Task RegenerateTenantApp()
        {
            var confirm = await JsHelper.Confirm(Js, L["Are you sure you want to regenerate this tenant application?"], "brilalin-refresh");

            if (confirm == false)
                return;

            // Raised before the spinner appears and cleared in the finally block on every path,
            // including the early read-only return.
            _regeneratingTenantApp = true;
            StateHasChanged();

            await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js, L["Regenerating Tenant Application..."], false);
            try
            {
                //Read-Only: no OAuth redirect involved
                if (Model.AppPermissionsReadOnly)
                {
                    // In read-only mode the application is regenerated directly, keeping the bulk
                    // token.
                    Model = await KeepBulkToken(() => AzureSettingsGeneralController.RegenerateTenantAppReadOnly(Model!, OrgItemId));
                    await JsHelper.ToastSuccess(Js, L["Tenant application regenerated successfully."]);
                    return;
                }

                // An external tenant needs the admin's consent, so the page redirects with
                // RegenerateMode and the cookie callback completes the regeneration.
                if (await IsExternalTenant())
                {
                    string urlRedirect = await AzureSettingsGeneralController.GetAuthProcessStartUrl(Model, AzureSettingsModel.RegenerateMode, OrgItemId, UserId, PackageId);
                    NavigationManager.NavigateTo(urlRedirect, false);
                    await JsHelper.ToastInfo(Js, L["Tenant application regenerating was started."]);
                }
                else
                {
                    // Internal tenants are regenerated directly, and any warning from the server
                    // is appended to the success text.
                    Model = await KeepBulkToken(() => AzureSettingsGeneralController.RegenerateTenantApp(Model, OrgItemId));
                    if (!string.IsNullOrEmpty(Model?.RegenerateResultMessageWarning))
                        await JsHelper.ToastWarning(Js, $"{L["Tenant application regenerated successfully."]} {Model.RegenerateResultMessageWarning}");
                    else
                        await JsHelper.ToastSuccess(Js, L["Tenant application regenerated successfully."]);
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _regeneratingTenantApp = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Asks the server on every call instead of caching the answer, with the current user's
        /// effective id.
        /// </summary>
        private async Task<bool> IsExternalTenant()
        {
            var loggedUser = await Auth.GetCurrentUser();
            return await AzureSettingsGeneralController.CheckIsExternalTenant(OrgItemId, loggedUser.EffectiveUserId);
        }

        private async Task RegisterTenantApp()
        {
            await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js, L["Registering Tenant Application..."], false);
            try
            {
                _appIsRegistering = true;
                StateHasChanged();

                if (await IsExternalTenant())
                {
                    // External tenants are redirected with RegenerateMode, so the callback reports
                    // this registration as a regeneration.
                    string urlRedirect = await AzureSettingsGeneralController.GetAuthProcessStartUrl(Model, AzureSettingsModel.RegenerateMode, OrgItemId, UserId, PackageId);
                    NavigationManager.NavigateTo(urlRedirect, false);
                }
                else
                {
                    await AzureSettingsGeneralController.RegisterTenantApp(OrgItemId);
                    await JsHelper.ToastSuccess(Js, L["Tenant application was registered successfully."]);

                    try
                    {
                        // Runs in its own try, so a post-processing failure shows only a warning
                        // after the registration success toast, and the settings are still bound
                        // again.
                        await AzureSettingsGeneralController.CreateCustomerPostProcessing(OrgItemId, Model.CustomerAgreement.EmailForSendCustomerAgreement, UserId);
                        await JsHelper.ToastSuccess(Js, L["Final Create Customer Post Processing was completed successfully."]);
                    }
                    catch (Exception eFinalCreate)
                    {
                        await JsHelper.ToastWarning(Js, $"{L["Final Create Customer Post Processing was not completed."]}. {eFinalCreate.Message}");
                    }

                    // Rebinds so the page reflects the newly registered application.
                    await BindAzureSettings();
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _appIsRegistering = false;
                StateHasChanged();
            }
        }
    }
}

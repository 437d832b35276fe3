/*
 * Handles the actions of an Azure settings page. Each action optionally asks the user to confirm,
 * shows a spinner or sets a busy flag, calls AzureSettingsGeneralController and reports the
 * outcome with a success or error toast. BPRT token generation spans a page reload:
 * GenerateBprtToken leaves the app for an auth start URL, and ProcessBprtOAuthCallbackIfNeeded
 * later picks up the session cookie and asks the server to generate the token. Health checks and
 * repairs store their results in Model.AzureBulkToken, which the helper members at the end read to
 * choose status pills and repair buttons.
 */
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSettings
{
    public partial class AzureSettingsGeneral
    {
        /// <summary>
        /// Sends the bound Model.OneDriveRetentionDays to the server. The spinner is disposed in
        /// finally so it closes on success or error, and disposal is skipped when ShowSpinner
        /// returned null.
        /// </summary>
        private async Task ChangeOneDriveRetentionPeriod()
        {
            var spinner = await Js.ShowSpinner(L["Changing OneDrive retention period..."]);
            try
            {
                await AzureSettingsGeneralController.ChangeOneDriveRetentionPeriod(OrgItemId, Model.OneDriveRetentionDays);
                await Js.ToastSuccess(L["OneDrive retention period changed successfully."]);
            }
            catch (Exception ex)
            {
                await Client.Helpers.ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                if (spinner != null)
                {
                    await spinner.DisposeAsync();
                }
            }
        }

        /// <summary>
        /// Reloads the settings so the page shows the newly created assignments.
        /// </summary>
        private async Task OnAccessAssignmentsCreated()
        {
            await BindAzureSettings();
        }

        private async Task ResetDeltaLink()
        {
            // Does nothing unless the user confirms.
            if (await Js.Confirm(L["Are you sure you want to reset delta link?"], iconClass: "brilalin-reset"))
            {
                // The flag is raised and the page re-rendered before the spinner opens, so the UI
                // reflects the running reset for the whole call.
                _resetDeltaLink = true;
                StateHasChanged();
                var spinner = await Js.ShowSpinner(L["Resetting Delta Link..."]);
                try
                {
                    await AzureSettingsGeneralController.ResetDeltaLink(OrgItemId);
                    
                    // Cleared only after the server call returns; if it throws, the failed state
                    // shown on the page stays as it was.
                    Model.IsDeltaLinkFailed = false;
                    await Js.ToastSuccess(L["Delta Link was reset successfully."]);
                }
                catch (Exception ex)
                {
                    await Client.Helpers.ErrorHelper.ToastError(Js, ex);
                }
                finally
                {
                    _resetDeltaLink = false;
                    StateHasChanged();
                    if (spinner != null)
                    {
                        await spinner.DisposeAsync();
                    }
                }
            }
        }
        
        private async Task UpdateAppRegistration()
        {
            if (!await Js.ConfirmYesNo(L["Are you sure you want to update the app registration?"]))
            {
                return;
            }

            // Picks the mode from two flags. Read-only off gives OffMode whatever
            // AllowUserManagement is; ReadOnly=true with AllowUserManagement=true gives
            // AllowUserManagementOnMode; ReadOnly=true with AllowUserManagement=false gives
            // ReadOnlyOnMode.
            var mode = !Model.AppPermissionsReadOnly
                ? AzureSettingsModel.AppPermissionsReadOnlyOffMode
                : Model.AppPermissionsAllowUserManagement
                    ? AzureSettingsModel.AppPermissionsAllowUserManagementOnMode
                    : AzureSettingsModel.AppPermissionsReadOnlyOnMode;

            // There is no try/catch here, so a controller failure propagates to the caller instead
            // of being toasted.
            var authUrl = await AzureSettingsGeneralController.GetAuthProcessStartUrl(Model, mode, OrgItemId, UserId, PackageId);

            NavigationManager.NavigateTo(authUrl, false, false);
        }

        private async Task ProcessBprtOAuthCallbackIfNeeded()
        {
            // The cookie's presence marks a return from the BPRT auth flow; without it the method
            // is a no-op.
            var bprtSessionKey = await CommonJS.GetCookie("BprtOAuthSession");
            if (bprtSessionKey == null)
            {
                return;
            }

            // Deleted before generating, so a later render or reload does not submit the same
            // session key again.
            await CommonJS.DeleteCookie("BprtOAuthSession");

            // The custom label is shown while the token is generated and cleared in finally.
            _customSpinnerLabel = L["Generating BPRT token..."];
            StateHasChanged();

            try
            {
                // TrimEnd removes BaseUri's trailing slash so joining the path does not produce a
                // double slash.
                var redirectUri = NavigationManager.BaseUri.TrimEnd('/') + "/api/TenantAppOAuth";
                await AzureSettingsGeneralController.GenerateBprt(OrgItemId, bprtSessionKey, redirectUri, 180);
                await Js.ToastSuccess(L["BPRT token generated successfully."]);
            }
            catch (Exception ex)
            {
                await Client.Helpers.ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _customSpinnerLabel = null;
            }
        }

        private async Task GenerateBprtToken()
        {
            // Reset only on failure; on success forceLoad performs a full page load, which
            // discards this component and its flag.
            _isGeneratingBprt = true;
            try
            {
                var authUrl = await AzureSettingsGeneralController.GetBprtAuthStartUrl(OrgItemId, PackageId, UserId);
                NavigationManager.NavigateTo(authUrl, forceLoad: true);
            }
            catch (Exception ex)
            {
                await Client.Helpers.ErrorHelper.ToastError(Js, ex);
                _isGeneratingBprt = false;
            }
        }

        private async Task RunBprtHealthChecks()
        {
            // The flag is raised and re-rendered before the call and cleared in finally, so the
            // button re-enables even when the checks fail.
            _isRunningHealthChecks = true;
            StateHasChanged();
            try
            {
                var health = await AzureSettingsGeneralController.RunBprtHealthChecks(OrgItemId);
                // The fresh result replaces the whole token model, so the pills and repair buttons
                // are recomputed from it.
                Model.AzureBulkToken = health;
                await Js.ToastSuccess(L["Health checks completed."]);
            }
            catch (Exception ex)
            {
                await Client.Helpers.ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _isRunningHealthChecks = false;
                StateHasChanged();
            }
        }

        private async Task RepairCaPolicies()
        {
            // Cancelling the confirmation leaves the flag and the model untouched.
            if (!await Js.Confirm(L["Are you sure you want to exclude the package user from all flagged CA policies?"], iconClass: "fal fa-wrench"))
            {
                return;
            }

            _isRepairingCaPolicies = true;
            StateHasChanged();

            try
            {
                // Health checks are rerun only after the repair succeeds; if the repair throws,
                // the old results stay in place.
                await AzureSettingsGeneralController.RepairBprtCaPolicyExclusions(OrgItemId);
                await Js.ToastSuccess(L["CA policy exclusions applied. Re-running health checks..."]);
                var health = await AzureSettingsGeneralController.RunBprtHealthChecks(OrgItemId);
                Model.AzureBulkToken = health;
            }
            catch (Exception ex)
            {
                await Client.Helpers.ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _isRepairingCaPolicies = false;
                StateHasChanged();
            }
        }

        private async Task RepairDeviceQuota()
        {
            // Same sequence as the CA repair: confirm, repair, toast, then rerun the health checks
            // to refresh the pills.
            if (!await Js.Confirm(L["Are you sure you want to set the device join quota to unlimited?"], iconClass: "fal fa-wrench"))
            {
                return;
            }

            _isRepairingDeviceQuota = true;
            StateHasChanged();

            try
            {
                await AzureSettingsGeneralController.RepairDeviceJoinQuota(OrgItemId);
                await Js.ToastSuccess(L["Device join quota set to unlimited. Re-running health checks..."]);
                var health = await AzureSettingsGeneralController.RunBprtHealthChecks(OrgItemId);
                Model.AzureBulkToken = health;
            }
            catch (Exception ex)
            {
                await Client.Helpers.ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _isRepairingDeviceQuota = false;
                StateHasChanged();
            }
        }

        private async Task RepairWcdConsent()
        {
            // Same sequence again for the WCD app consent; the flag is cleared in finally
            // whichever step fails.
            if (!await Js.Confirm(L["Are you sure you want to provision the Windows Configuration Designer app and grant it admin consent to Intune?"], iconClass: "fal fa-wrench"))
            {
                return;
            }

            _isRepairingWcdConsent = true;
            StateHasChanged();

            try
            {
                await AzureSettingsGeneralController.RepairWcdAppConsent(OrgItemId);
                await Js.ToastSuccess(L["WCD app consent granted. Re-running health checks..."]);
                var health = await AzureSettingsGeneralController.RunBprtHealthChecks(OrgItemId);
                Model.AzureBulkToken = health;
            }
            catch (Exception ex)
            {
                await Client.Helpers.ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _isRepairingWcdConsent = false;
                StateHasChanged();
            }
        }

        private async Task DownloadProvisioningPackage()
        {
            _isDownloadingPpkg = true;
            StateHasChanged();
            try
            {
                // The file comes from a server endpoint keyed by the organization item, and the
                // browser saves it under the fixed name AzureAD.ppkg.
                var url = $"api/Organizations/Azure/AzureSettings/AzureSettingsGeneral/DownloadBprtProvisioningPackageFile?orgItemId={OrgItemId}";
                await CommonJS.SaveByLink("AzureAD.ppkg", url);
                // The toast follows as soon as SaveByLink returns.
                await Js.ToastSuccess(L["Provisioning package downloaded."]);
            }
            catch (Exception ex)
            {
                await Client.Helpers.ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _isDownloadingPpkg = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// True only when at least one CA policy result has UserExcluded false. A null model, token
        /// or list gives null, and null == true is false.
        /// </summary>
        private bool HasCaPolicyIssues() =>
            Model?.AzureBulkToken?.CaPolicyResults?.Any(p => !p.UserExcluded) == true;

        /// <summary>
        /// Maps a token status to its pill CSS class. Unknown strings and null fall through to the
        /// inactive style.
        /// </summary>
        private static string TokenStatusPillClass(string status) => status switch
        {
            "Valid" => "azs-status azs-status--active",
            "ExpiryMismatch" => "azs-status azs-status--warning",
            "MissingVersionPrefix" => "azs-status azs-status--warning",
            "Expired" => "azs-status azs-status--danger",
            "InvalidFormat" => "azs-status azs-status--danger",
            _ => "azs-status azs-status--inactive"
        };

        /// <summary>
        /// ExpiryMismatch and MissingVersionPrefix get the attention icon. Valid gets the check
        /// icon, and every other status, including Expired, InvalidFormat and null, gets the cross.
        /// </summary>
        private static string TokenStatusPillIcon(string status) => status switch
        {
            "Valid" => "brilalin-check",
            "ExpiryMismatch" => "brilalin-attention",
            "MissingVersionPrefix" => "brilalin-attention",
            _ => "brilalin-cross"
        };

        /// <summary>
        /// The results section counts as present when any one of the four checks returned data. An
        /// empty DeviceJoinRightsStatus counts as no result.
        /// </summary>
        private bool HasBprtHealthCheckResults =>
            Model?.AzureBulkToken != null
            && (Model.AzureBulkToken.DeviceJoinQuota != null
                || Model.AzureBulkToken.CaPolicyResults != null
                || Model.AzureBulkToken.WcdAppConsented != null
                || !string.IsNullOrEmpty(Model.AzureBulkToken.DeviceJoinRightsStatus));

        /// <summary>
        /// Repair buttons appear when any of three problems exists. WcdAppConsented must be exactly
        /// false: null, meaning the check did not report, does not offer the repair.
        /// </summary>
        private bool HasBprtRepairActions =>
            HasCaPolicyIssues()
            || Model?.AzureBulkToken?.DeviceJoinQuotaStatus == "Warning"
            || Model?.AzureBulkToken?.WcdAppConsented == false;

        /// <summary>
        /// ok takes precedence over warning. For example, ok=false with warning=true gives the
        /// warning class, and both false gives danger.
        /// </summary>
        private static string CheckPillClass(bool ok, bool warning = false) =>
            ok ? "azs-status azs-status--active" : (warning ? "azs-status azs-status--warning" : "azs-status azs-status--danger");

        /// <summary>
        /// Uses the same precedence as CheckPillClass, so a pill's icon always matches its color.
        /// </summary>
        private static string CheckPillIcon(bool ok, bool warning = false) =>
            ok ? "brilalin-check" : (warning ? "brilalin-attention" : "brilalin-cross");
    }
}

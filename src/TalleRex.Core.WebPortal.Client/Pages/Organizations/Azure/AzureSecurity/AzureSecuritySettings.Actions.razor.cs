/*
 * Event handlers and helpers for the Azure security settings page, written as part of a partial
 * component class whose state (Model, DiagnosticSettings, modal references, loading flags) they
 * share. The diagnostic-settings flow runs GetWorkspaceResourceId to turn the chosen workspace
 * into a resource id, BindDiagnosticSettingsDropdown to fetch that workspace's settings, and
 * DiagnosticSettingsDetailsRefresh to derive status and repair state from the selected entry.
 * Other handlers send security-defaults and system-preferred MFA changes to the controller, drive
 * the compliance report and snapshot modals, and copy default risk policy values into the model
 * when an override toggle is switched on.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure.AzureSecurity;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity
{
    public partial class AzureSecuritySettings
    {
        #region Functions
        
        /// <summary>
        /// Rebuilds the dropdown with one item per fetched setting (its name as both value and
        /// text) plus a trailing "new" item keyed by NewDropdownItemValue. For example, settings
        /// "a" and "b" give three items: a, b, new.
        /// </summary>
        private async Task BindDiagnosticSettingsDropdown()
        {
            // With no matching workspace the list is emptied and nothing is fetched;
            // DiagnosticSettings itself keeps its previous contents.
            if (String.IsNullOrWhiteSpace(GetWorkspaceResourceId()))
            {
                DiagnosticSettingItems = Array.Empty<DropdownSelectorItem<String>>();
                return;
            }

            // The loading flag is cleared in the finally block, so it is reset even if the fetch
            // or the refresh throws.
            IsLoadingDiagnosticSettings = true;

            try
            {
                DiagnosticSettings = await AzureSecuritySettingsController.GetDiagnosticSettings(OrgItemId, GetWorkspaceResourceId());

                DiagnosticSettingItems = DiagnosticSettings.Select(item =>
                {
                    return new DropdownSelectorItem<String>(item.Name, item.Name);
                })
                .Append(new DropdownSelectorItem<String>(NewDropdownItemValue, Loc["NewDiagnosticSettingDropdownItemText"]))
                .ToArray();


                // Runs after the list is replaced so the status is computed against the freshly
                // fetched settings rather than stale ones.
                await DiagnosticSettingsDetailsRefresh();
            }
            finally
            {
                IsLoadingDiagnosticSettings = false;
            }
        }

        /// <summary>
        /// Status, error message and repair flag are reset first, so every early return below
        /// leaves the view as Misconfigured with no repair button.
        /// </summary>
        private async Task DiagnosticSettingsDetailsRefresh()
        {
            DiagnosticSettingsDetailsErrorMessage = String.Empty;
            DiagnosticSettingsDetailsShowRepairButton = false;
            DiagnosticSettingsDetailsStatus = DiagnosticSettingsStatusEnum.Misconfigured;

            if (this.Model.DiagnosticSettingsMonitorSettingWithName == NewDropdownItemValue)
            {
                // Choosing "new" when 5 settings already exist (e.g. a list of 5) only shows the
                // limit message and opens no dialog.
                if (DiagnosticSettings.Length >= 5)
                {
                    this.DiagnosticSettingsDetailsErrorMessage = Loc["DiagnosticSettingsMessage.LimitReached"];
                    return;
                }

                // The selection is cleared before the dialog opens so the dropdown does not stay
                // on the "new" value, and the dialog's name field starts empty.
                this.Model.DiagnosticSettingsMonitorSettingWithName = null;
                this.DiagnosticSettingsModel.DiagnosticSettingName = null;
                await this.DiagnosticSettingsModal.OpenDialog();
                return;
            }



            var selectedSetting = DiagnosticSettings
                .FirstOrDefault(x => x.Name == this.Model.DiagnosticSettingsMonitorSettingWithName);

            // Reached when the selected name is not in the list, for example null after the "new"
            // branch cleared it; the reset defaults stay in place.
            if (selectedSetting == null)
            {
                return;
            }


            // MeetRequirements true gives Configured with no repair button; false gives
            // Misconfigured and shows the repair button.
            DiagnosticSettingsDetailsStatus = selectedSetting.MeetRequirements ? DiagnosticSettingsStatusEnum.Configured : DiagnosticSettingsStatusEnum.Misconfigured;
            DiagnosticSettingsDetailsShowRepairButton = !selectedSetting.MeetRequirements;

        }

        /// <summary>
        /// Matches the model's DiagnosticSettingsWorkspaceId against each workspace's CustomerId
        /// ignoring case, and returns that workspace's Id, or an empty string when none matches.
        /// </summary>
        private String GetWorkspaceResourceId()
        {
            var selectedWorkspace = AzureWorkspaces.FirstOrDefault(x => string.Equals(x.CustomerId, this.Model.DiagnosticSettingsWorkspaceId, StringComparison.InvariantCultureIgnoreCase));

            if (selectedWorkspace == null)
            {
                return String.Empty;
            }

            return selectedWorkspace.Id!;
        }

        /// <summary>
        /// Sends the current toggle value straight to the controller; a failure is shown as an
        /// error toast rather than rethrown, and the model value is not reverted.
        /// </summary>
        private async Task UpdateSecurityDefaultsSettings()
        {
            try
            {
                await AzureSecuritySettingsController.UpdateSecurityDefaultsEnabled(this.OrgItemId, this.Model.EmsSettingsSecurityDefaultsEnabled);
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e, Loc["ErrorMessage.SecurityDefaultsUpdate"], 5000);
            }
        }

        /// <summary>
        /// Returns without a call when the policy is not visible; otherwise the four model fields
        /// are copied into a DTO and sent.
        /// </summary>
        private async Task UpdateSystemPreferredMfaPolicy()
        {
            if (!this.Model.SystemPreferredMfaPolicyVisible)
            {
                return;
            }

            try
            {
                var dto = new SystemPreferredMfaPolicyUi
                {
                    State = this.Model.SystemPreferredMfaPolicyState,
                    IncludeTargetType = this.Model.SystemPreferredMfaPolicyIncludeTargetType,
                    IncludeGroupId = this.Model.SystemPreferredMfaPolicyIncludeGroupId,
                    ExcludeGroupId = this.Model.SystemPreferredMfaPolicyExcludeGroupId
                };

                await AzureSecuritySettingsController.UpdateSystemPreferredMfaPolicy(this.OrgItemId, dto);
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e, Loc["ErrorMessage.SystemPreferredMfaPolicyUpdate"], 5000);
            }
        }

        /// <summary>
        /// Prepares the report modal's model from the page settings and opens the dialog; nothing
        /// is sent until the modal is submitted.
        /// </summary>
        private async Task SendSecurityComplianceReport()
        {
            try
            {
                String notificationEmail = String.Empty;
                Int32[] secondaryUserIds = Array.Empty<Int32>();

                // Recipients carry over only when sending to the customer is enabled; otherwise,
                // or when the email is blank or whitespace, the modal starts with an empty email
                // and no group ids.
                if (this.Model.EmsSettingsSendReportToCustomerEnabled)
                {
                    if (!String.IsNullOrWhiteSpace(this.Model.EmsSettingsSendReportToCustomer))
                    {
                        notificationEmail = this.Model.EmsSettingsSendReportToCustomer;
                    }


                    if (this.Model.NotificationGroupIds.Any())
                    {
                        secondaryUserIds = this.Model.NotificationGroupIds;
                    }
                }

                this.SecurityComplianceReportModalModel = new SecurityComplianceReportModalUi
                {
                    EmailAddressToNotify = notificationEmail,
                    NotificationGroupIds = secondaryUserIds,
                    GetRiskyDataStartWithinLastXDays = 30
                };

                await this.SecurityComplianceReportModal.OpenDialog();
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e, Loc["ErrorMessage.SecurityComplianceReportModalLoading"], 5000);
            }
        }

        /// <summary>
        /// Sends the report built in the modal, after form validation passes.
        /// </summary>
        private async Task SecurityComplianceReportModalSubmit()
        {
            try
            {


                // Invalid input returns before the loading flag is set or the server is called;
                // the finally block still runs but only clears a flag that was never set.
                if (!this.SecurityComplianceReportModalFormRef.EditContext.Validate())
                {
                    return;
                }

                this.SecurityComplianceReportModalIsLoading = true;



                // The modal is closed and the success toast shown only after the send completes;
                // on failure the modal stays open and an error toast appears.
                await AzureSecuritySettingsController.SendSecurityComplianceReport(this.OrgItemId, this.SecurityComplianceReportModalModel);

                await this.SecurityComplianceReportModal.Close();

                await JsHelper.ToastSuccess(Js, Loc["SuccessMessage.SendSecurityComplianceReport"]);
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e, Loc["ErrorMessage.SendSecurityComplianceReport"], 5000);
            }
            finally
            {
                SecurityComplianceReportModalIsLoading = false;
            }
        }

        private async Task SecurityComplianceReportModalClose()
        {
            await this.SecurityComplianceReportModal.Close();
        }

        /// <summary>
        /// Only switching the override on loads the default risk-detection policy for UserId and
        /// copies its sign-in days and states into the model; switching it off leaves the current
        /// values. Exceptions are not caught here.
        /// </summary>
        private async Task RiskSigninOverridingChanged(Boolean arg)
        {
            if (arg)
            {
                var defaultPolicy = await PolicyController.GetRiskDetectionPolicySettings(this.UserId);

                Model.RiskDetectionPolicy.RiskSigninDays = defaultPolicy.RiskSigninDays;
                Model.RiskDetectionPolicy.RiskSigninStates = defaultPolicy.RiskSigninStates;
            }
        }

        /// <summary>
        /// Same as the sign-in handler, but copies the five risk-detection fields from the default
        /// policy when the override is switched on.
        /// </summary>
        private async Task RiskDetectionOverridingChanged(Boolean arg)
        {
            if (arg)
            {

                var defaultPolicy = await PolicyController.GetRiskDetectionPolicySettings(this.UserId);

                Model.RiskDetectionPolicy.RiskDetectionDays = defaultPolicy.RiskDetectionDays;
                Model.RiskDetectionPolicy.RiskDetectionDetails = defaultPolicy.RiskDetectionDetails;
                Model.RiskDetectionPolicy.RiskDetectionEventTypes = defaultPolicy.RiskDetectionEventTypes;
                Model.RiskDetectionPolicy.RiskDetectionLevels = defaultPolicy.RiskDetectionLevels;
                Model.RiskDetectionPolicy.RiskDetectionStates = defaultPolicy.RiskDetectionStates;
            }
        }

        /// <summary>
        /// Data is cleared and the loading flag set before the dialog opens, so it shows a loading
        /// state instead of a previous snapshot while the fetch runs.
        /// </summary>
        private async Task ViewSecurityComplianceSnapshot()
        {
            try
            {
                this.SecurityComplianceSnapshotModalIsLoading = true;
                this.SecurityComplianceSnapshotData = null;

                await this.SecurityComplianceSnapshotModal.OpenDialog();

                SecurityComplianceSnapshotData = await UsersController.GetSecurityComplianceDataColumnValuesSnapshot(OrgItemId);
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e, Loc["ErrorMessage.SecurityComplianceSnapshotLoading"], 5000);
                // On a failed fetch the dialog is closed after the toast so it does not stay open
                // empty.
                await this.SecurityComplianceSnapshotModal.Close();
            }
            finally
            {
                this.SecurityComplianceSnapshotModalIsLoading = false;
            }
        }

        #endregion
    }
}

/*
 * Renders a settings page for tenant security options by building the render tree in code rather
 * than in markup: compliance report delivery, MFA, authentication, risk detection, diagnostic
 * settings, baseline policy, sensitivity labels and identity protection. BuildRenderTree wraps
 * everything in an access-checked page container whose body comes from RenderPage. RenderPage lays
 * out the header, the settings form, the save and cancel panel and three dialogs. RenderSettings
 * chooses which collapsible sections appear, dropping several when Model.AppPermissionsReadOnly is
 * set. Section bodies bind inputs two-way to Model, or to a dialog model, through small helpers
 * that wrap their frames in regions so each can number its frames from zero.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.Shared;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.NotificationGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto;
using TalleRex.Core.WebPortal.Dto.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;
using TalleRex.Core.WebPortal.Shared.Consts;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity;

public partial class AzureSecuritySettings : ComponentBase
{
    /// <summary>
    /// Sequence numbers in this file are fixed literals, one per source position, because the
    /// render-tree diff matches frames by them; reusing a number for a different frame in the same
    /// scope would confuse the diff. The container receives the same control for display and for
    /// the access check and requires read access. Saving is gated on write access separately,
    /// through SaveAccess on the panel in RenderPage.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "azure-security-page");
        builder.OpenComponent<PageContainerExt>(2);
        builder.AddComponentParameter(3, "Control", Control.SpaceExchangeServer_AzureSecuritySettings);
        builder.AddComponentParameter(4, "ShowSpinner", false);
        builder.AddComponentParameter(5, "Class", "asec-page-container");
        builder.AddComponentParameter(6, "ContainerClass", "");
        builder.AddComponentParameter(7, "BodyClass", "azure-security-body");
        builder.AddComponentParameter(8, "AccessControl", Control.SpaceExchangeServer_AzureSecuritySettings);
        builder.AddComponentParameter(9, "Access", (AuthAccessType?)AuthAccessType.Read);
        // RenderPage is passed as a method group and converted to a RenderFragment, so the page
        // body is built inside the container each time the container renders its child content.
        builder.AddComponentParameter(10, "ChildContent", (RenderFragment)RenderPage);
        // _container is assigned only after this frame has rendered, so it is null during the
        // first BuildRenderTree and until that render completes.
        builder.AddComponentReferenceCapture(11, component => _container = (PageContainerExt)component);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the page body. While _isInitialising is true it emits only a spinner and returns, so
    /// none of the Model-bound markup is built during initialisation. Otherwise it emits the header
    /// with the access badge, an optional read-only notice, the settings form, the action panel and
    /// the three dialogs, in that order.
    /// </summary>
    private void RenderPage(RenderTreeBuilder builder)
    {
        if (_isInitialising)
        {
            // The spinner uses sequence 0, which no frame of the loaded layout uses, so switching
            // from the loading tree to the full tree is diffed as a replacement rather than as a
            // change to matching frames.
            AddLoading(builder, 0, "asec-loading");
            return;
        }

        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "asec-content");
        // aria-busy follows _isLoading on each render, so assistive technology is told that the
        // content is busy while the page stays visible.
        builder.AddAttribute(3, "aria-busy", _isLoading ? "true" : "false");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "asec-header");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "asec-header-identity");
        AddText(builder, 8, "span", "asec-header-name", L["PageHeading"]);
        AddText(builder, 9, "span", "asec-header-hint", L["PageHint"]);
        builder.CloseElement();
        builder.OpenElement(10, "span");
        // The badge class, icon and text are read from the AccessBadge properties on every render,
        // so they change as soon as those properties change and a render follows.
        builder.AddAttribute(11, "class", AccessBadgeClass);
        builder.OpenElement(12, "i");
        builder.AddAttribute(13, "class", AccessBadgeIcon);
        builder.AddAttribute(14, "aria-hidden", "true");
        builder.CloseElement();
        builder.AddContent(15, AccessBadgeText);
        builder.CloseElement();
        builder.CloseElement();

        // Read-only tenants get an informational notice. The same flag also removes several
        // sections in RenderSettings and the enforcement options in RenderMfaSettings.
        if (Model.AppPermissionsReadOnly)
        {
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "asec-section asec-notice-section");
            AddAlert(builder, 18, AlertStyle.Info, "asec-notice", Localized("ReadOnlyTenantAppNotice"));
            builder.CloseElement();
        }

        builder.OpenComponent<EditForm>(19);
        builder.AddComponentParameter(20, "Model", Model);
        // The form's OnSubmit is wired to IgnoreImplicitSubmit, while Save is a plain button whose
        // click goes to HandleSubmit. A submit raised inside the form, such as pressing Enter in a
        // text field, therefore reaches IgnoreImplicitSubmit and not the save handler.
        builder.AddComponentParameter(21, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, IgnoreImplicitSubmit));
        // The EditContext argument is discarded, and the same RenderSettings fragment is returned
        // for any context. The inputs inside bind to Model through their own callbacks rather than
        // through the context.
        builder.AddComponentParameter(22, "ChildContent", (RenderFragment<EditContext>)(_ => RenderSettings));
        // _editForm gives code outside the render tree access to this form, for example to its
        // EditContext, once the first render has completed.
        builder.AddComponentReferenceCapture(23, component => _editForm = (EditForm)component);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "asec-page-actions");
        builder.OpenComponent<SubmitButtonsPanel>(26);
        builder.AddComponentParameter(27, "ShowSaveButton", true);
        builder.AddComponentParameter(28, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(29, "SaveButtonType", ButtonType.Button);
        builder.AddComponentParameter(30, "SaveAccess", (AuthAccessType?)AuthAccessType.Write);
        builder.AddComponentParameter(31, "SaveButtonText", L["SaveChanges"].Value);
        builder.AddComponentParameter(32, "CancelAndExitButtonText", L["Cancel"].Value);
        builder.AddComponentParameter(33, "ClearContainerStyle", true);
        // The disabled state is computed on every render, so Save re-enables as soon as AllLoaded
        // is true, _isLoading is false and a render follows. The OnLoaded callbacks further down
        // are created with this as receiver, which makes the component re-render after they set
        // their flags.
        builder.AddComponentParameter(34, "IsSaveButtonDisabled", !AllLoaded || _isLoading);
        builder.AddComponentParameter(35, "IsSaveLoading", _isLoading);
        // Both callbacks use this as receiver, so the page re-renders after HandleSubmit or Exit
        // completes, and the button states above are re-evaluated.
        builder.AddComponentParameter(36, "OnSaveClick", EventCallback.Factory.Create(this, HandleSubmit));
        builder.AddComponentParameter(37, "OnCancelAndExitClick", EventCallback.Factory.Create(this, Exit));
        builder.CloseComponent();
        builder.CloseElement();

        // The dialogs are rendered after the settings EditForm has closed, so their own EditForms
        // are siblings of it rather than nested inside it; HTML does not allow nested form
        // elements.
        builder.OpenElement(38, "div");
        builder.AddAttribute(39, "class", "asec-dialog");
        // The report and diagnostic dialogs wrap their content in ModalForm, so their inputs bind
        // and validate against their own model. The dialog and form instances are stored in
        // properties through capture callbacks so they can be reached after rendering.
        AddModal(builder, 40, "brilalin-plus", "DiagnosticSettingsModal.Title", false, null,
            ModalForm(() => DiagnosticSettingsModel, RenderDiagnosticSettingsDialog, form => DiagnosticSettingsFormRef = form),
            modal => DiagnosticSettingsModal = modal);
        AddModal(builder, 41, "brilalin-mailbox", "SecurityComplianceReportModal.Title", false, null,
            ModalForm(() => SecurityComplianceReportModalModel, RenderReportDialog, form => SecurityComplianceReportModalFormRef = form),
            modal => SecurityComplianceReportModal = modal);
        // The snapshot dialog shows data only and has no form. It is the only dialog that shows
        // the dialog's own cancel button, and it is widened to 1000px to fit the table.
        AddModal(builder, 42, "brilalin-eye", "SecurityComplianceSnapshotModal.Title", true, "1000px",
            RenderSnapshotDialog,
            modal => SecurityComplianceSnapshotModal = modal);
        builder.CloseElement();
    }

    /// <summary>
    /// Chooses the sections of the settings form. With AppPermissionsReadOnly set, only the report,
    /// MFA, ConnectWise and baseline blocks remain. Otherwise all eight appear, in the order
    /// report, MFA, authentication, ConnectWise, risk detection, diagnostic, baseline, labels and
    /// identity. Each conditional block keeps its own fixed sequence number, so showing or hiding
    /// one does not shift the others.
    /// </summary>
    private void RenderSettings(RenderTreeBuilder builder)
    {
        AddSection(builder, 0, "asec-report", "SecurityComplianceReportSettings", "SecurityComplianceReportSettingsHint", RenderReportSettings);
        AddSection(builder, 1, "asec-mfa", "AzureMFASettings", "AzureMFASettingsHint", RenderMfaSettings);
        if (!Model.AppPermissionsReadOnly)
        {
            AddSection(builder, 2, "asec-auth", "AuthenticationSettings", "AuthenticationSettingsHint", RenderAuthenticationSettings);
        }

        // ConnectWiseSettings is rendered for every tenant and without a CollapsibleSection
        // wrapper. It receives the whole Model, so it reads and writes the same object as the rest
        // of the form.
        builder.OpenComponent<ConnectWiseSettings>(3);
        builder.AddComponentParameter(4, "Model", Model);
        builder.AddComponentParameter(5, "UserId", UserId);
        builder.AddComponentParameter(6, "OrgItemId", OrgItemId);
        builder.CloseComponent();

        if (!Model.AppPermissionsReadOnly)
        {
            AddSection(builder, 7, "asec-risk", "RiskDetectionPolicySettings", "RiskDetectionPolicySettingsHint", RenderRiskDetectionSettings);
            AddSection(builder, 8, "asec-diagnostic", "DiagnosticSettings", "DiagnosticSettingsHint", RenderDiagnosticSettings);
        }

        AddSection(builder, 9, "asec-baseline", "SecurityComplianceBaselinePolicySettings", "SecurityComplianceBaselinePolicySettingsHint", RenderBaselineSettings);

        if (!Model.AppPermissionsReadOnly)
        {
            AddSection(builder, 10, "asec-labels", "SensitivityLabelsCompliance", "SensitivityLabelsComplianceHint", RenderSensitivityLabels);
            AddSection(builder, 11, "asec-identity", "IdentityProtectionSettings", "IdentityProtectionSettingsHint", RenderIdentityProtection);
        }
    }

    /// <summary>
    /// Builds the report section. Each toggle reveals its dependent inputs only while it is on.
    /// Hiding an input does not clear its value, so Model keeps the previously entered addresses,
    /// locations and groups.
    /// </summary>
    private void RenderReportSettings(RenderTreeBuilder builder)
    {
        // The radio's SelectedItemChanged writes Model.EmsSettingsLocationsType. The re-render
        // that follows decides whether the locations picker below appears, since it is shown only
        // for Selected. "mb-0" is passed as the editor's Class, not as the wrapper div's class.
        AddEditor(builder, 0, "asec-field", () => Model.EmsSettingsLocationsType,
            RadioFor(LocationsTypesDictionary, Model.EmsSettingsLocationsType, value => Model.EmsSettingsLocationsType = value),
            "mb-0");
        if (Model.EmsSettingsLocationsType == AzureSecurityLocationsType.Selected)
        {
            // Switching the location type away from Selected removes the picker but leaves
            // Model.EmsSettingsSelectedLocations as it was, because nothing here resets it.
            AddLocationsPicker(builder, 1, "asec-field", Model.EmsSettingsSelectedLocations,
                value => Model.EmsSettingsSelectedLocations = value);
        }

        // Toggling this switch writes the flag, and the next render shows or hides the indented
        // officer address field below it.
        AddCheckBox(builder, 2, () => Model.EmsSettingsSendReportToOfficerEnabled, Model.EmsSettingsSendReportToOfficerEnabled,
            value => Model.EmsSettingsSendReportToOfficerEnabled = value);
        if (Model.EmsSettingsSendReportToOfficerEnabled)
        {
            AddEditor(builder, 3, "asec-field asec-field--indent", () => Model.EmsSettingsSendReportToOfficer,
                WithMailIcon(TextInputFor(Model.EmsSettingsSendReportToOfficer, value => Model.EmsSettingsSendReportToOfficer = value)));
        }

        AddCheckBox(builder, 4, () => Model.EmsSettingsSendReportToCustomerEnabled, Model.EmsSettingsSendReportToCustomerEnabled,
            value => Model.EmsSettingsSendReportToCustomerEnabled = value);
        if (Model.EmsSettingsSendReportToCustomerEnabled)
        {
            // The customer address and weekday share a grid row and are indented to show that they
            // depend on the switch above.
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "asec-fields-grid asec-fields-grid--indent");
            AddEditor(builder, 7, "asec-field", () => Model.EmsSettingsSendReportToCustomer,
                WithMailIcon(TextInputFor(Model.EmsSettingsSendReportToCustomer, value => Model.EmsSettingsSendReportToCustomer = value)));
            // DropdownFor is static and cannot create a callback with this as receiver, so the
            // EventCallback is built here. The same id string goes to the dropdown's Id and to the
            // editor's ForAttr.
            AddEditor(builder, 8, "asec-field", () => Model.EmsSettingsSendReportToCustomerAtDayOfWeek,
                DropdownFor("asec-report-day", DayOfWeekItems, Model.EmsSettingsSendReportToCustomerAtDayOfWeek,
                    EventCallback.Factory.Create<DayOfWeek>(this, value => Model.EmsSettingsSendReportToCustomerAtDayOfWeek = value)),
                inputId: "asec-report-day");
            builder.CloseElement();

            // The notification group editor is rendered as child content of
            // NotificationGroupsAuthorize. Its fragment is a separate builder scope, so it
            // restarts at sequence 0.
            builder.OpenComponent<NotificationGroupsAuthorize>(9);
            builder.AddComponentParameter(10, "ChildContent", (RenderFragment)(inner =>
                AddEditor(inner, 0, "asec-field asec-field--indent", () => Model.NotificationGroupIds,
                    NotificationGroupsFor(Model.NotificationGroupIds, value => Model.NotificationGroupIds = value))));
            builder.CloseComponent();
        }

        // The admin report options appear only while
        // _sectionEmsSettingsHideDataFromAdminReportVisible is true. They are switches bound
        // directly to Model like the others.
        if (_sectionEmsSettingsHideDataFromAdminReportVisible)
        {
            AddText(builder, 11, "div", "asec-subheading", L["AdminReportContent"]);
            AddCheckBox(builder, 12, () => Model.EmsSettingsHideIncidentsFromAdminReportDisabled, Model.EmsSettingsHideIncidentsFromAdminReportDisabled,
                value => Model.EmsSettingsHideIncidentsFromAdminReportDisabled = value);
            AddCheckBox(builder, 13, () => Model.EmsSettingsHideHighSecurityRecommendationsFromAdminReportDisabled, Model.EmsSettingsHideHighSecurityRecommendationsFromAdminReportDisabled,
                value => Model.EmsSettingsHideHighSecurityRecommendationsFromAdminReportDisabled = value);
            AddCheckBox(builder, 14, () => Model.EmsSettingsHideMediumSecurityRecommendationsFromAdminReportDisabled, Model.EmsSettingsHideMediumSecurityRecommendationsFromAdminReportDisabled,
                value => Model.EmsSettingsHideMediumSecurityRecommendationsFromAdminReportDisabled = value);
            AddCheckBox(builder, 15, () => Model.EmsSettingsHideLowSecurityRecommendationsFromAdminReportDisabled, Model.EmsSettingsHideLowSecurityRecommendationsFromAdminReportDisabled,
                value => Model.EmsSettingsHideLowSecurityRecommendationsFromAdminReportDisabled = value);
            AddCheckBox(builder, 16, () => Model.EmsSettingsExcludeFromGlobalAiSummary, Model.EmsSettingsExcludeFromGlobalAiSummary,
                value => Model.EmsSettingsExcludeFromGlobalAiSummary = value);
        }

        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "asec-actions");
        // Both actions use ButtonType.Button so they do not submit the settings form they sit in.
        // They are disabled while _isLoading so they cannot start while another operation is in
        // progress.
        AddButton(builder, 19, ButtonType.Button, ButtonStyle.Secondary, "brilalin-eye", ViewSecurityComplianceSnapshot,
            "ViewLatestSecurityComplianceSnapshotButton", disabled: _isLoading);
        AddButton(builder, 20, ButtonType.Button, ButtonStyle.Primary, "brilalin-mailbox", SendSecurityComplianceReport,
            "SendSecurityComplianceReportButton", disabled: _isLoading);
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the MFA section. The first four controls are shown to every tenant. The conditional
    /// access enforcement, the two tenant-backed components and the Entra ID user options are shown
    /// only when the app permissions are not read-only.
    /// </summary>
    private void RenderMfaSettings(RenderTreeBuilder builder)
    {
        AddCheckBox(builder, 0, () => Model.EmsSettingsIncludeMfaCapableUsersInReport, Model.EmsSettingsIncludeMfaCapableUsersInReport,
            value => Model.EmsSettingsIncludeMfaCapableUsersInReport = value);
        AddCheckBox(builder, 1, () => Model.EmsSettingsIncludeMfaNotCapableUsersInReport, Model.EmsSettingsIncludeMfaNotCapableUsersInReport,
            value => Model.EmsSettingsIncludeMfaNotCapableUsersInReport = value);

        // StrongAuthType receives the whole Model and no change callback, so any edits it makes go
        // straight into that shared object.
        builder.OpenComponent<Components.StrongAuthType>(2);
        builder.AddComponentParameter(3, "Model", Model);
        builder.CloseComponent();

        AddCheckBox(builder, 4, () => Model.EmsSettingsDoNotSendMfaComplianceEmailToUsers, Model.EmsSettingsDoNotSendMfaComplianceEmailToUsers,
            value => Model.EmsSettingsDoNotSendMfaComplianceEmailToUsers = value);

        if (!Model.AppPermissionsReadOnly)
        {
            AddCheckBox(builder, 5, () => Model.EmsSettingsEnforceMfaWithConditionalAccessRule, Model.EmsSettingsEnforceMfaWithConditionalAccessRule,
                value => Model.EmsSettingsEnforceMfaWithConditionalAccessRule = value);
            // The location choice for the conditional access rule appears only while the enforce
            // switch is on. The picker appears only when that choice is Selected, which makes
            // three levels of nesting.
            if (Model.EmsSettingsEnforceMfaWithConditionalAccessRule)
            {
                // This radio uses LocationsTypesWithoutNoneDictionary as its item set, not the
                // LocationsTypesDictionary used by the report location radio.
                AddEditor(builder, 6, "asec-field asec-field--indent", () => Model.EmsSettingsEnforceMfaWithConditionalAccessRuleLocationType,
                    RadioFor(LocationsTypesWithoutNoneDictionary, Model.EmsSettingsEnforceMfaWithConditionalAccessRuleLocationType,
                        value => Model.EmsSettingsEnforceMfaWithConditionalAccessRuleLocationType = value),
                    "mb-0");
                if (Model.EmsSettingsEnforceMfaWithConditionalAccessRuleLocationType == AzureSecurityLocationsType.Selected)
                {
                    AddLocationsPicker(builder, 7, "asec-field asec-field--indent", Model.EmsSettingsEnforceMfaWithConditionalAccessRuleSelectedLocations,
                        value => Model.EmsSettingsEnforceMfaWithConditionalAccessRuleSelectedLocations = value);
                }
            }

            // These children receive the Model and OrgItemId and report back through OnLoaded,
            // which sets the matching flag. The code shown here only ever sets these flags to
            // true.
            AddTenantComponent<EnableSecurityDefaults>(builder, 8, () => _enableSecurityDefaultsLoaded = true);
            AddTenantComponent<SystemPreferredMfa>(builder, 9, () => _systemPreferredMfaLoaded = true);

            AddCheckBox(builder, 10, () => Model.EmsSettingsEnforceMfaForEntraIdFreeUsers, Model.EmsSettingsEnforceMfaForEntraIdFreeUsers,
                value => Model.EmsSettingsEnforceMfaForEntraIdFreeUsers = value);
            AddCheckBox(builder, 11, () => Model.EmsSettingsIncludeEntraIdFreeUsersInMfaConditionalAccess, Model.EmsSettingsIncludeEntraIdFreeUsersInMfaConditionalAccess,
                value => Model.EmsSettingsIncludeEntraIdFreeUsersInMfaConditionalAccess = value);
            AddCheckBox(builder, 12, () => Model.EmsSettingsEnforceMfaForEntraIdGuestUsers, Model.EmsSettingsEnforceMfaForEntraIdGuestUsers,
                value => Model.EmsSettingsEnforceMfaForEntraIdGuestUsers = value);
        }
    }

    /// <summary>
    /// Hosts the authentication settings component. Besides the shared Model and ids, it also gets
    /// PackageId. Its OnLoaded ignores the bool it is given and marks _authenticationSettingsLoaded
    /// true.
    /// </summary>
    private void RenderAuthenticationSettings(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AuthenticationSettings>(0);
        builder.AddComponentParameter(1, "Model", Model);
        builder.AddComponentParameter(2, "PackageId", PackageId);
        builder.AddComponentParameter(3, "UserId", UserId);
        builder.AddComponentParameter(4, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(5, "OnLoaded", EventCallback.Factory.Create<bool>(this, () => _authenticationSettingsLoaded = true));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds the risk section. Each override switch writes its flag and also runs its own
    /// OnChanged handler. The policy editor below a switch is shown only while that switch is on.
    /// </summary>
    private void RenderRiskDetectionSettings(RenderTreeBuilder builder)
    {
        // onValueChanged becomes the checkbox's OnChanged, which is wired in addition to
        // ValueChanged. The model flag is therefore written by the lambda, and
        // RiskDetectionOverridingChanged is also invoked.
        AddCheckBox(builder, 0, () => Model.OverrideRiskDetectionPolicy, Model.OverrideRiskDetectionPolicy,
            value => Model.OverrideRiskDetectionPolicy = value, onValueChanged: RiskDetectionOverridingChanged);
        if (Model.OverrideRiskDetectionPolicy)
        {
            // Both AddRiskPolicy calls bind Model.RiskDetectionPolicy, so the detection and
            // sign-in editors read and write the same policy object.
            AddRiskPolicy<RiskDetection>(builder, 1, "RiskDetectionPolicy");
        }

        AddCheckBox(builder, 2, () => Model.OverrideRiskSigninPolicy, Model.OverrideRiskSigninPolicy,
            value => Model.OverrideRiskSigninPolicy = value, onValueChanged: RiskSigninOverridingChanged);
        if (Model.OverrideRiskSigninPolicy)
        {
            AddRiskPolicy<RiskSignin>(builder, 3, "RiskSigninPolicy");
        }
    }

    /// <summary>
    /// Builds the diagnostic settings section. If monitoring is off, nothing but the switch is
    /// shown. If monitoring is on with no subscription, a warning replaces everything else.
    /// Otherwise it shows the workspace and setting pickers, any error, a spinner or the setting's
    /// status, and the generate or repair actions.
    /// </summary>
    private void RenderDiagnosticSettings(RenderTreeBuilder builder)
    {
        // valueChanged is null, so AddCheckBox skips the ValueChanged parameter. The only callback
        // wired to this switch is the OnChanged handler
        // DiagnosticSettingsMonitoringEnabledChanged.
        AddCheckBox(builder, 0, () => Model.DiagnosticSettingsMonitoringEnabled, Model.DiagnosticSettingsMonitoringEnabled, null,
            disabled: Model.AppPermissionsReadOnly, onValueChanged: DiagnosticSettingsMonitoringEnabledChanged);

        if (Model.DiagnosticSettingsMonitoringEnabled)
        {
            // The early return leaves no element open, because the checkbox region above is
            // already closed and the grid div below has not yet been opened.
            if (!IsO365SubscriptionExists)
            {
                AddAlert(builder, 1, AlertStyle.Warning, "asec-inline-alert", Localized("DiagnosticSettingsMessage.NoAzureSubscription"));
                return;
            }

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "asec-fields-grid");
            // The workspace dropdown always shows a search box and a placeholder label. Its
            // changes go to DiagnosticSettingsWorkspaceValueChanged rather than being written
            // straight into Model.
            AddEditor(builder, 4, "asec-field", () => Model.DiagnosticSettingsWorkspaceId,
                DropdownFor("asec-workspace", AzureWorkspaceItems, Model.DiagnosticSettingsWorkspaceId,
                    EventCallback.Factory.Create<string>(this, DiagnosticSettingsWorkspaceValueChanged),
                    L["PlaceHolder.AzureWorkspaces"], true),
                inputId: "asec-workspace");
            // The setting dropdown is removed while IsLoadingDiagnosticSettings is true, so its
            // item list cannot be used during a reload. It reappears with the refreshed items once
            // loading ends.
            if (!IsLoadingDiagnosticSettings)
            {
                AddEditor(builder, 5, "asec-field", () => Model.DiagnosticSettingsMonitorSettingWithName,
                    DropdownFor("asec-diag-setting", DiagnosticSettingItems, Model.DiagnosticSettingsMonitorSettingWithName,
                        EventCallback.Factory.Create<string>(this, DiagnosticSettingsValueChanged),
                        L["PlaceHolder.DiagnosticSettings"], true),
                    inputId: "asec-diag-setting");
            }
            builder.CloseElement();

            // Whitespace-only or null messages are treated as no error, so the alert appears only
            // for real text.
            if (!string.IsNullOrWhiteSpace(DiagnosticSettingsDetailsErrorMessage))
            {
                AddAlert(builder, 6, AlertStyle.Warning, "asec-inline-alert", inner => inner.AddContent(0, DiagnosticSettingsDetailsErrorMessage));
            }

            // The status row is shown only when loading has finished and a setting is selected.
            // While loading, a spinner takes its place.
            if (IsLoadingDiagnosticSettings)
            {
                AddLoading(builder, 7, "asec-inline-loading");
            }
            else if (!string.IsNullOrWhiteSpace(Model.DiagnosticSettingsMonitorSettingWithName))
            {
                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "asec-status-row");
                AddText(builder, 10, "span", "asec-status-label", L["DiagnosticSettingsStatus"]);
                builder.OpenElement(11, "span");
                builder.AddAttribute(12, "class", DiagnosticStatusBadgeClass);
                builder.OpenElement(13, "i");
                builder.AddAttribute(14, "class", DiagnosticStatusBadgeIcon);
                builder.AddAttribute(15, "aria-hidden", "true");
                builder.CloseElement();
                builder.AddContent(16, DiagnosticSettingsDetailsStatus.ToString());
                builder.CloseElement();
                builder.CloseElement();
            }

            // && binds tighter than ||, so the row appears when the generate flag is set, or when
            // loading has finished and repair is offered. For example, with the generate flag set
            // and loading still running, the row holds only the generate button.
            if (_showGenerateWorkspaceButton || !IsLoadingDiagnosticSettings && DiagnosticSettingsDetailsShowRepairButton)
            {
                builder.OpenElement(17, "div");
                builder.AddAttribute(18, "class", "asec-actions");
                if (_showGenerateWorkspaceButton)
                {
                    // The generate button is disabled and shows its spinner while
                    // _isGeneratingWorkspace is true, which prevents a second request from this
                    // button.
                    AddButton(builder, 19, ButtonType.Button, ButtonStyle.Primary, "brilalin-plus", GenerateWorkspace, "GenerateWorkspaceButton",
                        disabled: Model.AppPermissionsReadOnly || _isGeneratingWorkspace, isLoading: _isGeneratingWorkspace);
                }
                if (!IsLoadingDiagnosticSettings && DiagnosticSettingsDetailsShowRepairButton)
                {
                    AddButton(builder, 20, ButtonType.Button, ButtonStyle.Primary, "fal fa-wrench", DiagnosticSettingsRepair, "DiagnosticSettingsRepairButton",
                        disabled: Model.AppPermissionsReadOnly || _isRepairingDiagnosticSettings, isLoading: _isRepairingDiagnosticSettings);
                }
                builder.CloseElement();
            }
        }
    }

    /// <summary>
    /// Builds the baseline policy section. Every baseline input is disabled unless this
    /// organization overrides the global policy. The override switch itself stays enabled so the
    /// user can start overriding.
    /// </summary>
    private void RenderBaselineSettings(RenderTreeBuilder builder)
    {
        // Worked through: if BaseLineOverrideGlobalPolicy is false, useGlobalPolicy is true and
        // each Disabled below receives true. The value is computed once per render, so flipping
        // the override switch takes effect on the next render.
        var useGlobalPolicy = !Model.BaseLineOverrideGlobalPolicy;

        AddCheckBox(builder, 0, () => Model.BaseLineOverrideGlobalPolicy, Model.BaseLineOverrideGlobalPolicy,
            value => Model.BaseLineOverrideGlobalPolicy = value);

        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "asec-subsection");
        AddText(builder, 3, "div", "asec-subheading", L["SecurityComplianceBaselinePolicyDefaultSettingsHeader"]);
        AddCheckBox(builder, 4, () => Model.BaselineAutoRemediateEnabled, Model.BaselineAutoRemediateEnabled,
            value => Model.BaselineAutoRemediateEnabled = value, disabled: useGlobalPolicy);
        AddText(builder, 5, "div", "asec-subheading asec-subheading--nested", L["SecurityComplianceBaselinePolicyDefaultSettings"]);

        AddCheckBox(builder, 6, () => Model.BaselineSafeLinksEnabled, Model.BaselineSafeLinksEnabled,
            value => Model.BaselineSafeLinksEnabled = value, disabled: useGlobalPolicy);
        AddCheckBox(builder, 7, () => Model.BaselineMfaEnforcedByConditionalAccess, Model.BaselineMfaEnforcedByConditionalAccess,
            value => Model.BaselineMfaEnforcedByConditionalAccess = value, disabled: useGlobalPolicy);
        AddCheckBox(builder, 8, () => Model.BaselineDiagnosticSettingsEnabled, Model.BaselineDiagnosticSettingsEnabled,
            value => Model.BaselineDiagnosticSettingsEnabled = value, disabled: useGlobalPolicy);
        AddCheckBox(builder, 9, () => Model.BaselineUsersCanRegisterApplications, Model.BaselineUsersCanRegisterApplications,
            value => Model.BaselineUsersCanRegisterApplications = value, disabled: useGlobalPolicy);
        AddCheckBox(builder, 10, () => Model.BaselineRestrictAccessToAzureADPortal, Model.BaselineRestrictAccessToAzureADPortal,
            value => Model.BaselineRestrictAccessToAzureADPortal = value, disabled: useGlobalPolicy);
        AddCheckBox(builder, 11, () => Model.BaselineRequireMfaAuthToJoinDevices, Model.BaselineRequireMfaAuthToJoinDevices,
            value => Model.BaselineRequireMfaAuthToJoinDevices = value, disabled: useGlobalPolicy);
        AddCheckBox(builder, 12, () => Model.BaselineBlockLegacyAuthenticationEnabled, Model.BaselineBlockLegacyAuthenticationEnabled,
            value => Model.BaselineBlockLegacyAuthenticationEnabled = value, disabled: useGlobalPolicy);
        AddCheckBox(builder, 13, () => Model.BaselineSpamFilteringEnabled, Model.BaselineSpamFilteringEnabled,
            value => Model.BaselineSpamFilteringEnabled = value, disabled: useGlobalPolicy);
        AddCheckBox(builder, 14, () => Model.BaselineUnifiedAuditLogEnabled, Model.BaselineUnifiedAuditLogEnabled,
            value => Model.BaselineUnifiedAuditLogEnabled = value, disabled: useGlobalPolicy);
        AddCheckBox(builder, 15, () => Model.BaselineStandardProtectionEnabled, Model.BaselineStandardProtectionEnabled,
            value => Model.BaselineStandardProtectionEnabled = value, disabled: useGlobalPolicy);

        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "asec-fields-grid");
        AddEditor(builder, 18, "asec-field", () => Model.BaselineAzureAdLicense,
            TextInputFor(Model.BaselineAzureAdLicense, value => Model.BaselineAzureAdLicense = value, useGlobalPolicy));
        // The minimum days field exists only while the unified audit log switch is on. Turning the
        // switch off hides the field but keeps its value in Model.
        if (Model.BaselineUnifiedAuditLogEnabled)
        {
            AddEditor(builder, 19, "asec-field", () => Model.BaselineUnifiedAuditLogMinimumDays,
                TextInputFor(Model.BaselineUnifiedAuditLogMinimumDays, value => Model.BaselineUnifiedAuditLogMinimumDays = value, useGlobalPolicy));
        }
        builder.CloseElement();

        // The consent radio is built inline rather than through RadioFor because it also needs
        // tooltips, links and a tooltip placement.
        AddEditor(builder, 20, "asec-field", () => Model.BaselineUserConsentSettings, inner =>
        {
            inner.OpenComponent<Radio<AuthorizationPolicyUserConsentUi>>(0);
            inner.AddComponentParameter(1, "Items", UserConsentTypesDictionary);
            inner.AddComponentParameter(2, "Inline", false);
            inner.AddComponentParameter(3, "Class", "asec-radio-group");
            inner.AddComponentParameter(4, "Tooltips", UserConsentTypesTooltips);
            inner.AddComponentParameter(5, "TooltipPlacement", TooltipPlacement.Top);
            inner.AddComponentParameter(6, "Links", UserConsentTypesLinks);
            inner.AddComponentParameter(7, "SelectedItem", Model.BaselineUserConsentSettings);
            inner.AddComponentParameter(8, "SelectedItemChanged",
                EventCallback.Factory.Create<AuthorizationPolicyUserConsentUi>(this, value => Model.BaselineUserConsentSettings = value));
            inner.CloseComponent();
        });

        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "asec-fields-grid");
        AddEditor(builder, 23, "asec-field", () => Model.ConsentApproverPeerIds, inner =>
        {
            // The approvers picker is told to add the global admin, is disabled under the global
            // policy, and writes the selected ids back as an int array.
            inner.OpenComponent<ApproversPicker>(0);
            inner.AddComponentParameter(1, "Id", "asec-consent-approvers");
            inner.AddComponentParameter(2, "UserId", UserId);
            inner.AddComponentParameter(3, "AddGlobalAdmin", true);
            inner.AddComponentParameter(4, "Disabled", useGlobalPolicy);
            inner.AddComponentParameter(5, "SelectorPlaceholder", L["SelectorPlaceholder_Approvers"].Value);
            inner.AddComponentParameter(6, "SelectedValues", Model.ConsentApproverPeerIds);
            inner.AddComponentParameter(7, "SelectedValuesChanged",
                EventCallback.Factory.Create<int[]>(this, value => Model.ConsentApproverPeerIds = value));
            inner.CloseComponent();
        });
        AddEditor(builder, 24, "asec-field", () => Model.ConsentApproverContactEmail,
            WithMailIcon(TextInputFor(Model.ConsentApproverContactEmail, value => Model.ConsentApproverContactEmail = value, useGlobalPolicy)));
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Passes the shared Model, the organization id and the _expectedLabelNames and
    /// _labelDefinitions values held by this page to the sensitivity labels component.
    /// </summary>
    private void RenderSensitivityLabels(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SensitivityLabelsCompliance>(0);
        builder.AddComponentParameter(1, "Model", Model);
        builder.AddComponentParameter(2, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(3, "ExpectedLabelNames", _expectedLabelNames);
        builder.AddComponentParameter(4, "LabelDefinitions", _labelDefinitions);
        builder.CloseComponent();
    }

    private void RenderIdentityProtection(RenderTreeBuilder builder)
    {
        builder.OpenComponent<IdentityProtectionSettings>(0);
        builder.AddComponentParameter(1, "Model", Model);
        builder.AddComponentParameter(2, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(3, "UserId", UserId);
        builder.CloseComponent();
    }

    /// <summary>
    /// Body of the diagnostic settings dialog: a name field bound to DiagnosticSettingsModel plus
    /// the action buttons. Cancel is disabled while the modal is loading. Create is a submit button
    /// inside the ModalForm EditForm and also has DiagnosticSettingsModalSubmit as its click
    /// handler.
    /// </summary>
    private void RenderDiagnosticSettingsDialog(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "asec-dialog-body");
        AddEditor(builder, 2, null, () => DiagnosticSettingsModel.DiagnosticSettingName,
            TextInputFor(DiagnosticSettingsModel.DiagnosticSettingName, value => DiagnosticSettingsModel.DiagnosticSettingName = value));
        builder.CloseElement();

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "asec-dialog-actions");
        AddButton(builder, 5, ButtonType.Button, ButtonStyle.Secondary, null, DiagnosticSettingsModalClose,
            "DiagnosticSettingsModal.CancelButton", disabled: DiagnosticSettingsModalIsLoading);
        AddButton(builder, 6, ButtonType.Submit, ButtonStyle.Primary, "brilalin-plus", DiagnosticSettingsModalSubmit,
            "DiagnosticSettingsModal.CreateButton", isLoading: DiagnosticSettingsModalIsLoading);
        builder.CloseElement();
    }

    /// <summary>
    /// Body of the report dialog. It binds to SecurityComplianceReportModalModel, which is separate
    /// from Model, so choices made here do not change the page's saved settings.
    /// </summary>
    private void RenderReportDialog(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "asec-dialog-body");
        AddEditor(builder, 2, null, () => SecurityComplianceReportModalModel.EmailAddressToNotify,
            WithMailIcon(TextInputFor(SecurityComplianceReportModalModel.EmailAddressToNotify,
                value => SecurityComplianceReportModalModel.EmailAddressToNotify = value)));

        builder.OpenComponent<NotificationGroupsAuthorize>(3);
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(inner =>
            AddEditor(inner, 0, null, () => SecurityComplianceReportModalModel.NotificationGroupIds,
                NotificationGroupsFor(SecurityComplianceReportModalModel.NotificationGroupIds,
                    value => SecurityComplianceReportModalModel.NotificationGroupIds = value))));
        builder.CloseComponent();

        AddText(builder, 5, "div", "asec-dialog-subheading", L["SecurityComplianceReportModal.Sections"]);

        // isSwitch: null makes AddCheckBox omit IsSwitch, so these checkboxes use CheckBoxFor's
        // own default instead of the switch style used in the settings sections.
        AddCheckBox(builder, 6, () => SecurityComplianceReportModalModel.IncludeMfaReport, SecurityComplianceReportModalModel.IncludeMfaReport,
            value => SecurityComplianceReportModalModel.IncludeMfaReport = value, isSwitch: null);
        // The all-users option is shown, indented, only while the MFA report is included.
        // Unticking the parent leaves its value unchanged in the dialog model.
        if (SecurityComplianceReportModalModel.IncludeMfaReport)
        {
            AddCheckBox(builder, 7, () => SecurityComplianceReportModalModel.IncludeMfaReportAllUsers, SecurityComplianceReportModalModel.IncludeMfaReportAllUsers,
                value => SecurityComplianceReportModalModel.IncludeMfaReportAllUsers = value,
                cssClass: "asec-checkbox-field asec-checkbox-field--indent", isSwitch: null);
        }
        AddCheckBox(builder, 8, () => SecurityComplianceReportModalModel.IncludeNotJoinedOfAzureAdReport, SecurityComplianceReportModalModel.IncludeNotJoinedOfAzureAdReport,
            value => SecurityComplianceReportModalModel.IncludeNotJoinedOfAzureAdReport = value, isSwitch: null);
        AddCheckBox(builder, 9, () => SecurityComplianceReportModalModel.IncludeIntuneNotJoinedReport, SecurityComplianceReportModalModel.IncludeIntuneNotJoinedReport,
            value => SecurityComplianceReportModalModel.IncludeIntuneNotJoinedReport = value, isSwitch: null);
        AddCheckBox(builder, 10, () => SecurityComplianceReportModalModel.IncludeIntuneNotCompliantReport, SecurityComplianceReportModalModel.IncludeIntuneNotCompliantReport,
            value => SecurityComplianceReportModalModel.IncludeIntuneNotCompliantReport = value, isSwitch: null);
        AddCheckBox(builder, 11, () => SecurityComplianceReportModalModel.IncludeEmsComplianceReport, SecurityComplianceReportModalModel.IncludeEmsComplianceReport,
            value => SecurityComplianceReportModalModel.IncludeEmsComplianceReport = value, isSwitch: null);
        AddCheckBox(builder, 12, () => SecurityComplianceReportModalModel.IncludeRiskyUsersReport, SecurityComplianceReportModalModel.IncludeRiskyUsersReport,
            value => SecurityComplianceReportModalModel.IncludeRiskyUsersReport = value, isSwitch: null);
        if (SecurityComplianceReportModalModel.IncludeRiskyUsersReport)
        {
            // The day count field appears only while the risky users report is included. Max is
            // 999 and no Min is passed, so the lower bound is left to NumberInput's defaults.
            AddEditor(builder, 13, "asec-field asec-field--indent", () => SecurityComplianceReportModalModel.GetRiskyDataStartWithinLastXDays, inner =>
            {
                inner.OpenComponent<NumberInput<int>>(0);
                inner.AddComponentParameter(1, "Max", 999);
                inner.AddComponentParameter(2, "Value", SecurityComplianceReportModalModel.GetRiskyDataStartWithinLastXDays);
                inner.AddComponentParameter(3, "ValueChanged",
                    EventCallback.Factory.Create<int>(this, value => SecurityComplianceReportModalModel.GetRiskyDataStartWithinLastXDays = value));
                inner.CloseComponent();
            });
        }
        AddCheckBox(builder, 14, () => SecurityComplianceReportModalModel.IncludeSecurityRecommendationsReport, SecurityComplianceReportModalModel.IncludeSecurityRecommendationsReport,
            value => SecurityComplianceReportModalModel.IncludeSecurityRecommendationsReport = value, isSwitch: null);
        AddCheckBox(builder, 15, () => SecurityComplianceReportModalModel.IncludeIncidentsReport, SecurityComplianceReportModalModel.IncludeIncidentsReport,
            value => SecurityComplianceReportModalModel.IncludeIncidentsReport = value, isSwitch: null);
        AddCheckBox(builder, 16, () => SecurityComplianceReportModalModel.IncludeAiSecurityPostureAnalysis, SecurityComplianceReportModalModel.IncludeAiSecurityPostureAnalysis,
            value => SecurityComplianceReportModalModel.IncludeAiSecurityPostureAnalysis = value, isSwitch: null);

        // The validation summary sits inside the dialog's EditForm, so it shows messages from the
        // report model's validation.
        builder.OpenComponent<CustomValidationSummary>(17);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "asec-dialog-actions");
        AddButton(builder, 20, ButtonType.Button, ButtonStyle.Secondary, null, SecurityComplianceReportModalClose,
            "SecurityComplianceReportModal.CancelButton", disabled: SecurityComplianceReportModalIsLoading);
        // Send is both disabled and shown as loading while the request runs, and Cancel is
        // disabled at the same time.
        AddButton(builder, 21, ButtonType.Submit, ButtonStyle.Primary, "brilalin-mailbox", SecurityComplianceReportModalSubmit,
            "SecurityComplianceReportModal.SendButton", disabled: SecurityComplianceReportModalIsLoading, isLoading: SecurityComplianceReportModalIsLoading);
        builder.CloseElement();
    }

    /// <summary>
    /// The snapshot dialog has three states: a spinner while loading, a table when data has rows,
    /// and an empty-state message when data is an empty array. When the data is null and not
    /// loading, the body div is left empty.
    /// </summary>
    private void RenderSnapshotDialog(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "asec-dialog-body asec-dialog-body--table");
        if (SecurityComplianceSnapshotModalIsLoading)
        {
            AddLoading(builder, 2, "asec-inline-loading");
        }
        else if (SecurityComplianceSnapshotData?.Length > 0)
        {
            builder.OpenComponent<SimpleTable<SecurityComplianceDataColumnValueSnapshotUi>>(3);
            // The table's Data parameter takes a function returning a Task, so the array already
            // loaded is wrapped in Task.FromResult rather than fetched again.
            builder.AddComponentParameter(4, "Data",
                new Func<Task<SecurityComplianceDataColumnValueSnapshotUi[]>>(() => Task.FromResult(SecurityComplianceSnapshotData)));
            builder.AddComponentParameter(5, "ShowInPanel", false);
            builder.AddComponentParameter(6, "DefaultPageSize", (SimpleTablePageSize?)SimpleTablePageSize.Size10);
            builder.AddComponentParameter(7, "Columns", (RenderFragment)RenderSnapshotColumns);
            builder.CloseComponent();
        }
        else if (SecurityComplianceSnapshotData != null)
        {
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "asec-empty-state");
            // Inserted as raw markup, so it is not diffed frame by frame; the image and its empty
            // alt attribute are emitted as written.
            builder.AddMarkupContent(10, "<img src=\"img/ufo-empty-state.svg\" alt class=\"asec-empty-state-img\">");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "asec-empty-state-text");
            AddText(builder, 13, "span", "asec-empty-state-title", L["SnapshotEmpty"]);
            AddText(builder, 14, "span", "asec-empty-state-subtitle", L["SnapshotEmptyHint"]);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Defines the three sortable snapshot columns. Name and value are also filterable.
    /// </summary>
    private void RenderSnapshotColumns(RenderTreeBuilder builder)
    {
        AddSnapshotColumn(builder, 0, x => x.ColumnName, "SnapshotCol_ColumnName", filterable: true);
        AddSnapshotColumn(builder, 1, x => x.Value, "SnapshotCol_Value", filterable: true);
        // The "g" format gives the general short date and time pattern of the current culture, so
        // the same timestamp displays differently for different UI cultures.
        AddSnapshotColumn(builder, 2, x => x.LastUpdatedDate, "SnapshotCol_LastUpdated",
            template: item => inner => inner.AddContent(0, item.LastUpdatedDate.ToString("g")));
    }

    /// <summary>
    /// Adds one SimpleColumn inside its own region. Filterable and Template are passed only when
    /// requested, so otherwise the column keeps its own defaults. The title is resolved through L
    /// at render time.
    /// </summary>
    private void AddSnapshotColumn(RenderTreeBuilder builder, int sequence,
        Expression<Func<SecurityComplianceDataColumnValueSnapshotUi, object>> field, string titleKey,
        bool filterable = false, RenderFragment<SecurityComplianceDataColumnValueSnapshotUi> template = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<SimpleColumn<SecurityComplianceDataColumnValueSnapshotUi>>(0);
        builder.AddComponentParameter(1, "Field", field);
        builder.AddComponentParameter(2, "Title", L[titleKey].Value);
        builder.AddComponentParameter(3, "Sortable", true);
        if (filterable)
        {
            builder.AddComponentParameter(4, "Filterable", true);
        }
        if (template != null)
        {
            builder.AddComponentParameter(5, "Template", template);
        }
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Returns a fragment rather than a string, so the lookup in L happens each time the fragment
    /// renders, and it can be passed wherever a RenderFragment parameter is expected.
    /// </summary>
    private RenderFragment Localized(string key) => builder => builder.AddContent(0, L[key]);

    /// <summary>
    /// Wraps a section body in CollapsibleSection with the "asec" prefix and localized title and
    /// hint. OpenRegion gives the helper its own sequence space, so it can number from 0 and be
    /// called many times in one parent without clashing with the caller's numbers.
    /// </summary>
    private void AddSection(RenderTreeBuilder builder, int sequence, string id, string titleKey, string hintKey, RenderFragment body)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<CollapsibleSection>(0);
        builder.AddComponentParameter(1, "Id", id);
        builder.AddComponentParameter(2, "Prefix", "asec");
        builder.AddComponentParameter(3, "Title", Localized(titleKey));
        builder.AddComponentParameter(4, "Hint", Localized(hintKey));
        builder.AddComponentParameter(5, "Body", body);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Static because it needs no instance state. Callers pass L[...] results, which convert
    /// implicitly to string, so the text is rendered as plain encoded content.
    /// </summary>
    private static void AddText(RenderTreeBuilder builder, int sequence, string elementName, string cssClass, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, elementName);
        builder.AddAttribute(1, "class", cssClass);
        builder.AddContent(2, text);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// The wrapper is marked as a polite live status region so screen readers announce the spinner.
    /// The spinner is told to show its label.
    /// </summary>
    private static void AddLoading(RenderTreeBuilder builder, int sequence, string cssClass)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", cssClass);
        builder.AddAttribute(2, "role", "status");
        builder.AddAttribute(3, "aria-live", "polite");
        builder.OpenComponent<Spinner>(4);
        builder.AddComponentParameter(5, "DisplayLabel", true);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    private static void AddAlert(RenderTreeBuilder builder, int sequence, AlertStyle style, string cssClass, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<Alert>(0);
        builder.AddComponentParameter(1, "Style", style);
        builder.AddComponentParameter(2, "Class", cssClass);
        builder.AddComponentParameter(3, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Builds a Button in its own region. iconClass, isLoading and disabled are passed only when
    /// supplied, so a null leaves the Button's own default in effect. The click callback uses this
    /// as receiver, so the page re-renders after onClick completes. The label is localized from
    /// textKey.
    /// </summary>
    private void AddButton(RenderTreeBuilder builder, int sequence, ButtonType type, ButtonStyle style, string iconClass,
        Func<Task> onClick, string textKey, bool? disabled = null, bool? isLoading = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<Button>(0);
        builder.AddComponentParameter(1, "Type", type);
        builder.AddComponentParameter(2, "Style", style);
        if (iconClass != null)
        {
            builder.AddComponentParameter(3, "IconClass", iconClass);
        }
        if (isLoading.HasValue)
        {
            builder.AddComponentParameter(4, "IsLoading", isLoading.Value);
        }
        if (disabled.HasValue)
        {
            builder.AddComponentParameter(5, "Disabled", disabled.Value);
        }
        builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create(this, onClick));
        builder.AddComponentParameter(7, "ChildContent", Localized(textKey));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Builds a bound CheckBoxFor inside a wrapper div. For supplies the field expression used for
    /// the label and validation, and Value is the current value. ValueChanged and OnChanged are
    /// both optional and independent, so a caller can write the model, run a handler, or do both.
    /// isSwitch defaults to true, and passing null omits it.
    /// </summary>
    private void AddCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value, Action<bool> valueChanged,
        string cssClass = "asec-checkbox-field", bool? isSwitch = true, bool? disabled = null, Func<bool, Task> onValueChanged = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", cssClass);
        builder.OpenComponent<CheckBoxFor<bool>>(2);
        builder.AddComponentParameter(3, "For", field);
        if (onValueChanged != null)
        {
            builder.AddComponentParameter(4, "OnChanged", EventCallback.Factory.Create(this, onValueChanged));
        }
        if (isSwitch.HasValue)
        {
            builder.AddComponentParameter(5, "IsSwitch", isSwitch.Value);
        }
        if (disabled.HasValue)
        {
            builder.AddComponentParameter(6, "Disabled", disabled.Value);
        }
        builder.AddComponentParameter(7, "Value", value);
        if (valueChanged != null)
        {
            builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create(this, valueChanged));
        }
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Wraps an input fragment in EditorWithLabelFor. When wrapperClass is null the surrounding div
    /// is skipped. The div and the editor keep fixed sequence numbers either way, so the tree stays
    /// consistent across calls with and without a wrapper.
    /// </summary>
    private static void AddEditor<TValue>(RenderTreeBuilder builder, int sequence, string wrapperClass, Expression<Func<TValue>> field,
        RenderFragment input, string cssClass = null, string inputId = null)
    {
        builder.OpenRegion(sequence);
        if (wrapperClass != null)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", wrapperClass);
        }
        builder.OpenComponent<EditorWithLabelFor<TValue>>(2);
        builder.AddComponentParameter(3, "For", field);
        if (cssClass != null)
        {
            builder.AddComponentParameter(4, "Class", cssClass);
        }
        if (inputId != null)
        {
            builder.AddComponentParameter(5, "ForAttr", inputId);
        }
        builder.AddComponentParameter(6, "ChildContent", input);
        builder.CloseComponent();
        if (wrapperClass != null)
        {
            builder.CloseElement();
        }
        builder.CloseRegion();
    }

    /// <summary>
    /// The value and callback are captured when the fragment is created, during the parent's
    /// render. The input therefore shows the value as of that render, and a change takes effect on
    /// screen after the re-render that the callback's receiver triggers.
    /// </summary>
    private RenderFragment TextInputFor<TValue>(TValue value, Action<TValue> valueChanged, bool? disabled = null) => builder =>
    {
        builder.OpenComponent<TextInput<TValue>>(0);
        if (disabled.HasValue)
        {
            builder.AddComponentParameter(1, "Disabled", disabled.Value);
        }
        builder.AddComponentParameter(2, "Value", value);
        builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create(this, valueChanged));
        builder.CloseComponent();
    };

    /// <summary>
    /// items is typed as object because it is passed straight through as the Radio's Items
    /// parameter. Options are laid out vertically with the shared radio group class.
    /// </summary>
    private RenderFragment RadioFor<TValue>(object items, TValue value, Action<TValue> valueChanged) => builder =>
    {
        builder.OpenComponent<Radio<TValue>>(0);
        builder.AddComponentParameter(1, "Items", items);
        builder.AddComponentParameter(2, "Inline", false);
        builder.AddComponentParameter(3, "Class", "asec-radio-group");
        builder.AddComponentParameter(4, "SelectedItem", value);
        builder.AddComponentParameter(5, "SelectedItemChanged", EventCallback.Factory.Create(this, valueChanged));
        builder.CloseComponent();
    };

    /// <summary>
    /// Static, so it cannot create an EventCallback with this as receiver and takes a ready-made
    /// one instead. DefaultLabel and ShowSearch are set only when given, and checkmarks are always
    /// shown.
    /// </summary>
    private static RenderFragment DropdownFor<TValue>(string id, IReadOnlyList<DropdownSelectorItem<TValue>> items, TValue selectedValue,
        EventCallback<TValue> selectedValueChanged, string defaultLabel = null, bool showSearch = false) => builder =>
    {
        builder.OpenComponent<DropdownSelector<TValue>>(0);
        builder.AddComponentParameter(1, "Id", id);
        builder.AddComponentParameter(2, "Class", "styled-as-input");
        builder.AddComponentParameter(3, "Items", items);
        builder.AddComponentParameter(4, "SelectedValue", selectedValue);
        builder.AddComponentParameter(5, "SelectedValueChanged", selectedValueChanged);
        if (defaultLabel != null)
        {
            builder.AddComponentParameter(6, "DefaultLabel", defaultLabel);
        }
        builder.AddComponentParameter(7, "HideCheckmarks", false);
        if (showSearch)
        {
            builder.AddComponentParameter(8, "ShowSearch", true);
        }
        builder.CloseComponent();
    };

    /// <summary>
    /// Places the given input inside TrailingIconWrapper with the mailbox icon class. Every e-mail
    /// field in this page uses it.
    /// </summary>
    private static RenderFragment WithMailIcon(RenderFragment input) => builder =>
    {
        builder.OpenComponent<TrailingIconWrapper>(0);
        builder.AddComponentParameter(1, "IconClass", "brilalin-mailbox");
        builder.AddComponentParameter(2, "ChildContent", input);
        builder.CloseComponent();
    };

    /// <summary>
    /// Builds a multi-select notification group selector. The changed id array is handed to the
    /// caller's action, with the page as receiver so it re-renders.
    /// </summary>
    private RenderFragment NotificationGroupsFor(int[] selectedValues, Action<int[]> selectedValuesChanged) => builder =>
    {
        builder.OpenComponent<NotificationGroupsSelector>(0);
        builder.AddComponentParameter(1, "Multiple", true);
        builder.AddComponentParameter(2, "SelectedValues", selectedValues);
        builder.AddComponentParameter(3, "SelectedValuesChanged", EventCallback.Factory.Create(this, selectedValuesChanged));
        builder.CloseComponent();
    };

    /// <summary>
    /// Wraps LocationsPicker in a div with the given class and its own region. The picker receives
    /// UserId together with the selected location ids and writes changes back through the caller's
    /// action.
    /// </summary>
    private void AddLocationsPicker(RenderTreeBuilder builder, int sequence, string wrapperClass, int[] selectedValues, Action<int[]> selectedValuesChanged)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", wrapperClass);
        builder.OpenComponent<LocationsPicker>(2);
        builder.AddComponentParameter(3, "UserId", (int?)UserId);
        builder.AddComponentParameter(4, "SelectedValues", selectedValues);
        builder.AddComponentParameter(5, "SelectedValuesChanged", EventCallback.Factory.Create(this, selectedValuesChanged));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders a component that takes Model, OrgItemId and an OnLoaded callback. The Action
    /// overload of EventCallback.Factory.Create ignores the bool that OnLoaded carries, so any
    /// invocation runs onLoaded.
    /// </summary>
    private void AddTenantComponent<TComponent>(RenderTreeBuilder builder, int sequence, Action onLoaded) where TComponent : Microsoft.AspNetCore.Components.IComponent
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<TComponent>(0);
        builder.AddComponentParameter(1, "Model", Model);
        builder.AddComponentParameter(2, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(3, "OnLoaded", EventCallback.Factory.Create<bool>(this, onLoaded));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders a subsection heading followed by a policy editor of type TComponent. Whatever the
    /// type, the editor is bound to Model.RiskDetectionPolicy and writes a changed policy object
    /// back to that same property.
    /// </summary>
    private void AddRiskPolicy<TComponent>(RenderTreeBuilder builder, int sequence, string headingKey) where TComponent : Microsoft.AspNetCore.Components.IComponent
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "asec-subsection");
        AddText(builder, 2, "div", "asec-subheading", L[headingKey]);
        builder.OpenComponent<TComponent>(3);
        builder.AddComponentParameter(4, "Model", Model.RiskDetectionPolicy);
        builder.AddComponentParameter(5, "ModelChanged",
            EventCallback.Factory.Create<RiskDetectionPolicyUi>(this, value => Model.RiskDetectionPolicy = value));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Builds a ModalDialog with no OK button and no message box. Width is set only when given. The
    /// dialog instance is handed to capture after render, so the caller's property stays null until
    /// then.
    /// </summary>
    private void AddModal(RenderTreeBuilder builder, int sequence, string iconClass, string titleKey, bool showCancelButton,
        string width, RenderFragment content, Action<ModalDialog> capture)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<ModalDialog>(0);
        builder.AddComponentParameter(1, "TitleIconClass", iconClass);
        builder.AddComponentParameter(2, "Title", L[titleKey].Value);
        builder.AddComponentParameter(3, "ShowOkButton", false);
        builder.AddComponentParameter(4, "ShowCancelButton", showCancelButton);
        builder.AddComponentParameter(5, "ShowMessageBox", false);
        if (width != null)
        {
            builder.AddComponentParameter(6, "Width", width);
        }
        builder.AddComponentParameter(7, "ChildContent", content);
        builder.AddComponentReferenceCapture(8, component => capture((ModalDialog)component));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Calls model() while the fragment renders, not when it is created, so the EditForm always
    /// receives the model property's current instance, even if that property has been replaced
    /// since. The form's EditContext is ignored by the content.
    /// </summary>
    private static RenderFragment ModalForm(Func<object> model, RenderFragment content, Action<EditForm> capture) => builder =>
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddComponentParameter(1, "Model", model());
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment<EditContext>)(_ => content));
        builder.AddComponentReferenceCapture(3, component => capture((EditForm)component));
        builder.CloseComponent();
    };
}

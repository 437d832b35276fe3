/*
 * Renders a hand-built Blazor form of ConnectWise ticket-sync switches that write straight into
 * the parent's shared Model. On init it first aligns Model with the service-level defaults when
 * the settings are locked. It then asks the server whether the integration is enabled and whether
 * the user has a ConnectWise company id, and shows a spinner until that finishes. The override
 * switch and the reset button both push service-level defaults into Model through CopyFrom.
 * IsLocked then decides which switches are disabled on the next render.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure.AzureSecurity;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity.Components
{
    public class ConnectWiseSettings : ComponentBase
    {
        /// <summary>
        /// Set only in OnInitializedAsync: true when the integration is enabled and the user's
        /// company id is not null or whitespace, e.g. enabled with "" gives false.
        /// </summary>
        private bool _connectWiseSettingsVisible;
        /// <summary>
        /// Flipped to true in a finally block, so the spinner is replaced even when a lookup
        /// throws.
        /// </summary>
        private bool _isLoaded;
        /// <summary>
        /// True while the reset request is pending; the reset button reads it for both its loading
        /// and disabled state.
        /// </summary>
        private bool _isResetting;

        /// <summary>
        /// Every switch writes into this object in place; only the reset path talks to the server.
        /// </summary>
        [Parameter, EditorRequired] public required AzureSecuritySettingsUi Model { get; set; }
        [Parameter, EditorRequired] public int UserId { get; set; }
        [Parameter, EditorRequired] public int OrgItemId { get; set; }
        /// <summary>
        /// Raised once loading ends, whether the lookups succeeded or threw.
        /// </summary>
        [Parameter] public EventCallback<bool> OnLoaded { get; set; }

        [Inject] private IJSRuntime Js { get; set; } = null!;
        [Inject] private IAzureSecuritySettingsController AzureSecuritySettingsController { get; set; } = null!;
        [Inject] private IConnectWiseController ConnectWiseController { get; set; } = null!;
        [Inject] private IStringLocalizer<ConnectWiseSettings> L { get; set; } = null!;

        private bool HasServiceLevel => Model.ConnectWiseServiceLevelDefaults is not null;
        /// <summary>
        /// Locked means defaults exist and the user is not overriding them, e.g. defaults present
        /// with override false gives true; override true or no defaults gives false.
        /// </summary>
        private bool IsLocked => HasServiceLevel && !Model.CwOverrideServiceLevel;

        /// <summary>
        /// Picks one of three hints: overriding or following the named service level when defaults
        /// exist, or a no-service-level text otherwise; a null level name is formatted as an empty
        /// string.
        /// </summary>
        private string OverrideHint
        {
            get
            {
                return HasServiceLevel
                    ? (Model.CwOverrideServiceLevel
                        ? LocalizationHelper.LocalizeFormat<ConnectWiseSettings>(this, "OverridingServiceLevel", Model.ConnectWiseServiceLevelName ?? string.Empty)
                        : LocalizationHelper.LocalizeFormat<ConnectWiseSettings>(this, "FollowingServiceLevel", Model.ConnectWiseServiceLevelName ?? string.Empty))
                    : L["NoServiceLevel"].Value;
            }
        }

        /// <summary>
        /// Sequence numbers are fixed literals per call site, as Blazor's diffing needs, so early
        /// returns can skip whole blocks without renumbering the rest.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!_isLoaded)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "asec-inline-loading");
                builder.AddAttribute(2, "role", "status");
                builder.AddAttribute(3, "aria-live", "polite");
                builder.OpenComponent<Spinner>(4);
                builder.CloseComponent();
                builder.CloseElement();
                return;
            }

            // Loaded but hidden renders nothing at all: the integration is off or the user has no
            // company id.
            if (!_connectWiseSettingsVisible) return;

            builder.OpenComponent<CollapsibleSection>(5);
            builder.AddComponentParameter(6, "Id", "asec-connectwise");
            builder.AddComponentParameter(7, "Prefix", "asec");
            builder.AddComponentParameter(8, "Title", (RenderFragment)(title => title.AddContent(0, L["ConnectWiseSettings"].Value)));
            builder.AddComponentParameter(9, "Hint", (RenderFragment)(hint => hint.AddContent(0, L["ConnectWiseSettingsHint"].Value)));
            // BuildBody is passed as a delegate, so the body is rebuilt each time the section
            // renders and picks up current Model values.
            builder.AddComponentParameter(10, "Body", (RenderFragment)BuildBody);
            builder.CloseComponent();
        }

        /// <summary>
        /// The main blocks use spaced sequence numbers such as 10, 30, 50 and 90, and each
        /// AddSyncCheckBox call takes one number for its region. That keeps conditional blocks from
        /// shifting the sequences of later ones.
        /// </summary>
        private void BuildBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "asec-checkbox-field");
            builder.OpenComponent<CheckBoxFor<bool>>(2);
            builder.AddComponentParameter(3, "Value", Model.CwOverrideServiceLevel);
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<bool>(this, OnOverrideServiceLevelChanged));
            builder.AddComponentParameter(5, "For", (Expression<Func<bool>>)(() => Model.CwOverrideServiceLevel));
            // With no defaults the switch is disabled; OnOverrideServiceLevelChanged also ignores
            // changes in that case.
            builder.AddComponentParameter(6, "Disabled", !HasServiceLevel);
            builder.AddComponentParameter(7, "Hint", OverrideHint);
            builder.AddComponentParameter(8, "IsSwitch", true);
            builder.CloseComponent();
            builder.CloseElement();

            // The reset button is shown only while an existing service level is being overridden,
            // the one state where values may differ from the defaults.
            if (HasServiceLevel && Model.CwOverrideServiceLevel)
            {
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "asec-field");
                builder.OpenComponent<Button>(12);
                builder.AddComponentParameter(13, "Type", ButtonType.Button);
                builder.AddComponentParameter(14, "Style", ButtonStyle.Secondary);
                builder.AddComponentParameter(15, "IconClass", "fal fa-undo");
                builder.AddComponentParameter(16, "Access", (AuthAccessType?)AuthAccessType.Edit);
                builder.AddComponentParameter(17, "IsLoading", _isResetting);
                builder.AddComponentParameter(18, "Disabled", _isResetting);
                builder.AddComponentParameter(19, "OnClick", EventCallback.Factory.Create(this, ResetToServiceLevel));
                builder.AddComponentParameter(20, "ChildContent", (RenderFragment)(content => content.AddContent(0, L["ResetToServiceLevel"].Value)));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "asec-subsection");

            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "asec-subheading");
            builder.AddContent(34, L["CwSyncSettingsHeader"].Value);
            builder.CloseElement();

            // These nine switches are lockable: disabled while IsLocked is true.
            AddSyncCheckBox(builder, 40, () => Model.ConnectWiseAutoTicketCreationForIncidentsDisabled,
                Model.ConnectWiseAutoTicketCreationForIncidentsDisabled, value => Model.ConnectWiseAutoTicketCreationForIncidentsDisabled = value);
            AddSyncCheckBox(builder, 41, () => Model.ConnectWiseAutoTicketCreationForSecurityRecommendationsHighDisabled,
                Model.ConnectWiseAutoTicketCreationForSecurityRecommendationsHighDisabled, value => Model.ConnectWiseAutoTicketCreationForSecurityRecommendationsHighDisabled = value);
            AddSyncCheckBox(builder, 42, () => Model.ConnectWiseAutoTicketCreationForSecurityRecommendationsMediumDisabled,
                Model.ConnectWiseAutoTicketCreationForSecurityRecommendationsMediumDisabled, value => Model.ConnectWiseAutoTicketCreationForSecurityRecommendationsMediumDisabled = value);
            AddSyncCheckBox(builder, 43, () => Model.ConnectWiseAutoTicketCreationForSecurityRecommendationsLowDisabled,
                Model.ConnectWiseAutoTicketCreationForSecurityRecommendationsLowDisabled, value => Model.ConnectWiseAutoTicketCreationForSecurityRecommendationsLowDisabled = value);
            AddSyncCheckBox(builder, 44, () => Model.ConnectWiseAutoTicketCreationForRiskyUsersDisabled,
                Model.ConnectWiseAutoTicketCreationForRiskyUsersDisabled, value => Model.ConnectWiseAutoTicketCreationForRiskyUsersDisabled = value);
            AddSyncCheckBox(builder, 45, () => Model.ConnectWiseAutoTicketCreationForRiskySignInsDisabled,
                Model.ConnectWiseAutoTicketCreationForRiskySignInsDisabled, value => Model.ConnectWiseAutoTicketCreationForRiskySignInsDisabled = value);
            AddSyncCheckBox(builder, 46, () => Model.ConnectWiseAutoTicketCreationForRiskDetectionsDisabled,
                Model.ConnectWiseAutoTicketCreationForRiskDetectionsDisabled, value => Model.ConnectWiseAutoTicketCreationForRiskDetectionsDisabled = value);
            AddSyncCheckBox(builder, 47, () => Model.ConnectWiseAutoTicketCreationForExpiringAppleCertificatesDisabled,
                Model.ConnectWiseAutoTicketCreationForExpiringAppleCertificatesDisabled, value => Model.ConnectWiseAutoTicketCreationForExpiringAppleCertificatesDisabled = value);
            AddSyncCheckBox(builder, 48, () => Model.ConnectWiseAutoTicketCreationForExpiringAppleVppTokensDisabled,
                Model.ConnectWiseAutoTicketCreationForExpiringAppleVppTokensDisabled, value => Model.ConnectWiseAutoTicketCreationForExpiringAppleVppTokensDisabled = value);

            // Built inline rather than through AddSyncCheckBox because its change handler must
            // cascade to the two baseline child flags.
            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "class", "asec-checkbox-field");
            builder.OpenComponent<CheckBoxFor<bool>>(52);
            builder.AddComponentParameter(53, "Value", Model.ConnectWiseAutoTicketCreationForSecurityComplianceBaselinePolicyDisabled);
            builder.AddComponentParameter(54, "ValueChanged", EventCallback.Factory.Create<bool>(this, OnBaselinePolicyDisabledChanged));
            builder.AddComponentParameter(55, "For", (Expression<Func<bool>>)(() => Model.ConnectWiseAutoTicketCreationForSecurityComplianceBaselinePolicyDisabled));
            builder.AddComponentParameter(56, "IsSwitch", true);
            builder.AddComponentParameter(57, "Disabled", IsLocked);
            builder.CloseComponent();
            builder.CloseElement();

            // The child baseline switches are hidden while the parent policy switch is on. When
            // the parent is turned on through its switch, the handler has already forced both
            // children to true.
            if (!Model.ConnectWiseAutoTicketCreationForSecurityComplianceBaselinePolicyDisabled)
            {
                AddSyncCheckBox(builder, 60, () => Model.ConnectWiseAutoTicketCreationForBaselineUserConsentSettingsDisabled,
                    Model.ConnectWiseAutoTicketCreationForBaselineUserConsentSettingsDisabled, value => Model.ConnectWiseAutoTicketCreationForBaselineUserConsentSettingsDisabled = value);
                AddSyncCheckBox(builder, 61, () => Model.ConnectWiseAutoTicketCreationForBaselineStandardProtectionDisabled,
                    Model.ConnectWiseAutoTicketCreationForBaselineStandardProtectionDisabled, value => Model.ConnectWiseAutoTicketCreationForBaselineStandardProtectionDisabled = value);
            }

            AddSyncCheckBox(builder, 70, () => Model.ConnectWiseAutoTicketCreationForEmailSecurityAlertsDisabled,
                Model.ConnectWiseAutoTicketCreationForEmailSecurityAlertsDisabled, value => Model.ConnectWiseAutoTicketCreationForEmailSecurityAlertsDisabled = value);
            AddSyncCheckBox(builder, 71, () => Model.ConnectWiseAutoTicketCreationForDomainsDkimSignatureDisabled,
                Model.ConnectWiseAutoTicketCreationForDomainsDkimSignatureDisabled, value => Model.ConnectWiseAutoTicketCreationForDomainsDkimSignatureDisabled = value);
            AddSyncCheckBox(builder, 72, () => Model.ConnectWiseAutoTicketCreationForIntuneSettingsDisabled,
                Model.ConnectWiseAutoTicketCreationForIntuneSettingsDisabled, value => Model.ConnectWiseAutoTicketCreationForIntuneSettingsDisabled = value);
            AddSyncCheckBox(builder, 73, () => Model.ConnectWiseAutoTicketCreationForGlobalAdminsWithoutMfaDisabled,
                Model.ConnectWiseAutoTicketCreationForGlobalAdminsWithoutMfaDisabled, value => Model.ConnectWiseAutoTicketCreationForGlobalAdminsWithoutMfaDisabled = value);
            AddSyncCheckBox(builder, 74, () => Model.ConnectWiseSyncContactsDisabled,
                Model.ConnectWiseSyncContactsDisabled, value => Model.ConnectWiseSyncContactsDisabled = value);

            // Closes the subsection; the switch and editor below sit outside it.
            builder.CloseElement();

            // Passed lockable: false, so it stays editable when locked. CopyFrom does not copy
            // this flag, so override and reset leave it unchanged.
            AddSyncCheckBox(builder, 80, () => Model.ConnectWiseAutoTicketCreationForDeviceDiagnosisDisabled,
                Model.ConnectWiseAutoTicketCreationForDeviceDiagnosisDisabled, value => Model.ConnectWiseAutoTicketCreationForDeviceDiagnosisDisabled = value, lockable: false);

            // The contact email editor has no Disabled parameter and is not copied by CopyFrom, so
            // it is neither locked nor reset.
            builder.OpenElement(90, "div");
            builder.AddAttribute(91, "class", "asec-field");
            builder.OpenComponent<EditorWithLabelFor<string>>(92);
            builder.AddComponentParameter(93, "For", (Expression<Func<string>>)(() => Model.ConnectWiseTicketContactEmailAddress));
            builder.AddComponentParameter(94, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TrailingIconWrapper>(0);
                editor.AddComponentParameter(1, "IconClass", "brilalin-mailbox");
                editor.AddComponentParameter(2, "ChildContent", (RenderFragment)(wrapper =>
                {
                    wrapper.OpenComponent<TextInput<string>>(0);
                    wrapper.AddComponentParameter(1, "Value", Model.ConnectWiseTicketContactEmailAddress);
                    // Writes the typed text straight into Model with no validation here.
                    wrapper.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.ConnectWiseTicketContactEmailAddress = value));
                    wrapper.CloseComponent();
                }));
                editor.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Wraps the switch in a region so its inner sequences 0–7 restart per call; that lets the
        /// same helper be called many times in one builder. The current value and setter are passed
        /// separately from the For expression.
        /// </summary>
        private void AddSyncCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value, Action<bool> setValue, bool lockable = true)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "asec-checkbox-field");
            builder.OpenComponent<CheckBoxFor<bool>>(2);
            builder.AddComponentParameter(3, "For", field);
            builder.AddComponentParameter(4, "IsSwitch", true);
            // When not lockable, Disabled is simply not passed, leaving the switch component's own
            // default.
            if (lockable)
            {
                builder.AddComponentParameter(5, "Disabled", IsLocked);
            }
            builder.AddComponentParameter(6, "Value", value);
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Disabling the parent policy also disables both child baseline flags, e.g. true sets all
        /// three to true. Re-enabling it sets only the parent back to false, leaving the children
        /// disabled until switched individually.
        /// </summary>
        private void OnBaselinePolicyDisabledChanged(bool value)
        {
            Model.ConnectWiseAutoTicketCreationForSecurityComplianceBaselinePolicyDisabled = value;

            if (value)
            {
                Model.ConnectWiseAutoTicketCreationForBaselineUserConsentSettingsDisabled = true;
                Model.ConnectWiseAutoTicketCreationForBaselineStandardProtectionDisabled = true;
            }
        }

        /// <summary>
        /// Both turning override on and off reload all copied flags from the defaults. Switching on
        /// starts editing from the service-level values; switching off discards any overrides.
        /// </summary>
        private void OnOverrideServiceLevelChanged(bool value)
        {
            if (!HasServiceLevel) return;

            Model.CwOverrideServiceLevel = value;
            CopyFrom(Model.ConnectWiseServiceLevelDefaults!);
        }

        /// <summary>
        /// Asks the user to confirm first; a cancel returns before any state or server change.
        /// </summary>
        private async Task ResetToServiceLevel()
        {
            if (!await JsHelper.Confirm(Js, LocalizationHelper.LocalizeFormat<ConnectWiseSettings>(this, "ResetToServiceLevel_Confirm",
                    Model.ConnectWiseServiceLevelName ?? string.Empty))) return;

            _isResetting = true;
            // Forces a render before the await so the button shows its loading state during the
            // request.
            StateHasChanged();
            try
            {
                // The server returns the service-level defaults. They replace the cached defaults
                // in Model and are copied into the editable flags, so a later override toggle uses
                // the same values.
                var defaults = await AzureSecuritySettingsController.ResetConnectWiseSettingsToServiceLevel(OrgItemId);
                Model.ConnectWiseServiceLevelDefaults = defaults;
                CopyFrom(defaults);
                await JsHelper.ToastSuccess(Js, L["ResetToServiceLevel_Success"]);
            }
            catch (Exception ex)
            {
                // Any failure of the request or of the success toast is shown as an error toast
                // and not rethrown. Model keeps whatever was assigned before the failure.
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                // No explicit render is needed here: Blazor re-renders after an EventCallback's
                // async handler completes, which clears the loading state.
                _isResetting = false;
            }
        }

        /// <summary>
        /// Copies 17 flags one by one from the defaults object into Model. The device diagnosis
        /// flag and the contact email are not among them.
        /// </summary>
        private void CopyFrom(ConnectWiseDefaultSyncSettingsUi values)
        {
            Model.ConnectWiseAutoTicketCreationForIncidentsDisabled = values.ConnectWiseAutoTicketCreationForIncidentsDisabled;
            Model.ConnectWiseAutoTicketCreationForSecurityRecommendationsHighDisabled = values.ConnectWiseAutoTicketCreationForSecurityRecommendationsHighDisabled;
            Model.ConnectWiseAutoTicketCreationForSecurityRecommendationsMediumDisabled = values.ConnectWiseAutoTicketCreationForSecurityRecommendationsMediumDisabled;
            Model.ConnectWiseAutoTicketCreationForSecurityRecommendationsLowDisabled = values.ConnectWiseAutoTicketCreationForSecurityRecommendationsLowDisabled;
            Model.ConnectWiseAutoTicketCreationForRiskyUsersDisabled = values.ConnectWiseAutoTicketCreationForRiskyUsersDisabled;
            Model.ConnectWiseAutoTicketCreationForRiskySignInsDisabled = values.ConnectWiseAutoTicketCreationForRiskySignInsDisabled;
            Model.ConnectWiseAutoTicketCreationForRiskDetectionsDisabled = values.ConnectWiseAutoTicketCreationForRiskDetectionsDisabled;
            Model.ConnectWiseAutoTicketCreationForExpiringAppleCertificatesDisabled = values.ConnectWiseAutoTicketCreationForExpiringAppleCertificatesDisabled;
            Model.ConnectWiseAutoTicketCreationForExpiringAppleVppTokensDisabled = values.ConnectWiseAutoTicketCreationForExpiringAppleVppTokensDisabled;
            Model.ConnectWiseAutoTicketCreationForSecurityComplianceBaselinePolicyDisabled = values.ConnectWiseAutoTicketCreationForSecurityComplianceBaselinePolicyDisabled;
            Model.ConnectWiseAutoTicketCreationForBaselineUserConsentSettingsDisabled = values.ConnectWiseAutoTicketCreationForBaselineUserConsentSettingsDisabled;
            Model.ConnectWiseAutoTicketCreationForBaselineStandardProtectionDisabled = values.ConnectWiseAutoTicketCreationForBaselineStandardProtectionDisabled;
            Model.ConnectWiseAutoTicketCreationForEmailSecurityAlertsDisabled = values.ConnectWiseAutoTicketCreationForEmailSecurityAlertsDisabled;
            Model.ConnectWiseAutoTicketCreationForDomainsDkimSignatureDisabled = values.ConnectWiseAutoTicketCreationForDomainsDkimSignatureDisabled;
            Model.ConnectWiseAutoTicketCreationForGlobalAdminsWithoutMfaDisabled = values.ConnectWiseAutoTicketCreationForGlobalAdminsWithoutMfaDisabled;
            Model.ConnectWiseAutoTicketCreationForIntuneSettingsDisabled = values.ConnectWiseAutoTicketCreationForIntuneSettingsDisabled;
            Model.ConnectWiseSyncContactsDisabled = values.ConnectWiseSyncContactsDisabled;
        }

        /// <summary>
        /// Runs before the first loaded render, so the locked copy happens before the user sees any
        /// values.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // When locked, the stored flags are replaced by the service-level values, so the
            // disabled switches show what actually applies.
            if (IsLocked)
            {
                CopyFrom(Model.ConnectWiseServiceLevelDefaults!);
            }

            try
            {
                // The two lookups run one after the other; if either throws, visibility stays
                // false.
                var isConnectWiseIntegrationEnabled = await ConnectWiseController.IsConnectWiseIntegrationEnabled();
                var cwCompanyId = await ConnectWiseController.GetUserConnectWiseCompanyId(UserId);
                _connectWiseSettingsVisible = isConnectWiseIntegrationEnabled && !string.IsNullOrWhiteSpace(cwCompanyId);
            }
            finally
            {
                _isLoaded = true;
                if (OnLoaded.HasDelegate)
                {
                    await OnLoaded.InvokeAsync();
                }
            }

            // Reached only when both lookups and the OnLoaded callback succeed.
            await base.OnInitializedAsync();

        }
    }
}

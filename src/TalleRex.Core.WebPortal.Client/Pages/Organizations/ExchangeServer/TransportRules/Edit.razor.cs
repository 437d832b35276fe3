/*
 * Blazor page that edits an Exchange transport rule, or starts a blank one when the id query value
 * is absent, and saves it through the injected controller. OnInitializedAsync copies the loaded
 * rule into local flags, dates and modes for the form. SubmitRule writes those values back with
 * PopulateModel, checks the conditions and actions sections, then runs ProcessRule inside
 * BackgroundActions. The section and time-selector fields are component references captured from
 * markup, so they must be rendered before a submit reads them.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.TransportRules
{
    [Route("/organizations/exchange-server/transport-rules/edit")]
    [Authorize]
    [Layout(typeof(MainLayout))]
    public partial class Edit : ComponentBase
    {
        [SupplyParameterFromQuery(Name = "orgItemId")]
        [Parameter]
        public int OrgItemId { get; set; }

        [SupplyParameterFromQuery(Name = "packageId")]
        [Parameter]
        public int PackageId { get; set; }

        /// <summary>
        /// A null Identity means create mode: it selects CreateRule over UpdateRule, picks the
        /// progress and success texts, and forces a redirect after saving.
        /// </summary>
        [SupplyParameterFromQuery(Name = "id")]
        [Parameter]
        public string? Identity { get; set; }

        [Inject]
        IJSRuntime Js { get; set; } = null!;

        [Inject]
        ITransportRulesController Controller { get; set; } = null!;

        [Inject]
        protected NavigationManager NavigationManager { get; set; } = null!;

        [CascadingParameter]
        public BackgroundActions BackgroundActions { get; set; } = null!;

        private ActionsSection _actionsSection = null!;
        private bool _activationDateChecked;
        private bool _auditSeverity;
        private SubmitButtonsPanel _buttons = null!;
        private ConditionsSection _conditionsSection = null!;
        private ExceptConditionsSection _exceptConditionsSection = null!;
        private bool _expiryDateChecked;
        private DateTime? _activationDate;
        private DateTime? _expiryDate;
        private bool _isLoading;
        private bool _isUpdating;
        /// <summary>
        /// Either the fetched rule or a new one; PopulateModel mutates it in place and the same
        /// instance is sent to the controller.
        /// </summary>
        private TransportRuleUi _rule = null!;
        private bool _ruleErrorChecked;
        private ExchangeTransportRuleModeEnumUi _ruleMode;
        private ExchangeTransportRuleSetAuditSeverityEnumUi? _selectedAuditSeverity;
        private TimeSelector _expiryTimeSelector = null!;
        private TimeSelector _activationTimeSelector = null!;

        protected override async Task OnInitializedAsync()
        {
            _isLoading = true;
            try
            {
                _rule = Identity != null ? await Controller.GetTransportRule(OrgItemId, Identity) : new TransportRuleUi();
                _ruleMode = _rule.Mode ?? ExchangeTransportRuleModeEnumUi.Enforce;
                _ruleErrorChecked = _rule.RuleErrorAction == ExchangeTransportRuleErrorActionModeEnumUi.Ignore;
                // With no stored severity, the audit checkbox starts on only for a new rule; an
                // existing rule without severity starts unchecked. A stored DoNotLog also leaves
                // the box unchecked.
                _auditSeverity = _rule.SetAuditSeverity is null ? Identity == null :
                                 _rule.SetAuditSeverity != ExchangeTransportRuleSetAuditSeverityEnumUi.DoNotLog;
                _selectedAuditSeverity = _rule.SetAuditSeverity ?? ExchangeTransportRuleSetAuditSeverityEnumUi.DoNotLog;
                if (_rule.ActivationDate != null)
                {
                    _activationDateChecked = true;
                }

                if (_rule.ExpiryDate != null)
                {
                    _expiryDateChecked = true;
                }

                // Both pickers get today's UTC date even when their checkbox is off, so ticking
                // the box later shows a date rather than an empty field.
                _activationDate = _rule.ActivationDate ?? DateTimeOffset.UtcNow.Date;
                _expiryDate = _rule.ExpiryDate ?? DateTimeOffset.UtcNow.Date;
                if (_rule.SenderAddressLocation == null)
                {
                    // Unset sender address location defaults to Header so the form always has a
                    // selection.
                    _rule.SenderAddressLocation = ExchangeTransportRuleSenderAddressLocationEnumUi.Header;
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
                // The error is rethrown after the toast, so the line that clears _isLoading is not
                // reached.
                throw;
            }

            _isLoading = false;
            await base.OnInitializedAsync();
        }

        private async Task SubmitRule(EditContext arg)
        {
            // The model is filled before validation; a failed check only toasts and returns,
            // leaving _isUpdating untouched.
            PopulateModel();
            if (!ConditionsValid())
            {
                await JsHelper.ToastError(Js, LocalizationHelper.Localize(this, "Error.Conditions"));
                return;
            }

            if (!ActionsValid())
            {
                await JsHelper.ToastError(Js, LocalizationHelper.Localize(this, "Error.Actions"));
                return;
            }

            _isUpdating = true;
            try
            {
                await BackgroundActions.RunActionAsync(ProcessRule,
                    LocalizationHelper.Localize(this, Identity == null ? "Init.CreateRule" : "Init.UpdateRule"),
                    LocalizationHelper.Localize(this, Identity == null ? "Success.CreateRule" : "Success.UpdateRule"),
                    "");
                // A new rule always returns to the list; an existing one stays on the page unless
                // the save-and-exit button was used.
                if (_buttons.IsSaveAndExitSubmit || Identity == null)
                {
                    RedirectBack();
                }
            }
            catch (Exception ex)
            {
                // Save errors are shown but not rethrown, so execution continues and _isUpdating
                // is cleared below.
                await ErrorHelper.ToastError(Js, ex);
            }

            _isUpdating = false;
        }

        private async Task ProcessRule()
        {
            if (Identity == null)
            {
                await Controller.CreateRule(OrgItemId, _rule);
            }
            else
            {
                await Controller.UpdateRule(OrgItemId, _rule);
            }
        }

        private bool ActionsValid()
        {
            return _actionsSection.ActionExists();
        }

        private bool ConditionsValid()
        {
            return _conditionsSection.ConditionExists();
        }

        private void PopulateModel()
        {
            // Severity is stored only when the checkbox is on and the choice is not DoNotLog; both
            // other cases send null.
            _rule.SetAuditSeverity = _auditSeverity
                ? _selectedAuditSeverity != ExchangeTransportRuleSetAuditSeverityEnumUi.DoNotLog ? _selectedAuditSeverity : null
                : null;
            // The stored value is the picked date plus the selector's hour and minute, so a 14:30
            // selection gives that day at 14:30 with seconds dropped. An unticked box, or a
            // missing date or time, yields null.
            _rule.ActivationDate = _activationDateChecked && _activationDate.HasValue && _activationTimeSelector.Value.HasValue
                ? _activationDate.Value.Date.AddHours(_activationTimeSelector.Value!.Value.Hour).AddMinutes(_activationTimeSelector.Value!.Value.Minute)
                : null;
            _rule.ExpiryDate = _expiryDateChecked && _expiryDate.HasValue && _expiryTimeSelector.Value.HasValue
                ? _expiryDate.Value.Date.AddHours(_expiryTimeSelector.Value!.Value.Hour).AddMinutes(_expiryTimeSelector.Value!.Value.Minute)
                : null;
            _rule.Mode = _ruleMode;
            // The checkbox maps to Ignore, and unchecked maps to Block, so the rule always carries
            // an explicit error action.
            _rule.RuleErrorAction = _ruleErrorChecked
                ? ExchangeTransportRuleErrorActionModeEnumUi.Ignore
                : ExchangeTransportRuleErrorActionModeEnumUi.Block;
            // Each child section writes its own part of the rule after the page-level fields are
            // set.
            _conditionsSection.PopulateModel();
            _actionsSection.PopulateModel();
            _exceptConditionsSection.PopulateModel();
        }

        private void RedirectBack()
        {
            // The list URL is rebuilt from the package and organization ids taken from the query
            // string.
            this.NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_TransportRules, null, PackageId, OrgItemId));
        }
    }
}

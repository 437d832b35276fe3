/*
 * A Blazor component for editing a hosted organization's global Exchange Online security policy.
 * It loads the policy through the injected controller when it initializes, saves edits on submit,
 * and can queue a reapplication of the global spam filtering policy once the user confirms. Data
 * moves through the inherited Model and UserId members, and the _form field decides whether a save
 * replaces Model. The remaining properties build label sets for the policy's enum-valued settings;
 * they are rebuilt on every read, so each read uses the localizers' current strings.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.HostedOrganization
{
    public partial class GlobalExchangeOnlineSecurityPolicy : ControlBase<GlobalExchangeOnlineSecurityPolicyUi>
    {
        #region [ Private Fields ]

        /// <summary>
        /// HandleSubmit reads this field's SaveAndExit flag, so it must be set before a submit is
        /// handled.
        /// </summary>
        private FormBase<GlobalExchangeOnlineSecurityPolicyUi> _form;
        /// <summary>
        /// Set to true only while the reapply request and its success toast are awaited. The
        /// finally block resets it whether the call succeeds or throws.
        /// </summary>
        private bool _isReapplying;

        #endregion

        #region [ Injected Properties ]

        /// <summary>
        /// Provides the load, save and reapply-enqueue calls. Each call is keyed by the inherited
        /// UserId.
        /// </summary>
        [Inject]
        protected IHostedOrganizationPoliciesController PoliciesController { get; set; }

        /// <summary>
        /// Typed on FormBase&lt;PolicyUiBase&gt; rather than on this component. Here it supplies
        /// only the loading-failure message key.
        /// </summary>
        [Inject]
        private IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; }

        /// <summary>
        /// Each localizer below is typed on the enum whose labels it resolves. The dropdown
        /// properties index them by the enum member's name.
        /// </summary>
        [Inject]
        private IStringLocalizer<Microsoft365SecurityAntiMalwarePolicyFileTypeActionUi> LocAntiMalwarePolicyFileTypeAction { get; set; }
        [Inject] private IStringLocalizer<Microsoft365SecurityAntiPhishThresholdLevelUi> LocPhishThresholdLevel { get; set; }
        [Inject] private IStringLocalizer<Microsoft365SecurityAntiPhishAuthenticationFailActionUi> LocAuthenticationFailAction { get; set; }
        [Inject] private IStringLocalizer<Microsoft365SecurityAntiPhishDmarcQuarantineActionUi> LocDmarcQuarantineAction { get; set; }
        [Inject] private IStringLocalizer<Microsoft365SecurityAntiPhishDmarcRejectActionUi> LocDmarcRejectAction { get; set; }
        [Inject] private IStringLocalizer<Microsoft365SecurityAntiPhishImpersonationProtectionStateUi> LocImpersonationProtectionState { get; set; }
        [Inject] private IStringLocalizer<Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi> LocMailboxIntelligenceProtectionAction { get; set; }
        [Inject] private IStringLocalizer<Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi> LocTargetedDomainProtectionAction { get; set; }
        [Inject] private IStringLocalizer<Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi> LocTargetedUserProtectionAction { get; set; }
        [Inject] private IStringLocalizer<Microsoft365SecurityAntiSpamSpamActionUi> LocAntiSpamSpamAction { get; set; }
        [Inject] private IStringLocalizer<Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi> LocAntiSpamHighConfidenceSpamAction { get; set; }
        [Inject] private IStringLocalizer<Microsoft365SecurityAntiSpamPhishSpamActionUi> LocAntiSpamPhishSpamAction { get; set; }
        [Inject] private IStringLocalizer<Microsoft365SecurityAntiSpamBulkSpamActionUi> LocAntiSpamBulkSpamAction { get; set; }
        [Inject] private IStringLocalizer<Microsoft365SecurityAntiSpamHighConfidencePhishActionUi> LocAntiSpamHighConfidencePhishAction { get; set; }
        [Inject] private IStringLocalizer<Microsoft365SecurityAntiSpamTestModeActionUi> LocAntiSpamTestModeAction { get; set; }
        [Inject] private IStringLocalizer<Microsoft365SecurityAntiSpamFilteringOptionUi> LocAntiSpamFilteringOption { get; set; }
        /// <summary>
        /// Passed to JsHelper and ErrorHelper for the confirmation dialog and the success and error
        /// toasts.
        /// </summary>
        [Inject] private IJSRuntime JS { get; set; }
        #endregion

        #region [ Protected Methods ]
        /// <summary>
        /// IsLoading is raised before the fetch so the component can show a loading state. Model is
        /// assigned before base.OnInitializedAsync runs, so base initialization sees the loaded
        /// policy. If the fetch throws, the base call is skipped and a toast with the localized
        /// loading-failed message is shown. The finally block clears IsLoading in every case.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            IsLoading = true;
            try
            {
                Model = await PoliciesController.GetGlobalExchangeOnlineSecurityPolicy(UserId);

                await base.OnInitializedAsync();
            }
            catch (System.Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, Loc["Message_SettingsLoadingFailed"]);
            }
            finally
            {
                IsLoading = false;
            }
        }


        /// <summary>
        /// Sends the current Model and receives the saved copy back. Exceptions are not caught here
        /// and pass to the caller. When SaveAndExit is false, Model is replaced with the returned
        /// copy, so further edits start from what the save returned. When it is true, Model is left
        /// as edited.
        /// </summary>
        protected override async Task HandleSubmit()
        {
            var savedModel = await PoliciesController.SaveGlobalExchangeOnlineSecurityPolicy(UserId, Model);

            if (!_form.SaveAndExit)
            {
                Model = savedModel;
            }
        }

        #endregion

        #region [ Private Methods ]

        /// <summary>
        /// Asks for confirmation first; declining returns before any request is made or the flag
        /// changes. After the enqueue call returns, a success toast is shown with a timeout of
        /// 5000. Any exception from the enqueue or the toast is shown as an error toast with no
        /// custom message.
        /// </summary>
        private async Task ReapplyGlobalSpamFilteringPolicy()
        {
            if (!await JsHelper.Confirm(JS, LocalizationHelper.Localize<GlobalExchangeOnlineSecurityPolicy>(this, "Confirm_ReapplyGlobalSpamFilteringPolicy")))
            {
                return;
            }

            try
            {
                _isReapplying = true;
                await PoliciesController.EnqueueReapplyGlobalSpamFilteringPolicy(UserId);
                await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<GlobalExchangeOnlineSecurityPolicy>(this, "Success_ReapplyGlobalSpamFilteringPolicy"), timeout: 5000);
            }
            catch (System.Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                _isReapplying = false;
            }
        }

        #endregion

        #region [ Uis ]
        /// <summary>
        /// A SortedDictionary orders its entries by enum value, not by the order written here. The
        /// expression body builds a new dictionary on each access, with each label looked up by the
        /// member's ToString name. A duplicate key would make the collection initializer throw
        /// ArgumentException.
        /// </summary>
        private System.Collections.Generic.SortedDictionary<Microsoft365SecurityAntiMalwarePolicyFileTypeActionUi, string> FileTypeActionDictionary =>
            new System.Collections.Generic.SortedDictionary<Microsoft365SecurityAntiMalwarePolicyFileTypeActionUi, string>
            {
                { Microsoft365SecurityAntiMalwarePolicyFileTypeActionUi.AllowFile, LocAntiMalwarePolicyFileTypeAction[Microsoft365SecurityAntiMalwarePolicyFileTypeActionUi.AllowFile.ToString()] },
                { Microsoft365SecurityAntiMalwarePolicyFileTypeActionUi.RejectChunk, LocAntiMalwarePolicyFileTypeAction[Microsoft365SecurityAntiMalwarePolicyFileTypeActionUi.RejectChunk.ToString()] }
            };

        /// <summary>
        /// Unlike its neighbours this property is static, because its labels are the raw enum names
        /// from ToString and need no instance localizer. A new three-item array is still built on
        /// every read.
        /// </summary>
        private static DropdownItem<Microsoft365SecurityQuarantineTagUi>[] QuarantineTagDropdownItems =>
            new DropdownItem<Microsoft365SecurityQuarantineTagUi>[]
            {
                new(Microsoft365SecurityQuarantineTagUi.AdminOnlyAccessPolicy, Microsoft365SecurityQuarantineTagUi.AdminOnlyAccessPolicy.ToString()),
                new(Microsoft365SecurityQuarantineTagUi.DefaultFullAccessPolicy, Microsoft365SecurityQuarantineTagUi.DefaultFullAccessPolicy.ToString()),
                new(Microsoft365SecurityQuarantineTagUi.DefaultFullAccessWithNotificationPolicy, Microsoft365SecurityQuarantineTagUi.DefaultFullAccessWithNotificationPolicy.ToString())
        };

        /// <summary>
        /// Each entry pairs an enum value with a localizer lookup by a literal key, so the keys
        /// must match the resource names. With the standard resource-based localizer, a missing key
        /// yields the key text itself as the label. Four levels are offered, from Standard to
        /// MostAggressive.
        /// </summary>
        private DropdownItem<Microsoft365SecurityAntiPhishThresholdLevelUi>[] PhishThresholdLevelDropdownItems =>
            new DropdownItem<Microsoft365SecurityAntiPhishThresholdLevelUi>[]
            {
                new(Microsoft365SecurityAntiPhishThresholdLevelUi.Standard, LocPhishThresholdLevel["Standard"]),
                new(Microsoft365SecurityAntiPhishThresholdLevelUi.Aggressive, LocPhishThresholdLevel["Aggressive"]),
                new(Microsoft365SecurityAntiPhishThresholdLevelUi.MoreAggressive, LocPhishThresholdLevel["MoreAggressive"]),
                new(Microsoft365SecurityAntiPhishThresholdLevelUi.MostAggressive, LocPhishThresholdLevel["MostAggressive"])
            };

        /// <summary>
        /// Offers only two choices for authentication failure, MoveToJmf and Quarantine. The keys
        /// repeat the member names as literals, so renaming a member would not update its key.
        /// </summary>
        private DropdownItem<Microsoft365SecurityAntiPhishAuthenticationFailActionUi>[] AuthenticationFailActionDropdownItems =>
            new DropdownItem<Microsoft365SecurityAntiPhishAuthenticationFailActionUi>[]
            {
                new(Microsoft365SecurityAntiPhishAuthenticationFailActionUi.MoveToJmf, LocAuthenticationFailAction["MoveToJmf"]),
                new(Microsoft365SecurityAntiPhishAuthenticationFailActionUi.Quarantine, LocAuthenticationFailAction["Quarantine"])
            };

        /// <summary>
        /// Uses the same two choices as the authentication-fail list but resolves its labels
        /// through the DMARC quarantine localizer. Each list can therefore carry its own wording
        /// for the same action name.
        /// </summary>
        private DropdownItem<Microsoft365SecurityAntiPhishDmarcQuarantineActionUi>[] DmarcQuarantineActionDropdownItems =>
            new DropdownItem<Microsoft365SecurityAntiPhishDmarcQuarantineActionUi>[]
            {
                new(Microsoft365SecurityAntiPhishDmarcQuarantineActionUi.MoveToJmf, LocDmarcQuarantineAction["MoveToJmf"]),
                new(Microsoft365SecurityAntiPhishDmarcQuarantineActionUi.Quarantine, LocDmarcQuarantineAction["Quarantine"])
            };

        /// <summary>
        /// Unlike the quarantine list, the DMARC reject choices are Quarantine and Reject, with no
        /// MoveToJmf option.
        /// </summary>
        private DropdownItem<Microsoft365SecurityAntiPhishDmarcRejectActionUi>[] DmarcRejectActionDropdownItems =>
            new DropdownItem<Microsoft365SecurityAntiPhishDmarcRejectActionUi>[]
            {
                new(Microsoft365SecurityAntiPhishDmarcRejectActionUi.Quarantine, LocDmarcRejectAction["Quarantine"]),
                new(Microsoft365SecurityAntiPhishDmarcRejectActionUi.Reject, LocDmarcRejectAction["Reject"])
            };

        /// <summary>
        /// Offers three states: Automatic, Manual and Off.
        /// </summary>
        private DropdownItem<Microsoft365SecurityAntiPhishImpersonationProtectionStateUi>[] ImpersonationProtectionStateDropdownItems =>
            new DropdownItem<Microsoft365SecurityAntiPhishImpersonationProtectionStateUi>[]
            {
                new(Microsoft365SecurityAntiPhishImpersonationProtectionStateUi.Automatic, LocImpersonationProtectionState["Automatic"]),
                new(Microsoft365SecurityAntiPhishImpersonationProtectionStateUi.Manual, LocImpersonationProtectionState["Manual"]),
                new(Microsoft365SecurityAntiPhishImpersonationProtectionStateUi.Off, LocImpersonationProtectionState["Off"])
            };

        /// <summary>
        /// Offers six actions, from NoAction to Redirect. The list of values and keys is identical
        /// to the targeted-domain list below, but the labels come from a separate localizer.
        /// </summary>
        private DropdownItem<Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi>[] MailboxIntelligenceProtectionActionDropdownItems =>
            new DropdownItem<Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi>[]
            {
                new(Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi.NoAction, LocMailboxIntelligenceProtectionAction["NoAction"]),
                new(Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi.BccMessage, LocMailboxIntelligenceProtectionAction["BccMessage"]),
                new(Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi.Delete, LocMailboxIntelligenceProtectionAction["Delete"]),
                new(Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi.MoveToJmf, LocMailboxIntelligenceProtectionAction["MoveToJmf"]),
                new(Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi.Quarantine, LocMailboxIntelligenceProtectionAction["Quarantine"]),
                new(Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi.Redirect, LocMailboxIntelligenceProtectionAction["Redirect"])
            };

        /// <summary>
        /// Mirrors the mailbox-intelligence action list entry for entry but uses its own enum and
        /// localizer. Adding an action to one list does not add it to the other.
        /// </summary>
        private DropdownItem<Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi>[] TargetedDomainProtectionActionDropdownItems =>
            new DropdownItem<Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi>[]
            {
                new(Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi.NoAction, LocTargetedDomainProtectionAction["NoAction"]),
                new(Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi.BccMessage, LocTargetedDomainProtectionAction["BccMessage"]),
                new(Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi.Delete, LocTargetedDomainProtectionAction["Delete"]),
                new(Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi.MoveToJmf, LocTargetedDomainProtectionAction["MoveToJmf"]),
                new(Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi.Quarantine, LocTargetedDomainProtectionAction["Quarantine"]),
                new(Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi.Redirect, LocTargetedDomainProtectionAction["Redirect"])
            };
        #endregion
    }
}

/*
 * Backs a Blazor page listing Exchange mailbox rules, either for one organization when OrgItemId
 * is set or for the global scope. On initialization it loads the organization's rule count, the
 * package's rule quota and the global rule count, and the first two decide whether the add button
 * is disabled. Each rule action first asks for confirmation through a JavaScript dialog, then runs
 * its server call through the cascaded BackgroundActions with localized start, success and error
 * messages. Apply-to-all and remove-from-all go to the Exchange Online controller or the mailbox
 * rules controller depending on IsExchangeOnline, and exceptions are shown as toasts instead of
 * propagating.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.MailboxRules
{
    public partial class MailboxRules : ComponentBase
    {
        [Parameter] public int? OrgItemId { get; set; }

        [Parameter] public int? PackageId { get; set; }

        [CascadingParameter] private BackgroundActions BackgroundActions { get; set; }

        [Parameter] public Control Control { get; set; }

        [Parameter] public Control AddControl { get; set; }

        [Parameter] public Control EditControl { get; set; }

        [Parameter] public bool IsExchangeOnline { get; set; }

        [Inject] private IJSRuntime Js { get; set; }

        [Inject] private IMailboxRulesController MailboxRulesController { get; set; }

        [Inject] private IExchangeOnlineMailboxController ExchangeOnlineController { get; set; }

        [Inject] private IExchangeServerMailboxController Controller { get; set; }

        /// <summary>
        /// Stays 0 when OrgItemId is null or loading fails; it is only compared against the quota
        /// in IsAddButtonDisabled.
        /// </summary>
        private int _totalOrgRules;
        private int _totalGlobalRules;
        /// <summary>
        /// Stays null without a PackageId or when the quota call throws, which keeps the add button
        /// enabled.
        /// </summary>
        private QuotaValueInfoUi _rulesQuota;

        // Table
        private SimpleTable<ExchangeMailboxRuleUi> _table;

        /// <summary>
        /// The three loads run one after another inside a single try, so a failure skips the later
        /// ones; for example, a failing organization count leaves _rulesQuota null and
        /// _totalGlobalRules 0.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                if (OrgItemId.HasValue)
                {
                    _totalOrgRules = await MailboxRulesController.GetExchangeMailboxOrgRulesCount(OrgItemId.Value);
                }

                if (PackageId.HasValue)
                {
                    _rulesQuota = await Controller.GetMailboxRulesQuota(PackageId.Value);
                }

                _totalGlobalRules = await MailboxRulesController.GetExchangeMailboxGlobalRulesCount();
            }
            catch (Exception ex)
            {
                // The page still renders after the toast, using whatever values were loaded before
                // the failure.
                await ErrorHelper.ToastError(Js, ex);
            }
        }

        private async Task<ExchangeMailboxRuleUi[]> LoadMailboxRules()
        {
            // The nullable OrgItemId is passed unchanged, so the same loader serves both the
            // organization and the global page.
            return await MailboxRulesController.GetExchangeMailboxRules(OrgItemId);
        }

        private async Task ApplyToAllActionAsync(ExchangeMailboxRuleUi mailboxRule)
        {
            if (await JsHelper.Confirm(Js, LocalizationHelper.Localize<MailboxRules>(this, "Confirm.ApplyAll")))
            {
                // This check runs after the confirmation, so the user is still asked when there is
                // no organization, and the action is then dropped without any message.
                if (!OrgItemId.HasValue)
                {
                    return;
                }

                try
                {
                    // The Exchange Online call needs a non-null id, hence OrgItemId.Value, plus a
                    // flag that is true when the rule has no ItemId, the same condition
                    // GetEditPage uses to mark a rule as global. Unlike deletion, the table is not
                    // reloaded afterwards.
                    await BackgroundActions.RunActionAsync(
                        () => !IsExchangeOnline
                            ? MailboxRulesController.MailboxRuleApplyToAll(mailboxRule.MailboxRuleId,
                                OrgItemId)
                            : ExchangeOnlineController.ExchangeOnlineMailboxRuleApplyToAll(
                                mailboxRule.MailboxRuleId,
                                OrgItemId.Value, !mailboxRule.ItemId.HasValue),
                        LocalizationHelper.Localize<MailboxRules>(this, "Init.ApplyAll"),
                        LocalizationHelper.Localize<MailboxRules>(this, "Success.ApplyAll"),
                        LocalizationHelper.Localize<MailboxRules>(this, "Error.ApplyAll"));
                }
                catch (Exception ex)
                {
                    await ErrorHelper.ToastError(Js, ex);
                }
            }
        }

        private async Task RemoveFromAllActionAsync(ExchangeMailboxRuleUi mailboxRule)
        {
            if (await JsHelper.Confirm(Js, LocalizationHelper.Localize<MailboxRules>(this, "Confirm.RemoveAll")))
            {
                if (!OrgItemId.HasValue)
                {
                    return;
                }

                try
                {
                    // Same routing as apply-to-all: a rule without an ItemId is flagged as global
                    // for Exchange Online, and the table is not reloaded.
                    await BackgroundActions.RunActionAsync(() => !IsExchangeOnline
                            ? MailboxRulesController.MailboxRuleRemoveFromAll(mailboxRule.MailboxRuleId, OrgItemId)
                            : ExchangeOnlineController.ExchangeOnlineMailboxRuleRemoveFromAll(mailboxRule.MailboxRuleId,
                                OrgItemId.Value, !mailboxRule.ItemId.HasValue),
                        LocalizationHelper.Localize<MailboxRules>(this, "Init.RemoveAll"),
                        LocalizationHelper.Localize<MailboxRules>(this, "Success.RemoveAll"),
                        LocalizationHelper.Localize<MailboxRules>(this, "Error.RemoveAll"));
                }
                catch (Exception ex)
                {
                    await ErrorHelper.ToastError(Js, ex);
                }
            }
        }

        /// <summary>
        /// There is no organization check because deletion needs only the rule id, so it also works
        /// on the global page.
        /// </summary>
        private async Task DeleteRuleActionAsync(ExchangeMailboxRuleUi mailboxRule)
        {
            if (await JsHelper.Confirm(Js, LocalizationHelper.Localize<MailboxRules>(this, "Confirm.DeleteRule")))
            {
                try
                {
                    await BackgroundActions.RunActionAsync(() =>
                            MailboxRulesController.DeleteExchangeMailboxRule(mailboxRule.MailboxRuleId),
                        LocalizationHelper.Localize<MailboxRules>(this, "Init.DeleteRule"),
                        LocalizationHelper.Localize<MailboxRules>(this, "Success.DeleteRule"),
                        LocalizationHelper.Localize<MailboxRules>(this, "Error.DeleteRule"));

                    // Reload happens only when RunActionAsync returns without throwing; _table is
                    // null until the component reference has been assigned.
                    if (_table != null)
                    {
                        await _table.Reload();
                    }
                }
                catch (Exception ex)
                {
                    await ErrorHelper.ToastError(Js, ex);
                }
            }
        }

        private string GetEditPage(ExchangeMailboxRuleUi context)
        {
            // The rule id is formatted with the invariant culture so the query string does not
            // depend on the user's locale; IsGlobalMailboxRule becomes "True" or "False".
            return UrlInfo.BuildUrl(EditControl, null, PackageId, OrgItemId,
                new QueryParams
                {
                    {
                        QueryParam.Id, context.MailboxRuleId.ToString(CultureInfo.InvariantCulture)
                    },
                    {
                        QueryParam.IsGlobalMailboxRule, (!context.ItemId.HasValue).ToString(CultureInfo.InvariantCulture)
                    },
                });
        }

        private bool IsAddButtonDisabled()
        {
            // For example, an allocation of 5 with 5 organization rules disables the button (5 <=
            // 5), while 4 rules keep it enabled. An allocation of -1 means unlimited and never
            // disables it. On the global page, with no OrgItemId, this check never disables the
            // button.
            return OrgItemId.HasValue // Organization mailbox rules page
                   && _rulesQuota != null // Quota of packages must exists
                   && _rulesQuota.QuotaAllocatedValue != -1 // Not unlimited
                   && _rulesQuota.QuotaAllocatedValue <=
                   _totalOrgRules; // Quota used by organization with more or equals than the allocated on the packages
        }
    }
}

/*
 * Serves the web portal's HTTP API for Exchange mailboxes in a hosted organization: disclaimers,
 * mailbox types and plans, statistics, general settings, per-mailbox rules, email addresses, mail
 * flow, permissions, out-of-office, setup instructions, mobile devices and members. Nearly every
 * action takes its arguments and passes them unchanged to one of three injected services, then
 * returns that service's result. Disclaimer, statistics, account and settings work goes to the
 * mailbox service, rule work to the rules service, and per-mailbox settings and devices to the
 * settings service. The one exception reads organization disclaimer settings straight from the
 * proxy layer and maps them to a UI model itself.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using ExchangeDisclaimerSettings = TalleRex.Providers.Base.HostedSolution.ExchangeDisclaimerSettings;
using ExchangeDisclaimerSettingsUi = TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.ExchangeDisclaimerSettingsUi;
using ExchangeDisclaimerUi = TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.ExchangeDisclaimerUi;
using ExchangeDisclaimerUsersUi = TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.ExchangeDisclaimerUsersUi;
using ExchangeMailboxRuleInstanceUi = TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.ExchangeMailboxRuleInstanceUi;
using ExchangeMailboxRuleUi = TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules.ExchangeMailboxRuleUi;
using ExchangeMailboxSettingsUi = TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.ExchangeMailboxSettingsUi;
using ExchangeMailboxStatsUi = TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.ExchangeMailboxStatsUi;
using MailboxMailFlowUi = TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.MailboxMailFlowUi;
using MailboxMembersUi = TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.MailboxMembersUi;
using MailboxMessageClassificationUi = TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules.MailboxrRuleMessageClassificationUi;
using MailboxOutOfOfficeUi = TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.MailboxOutOfOfficeUi;
using MailboxPermissionsUi = TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.MailboxPermissionsUi;
using MailboxSetupInstructionsUi = TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.MailboxSetupInstructionsUi;
using MobileDeviceUi = TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.MobileDeviceUi;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeServer
{
    /// <summary>
    /// [Authorize] rejects unauthenticated requests before any action runs. The [action] route
    /// token makes the URL end in the method name, so renaming a method changes its endpoint.
    /// </summary>
    [Authorize]
    [Route("api/Organizations/ExchangeServer/[controller]/[action]")]
    [ApiController]
    public class ExchangeServerMailboxController : ControllerBaseExt, TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer.IExchangeServerMailboxController
    {
        /// <summary>
        /// The class only reads these three service references and forwards calls to them; the
        /// services do the work.
        /// </summary>
        private readonly Services.Organizations.ExchangeServer.ExchangeMailboxService _exchangeMailboxService;
        private readonly ExchangeMailboxSettingsService _settingsService;
        private readonly Services.Organizations.ExchangeServer.ExchangeMailboxRulesService _rulesService;

        /// <summary>
        /// The service instances come from dependency injection. The proxies and authorizedUser are
        /// handed to ControllerBaseExt rather than stored here.
        /// </summary>
        public ExchangeServerMailboxController(
            IProxyProvider proxies,
            AuthorizedUserProvider authorizedUser,
            Services.Organizations.ExchangeServer.ExchangeMailboxService exchangeMailboxService,
            Services.Organizations.ExchangeServer.ExchangeMailboxRulesService rulesService,
            ExchangeMailboxSettingsService settingsService)
            : base(proxies, authorizedUser)
        {
            _exchangeMailboxService = exchangeMailboxService;
            _rulesService = rulesService;
            _settingsService = settingsService;
        }

        /// <summary>
        /// Retrives all mailbox types.
        /// </summary>
        /// <param name="packageId">Package id</param>
        /// <returns>Exchange mailbox types</returns>
        [HttpPost]
        public async Task<ExchangeAccountType[]> GetExchangeMailboxTypes(int packageId)
            => await _exchangeMailboxService.GetExchangeMailboxTypes(packageId);

        /// <summary>
        /// Keyed by orgItemId, the organization item, unlike the packageId-keyed type and quota
        /// queries around it.
        /// </summary>
        [HttpPost]
        public async Task<OrganizationStatisticsUi> GetExchangeServerStatisticsByOrganization(int orgItemId)
            => await _exchangeMailboxService.GetExchangeServerStatisticsByOrganization(orgItemId);

        [HttpPost]
        public async Task<QuotaValueInfoUi> GetMailboxRulesQuota(int packageId)
            => await _exchangeMailboxService.GetMailboxRulesQuota(packageId);

        [HttpPost]
        public async Task<ExchangeDisclaimerSettingsUi> GetOrganizationEmailDisclaimerSettings(int orgItemId)
        {
            // Fetches the provider-layer settings object through the organizations proxy, without
            // going through a service.
            ExchangeDisclaimerSettings ret = await Proxies.Organizations.GetOrganizationEmailDisclaimerSettingsAsync(orgItemId);

            // Maps the provider type to the UI DTO, so the provider type itself never reaches the
            // response body.
            return Mapper.WebMapper.ToExchangeDisclaimerSettingsUi(ret);

        }

        [HttpPost]
        public async Task<ExchangeDisclaimerUi[]> GetDisclaimers(int orgItemId)
            => await _exchangeMailboxService.GetDisclaimers(orgItemId);

        /// <summary>
        /// The exchangeOnline flag is passed through untouched. Create and update take the same
        /// flag, while GetDisclaimer and GetDisclaimers do not.
        /// </summary>
        [HttpPost]
        public async Task DeleteDisclaimer(int orgItemId, int disclaimerId, bool exchangeOnline)
            => await _exchangeMailboxService.DeleteDisclaimer(orgItemId, disclaimerId, exchangeOnline);

        [HttpPost]
        public async Task<ExchangeDisclaimerUi> GetDisclaimer(int orgItemId, int disclaimerId)
            => await _exchangeMailboxService.GetDisclaimer(orgItemId, disclaimerId);

        [HttpPost]
        public async Task CreateDisclaimer(int orgItemId, ExchangeDisclaimerUi model, bool exchangeOnline)
            => await _exchangeMailboxService.CreateDisclaimer(orgItemId, model, exchangeOnline);

        [HttpPost]
        public async Task UpdateDisclaimer(int orgItemId, ExchangeDisclaimerUi model, bool exchangeOnline)
            => await _exchangeMailboxService.UpdateDisclaimer(orgItemId, model, exchangeOnline);

        /// <summary>
        /// Takes no separate ids, so the organization and disclaimer scope must travel inside the
        /// model.
        /// </summary>
        [HttpPost]
        public async Task UpdateDisclaimerUsers(ExchangeDisclaimerUsersUi model)
        {
            // A Task-only action yields an empty success response once the awaited call completes;
            // any exception from the service propagates to the pipeline instead.
            await _exchangeMailboxService.UpdateDisclaimerUsers(model);
        }

        [HttpPost]
        public async Task<ExchangeAccountUi[]> GetExchangeMailboxes(int orgItemId)
            => await _exchangeMailboxService.GetExchangeMailboxes(orgItemId);

        /// <summary>
        /// Needs packageId in addition to the organization and account; SaveSettings later takes
        /// the same three ids with the edited model.
        /// </summary>
        [HttpPost]
        public async Task<ExchangeMailboxSettingsUi> GetMailboxGeneralSettings(int orgItemId, int accountId, int packageId)
            => await _exchangeMailboxService.GetMailboxGeneralSettings(orgItemId, accountId, packageId);

        [HttpPost]
        public async Task<ExchangeAccountUi> GetExchangeAccount(int orgItemId, int accountId)
            => await _exchangeMailboxService.GetExchangeAccount(orgItemId, accountId);

        /// <summary>
        /// Applies one accountType to every id in accountIds. Handling of an empty or duplicated
        /// array is left to the service.
        /// </summary>
        [HttpPost]
        public async Task SetMailboxTypeForMultipleUsers(int orgItemId, int[] accountIds, ExchangeAccountType accountType)
            => await _exchangeMailboxService.SetMailboxTypeForMultipleUsers(orgItemId, accountIds, accountType);

        [HttpPost]
        public async Task<ExchangeMailboxPlanUi> GetMailboxPlanById(int orgItemId, int planId)
            => await _exchangeMailboxService.GetMailboxPlanById(orgItemId, planId);

        [HttpPost]
        public async Task<ExchangeMailboxStatsUi> GetExchangeStatistics(int orgItemId, int accountId)
            => await _exchangeMailboxService.GetExchangeStatistics(orgItemId, accountId);

        [HttpPost]
        public async Task SaveSettings(int orgItemId, int accountId, int packageId, ExchangeMailboxSettingsUi model)
            => await _exchangeMailboxService.SaveSettings(orgItemId, accountId, packageId, model);

        /// <summary>
        /// The rule actions are keyed by mailboxId rather than orgItemId. Rules not yet attached
        /// are named by int ruleIds, and instances already on the mailbox by string identities.
        /// </summary>
        [HttpPost]
        public async Task<ExchangeMailboxRuleInstanceUi[]> GetMailboxAssociatedRules(int mailboxId)
            => await _rulesService.GetMailboxAssociatedRules(mailboxId);

        /// <summary>
        /// Classifications are looked up per organization, not per mailbox like the neighbouring
        /// rule actions.
        /// </summary>
        [HttpPost]
        public async Task<MailboxMessageClassificationUi[]> GetMessageClassifications(int orgItemId)
            => await _rulesService.GetMessageClassifications(orgItemId);

        [HttpPost]
        public async Task CreateRuleInstance(int mailboxId, ExchangeMailboxRuleUi model)
            => await _rulesService.CreateRuleInstance(mailboxId, model);

        [HttpPost]
        public async Task UpdateRuleInstance(int mailboxId, string identity, ExchangeMailboxRuleUi model)
            => await _rulesService.UpdateRuleInstance(mailboxId, identity, model);

        [HttpPost]
        public async Task AssociateMailboxRules(int mailboxId, int[] ruleIds)
            => await _rulesService.AssociateMailboxRules(mailboxId, ruleIds);

        [HttpPost]
        public async Task DissociateMailboxRules(int mailboxId, string[] identities)
            => await _rulesService.DissociateMailboxRules(mailboxId, identities);

        /// <summary>
        /// The single moveUp flag chooses the direction of one step for the rule with that
        /// identity.
        /// </summary>
        [HttpPost]
        public async Task MoveRule(int mailboxId, string identity, bool moveUp)
            => await _rulesService.MoveRule(mailboxId, identity, moveUp);

        [HttpPost]
        public async Task EnableRules(int mailboxId, string[] identities)
            => await _rulesService.EnableRules(mailboxId, identities);

        [HttpPost]
        public async Task DisableRules(int mailboxId, string[] identities)
            => await _rulesService.DisableRules(mailboxId, identities);

        [HttpPost]
        public async Task<ExchangeMailboxRuleUi> GetRuleInstance(int mailboxId, string identity)
            => await _rulesService.GetRuleInstance(mailboxId, identity);

        /// <summary>
        /// From here to the end, settings actions take orgItemId plus mailboxId and hand both to
        /// the settings service. Address strings are not checked in this class.
        /// </summary>
        [HttpPost]
        public async Task<ExchangeEmailAddressUi[]> GetMailboxEmailAddresses(int orgItemId, int mailboxId)
            => await _settingsService.GetMailboxEmailAddresses(orgItemId, mailboxId);

        [HttpPost]
        public async Task SetPrimaryEmailAddress(int orgItemId, int mailboxId, string address)
            => await _settingsService.SetPrimaryEmailAddress(orgItemId, mailboxId, address);

        [HttpPost]
        public async Task AddEmailAddress(int orgItemId, int mailboxId, string address)
            => await _settingsService.AddEmailAddress(orgItemId, mailboxId, address);

        [HttpPost]
        public async Task DeleteEmailAddresses(int orgItemId, int mailboxId, string[] addresses)
            => await _settingsService.DeleteEmailAddresses(orgItemId, mailboxId, addresses);

        /// <summary>
        /// This distribution-list address deletion is reached through the mailbox controller but is
        /// routed to the same settings service.
        /// </summary>
        [HttpPost]
        public async Task DeleteDistributionListEmailAddresses(int orgItemId, int mailboxId, string[] addresses)
            => await _settingsService.DeleteDistributionListEmailAddresses(orgItemId, mailboxId, addresses);

        [HttpPost]
        public async Task<MailboxMailFlowUi> GetMailboxMailFlowSettings(int orgItemId, int mailboxId)
            => await _settingsService.GetMailboxMailFlowSettings(orgItemId, mailboxId);

        [HttpPost]
        public async Task UpdateMailboxMailFlowSettings(int orgItemId, int mailboxId, MailboxMailFlowUi model)
            => await _settingsService.UpdateMailboxMailFlowSettings(orgItemId, mailboxId, model);

        [HttpPost]
        public async Task<MailboxPermissionsUi> GetMailboxPermissions(int orgItemId, int mailboxId)
            => await _settingsService.GetMailboxPermissions(orgItemId, mailboxId);

        [HttpPost]
        public async Task UpdateMailboxPermissions(int orgItemId, int mailboxId, MailboxPermissionsUi model)
            => await _settingsService.UpdateMailboxPermissions(orgItemId, mailboxId, model);

        [HttpPost]
        public async Task<MailboxOutOfOfficeUi> GetMailboxOutOfOfficeSettings(int orgItemId, int mailboxId)
            => await _settingsService.GetMailboxOutOfOfficeSettings(orgItemId, mailboxId);

        [HttpPost]
        public async Task UpdateMailboxOutOfOfficeSettings(int orgItemId, int mailboxId, MailboxOutOfOfficeUi model)
            => await _settingsService.UpdateMailboxOutOfOfficeSettings(orgItemId, mailboxId, model);

        /// <summary>
        /// Getting setup instructions needs packageId, while sending them needs only the
        /// organization, the mailbox and the model.
        /// </summary>
        [HttpPost]
        public async Task<MailboxSetupInstructionsUi> GetMailboxSetupInstructions(int orgItemId, int packageId, int mailboxId)
            => await _settingsService.GetMailboxSetupInstructions(orgItemId, packageId, mailboxId);

        [HttpPost]
        public async Task SendMailboxSetupInstructions(int orgItemId, int mailboxId, MailboxSetupInstructionsUi model)
            => await _settingsService.SendMailboxSetupInstructions(orgItemId, mailboxId, model);

        [HttpPost]
        public async Task<MobileDeviceUi[]> GetMobileDevices(int orgItemId, int mailboxId)
            => await _settingsService.GetMobileDevices(orgItemId, mailboxId);

        /// <summary>
        /// Device actions identify a device by its string deviceId within the organization; no
        /// mailboxId is required after the device list has been read.
        /// </summary>
        [HttpPost]
        public async Task<MobileDeviceUi> GetMobileDevice(int orgItemId, string deviceId)
            => await _settingsService.GetMobileDevice(orgItemId, deviceId);

        [HttpPost]
        public async Task RemoveDevice(int orgItemId, string deviceId)
            => await _settingsService.RemoveDevice(orgItemId, deviceId);

        [HttpPost]
        public async Task WipeDataFromDevice(int orgItemId, string deviceId)
            => await _settingsService.WipeDataFromDevice(orgItemId, deviceId);

        [HttpPost]
        public async Task CancelRemoteWipeRequest(int orgItemId, string deviceId)
            => await _settingsService.CancelRemoteWipeRequest(orgItemId, deviceId);

        /// <summary>
        /// As with setup instructions, the read takes packageId but the matching update does not.
        /// </summary>
        [HttpPost]
        public async Task<MailboxMembersUi> GetMailboxMembers(int orgItemId, int packageId, int mailboxId)
            => await _settingsService.GetMailboxMembers(orgItemId, packageId, mailboxId);

        [HttpPost]
        public async Task UpdateMailboxMembers(int orgItemId, int mailboxId, MailboxMembersUi model)
            => await _settingsService.UpdateMailboxMembers(orgItemId, mailboxId, model);

        /// <summary>
        /// Unlike the direct proxy read above, this write goes through the mailbox service. The
        /// updateAccountsWithoutDisclaimer flag is forwarded as given.
        /// </summary>
        [HttpPost]
        public async Task UpdateOrganizationDisclaimerSettings(int orgItemId, ExchangeDisclaimerSettingsUi settings, bool updateAccountsWithoutDisclaimer)
            => await _exchangeMailboxService.UpdateOrganizationDisclaimerSettings(orgItemId, settings, updateAccountsWithoutDisclaimer);
    }
}

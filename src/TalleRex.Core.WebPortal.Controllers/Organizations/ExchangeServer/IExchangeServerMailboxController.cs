namespace TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer
{

    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
    using TalleRex.Core.WebPortal.Dto.Packages;
    using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;

    /// <summary>
    /// Actions of the WebPortal server's ExchangeServerMailboxController, called by the client through its proxy.
    /// </summary>
    public interface IExchangeServerMailboxController
    {
        Task<ExchangeAccountType[]> GetExchangeMailboxTypes(int packageId);

        Task<OrganizationStatisticsUi> GetExchangeServerStatisticsByOrganization(int orgItemId);

        Task<QuotaValueInfoUi> GetMailboxRulesQuota(int packageId);

        Task<ExchangeDisclaimerUi[]> GetDisclaimers(int orgItemId);

        Task<ExchangeDisclaimerSettingsUi> GetOrganizationEmailDisclaimerSettings(int orgItemId);

        Task DeleteDisclaimer(int orgItemId, int disclaimerId, bool exchangeOnline);

        Task<ExchangeDisclaimerUi> GetDisclaimer(int orgItemId, int disclaimerId);

        Task CreateDisclaimer(int orgItemId, ExchangeDisclaimerUi model, bool exchangeOnline);

        Task UpdateDisclaimer(int orgItemId, ExchangeDisclaimerUi model, bool exchangeOnline);

        Task<ExchangeMailboxSettingsUi> GetMailboxGeneralSettings(int orgItemId, int accountId, int packageId);

        Task<ExchangeAccountUi> GetExchangeAccount(int orgItemId, int accountId);

        Task SetMailboxTypeForMultipleUsers(int orgItemId, int[] accountIds, ExchangeAccountType accountType);

        Task<ExchangeMailboxPlanUi> GetMailboxPlanById(int orgItemId, int planId);

        Task<ExchangeMailboxStatsUi> GetExchangeStatistics(int orgItemId, int accountId);

        Task SaveSettings(int orgItemId, int accountId, int packageId, ExchangeMailboxSettingsUi model);

        Task<ExchangeEmailAddressUi[]> GetMailboxEmailAddresses(int orgItemId, int mailboxId);

        Task<ExchangeMailboxRuleInstanceUi[]> GetMailboxAssociatedRules(int mailboxId);

        Task<MailboxrRuleMessageClassificationUi[]> GetMessageClassifications(int orgItemId);

        Task CreateRuleInstance(int mailboxId, ExchangeMailboxRuleUi model);

        Task UpdateRuleInstance(int mailboxId, string identity, ExchangeMailboxRuleUi model);

        Task AssociateMailboxRules(int mailboxId, int[] ruleIds);

        Task DissociateMailboxRules(int mailboxId, string[] identities);

        Task MoveRule(int mailboxId, string identity, bool moveUp);

        Task EnableRules(int mailboxId, string[] identities);

        Task DisableRules(int mailboxId, string[] identities);

        Task<ExchangeMailboxRuleUi> GetRuleInstance(int mailboxId, string identity);

        Task SetPrimaryEmailAddress(int orgItemId, int mailboxId, string address);

        Task AddEmailAddress(int orgItemId, int mailboxId, string address);

        Task DeleteEmailAddresses(int orgItemId, int mailboxId, string[] addresses);

        Task DeleteDistributionListEmailAddresses(int orgItemId, int mailboxId, string[] addresses);

        Task<MailboxMailFlowUi> GetMailboxMailFlowSettings(int orgItemId, int mailboxId);

        Task UpdateMailboxMailFlowSettings(int orgItemId, int mailboxId, MailboxMailFlowUi model);

        Task<MailboxPermissionsUi> GetMailboxPermissions(int orgItemId, int mailboxId);

        Task UpdateMailboxPermissions(int orgItemId, int mailboxId, MailboxPermissionsUi model);

        Task<MailboxOutOfOfficeUi> GetMailboxOutOfOfficeSettings(int orgItemId, int mailboxId);

        Task UpdateMailboxOutOfOfficeSettings(int orgItemId, int mailboxId, MailboxOutOfOfficeUi model);

        Task<MailboxSetupInstructionsUi> GetMailboxSetupInstructions(int orgItemId, int packageId, int mailboxId);

        Task SendMailboxSetupInstructions(int orgItemId, int mailboxId, MailboxSetupInstructionsUi model);

        Task<MobileDeviceUi[]> GetMobileDevices(int orgItemId, int mailboxId);

        Task<MobileDeviceUi> GetMobileDevice(int orgItemId, string deviceId);

        Task RemoveDevice(int orgItemId, string deviceId);

        Task WipeDataFromDevice(int orgItemId, string deviceId);

        Task CancelRemoteWipeRequest(int orgItemId, string deviceId);

        Task<MailboxMembersUi> GetMailboxMembers(int orgItemId, int packageId, int mailboxId);

        Task UpdateMailboxMembers(int orgItemId, int mailboxId, MailboxMembersUi model);

        Task UpdateOrganizationDisclaimerSettings(int orgItemId, ExchangeDisclaimerSettingsUi settings, bool updateAccountsWithoutDisclaimer);

        Task UpdateDisclaimerUsers(ExchangeDisclaimerUsersUi model);

        Task<ExchangeAccountUi[]> GetExchangeMailboxes(int orgItemId);
    }
}

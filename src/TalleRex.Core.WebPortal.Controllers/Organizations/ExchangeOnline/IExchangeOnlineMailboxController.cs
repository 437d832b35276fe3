namespace TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline
{

    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

    /// <summary>
    /// Actions of the WebPortal server's ExchangeOnlineMailboxController, called by the client through its proxy.
    /// </summary>
    public interface IExchangeOnlineMailboxController
    {
        Task<EOMailboxRow[]> GetExchangeOnlineMailboxesPaged(EOMailboxTablePagedFilter filter, int packageId);

        Task<bool> MailboxEmailSecurityEnabled(int orgItemId, int packageId, string emailAddress);

        Task<bool> MailboxDailyJournalEmailEnabled(int orgItemId, int packageId, string emailAddress);

        Task<EOMailboxActionTypes[]> GetExchangeOnlineMailboxActions(int packageId);

        Task EnableArchiveForMultipleMailboxes(int orgItemId, int[] accountIds, bool enableAutoExpandingArchive);

        Task SetMailBoxSignatureByAccountName(int orgItemId, string userPrincipalName, int emailSignatureId);

        Task SetMailBoxSignaturesByAccountName(int orgItemId, string userPrincipalName, int emailSignatureId, int replySignatureId);

        Task<ExchangeAccountType[]> GetExchangeOnlineMailboxTypes(int packageId);

        Task SetMailboxTypeForMultipleUsers(int orgItemId, ExchangeAccountType accountType, ConvertMailboxOptions convertOptions);

        Task SetExtraOptionsForMultipleUsers(int orgItemId, ExchangeAccountType accountType, ConvertMailboxOptions convertOptions);

        Task<ExchangeMailboxPlanUi[]> GetExchangeMailboxPlans(int orgItemId, bool archiving);

        Task<ExchangeMailboxPlanUi> GetExchangeMailboxPlan(int orgItemId, int planId);

        Task<string> GetMailboxSignatureName(int orgItemId, int accountId);

        Task<ExchangeOnlineMailBoxFeaturesUi> GetMailboxFeatures(int orgItemId, int packageId, int accountId, string mailboxName);

        Task<ExchangeAccountUi> GetAccountByIdWithOnlineTypes(int orgItemId, int accountId);

        Task ExchangeOnlineMailboxRuleApplyToAll(int mailboxRuleId, int orgItemId, bool isExchangeGlobalRule);

        Task ExchangeOnlineMailboxRuleRemoveFromAll(int mailboxRuleId, int orgItemId, bool isExchangeGlobalRule);

        Task<int> GetExchangeMailboxGlobalRulesCount();

        Task<ExchangeOnlineMailboxRuleInstanceUi[]> GetExchangeOnlineMailboxAssociatedRules(int accountId);

        Task<ExchangeOnlineEmailAddressUi[]> GetMailboxEmailAddress(int orgItemId, string mailboxName);

        Task<bool> IsOnPremiseSyncEnabled(int orgItemId, int accountId);

        Task SaveMailBoxAddresses(int orgItemId, int accountId, string mailboxName, ExchangeOnlineEmailAddressUi[] model);

        Task<bool> CheckEmailAddressesAvailability(int orgItemId, ExchangeOnlineEmailAddressUi model);

        Task SaveMailboxFeatures(int orgItemId, int packageId, int accountId, string mailboxName, ExchangeOnlineMailBoxFeaturesUi model);

        Task<ExchangeOnlineMailboxOrganizationUi> GetMailboxOrganization(int orgItemId, string mailboxName);

        Task SaveMailboxOrganization(int orgItemId, string mailboxName, ExchangeOnlineMailboxOrganizationUi model);

        Task<ExchangeOnlineMailboxMailFlowUi> GetMailboxMailFlow(int orgItemId, string mailboxName);

        Task SetMailboxMailFlow(int orgItemId, string mailboxName, bool enableForwarding, ExchangeOnlineMailboxMailFlowUi model);

        Task<ExchangeOnlineAccountUi[]> GetAccounts(int orgItemId, ExchangeOnlineAccountOptions options);

        Task<ExchangeOnlineOutOfOfficeUi> GetMailboxOofSettings(int orgItemId, string mailboxName);

        Task SetMailboxOofSettings(int orgItemId, string mailboxName, ExchangeOnlineOutOfOfficeUi model);

        Task<ExchangeOnlineMailboxUsageUi> GetMailboxUsage(int orgItemId, string mailboxName);

        Task<ExchangeOnlineMailboxMailTipsUi> GetExchangeOnlineMailboxMailTip(int orgItemId, string mailboxName);

        Task SaveExchangeOnlineMailboxTip(int orgItemId, string mailboxName, ExchangeOnlineMailboxMailTipsUi model);

        Task<ExchangeOnlineMailboxDelegationUi> GetMailboxDelegation(int orgItemId, string mailboxName);

        Task SaveMailboxDelegation(int orgItemId, string mailboxName, ExchangeOnlineMailboxDelegationUi model);

        Task<ExchangeOnlineMailboxMemberOfUi> GetMailboxMemberOf(int orgItemId, string mailboxName);

        Task<ExchangeOnlineDistributionGroupTableItemUi[]> GetExchangeOnlineDistributionGroups(int orgItemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows);

        Task SaveMailboxMemberOf(int orgItemId, string mailboxName, ExchangeOnlineMailboxMemberOfUi model);

        Task<ExchangeOnlineMobileDeviceUi[]> GetMobileDevices(int orgItemId, string mailboxName);

        Task RemoveDevice(int orgItemId, string id);

        Task<ExchangeOnlineMobileDeviceUi> GetMobileDevice(int orgItemId, string deviceId);

        Task WipeDataFromDevice(int orgItemId, string deviceId);

        Task CancelRemoteWipeRequest(int orgItemId, string deviceId);

        Task StartManagedAssistant(int orgItemId, string name);

        Task<ExchangeOnlineMailboxUsageUi> GetMailboxUsageWithUsingOwnRunSpace(int orgItemId, string mailboxName);

        Task UpdateOrganizationDisclaimerSettings(int orgItemId, ExchangeDisclaimerSettingsUi settings, bool updateAccountsWithoutDisclaimer);

        Task UpdateDisclaimerUsers(ExchangeDisclaimerUsersUi model);

        Task<EOMailboxRow[]> GetExchangeOnlineMailboxes(int orgItemId);

        Task<ExchangeOnlineAccountUi[]> GetMailboxSendOfBehalfUsers(int itemId, string mailboxName, ExchangeOnlineAccountUi[] mailboxes);

        Task<ExchangeOnlineAccountUi[]> GetMailboxSendAsUsers(int itemId, string mailboxName, ExchangeOnlineAccountUi[] mailboxes);

        Task<ExchangeOnlineAccountUi[]> GetMailboxFullAccessUsers(int itemId, string mailboxName, ExchangeOnlineAccountUi[] mailboxes);

        Task<ExchangeOnlineAccountUi[]> GetMailboxCalendarAccessUsers(int itemId, string mailboxName, ExchangeOnlineAccountUi[] mailboxes);

        Task<ExchangeOnlineAccountUi[]> GetMailboxContactsAccessUsers(int itemId, string mailboxName, ExchangeOnlineAccountUi[] mailboxes);

        Task<ExchangeOnlineAccountUi[]> GetMailboxesByItemId(int itemId);
    }
}

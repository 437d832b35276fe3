namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization
{

    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
    using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;

    /// <summary>
    /// Actions of the WebPortal server's MailboxRulesController, called by the client through its proxy.
    /// </summary>
    public interface IMailboxRulesController
    {
        Task<ExchangeMailboxRuleUi[]?> GetExchangeMailboxRules(int? itemId);

        Task<ExchangeMailboxRuleUi?> GetExchangeMailboxRule(int? itemId, int mailboxRuleId);

        Task<ExchangeOnlineMailboxRuleUi?> GetExchangeOnlineMailboxRule(int? itemId, int mailboxRuleId, bool isGlobalRule);

        Task<int> AddExchangeMailboxRule(ExchangeMailboxRuleUi mailboxRule);

        Task UpdateExchangeMailboxRule(ExchangeMailboxRuleUi mailboxRule);

        Task DeleteExchangeMailboxRule(int mailboxRuleId);

        Task MailboxRuleApplyToAll(int ruleId, int? itemId);

        Task MailboxRuleRemoveFromAll(int ruleId, int? itemId);

        Task<MailboxrRuleMessageClassificationUi[]?> GetExchangeOnlineMessageClassification(int orgItemId);

        Task<ExchangeMailboxRuleUi?> GetExchangeOnlineMailboxRuleInstance(int accountId, string identity);

        Task<int> CreateExchangeOnlineMailboxRuleInstance(int accountId, ExchangeMailboxRuleUi model);

        Task<int> UpdateExchangeOnlineMailboxRuleInstance(int accountId, string identity, ExchangeMailboxRuleUi model);

        Task<int> AssociateExchangeOnlineMailboxRules(int accountId, ExchangeOnlineAssociateMailboxRuleModelUi[] model);

        Task DissociateExchangeOnlineMailboxRules(int accountId, string[] rules);

        Task MoveExchangeOnlineMailboxRule(int accountId, string identity, bool moveUp);

        Task EnableMailboxRules(int accountId, string[] identities);

        Task DisableMailboxRules(int accountId, string[] identities);

        Task<int> GetExchangeMailboxOrgRulesCount(int orgItemId);

        Task<int> GetExchangeMailboxGlobalRulesCount();
    }
}

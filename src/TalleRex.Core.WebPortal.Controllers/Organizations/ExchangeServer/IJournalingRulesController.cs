namespace TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

    /// <summary>
    /// Actions of the WebPortal server's JournalingRulesController, called by the client through its proxy.
    /// </summary>
    public interface IJournalingRulesController
    {
        Task<TablePagedDataUi<ExchangeAccountUi>> GetJournalingRulesPaged(int orgItemId, TableSearchPagedFilter filter);

        Task DeleteJournaligRule(int orgItemId, int ruleId);

        Task<int> CreateJournaligRule(int orgItemId, string displayName);

        Task<ExchangeJournalingRuleUi> GetJournaligRuleSettings(int orgItemId, int ruleId);

        Task UpdateJournalingRuleSettings(int orgItemId, int ruleId, ExchangeJournalingRuleUi model);
    }
}

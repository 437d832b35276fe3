namespace TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline
{

    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;

    /// <summary>
    /// Actions of the WebPortal server's ExchangeOnlineTransportRuleController, called by the client through its proxy.
    /// </summary>
    public interface IExchangeOnlineTransportRuleController
    {
        Task<List<ExchangeOnlineTransportRuleUi>> GetRules(int itemId);

        Task<ExchangeOnlineTransportRuleUi> GetRule(int itemId, string id);

        Task<ExchangeTransportRuleMinMaxPriorityUi> GetMinMaxPriority(int itemId);

        Task Create(int itemId, ExchangeOnlineTransportRuleUi rule);

        Task Update(int itemId, ExchangeOnlineTransportRuleUi rule);

        Task Delete(int itemId, string id);

        Task MoveUp(int itemId, string id);

        Task MoveDown(int itemId, string id);

        Task<List<GlobalExchangeOnlineTransportRuleTemplateUi>> GetGlobalTransportRuleTemplates();

        Task<List<GlobalExchangeOnlineTransportRuleTemplateForImportUi>> GetGlobalTransportRuleTemplatesForImport(int itemId);

        Task<GlobalExchangeOnlineTransportRuleTemplateUi> GetGlobalTransportRuleTemplate(int id);

        Task<int> AddGlobalTransportRuleTemplate(GlobalExchangeOnlineTransportRuleTemplateUi template);

        Task UpdateGlobalTransportRuleTemplate(GlobalExchangeOnlineTransportRuleTemplateUi template);

        Task DeleteGlobalTransportRuleTemplate(int id);

        Task<List<ImportGlobalTransportRuleResultItemUi>> ImportGlobalTransportRules(int itemId, int[] templateIds);
    }
}

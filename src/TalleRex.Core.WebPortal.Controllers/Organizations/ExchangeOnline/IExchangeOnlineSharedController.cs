namespace TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline
{
    using System.Threading;

    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Journaling;
    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Shared;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

    /// <summary>
    /// Actions of the WebPortal server's ExchangeOnlineSharedController, called by the client through its proxy.
    /// </summary>
    public interface IExchangeOnlineSharedController
    {
        Task<bool> IsExchangeOnlineExists(int packageId);

        Task<bool> CheckJournalingQuota(int packageId);

        Task<ExchangeAccountUi[]> GetAccounts(int orgItemId, ExchangeAccountType accountType);

        Task<int> GetExchangeAccountJournalingRuleId(int orgItemId, int accountId);

        Task<JournalingEmailRuleUi?> GetExchangeAccountJournalingRule(int orgItemId, int accountId);

        Task<bool> IsMailboxExists(int orgItemId, string identity);

        Task ClearExpiredItemsOfCache();

        Task<int> CountOfCachedRunspaceItems();

        Task<ExchangeOnlineOmeConfigurationUi[]> GetExchangeOnlineOmeConfiguration(int orgItemId);

        Task<ExchangeOnlineRmsTemplateUi[]> GetExchangeOnlineRmsTemplate(int orgItemId);

        Task<ExchangeOnlineOutboundConnectorUi[]> GetExchangeOnlineOutboundConnectors(int orgItemId);

        Task<ExchangeOnlineDataClassificationUi[]> GetDataClassification(int orgItemId);
    }
}

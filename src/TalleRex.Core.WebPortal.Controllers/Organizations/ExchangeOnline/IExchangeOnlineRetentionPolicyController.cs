namespace TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline
{

    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicy;
    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicyTag;

    /// <summary>
    /// Actions of the WebPortal server's ExchangeOnlineRetentionPolicyController, called by the client through its proxy.
    /// </summary>
    public interface IExchangeOnlineRetentionPolicyController
    {
        Task<List<ExchangeOnlineRetentionPolicyUi>> GetExchangeOnlineRetentionPoliciesPaged(RetentionPolicyTablePagedFilter filter);

        Task<ExchangeOnlineRetentionPolicyUi> GetRetentionPolicy(int? itemId, string id);

        Task Create(int? itemId, ExchangeOnlineRetentionPolicyUi newRetentionPolicy);

        Task Update(int? itemId, ExchangeOnlineRetentionPolicyUi updatedRetentionPolicy);

        Task Delete(int? itemId, string id);

        Task<List<ExchangeOnlineRetentionPolicyTagUi>> GetRetentionPolicyTags(RetentionPolicyTagFilter filter);
    }
}

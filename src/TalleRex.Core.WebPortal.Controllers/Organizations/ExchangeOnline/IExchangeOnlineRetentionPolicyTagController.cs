namespace TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline
{

    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicyTag;

    /// <summary>
    /// Actions of the WebPortal server's ExchangeOnlineRetentionPolicyTagController, called by the client through its proxy.
    /// </summary>
    public interface IExchangeOnlineRetentionPolicyTagController
    {
        Task<List<ExchangeOnlineRetentionPolicyTagUi>> GetExchangeOnlineRetentionPolicyTagsPaged(RetentionPolicyTagFilter filter);

        Task<ExchangeOnlineRetentionPolicyTagEdit> GetRetentionPolicyTag(int? itemId, string id);

        Task Create(int? itemId, ExchangeOnlineRetentionPolicyTagEdit newTag);

        Task Update(int? itemId, ExchangeOnlineRetentionPolicyTagEdit updatedTag);

        Task Delete(int? itemId, string id);
    }
}

namespace TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer
{

    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
    using TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy;

    /// <summary>
    /// Actions of the WebPortal server's RetentionPoliciesController, called by the client through its proxy.
    /// </summary>
    public interface IRetentionPoliciesController
    {
        Task CreateRetentionPolicyTag(int orgItemId, RetentionTagUi tag);

        Task<RetentionTagUi[]> GetRetentionPolicyTags(int orgItemId);

        Task UpdateRetentionPolicyTag(int orgItemId, RetentionTagUi tag);

        Task DeleteRetentionPolicyTag(int orgItemId, int tagId);

        Task<RetentionTagUi> GetRetentionPolicyTag(int orgItemId, int tagId);

        Task DeleteRetentionPolicy(int orgItemId, int planId);

        Task<RetentionPolicyUi> GetRetentionPolicy(int orgItemId, int planId);

        Task<RetentionPolicyTagUi[]> GetPolicyTags(int orgItemId);

        Task UpdateRetentionPolicy(int orgItemId, RetentionPolicyUi model);

        Task AddRetentionPolicy(int orgItemId, RetentionPolicyUi model);

        Task<RetentionPolicyUi[]> GetRetentionPolicies(int orgItemId);
    }
}

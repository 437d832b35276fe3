namespace TalleRex.Core.WebPortal.Controllers.Settings.Policies
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy;

    /// <summary>
    /// Actions of the WebPortal server's RetentionPolicyController, called by the client through its proxy.
    /// </summary>
    public interface IRetentionPolicyController
    {
        Task<RetentionPolicyUi[]> GetRetentionPolicies(int? itemId);

        Task<int> AddRetentionPolicy(int? itemId, RetentionPolicyUi plan);

        Task<RetentionPolicyUi> GetRetentionPolicy(int? itemId, int planId);

        Task DeleteRetentionPolicy(int? itemId, int planId);

        Task RestampMailboxes(int sourceMailboxPlanId, int destinationMailboxPlanId);

        Task SetOrganizationDefaultRetentionPolicy(int? itemId, int planId);

        Task UpdateRetentionPolicy(int? itemId, RetentionPolicyUi plan);

        Task<int> AddRetentionPolicyTag(int? itemId, RetentionPolicyTagUi tag);

        Task<RetentionPolicyTagUi[]> GetRetentionPolicyTags(int? itemId = null);

        Task<RetentionPolicyTagUi> GetRetentionPolicyTag(int? itemId, int tagId);

        Task UpdateRetentionPolicyTag(int? itemId, RetentionPolicyTagUi tag);

        Task DeleteRetentionPolicyTag(int? itemId, int tagId);
    }
}

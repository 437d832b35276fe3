namespace TalleRex.Core.WebPortal.Controllers.Organizations.Azure
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions;
    using TalleRex.Core.WebPortal.Dto.Shared;

    /// <summary>
    /// Actions of the WebPortal server's AzureSubscriptionsController, called by the client through its proxy.
    /// </summary>
    public interface IAzureSubscriptionsController
    {
        Task<string?> GetAzurePlanId(int orgItemId);

        Task<AzureSubscriptionModel?> GetAzureSubscriptionModel(int orgItemId, string subscriptionId, int packageId);

        Task<PartnerSubscriptionUi[]> GetAzurePlanSubscriptions(int orgItemId, string? azurePlanId);

        Task<string?> GetSecurityContactEmails(int orgItemId, string subscriptionId);

        Task UpdateSecurityProfilePolicy(int orgItemId, string subscriptionId, AzureSubscriptionModel? model);

        Task<AzureUserRoleAssignmentUi[]> GetAzureUserRoleAssignments(int orgItemId, string subscriptionId);

        Task<ListItem[]> GetUsers(int orgItemId);

        Task<ListItem[]> GetRoles(int orgItemId, string subscriptionId);

        Task AddUserRoleAssignment(int orgItemId, string subscriptionId, string userPrincipalName, string roleName);

        Task RemoveUserRoleAssignment(int orgItemId, string subscriptionId, string userPrincipalName, string roleName);

        Task CreateAzurePlanWithSubscription(int orgItemId);

        Task OrderNewAzurePlan(int orgItemId);

        Task UpdateSubscriptionFriendlyName(int orgItemId, string subscriptionId, int packageId);

        Task CancelSubscriptionRenaming(int orgItemId);

        Task<bool> IsAzureSubscriptionsCanceled(int orgId);

        Task CreateSubscriptionInAzurePlan(int orgItemId, string azurePlanId, int packageId);
    }
}

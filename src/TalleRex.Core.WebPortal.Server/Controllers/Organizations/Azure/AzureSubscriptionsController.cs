/*
 * Exposes an organization's Azure subscription operations as authorized POST endpoints. Plan,
 * subscription model, security contact, renaming and creation actions pass their arguments
 * unchanged to the injected AzureSubscriptionsService and return its result. Role assignment, user
 * and role lists, and the cancellation check call the MicrosoftOnline and Organizations proxies
 * from ControllerBaseExt directly. Proxy results are reshaped into UI DTOs or ListItem arrays. The
 * controller keeps no state between requests beyond its injected dependencies.
 */
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Azure;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Azure
{
    /// <summary>
    /// The template expands per action, e.g.
    /// api/Organizations/Azure/AzureSubscriptions/GetAzurePlanId, and every action here is
    /// HttpPost, including the read-only ones.
    /// </summary>
    [Route("api/Organizations/Azure/[controller]/[action]")]
    [ApiController]
    [Authorize]
    public class AzureSubscriptionsController : ControllerBaseExt, IAzureSubscriptionsController
    {
        private readonly AzureSubscriptionsService _azureSubscriptionsService;

        /// <summary>
        /// The proxies and authorized-user provider go to the base class, which exposes the proxies
        /// as Proxies for the actions below that bypass the service.
        /// </summary>
        public AzureSubscriptionsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, AzureSubscriptionsService azureSubscriptionsService) : base(proxies, authorizedUser)
        {
            _azureSubscriptionsService = azureSubscriptionsService;
        }

        [HttpPost]
        public async Task<string> GetAzurePlanId(int orgItemId)
        {
            var result = await _azureSubscriptionsService.GetAzurePlanId(orgItemId);
            return result;
        }

        [HttpPost]
        public async Task<AzureSubscriptionModel> GetAzureSubscriptionModel(int orgItemId, string subscriptionId, int packageId)
        {
            var result = await _azureSubscriptionsService.GetAzureSubscriptionModel(orgItemId, subscriptionId, packageId);
            return result;
        }

        [HttpPost]
        public async Task<PartnerSubscriptionUi[]> GetAzurePlanSubscriptions(int orgItemId, string azurePlanId)
        {
            var result = await _azureSubscriptionsService.GetAzurePlanSubscriptions(orgItemId, azurePlanId);
            return result;
        }

        [HttpPost]
        public async Task<string> GetSecurityContactEmails(int orgItemId, string subscriptionId)
        {
            var result = await _azureSubscriptionsService.GetSecurityContactEmails(orgItemId, subscriptionId);
            return result;
        }

        [HttpPost]
        public async Task UpdateSecurityProfilePolicy(int orgItemId, string subscriptionId, AzureSubscriptionModel model)
        {
            await _azureSubscriptionsService.UpdateSecurityProfilePolicy(orgItemId, subscriptionId, model);
        }

        [HttpPost]
        public async Task<AzureUserRoleAssignmentUi[]> GetAzureUserRoleAssignments(int orgItemId, string subscriptionId)
        {
            var roleAssignments = await Proxies.MicrosoftOnline.GetAzureUserRoleAssignmentsAsync(orgItemId, subscriptionId);
            // WebMapper.ToArray applies ToAzureUserRoleAssignmentUi to each returned assignment to
            // build the result array.
            return WebMapper.ToArray(roleAssignments, WebMapper.ToAzureUserRoleAssignmentUi);
        }

        [HttpPost]
        public async Task<ListItem[]> GetUsers(int orgItemId)
        {
            // Requests a single page starting at 0 with int.MaxValue as the page size, so one call
            // returns every organization user, and only O365 accounts are kept.
            var users = (await Proxies.Organizations.GetOrganizationUsersPagedAsync(
                orgItemId, default, default, default, 0, int.MaxValue, 0, 0, default, "")).PageUsers
                .Where(user => user.IsO365Account);
            // Value carries the user principal name, the form that AddUserRoleAssignment and
            // RemoveUserRoleAssignment expect in userPrincipalName; Text renders as "DisplayName
            // (principal name)".
            return users.Select(user => new ListItem
            {
                Value = user.UserPrincipalName,
                Text = $"{user.DisplayName} ({user.UserPrincipalName})"
            }).ToArray();
        }

        [HttpPost]
        public async Task<ListItem[]> GetRoles(int orgItemId, string subscriptionId)
        {
            var roleDefinitions = await Proxies.MicrosoftOnline.GetAzureRoleDefinitionsAsync(orgItemId, subscriptionId);
            // The role name serves as both value and label, since assignment calls identify roles
            // by name.
            return roleDefinitions.Select(role => new ListItem
            {
                Value = role.RoleName,
                Text = role.RoleName
            }).ToArray();
        }

        [HttpPost]
        public async Task AddUserRoleAssignment(int orgItemId, string subscriptionId, string userPrincipalName, string roleName)
        {
            // The user is identified by principal name with default in the third argument, and the
            // subscription id is passed last.
            await Proxies.MicrosoftOnline.AssignAzureRoleToUserAsync(orgItemId, userPrincipalName, default, roleName, subscriptionId);
        }

        [HttpPost]
        public async Task RemoveUserRoleAssignment(int orgItemId, string subscriptionId, string userPrincipalName, string roleName)
        {
            await Proxies.MicrosoftOnline.DeleteAzureRoleFromUserAsync(orgItemId, userPrincipalName, default, roleName, subscriptionId);
        }

        [HttpPost]
        public async Task CreateAzurePlanWithSubscription(int orgItemId)
        {
            await _azureSubscriptionsService.CreateAzurePlanWithSubscription(orgItemId);
        }

        [HttpPost]
        public async Task OrderNewAzurePlan(int orgItemId)
        {
            await _azureSubscriptionsService.OrderNewAzurePlan(orgItemId);
        }

        [HttpPost]
        public async Task UpdateSubscriptionFriendlyName(int orgItemId, string subscriptionId, int packageId)
        {
            await _azureSubscriptionsService.UpdateSubscriptionFriendlyName(orgItemId, subscriptionId, packageId);
        }

        [HttpPost]
        public async Task CancelSubscriptionRenaming(int orgItemId)
        {
            await _azureSubscriptionsService.CancelSubscriptionRenaming(orgItemId);
        }

        [HttpPost]
        public async Task<bool> IsAzureSubscriptionsCanceled(int orgId)
        {
            var subscriptions = await Proxies.MicrosoftOnline.GetExistingAzureSubscriptionsAsync(orgId);

            // The check has two branches. If a subscription is named exactly "Azure plan", only
            // the Partner Center subscriptions inside that plan decide. Otherwise, the
            // organization's own subscription states decide. Example: a plan holding one Suspended
            // and one Active subscription returns false, while a plan whose subscriptions are all
            // Deleted returns true.
            if (subscriptions.ToList().Exists(s => s.FriendlyName == "Azure plan"))
            {
                // First cannot throw here, because Exists just matched the same predicate.
                var subscription = subscriptions.First(s => s.FriendlyName == "Azure plan");
                // The "D" format with the invariant culture produces the hyphenated 8-4-4-4-12
                // form of the plan's Guid.
                var pcSubscriptions = await Proxies.MicrosoftOnline.GetCustomerAzurePlanSubscriptionsByIdAsync(orgId, subscription.Id.ToString("D", CultureInfo.InvariantCulture));
                // Any status other than Suspended or Deleted counts as still live, so a single
                // such subscription means the organization is not fully canceled.
                var newPcSubscriptions = pcSubscriptions.ToList().Exists(s => s.Status is not Providers.Base.MicrosoftOnlineServices.PartnerCenter.SubscriptionStatus.Suspended
                                                                                                          and not Providers.Base.MicrosoftOnlineServices.PartnerCenter.SubscriptionStatus.Deleted);
                if (newPcSubscriptions)
                    return false;
            }
            else if (subscriptions.ToList().Exists(s => s.State is Providers.Base.MicrosoftOnlineServices.MosSubscriptionState.Enabled
                                                                                                  or Providers.Base.MicrosoftOnlineServices.MosSubscriptionState.Warning))
                return false;
            
            // This line is also reached when the organization has no subscriptions at all, so an
            // empty list reports canceled.
            return true;
        }

        [HttpPost]
        public async Task CreateSubscriptionInAzurePlan(int orgItemId, string azurePlanId, int packageId)
        {
            // Unlike CreateAzurePlanWithSubscription, this targets an existing plan chosen by
            // azurePlanId and uses packageId.
            await _azureSubscriptionsService.CreateSubscriptionInAzurePlan(orgItemId, azurePlanId, packageId);
        }
    }
}

/*
 * Exposes Microsoft Teams user and Teams user plan operations as POST endpoints, each forwarding
 * to the MicrosoftOnline proxy and mapping results to UI types through WebMapper. Read actions
 * return mapped data directly, and the plans listing also asks whether the caller is an
 * administrator to mark plans read-only. The paged query turns the filter's single OrderBy string
 * into a column and a direction before calling the proxy. Add, update and plan-assignment actions
 * throw when the proxy result is an error, while delete, default-plan and set-plan actions hand
 * back the proxy's int or success flag unchanged.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.MicrosoftTeams
{
    [Authorize]
    [ApiController]
    [Route("api/Organizations/MicrosoftTeams/[controller]/[action]")]
    public class MicrosoftTeamUsersController : ControllerBaseExt, IMicrosoftTeamUsersController
    {
        public MicrosoftTeamUsersController(IProxyProvider proxyProvider, AuthorizedUserProvider authorizedUser) : base(proxyProvider, authorizedUser)
        {
            _proxyProvider = proxyProvider;
        }

        private readonly IProxyProvider _proxyProvider;

        [HttpPost]
        public async Task<TablePagedDataUi<TeamsUserUi>> GetTeamsUsersPaged(TeamsUserTableFilter filter)
        {
            if (filter == null)
            {
                throw new ArgumentNullException(nameof(filter));
            }
            // OrderBy is expected as "Column" or "Column DIRECTION" separated by a space, and a
            // null value falls back to sorting by DisplayName.
            var orderings = (filter.OrderBy ?? "DisplayName").Split(' ');
            // The direction comes only from the token count: "Email" gives ASC and "Email DESC"
            // gives DESC, because any second token selects DESC whatever its text.
            var sortOrder = orderings.Length > 1 ? "DESC" : "ASC";

            var users = await _proxyProvider.MicrosoftOnline.GetTeamsUsersPagedAsync(
                filter.OrgItemId,
                filter.FilterColumn ?? "DisplayName",
                filter.FilterValue,
                orderings.FirstOrDefault(),
                sortOrder,
                TablePagedFilterHelper.StartRow(filter),
                filter.PageSize
            );

            var result = new TablePagedDataUi<TeamsUserUi>
            {
                Data = WebMapper.ToArray(users.Value.PageUsers, WebMapper.ToTeamsUserUi),
                Total = users.Value.RecordsCount,
            };

            return result;
        }

        [HttpPost]
        public async Task<TeamsUserUi[]> GetTeamsUsersByPlanId(int itemId, int planId)
        {
            var users = await _proxyProvider.MicrosoftOnline.GetTeamsUsersByPlanIdAsync(itemId, planId);

            return WebMapper.ToArray(users, WebMapper.ToTeamsUserUi);
        }

        [HttpPost]
        public async Task<TeamsUserUi> GetTeamsUserGeneralSettings(int itemId, int accountId)
        {
            var user = await _proxyProvider.MicrosoftOnline.GetTeamsUserGeneralSettingsAsync(itemId, accountId);

            return WebMapper.ToTeamsUserUi(user);
        }

        [HttpPost]
        public async Task<TeamsUserPlanUi[]> GetTeamsUserPlans(int itemId, int customerId)
        {
            var plans = await _proxyProvider.MicrosoftOnline.GetTeamsUserPlansAsync(itemId, customerId);

            var plansUi = WebMapper.ToArray(plans, WebMapper.ToTeamsUserPlanUi);

            var isAdministrator = await IsAdminAccountAsync();

            foreach (var plan in plansUi)
            {
                // Administrators can edit every plan. Others can edit only plans owned by this
                // organization, or, when a plan has no ItemId, plans whose CustomerId matches a
                // non-zero customerId. For example, a plan with ItemId 5 is editable when itemId
                // is 5, and a plan with ItemId 0 and CustomerId 7 is editable only when customerId
                // is 7, so with customerId 0 it is read-only.
                plan.IsReadOnly = !isAdministrator && !(plan.ItemId != 0
                    ? plan.ItemId.Equals(itemId)
                    : customerId != 0 && plan.CustomerId.Equals(customerId));
            }

            return plansUi;
        }

        [HttpPost]
        public async Task<TeamsUserPlanUi> GetTeamsUserPlan(int planId)
        {
            var plan = await _proxyProvider.MicrosoftOnline.GetTeamsUserPlanAsync(planId);

            return WebMapper.ToTeamsUserPlanUi(plan);
        }

        [HttpPost]
        public async Task<TeamsUserPlanUi> GetTeamsUserPlanWithGlobalSettings(int itemId)
        {
            var plan = await _proxyProvider.MicrosoftOnline.GetTeamsUserPlanWithGlobalSettingsAsync(itemId);

            return WebMapper.ToTeamsUserPlanUi(plan);
        }

        [HttpPost]
        public async Task<string[]> GetTeamsPstnUsagesAll()
        {
            var usages = await _proxyProvider.MicrosoftOnline.GetTeamsPstnUsagesAllAsync();

            // A null proxy result becomes an empty array, so callers always receive a JSON array.
            return usages ?? Array.Empty<string>();
        }

        [HttpPost]
        public async Task<int> DeleteTeamsUserPlan(int planId)
        {
            var result = await _proxyProvider.MicrosoftOnline.DeleteTeamsUserPlanAsync(planId);

            return result;
        }

        [HttpPost]
        public async Task<int> SetOrganizationDefaultTeamsUserPlan(int itemId, int planId)
        {
            var result = await _proxyProvider.MicrosoftOnline.SetOrganizationDefaultTeamsUserPlanAsync(itemId, planId);

            return result;
        }

        [HttpPost]
        public async Task<bool> SetTeamsUserPlan(int itemId, int accountId, int planId)
        {
            var result = await _proxyProvider.MicrosoftOnline.SetTeamsUserPlanAsync(itemId, accountId, planId);

            // Only the success flag of the proxy result reaches the client, not its error details.
            return result.IsSuccess;
        }

        [HttpPost]
        public async Task AddOrUpdateTeamsUserPlan(TeamsUserPlanUi plan)
        {
            var actualPlan = WebMapper.ToTeamsUserPlan(plan);

            // A positive Id means the plan already exists and is updated, while an Id of 0 or
            // below creates a new plan.
            var result = actualPlan.Id > 0 ? await _proxyProvider.MicrosoftOnline.UpdateTeamsUserPlanAsync(actualPlan) : await _proxyProvider.MicrosoftOnline.AddTeamsUserPlanAsync(actualPlan);

            // On success the action completes with no body, so an error has to be surfaced as an
            // exception for the client to see it.
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        [HttpPost]
        public async Task RunAssignTeamsUserPlanTask(int userId, int itemId, int accountId, int sourcePlanId, int destinationPlanId, bool notChangeOrgWidePolicies)
        {
            var result = await _proxyProvider.MicrosoftOnline.RunAssignTeamsUserPlanTaskAsync(userId, itemId, accountId, sourcePlanId, destinationPlanId, notChangeOrgWidePolicies);

            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }
    }
}

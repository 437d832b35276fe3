/*
 * Serves POST endpoints that manage Exchange retention policies, which are stored as mailbox
 * plans, and the retention tags assigned to them. Most actions first resolve an organization id
 * through GetOrgId, then call the ExchangeServer proxy, with WebMapper converting between proxy
 * objects and UI DTOs. Failures become API exceptions, detected either by
 * ApiExceptionHelper.IsError on an int result or by a result object's IsSuccess flag. Adding or
 * updating a policy writes the plan first and then replaces its tag assignments through
 * SaveTagsAsync, so a tag failure can come after the plan is already saved.
 */
#region

using JetBrains.Annotations;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.ResultObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EnterpriseServerUserRole = TalleRex.EnterpriseServer.Base.Users.UserRole;

#endregion

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;

[Authorize]
[ApiController]
[Route("api/Settings/Policies/[controller]/[action]")]
[PublicAPI]
public class RetentionPolicyController : ControllerBaseExt, IRetentionPolicyController
{
    #region Constructors

    public RetentionPolicyController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : base(proxies, authorizedUser)
    {
    }

	#endregion

	#region IRetentionPolicyController methods

	[HttpPost]
    public async Task DeleteRetentionPolicy(int? itemId, int planId)
    {
        int orgId = await GetOrgId(itemId).ConfigureAwait(false);

        // call service
        int result = await Proxies.ExchangeServer
            .DeleteExchangeMailboxPlanAsync(orgId, planId)
            .ConfigureAwait(false);

        // The proxy reports the outcome as an int code; ApiExceptionHelper decides which values
        // count as errors and builds the matching exception from the same code.
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task<RetentionPolicyUi> GetRetentionPolicy(int? itemId, int planId)
    {
        int orgId = await GetOrgId(itemId).ConfigureAwait(false);

        // call service
        ExchangeMailboxPlan plan = await Proxies.ExchangeServer
            .GetExchangeMailboxPlanAsync(orgId, planId)
            .ConfigureAwait(false);

		RetentionPolicyUi retentionPolicy = WebMapper.ToRetentionPolicyUi(plan);

        // SelectedTags is filled from a second proxy call that lists the plan's tag assignments;
        // only each assignment's tag id and name are copied into the DTO.
        ExchangeMailboxPlanRetentionPolicyTag[] tags = await Proxies.ExchangeServer
            .GetExchangeMailboxPlanRetentionPolicyTagsAsync(orgId, planId)
            .ConfigureAwait(false);

        retentionPolicy.SelectedTags = tags.Select(x => new RetentionPolicyTagUi
        {
            TagId = x.TagID,
            TagName = x.TagName
        }).ToList();

        return retentionPolicy;
    }

    /// <summary>
    /// Unlike the other actions, this one takes two plan ids and resolves no organization before
    /// calling the proxy.
    /// </summary>
    [HttpPost]
    public async Task RestampMailboxes(int sourceMailboxPlanId, int destinationMailboxPlanId)
    {
        // call service
        await Proxies.ExchangeServer.RestampMailboxesAsync(sourceMailboxPlanId, destinationMailboxPlanId).ConfigureAwait(false);
    }

    [HttpPost]
    public async Task SetOrganizationDefaultRetentionPolicy(int? itemId, int planId)
    {
        int orgId = await GetOrgId(itemId).ConfigureAwait(false);

        // call service
        await Proxies.ExchangeServer.SetOrganizationDefaultExchangeMailboxPlanAsync(orgId, planId).ConfigureAwait(false);
    }

    [HttpPost]
    public async Task<RetentionPolicyUi[]> GetRetentionPolicies(int? itemId)
    {
        int orgId = await GetOrgId(itemId).ConfigureAwait(false);

        // call service
        ExchangeMailboxPlan[] retentionPolicies = await Proxies.ExchangeServer
            .GetExchangeMailboxPlansAsync(orgId, true)
            .ConfigureAwait(false);

        // Each returned plan is converted with the same ToRetentionPolicyUi mapping used for a
        // single policy.
        return WebMapper.ToArray(retentionPolicies, WebMapper.ToRetentionPolicyUi);
    }

	[HttpPost]
	public async Task<int> AddRetentionPolicy(int? itemId, RetentionPolicyUi plan)
	{
		var planMapped = WebMapper.ToExchangeMailboxPlan(plan);
		// Every policy added here has Archiving switched on, whatever the incoming DTO holds.
		planMapped.Archiving = true;

		// The plan type comes from the effective user's role: Reseller gives ResellerDefault and
		// User gives OrganizationDefault. Any other role keeps whatever type the mapper set.
		EnterpriseServerUserRole role = (await AuthorizedUser.GetEffectiveUser().ConfigureAwait(false)).Role;

		switch (role)
		{
			case EnterpriseServerUserRole.Reseller:
				planMapped.MailboxPlanType = (int)ExchangeMailboxPlanType.ResellerDefault;
				break;

			case EnterpriseServerUserRole.User:
				planMapped.MailboxPlanType = (int)ExchangeMailboxPlanType.OrganizationDefault;
				break;
		}

		int orgId = await GetOrgId(itemId).ConfigureAwait(false);

		// call service
		int planId = await Proxies.ExchangeServer
			.AddExchangeMailboxPlanAsync(orgId, planMapped)
			.ConfigureAwait(false);

		// check result
		if (ApiExceptionHelper.IsError(planId))
		{
			throw ApiExceptionHelper.CreateApiException(planId);
		}

		// Tag saving is skipped for a null plan; a failed tag save raises an error instead of
		// returning the new plan id.
		if (plan != null)
		{
			// save tags
			await SaveTagsAsync(orgId, planId, plan.SelectedTags).ConfigureAwait(false);
		}

		// On success the add call's return value is the new plan's id; it is used for the tag
		// assignments and returned to the caller.
		return planId;
	}

	[HttpPost]
	public async Task UpdateRetentionPolicy(int? itemId, RetentionPolicyUi plan)
	{
		// The plan is updated first and its tags are replaced afterwards, keyed by the
		// MailboxPlanId carried in the DTO. A null SelectedTags leaves the existing assignments as
		// they were.
		var orgId = await GetOrgId(itemId).ConfigureAwait(false);

		// update plan
		int result = await Proxies.ExchangeServer
			.UpdateExchangeMailboxPlanAsync(orgId, WebMapper.ToExchangeMailboxPlan(plan))
			.ConfigureAwait(false);

		// check result
		if (ApiExceptionHelper.IsError(result))
		{
			throw ApiExceptionHelper.CreateApiException(result);
		}

		// save tags
		await SaveTagsAsync(orgId, plan.MailboxPlanId, plan.SelectedTags).ConfigureAwait(false);
	}

	[HttpPost]
	public async Task <int> AddRetentionPolicyTag(int? itemId, RetentionPolicyTagUi tag)
	{
		var tagMapped = WebMapper.ToExchangeRetentionPolicyTag(tag);
		var orgId = await GetOrgId(itemId).ConfigureAwait(false);

        // This proxy returns an IntResult: on success its Value is the new tag's id, otherwise the
        // whole result object goes to ApiExceptionHelper.
        IntResult result = await Proxies.ExchangeServer
			.AddExchangeRetentionPolicyTagAsync(orgId, tagMapped)
			.ConfigureAwait(false);

        if (result.IsSuccess)
        {
            return result.Value;
        }

        throw ApiExceptionHelper.CreateApiException(result);
    }

	[HttpPost]
	public async Task<RetentionPolicyTagUi[]> GetRetentionPolicyTags(int? itemId)
	{
		var orgId = await GetOrgId(itemId);

		// call service
		ExchangeRetentionPolicyTag[] tags = await Proxies.ExchangeServer
			.GetExchangeRetentionPolicyTagsAsync(orgId)
			.ConfigureAwait(false);

		return WebMapper.ToArray(tags, WebMapper.ToRetentionPolicyTagUi);
	}

	[HttpPost]
	public async Task<RetentionPolicyTagUi> GetRetentionPolicyTag(int? itemId, int tagId)
	{
		var orgId = await GetOrgId(itemId);

		// call service
		ExchangeRetentionPolicyTag tag = await Proxies.ExchangeServer
			.GetExchangeRetentionPolicyTagAsync(orgId, tagId)
			.ConfigureAwait(false);

		return WebMapper.ToRetentionPolicyTagUi(tag);
	}

	[HttpPost]
	public async Task UpdateRetentionPolicyTag(int? itemId, RetentionPolicyTagUi tag)
	{
		var orgId = await GetOrgId(itemId).ConfigureAwait(false);

		// update tag
		var tagExchange = WebMapper.ToExchangeRetentionPolicyTag(tag);
		// The mapped tag's ItemID is overwritten with the resolved organization id before the
		// update is sent.
		tagExchange.ItemID = orgId;

        ResultObject result = await Proxies.ExchangeServer
            .UpdateExchangeRetentionPolicyTagAsync(orgId, tagExchange)
            .ConfigureAwait(false);

        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

	[HttpPost]
	public async Task DeleteRetentionPolicyTag(int? itemId, int tagId)
	{
		// The delete result is inspected, so a failed delete raises an error.
		var orgId = await GetOrgId(itemId).ConfigureAwait(false);

		// delete tag
		ResultObject result = await Proxies.ExchangeServer
			.DeleteExchangeRetentionPolicyTagAsync(orgId, tagId)
			.ConfigureAwait(false);

		if (!result.IsSuccess)
		{
			throw ApiExceptionHelper.CreateApiException(result);
		}
	}

	#endregion

	#region Private methods

	/// <summary>
	/// Queries Exchange organizations for the given item id, or for item id 1 when none is passed,
	/// and returns the first one's Id. For example, a null itemId looks up item 1. An empty result
	/// yields 0, which callers then pass to the proxy as the organization id.
	/// </summary>
	private async Task<int> GetOrgId(int? orgItemId)
	{
		TalleRex.Providers.Base.HostedSolution.Organization[] orgs = await Proxies.ExchangeServer
			.GetExchangeOrganizationsAsync(orgItemId ?? 1, false)
			.ConfigureAwait(false);

		return orgs.Length > 0 ? orgs[0].Id : 0;
	}

	/// <summary>
	/// Replaces a plan's tag set by deleting all current assignments and then adding each selected
	/// one. Null means leave tags untouched; an empty list clears them. A failure stops at once,
	/// leaving a partial set, and raises an error.
	/// </summary>
	private async Task SaveTagsAsync(int orgId, int planId, IEnumerable<RetentionPolicyTagUi> selectedTags)
	{
		if (selectedTags == null)
		{
			return;
		}

		// remove previously selected tags
		ExchangeMailboxPlanRetentionPolicyTag[] tags = await Proxies.ExchangeServer
			.GetExchangeMailboxPlanRetentionPolicyTagsAsync(orgId, planId)
			.ConfigureAwait(false);

        // Each existing assignment is removed by its PlanTagID, the id of the assignment itself
        // rather than the TagID of the tag.
        foreach (ExchangeMailboxPlanRetentionPolicyTag tag in tags)
        {
            // remove
            ResultObject result = await Proxies.ExchangeServer
                .DeleteExchangeMailboxPlanRetentionPolicyTagAsync(orgId, planId, tag.PlanTagID)
                .ConfigureAwait(false);

            if (!result.IsSuccess)
            {
                throw new InvalidOperationException("Retention policy tags could not be saved.");
            }
        }

        // save selected
        IEnumerable<ExchangeMailboxPlanRetentionPolicyTag> pTags = selectedTags.Select(x => new ExchangeMailboxPlanRetentionPolicyTag
        {
            MailboxPlanId = planId,
            TagID = x.TagId,
            TagName = x.TagName
        });

        // The Select is lazy, so each assignment object is built only as this loop reaches it, and
        // every one carries the planId passed in.
        foreach (ExchangeMailboxPlanRetentionPolicyTag pTag in pTags)
        {
            // add
            IntResult result = await Proxies.ExchangeServer
                .AddExchangeMailboxPlanRetentionPolicyTagAsync(orgId, pTag)
                .ConfigureAwait(false);

            if (!result.IsSuccess)
            {
                throw new InvalidOperationException("Retention policy tags could not be saved.");
            }
        }
	}

	#endregion
}

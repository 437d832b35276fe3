/*
 * Manages an organization's retention tags and retention policies by mapping portal DTOs to hosted
 * Exchange objects and calling the proxy's Exchange service. A retention policy is stored as a
 * mailbox plan, and its tags are a separate list linked to that plan. Add and update first write
 * the plan, then SaveTagsAsync replaces the plan's whole tag list with the selection. Failures
 * reported in results become ApiException, through either ApiExceptionHelper or the local
 * ProcessResult.
 */
using System.Linq;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;

public class RetentionPolicyService : IScopedService
{
    /// <summary>
    /// Supplies the ExchangeServer proxy that every operation here goes through.
    /// </summary>
    private readonly IProxyProvider _proxyProvider;
    /// <summary>
    /// Read only when a policy is added, to pick the mailbox plan type from the caller's role.
    /// </summary>
    private readonly AuthorizedUserProvider _authorizedUser;

    public RetentionPolicyService(IProxyProvider proxyProvider, AuthorizedUserProvider authorizedUser)
    {
        _proxyProvider = proxyProvider;
        _authorizedUser = authorizedUser;
    }

    public async Task CreateRetentionPolicyTag(int orgItemId, RetentionTagUi tag)
    {
        var result = await _proxyProvider.ExchangeServer.AddExchangeRetentionPolicyTagAsync(orgItemId, WebMapper.ToExchangeRetentionPolicyTag(tag));
        // The result's Value is checked here, while update and delete check the whole result
        // through ProcessResult.
        ApiExceptionHelper.ThrowApiExceptionIfError(result.Value);
    }

    public async Task UpdateRetentionPolicyTag(int orgItemId, RetentionTagUi tag)
    {
        var result = await _proxyProvider.ExchangeServer.UpdateExchangeRetentionPolicyTagAsync(orgItemId, WebMapper.ToExchangeRetentionPolicyTag(tag));
        ProcessResult(result);
    }

    public async Task<RetentionTagUi[]> GetRetentionPolicyTags(int orgItemId)
    {
        var policyTags = await _proxyProvider.ExchangeServer.GetExchangeRetentionPolicyTagsAsync(orgItemId);
        return WebMapper.ToArray(policyTags, WebMapper.ToRetentionTagUi);
    }

    public async Task DeleteRetentionPolicyTag(int orgItemId, int tagId)
    {
        var result = await _proxyProvider.ExchangeServer.DeleteExchangeRetentionPolicyTagAsync(orgItemId, tagId);
        ProcessResult(result);
    }

    public async Task<RetentionTagUi> GetRetentionPolicyTag(int orgItemId, int tagId)
    {
        var tag = await _proxyProvider.ExchangeServer.GetExchangeRetentionPolicyTagAsync(orgItemId, tagId);
        return WebMapper.ToRetentionTagUi(tag);
    }

    /// <summary>
    /// Joins all error codes with CRLF into one ApiException, so codes ["A","B"] give the message
    /// "A\r\nB"; a null result, null codes or an empty list returns without throwing.
    /// </summary>
    private static void ProcessResult(TalleRex.Providers.Base.ResultObjects.ResultObject result)
    {
        if (result != null && result.ErrorCodes != null && result.ErrorCodes.Any())
        {
            throw new ApiException(string.Join("\r\n", result.ErrorCodes));
        }
    }

    /// <summary>
    /// The plan id is passed to the mailbox-plan delete, because a retention policy is a mailbox
    /// plan.
    /// </summary>
    public async Task DeleteRetentionPolicy(int orgItemId, int planId)
    {
        var result = await _proxyProvider.ExchangeServer.DeleteExchangeMailboxPlanAsync(orgItemId, planId);
        ApiExceptionHelper.ThrowApiExceptionIfError(result);
    }

    public async  Task<Dto.Organizations.RetentionPolicy.RetentionPolicyUi> GetRetentionPolicy(int orgItemId, int planId)
    {
        var plan = await
            _proxyProvider.ExchangeServer.GetExchangeMailboxPlanAsync(orgItemId, planId);

        // The mapped plan does not carry its tags, so SelectedTags is filled from a second call
        // that lists the tags linked to this plan.
        var retentionPolicy = WebMapper.ToRetentionPolicyUi(plan);

        var selectedTags = await
            _proxyProvider.ExchangeServer.GetExchangeMailboxPlanRetentionPolicyTagsAsync(orgItemId, planId);

        retentionPolicy.SelectedTags = selectedTags.Select(x => new Dto.Organizations.RetentionPolicy.RetentionPolicyTagUi()
        {
            TagId = x.TagID,
            TagName = x.TagName
        }).ToList();

        return retentionPolicy;
    }

    public async Task<Dto.Organizations.RetentionPolicy.RetentionPolicyTagUi[]> GetPolicyTags(int orgItemId)
    {
        var policyTags = await _proxyProvider.ExchangeServer.GetExchangeRetentionPolicyTagsAsync(orgItemId);
        return WebMapper.ToArray(policyTags, WebMapper.ToRetentionPolicyTagUi);
    }

    public async Task UpdateRetentionPolicy(int orgItemId, Dto.Organizations.RetentionPolicy.RetentionPolicyUi model)
    {
        var result =
            await _proxyProvider.ExchangeServer.UpdateExchangeMailboxPlanAsync(orgItemId, WebMapper.ToExchangeMailboxPlan(model));
        ApiExceptionHelper.ThrowApiExceptionIfError(result);
        // The plan is written before the tags, so an error on the plan throws and leaves the tags
        // unchanged; a null SelectedTags becomes empty, which removes all of the plan's tags.
        await SaveTagsAsync(orgItemId, model.MailboxPlanId, model.SelectedTags ?? []);
    }
    public async Task AddRetentionPolicy(int orgItemId, Dto.Organizations.RetentionPolicy.RetentionPolicyUi model)
    {
        var planMapped = WebMapper.ToExchangeMailboxPlan(model);
        // Every policy created through this method is saved with Archiving on, whatever the DTO
        // held.
        planMapped.Archiving = true;

        var role = (await _authorizedUser.GetEffectiveUser()).Role;

        // Administrator and Reseller get their matching plan type; any other role keeps the type
        // the mapper set.
        if (role == UserRole.Administrator)
        {
            planMapped.MailboxPlanType = (int)ExchangeMailboxPlanType.Administrator;
        }
        else if(role == UserRole.Reseller)
        {
            planMapped.MailboxPlanType = (int)ExchangeMailboxPlanType.Reseller;
        }

        var planId = await _proxyProvider.ExchangeServer.AddExchangeMailboxPlanAsync(orgItemId, planMapped);
        ApiExceptionHelper.ThrowApiExceptionIfError(planId);

        // Tags are linked under the id the add call returned, so they attach to the new plan.
        await SaveTagsAsync(orgItemId, planId, model.SelectedTags ?? []);
    }

    public async Task<Dto.Organizations.RetentionPolicy.RetentionPolicyUi[]> GetRetentionPolicies(int orgItemId)
    {
        var policies = await
            _proxyProvider.ExchangeServer.GetExchangeMailboxPlansAsync(orgItemId, true);

        var mapped = WebMapper.ToArray(policies, WebMapper.ToRetentionPolicyUi);

        return mapped;
    }

    /// <summary>
    /// Replaces the plan's tags instead of diffing them: every existing link is deleted, then one
    /// link is added per selected tag.
    /// </summary>
    private async Task SaveTagsAsync(int orgItemIdId, int planId, IEnumerable<Dto.Organizations.RetentionPolicy.RetentionPolicyTagUi> selectedTags)
    {
        var existingTags =
            await _proxyProvider.ExchangeServer.GetExchangeMailboxPlanRetentionPolicyTagsAsync(orgItemIdId, planId);

        // Existing links are removed by PlanTagID, the link's own id, and not by TagID.
        foreach (var tag in existingTags)
        {
            await _proxyProvider.ExchangeServer.DeleteExchangeMailboxPlanRetentionPolicyTagAsync(orgItemIdId, planId,tag.PlanTagID);
        }

        // The projection is lazy and runs only in the loop below, after the old links are gone, so
        // a tag selected again is not added twice.
        var tagsForAdding = selectedTags.Select(x => new ExchangeMailboxPlanRetentionPolicyTag()
        {
            MailboxPlanId = planId,
            TagID = x.TagId,
            TagName = x.TagName
        });

        foreach (var tag in tagsForAdding)
        {
            await _proxyProvider.ExchangeServer.AddExchangeMailboxPlanRetentionPolicyTagAsync(orgItemIdId, tag);
        }
    }
}

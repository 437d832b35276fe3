/*
 * Authorized API controller for Exchange Online retention policies. Reads go through
 * RetentionPolicyService, including the tag list offered when editing a policy. Create, Update and
 * Delete call the ExchangeOnline proxy directly, and Create and Update map the UI model with the
 * same WebMapper conversion. Every action that takes an organization item id declares it nullable
 * but dereferences it with .Value.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicy;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicyTag;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeOnline;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeOnline;

[Authorize]
[ApiController]
[Route("api/Organizations/ExchangeOnline/[controller]/[action]")]
public class ExchangeOnlineRetentionPolicyController(
    IProxyProvider proxies,
    AuthorizedUserProvider authorizedUser,
    RetentionPolicyService retentionPolicyService)
    : ControllerBaseExt(proxies, authorizedUser), IExchangeOnlineRetentionPolicyController
{
    private readonly RetentionPolicyService _retentionPolicyService = retentionPolicyService;


    [HttpPost]
    public async Task<List<ExchangeOnlineRetentionPolicyUi>> GetExchangeOnlineRetentionPoliciesPaged(RetentionPolicyTablePagedFilter filter)
    {
        var result = await _retentionPolicyService.GetRetentionPolicies(filter);

        return result;
    }

    /// <summary>
    /// itemId.Value throws InvalidOperationException when the request carries no itemId, so callers
    /// must always send it even though the parameter is nullable.
    /// </summary>
    [HttpPost]
    public async Task<ExchangeOnlineRetentionPolicyUi> GetRetentionPolicy(int? itemId, string id)
    {
        var retentionPolicy = await _retentionPolicyService.GetRetentionPolicy(itemId.Value, id);
        return retentionPolicy;
    }

    [HttpPost]
    public async Task<List<ExchangeOnlineRetentionPolicyTagUi>> GetRetentionPolicyTags(RetentionPolicyTagFilter filter)
    {
        // This reads tags through the policy service rather than the tag controller, so the tag
        // list shown while editing a policy follows RetentionPolicyService's filtering.
        var retentionPolicy = await _retentionPolicyService.GetRetentionPolicyTags(filter);
        return retentionPolicy;
    }

    [HttpPost]
    public async Task Create(int? itemId, ExchangeOnlineRetentionPolicyUi newRetentionPolicy)
    {
        // Create and Update share this mapping, so fields added to the UI model reach both proxy
        // calls only if the mapper copies them.
        var exchangeOnlineRetentionPolicy =
            WebMapper.ToExchangeOnlineRetentionPolicy(newRetentionPolicy);
        await Proxies.ExchangeOnline.CreateRetentionPolicyAsync(itemId.Value, exchangeOnlineRetentionPolicy);
    }

    [HttpPost]
    public async Task Update(int? itemId, ExchangeOnlineRetentionPolicyUi updatedRetentionPolicy)
    {
        var exchangeOnlineRetentionPolicy =
            WebMapper.ToExchangeOnlineRetentionPolicy(updatedRetentionPolicy);
        await Proxies.ExchangeOnline.UpdateRetentionPolicyAsync(itemId.Value, exchangeOnlineRetentionPolicy);
    }

    [HttpPost]
    public async Task Delete(int? itemId, string id)
    {
        // The policy is removed by its string identity within the given organization item, with no
        // lookup or confirmation on this side.
        await Proxies.ExchangeOnline.RemoveRetentionPolicyAsync(itemId.Value, id);
    }
}

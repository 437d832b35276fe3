/*
 * Serves mailbox rule endpoints for authorized users under
 * api/Organizations/Organization/MailboxRules/{action}. Stored rules go through the ExchangeServer
 * proxy, and account-bound rules, addressed by a string identity, go through the ExchangeOnline
 * proxy. Each endpoint converts UI models with WebMapper extensions and makes one proxy call. For
 * most calls that return an int, an error code is turned into an exception through
 * ApiExceptionHelper. The bulk enable and disable endpoints instead make one call per identity and
 * report failure once at the end.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;

[ApiController]
[Authorize]
[Route($"api/Organizations/Organization/[controller]/[action]")]
public class MailboxRulesController
    : ControllerBaseExt, IMailboxRulesController
{
    public MailboxRulesController(
        IProxyProvider proxies, 
        AuthorizedUserProvider authorizedUser) 
        : base(proxies, authorizedUser) { }

    public async Task<ExchangeOnlineMailboxRuleUi> GetExchangeOnlineMailboxRule(int? itemId, int mailboxRuleId, bool isGlobalRule)
    {
        // The itemId stays nullable and goes to the proxy as it is; no default organization is
        // looked up here.
        var rule = await Proxies.ExchangeOnline.GetExchangeOnlineMailboxRuleAsync(itemId, mailboxRuleId, isGlobalRule);
        return rule.ToExchangeOnlineMailboxRuleUi();
    }

    public async Task<int> AddExchangeMailboxRule(ExchangeMailboxRuleUi mailboxRule)
    {
        // No itemId is taken, so the mapped rule is the only input. The returned int is checked
        // for an error code and is otherwise returned to the caller.
        var result = await Proxies.ExchangeServer.AddExchangeMailboxRuleAsync(mailboxRule.ToExchangeMailboxRule());

        if (ApiExceptionHelper.IsError(result))
            throw ApiExceptionHelper.CreateApiException(result);

        return result;
    }

    public async Task DeleteExchangeMailboxRule(int mailboxRuleId)
    {
        var result = await Proxies.ExchangeServer.DeleteExchangeMailboxRuleAsync(mailboxRuleId);

        if (ApiExceptionHelper.IsError(result))
            throw ApiExceptionHelper.CreateApiException(result);
    }

    public async Task<ExchangeMailboxRuleUi> GetExchangeMailboxRule(int? itemId, int mailboxRuleId)
    {
        var rule = await Proxies.ExchangeServer.GetExchangeMailboxRuleAsync(itemId, mailboxRuleId);
        return rule.ToExchangeMailboxRuleUi();
    }

    public async Task<ExchangeMailboxRuleUi[]> GetExchangeMailboxRules(int? itemId)
    {
        var rules = await Proxies.ExchangeServer.GetExchangeMailboxRulesAsync(itemId);
        return rules
            .ToArray(WebMapper.ToExchangeMailboxRuleUi);
    }

    /// <summary>
    /// Apply-to-all and remove-from-all pass the nullable itemId straight through, and they check
    /// no result.
    /// </summary>
    public async Task MailboxRuleApplyToAll(int ruleId, int? itemId)
    {
        await Proxies.ExchangeServer.MailboxRuleApplyToAllAsync(ruleId, itemId);
    }

    public async Task MailboxRuleRemoveFromAll(int ruleId, int? itemId)
    {
        await Proxies.ExchangeServer.MailboxRuleRemoveFromAllAsync(ruleId, itemId);
    }

    public async Task UpdateExchangeMailboxRule(ExchangeMailboxRuleUi mailboxRule)
    {
        var result = await Proxies.ExchangeServer.UpdateExchangeMailboxRuleAsync(
            mailboxRule.ToExchangeMailboxRule());

        if (ApiExceptionHelper.IsError(result))
            throw ApiExceptionHelper.CreateApiException(result);
    }

    public async Task<MailboxrRuleMessageClassificationUi[]> GetExchangeOnlineMessageClassification(int orgItemId)
    {
        var ms = await Proxies.ExchangeOnline.GetExchangeOnlineMessageClassificationAsync(orgItemId);
        return ms
            .ToArray(x => x.ToMailboxrRuleMessageClassificationUi());
    }

    public async Task<ExchangeMailboxRuleUi> GetExchangeOnlineMailboxRuleInstance(int accountId, string identity)
    {
        var rule = await Proxies.ExchangeOnline.GetExchangeOnlineMailboxRuleInstanceAsync(accountId, identity);
        return rule.ToExchangeMailboxRuleUi();
    }

    public async Task<int> CreateExchangeOnlineMailboxRuleInstance(int accountId, ExchangeMailboxRuleUi model)
    {
        // The argument order is reversed here: the mapped rule comes first and accountId second,
        // unlike this method's own parameters.
        int result = await Proxies.ExchangeOnline.CreateExchangeOnlineMailboxRuleInstanceAsync(model.ToExchangeOnlineMailboxRule(), accountId);

        if (ApiExceptionHelper.IsError(result))
            throw ApiExceptionHelper.CreateApiException(result);

        return result;
    }

    public async Task<int> UpdateExchangeOnlineMailboxRuleInstance(
        int accountId,
        string identity,
        ExchangeMailboxRuleUi model)
    {
        // The identity picks the existing rule to overwrite. The whole mapped model is sent, and
        // the checked result is returned.
        int result = await Proxies.ExchangeOnline.UpdateExchangeOnlineMailboxRuleInstanceAsync(
            model.ToExchangeOnlineMailboxRule(), accountId, identity);

        if (ApiExceptionHelper.IsError(result))
            throw ApiExceptionHelper.CreateApiException(result);

        return result;
    }

    public async Task<int> AssociateExchangeOnlineMailboxRules(int accountId, ExchangeOnlineAssociateMailboxRuleModelUi[] model)
    {
        // Every association model is mapped before the single proxy call, so all of the account's
        // associations go in one request.
        int result = await Proxies.ExchangeOnline.AssociateExchangeOnlineMailboxRulesAsync(
            accountId,
            model.ToArray(WebMapper.ToExchangeOnlineAssociateMailboxRuleModel));

        if (ApiExceptionHelper.IsError(result))
            throw ApiExceptionHelper.CreateApiException(result);

        return result;
    }

    public async Task DissociateExchangeOnlineMailboxRules(int accountId, string[] rules)
    {
        int result = await Proxies.ExchangeOnline.DissociateExchangeOnlineMailboxRulesAsync(accountId, rules);

        if (ApiExceptionHelper.IsError(result))
            throw ApiExceptionHelper.CreateApiException(result);
    }

    /// <summary>
    /// moveUp is passed straight through to choose the direction, and an error code from the proxy
    /// becomes an exception.
    /// </summary>
    public async Task MoveExchangeOnlineMailboxRule(int accountId, string identity, bool moveUp)
    {
        int result = await Proxies.ExchangeOnline.MoveExchangeOnlineMailboxRuleAsync(accountId, identity, moveUp);

        if (ApiExceptionHelper.IsError(result))
            throw ApiExceptionHelper.CreateApiException(result);
    }

    /// <summary>
    /// Enables each identity in order and keeps going after a failure, so one bad identity does not
    /// stop the rest, and rules already enabled stay enabled. If any call returns false, one
    /// localized RuleEnabledError exception is thrown at the end. For example, with identities A, B
    /// and C where B fails, A and C are enabled and then the exception is thrown. An empty array
    /// makes no calls and returns normally.
    /// </summary>
    public async Task EnableMailboxRules(int accountId, string[] identities)
    {
        bool res = true;

        foreach (var identity in identities)
        {
            var enabled = await Proxies.ExchangeOnline.EnableMailboxRuleAsync(accountId, identity);

            if (!enabled)
                res = false;
        }

        if (!res)
            throw new ApiException(LocalizationHelper.Localize<MailboxRulesController>(this, "RuleEnabledError"));
    }

    /// <summary>
    /// Works like EnableMailboxRules: every identity is tried, and one localized RuleDisabledError
    /// exception follows if any call returned false.
    /// </summary>
    public async Task DisableMailboxRules(int accountId, string[] identities)
    {
        bool res = true;

        foreach (var identity in identities)
        {
            var disabled = await Proxies.ExchangeOnline.DisableMailboxRuleAsync(accountId, identity);
            if (!disabled)
                res = false;
        }

        if (!res)
            throw new ApiException(LocalizationHelper.Localize<MailboxRulesController>(this, "RuleDisabledError"));
    }

    /// <summary>
    /// The proxy task is returned directly without awaiting, and its count is not checked for an
    /// error code.
    /// </summary>
    [HttpPost]
    public Task<int> GetExchangeMailboxGlobalRulesCount()
    {
        return Proxies.ExchangeServer.GetExchangeMailboxGlobalRulesCountAsync();
    }

    [HttpPost]
    public Task<int> GetExchangeMailboxOrgRulesCount(int orgItemId)
    {
        return Proxies.ExchangeServer.GetExchangeMailboxOrgRulesCountAsync(orgItemId);
    }
}

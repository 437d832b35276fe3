/*
 * Handles Exchange mailbox rules: listing, reading, creating, updating, ordering, associating and
 * enabling them. Each method forwards to the ExchangeServer proxy and uses WebMapper to convert
 * between UI DTOs and provider objects. Create, update, associate, dissociate and move receive an
 * integer result code, check it with `ApiExceptionHelper.IsError`, and throw the exception built
 * by `CreateApiException`. Most rule instances are addressed by a mailbox id plus a string
 * identity. Association instead takes numeric rule ids, and message classifications are looked up
 * per organization item.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;

public class ExchangeMailboxRulesService : IScopedService
{
    /// <summary>
    /// Injected proxy shared by all methods; the service holds no other state.
    /// </summary>
    private readonly IProxyProvider _proxyProvider;

    public ExchangeMailboxRulesService(IProxyProvider proxyProvider)
    {
        _proxyProvider = proxyProvider;
    }

    public async Task<ExchangeMailboxRuleInstanceUi[]> GetMailboxAssociatedRules(int mailboxId)
    {
        var result = await _proxyProvider.ExchangeServer.GetExchangeMailboxAssociatedRulesAsync(mailboxId);

        // Each returned item is converted element by element into its UI form.
        return result.ToArray(WebMapper.ToExchangeMailboxRuleInstanceUi);
    }

    public async Task<MailboxrRuleMessageClassificationUi[]> GetMessageClassifications(int orgItemId)
    {
        var result = await _proxyProvider.ExchangeServer.GetMessageClassificationAsync(orgItemId);

        return result.ToArray(WebMapper.ToMailboxrRuleMessageClassificationUi);
    }

    public async Task CreateRuleInstance(int mailboxId, ExchangeMailboxRuleUi model)
    {
        // The UI model is mapped to the provider rule type before the call, and the rule is bound
        // to `mailboxId`.
        int result = await _proxyProvider.ExchangeServer.CreateExchangeMailboxRuleInstanceAsync(WebMapper.ToExchangeMailboxRule(model), mailboxId);

        // Only an error code leads to an exception; a success code is discarded, so the method
        // returns no id.
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    public async Task UpdateRuleInstance(int mailboxId, string identity, ExchangeMailboxRuleUi model)
    {
        int result = await _proxyProvider.ExchangeServer.UpdateExchangeMailboxRuleInstanceAsync(WebMapper.ToExchangeMailboxRule(model), mailboxId, identity);

        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// Association works from numeric rule ids, while dissociation below takes string identities.
    /// </summary>
    public async Task AssociateMailboxRules(int mailboxId, int[] ruleIds)
    {
        int result = await _proxyProvider.ExchangeServer.AssociateExchangeMailboxRulesAsync(mailboxId, ruleIds);

        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    public async Task DissociateMailboxRules(int mailboxId, string[] identities)
    {
        int result = await _proxyProvider.ExchangeServer.DissociateExchangeMailboxRulesAsync(mailboxId, identities);

        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// `moveUp` picks the direction of the move for the rule named by `identity`.
    /// </summary>
    public async Task MoveRule(int mailboxId, string identity, bool moveUp)
    {
        int result = await _proxyProvider.ExchangeServer.MoveExchangeMailboxRuleAsync(mailboxId, identity, moveUp);

        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    public async Task EnableRules(int mailboxId, string[] identities)
    {
        // Identities are processed one at a time in array order; if a call throws, later
        // identities are not processed and earlier ones stay enabled.
        foreach (var identity in identities)
        {
            await _proxyProvider.ExchangeServer.EnableMailboxRuleAsync(mailboxId, identity);
        }
    }

    public async Task DisableRules(int mailboxId, string[] identities)
    {
        // The calls run in sequence like EnableRules, so a throw partway through leaves the
        // earlier rules disabled.
        foreach (var identity in identities)
        {
            await _proxyProvider.ExchangeServer.DisableMailboxRuleAsync(mailboxId, identity);
        }
    }

    public async Task<ExchangeMailboxRuleUi> GetRuleInstance(int mailboxId, string identity)
    {
        var result = await _proxyProvider.ExchangeServer.GetExchangeMailboxRuleInstanceAsync(mailboxId, identity);

        // The provider rule is mapped back to the same UI type that CreateRuleInstance and
        // UpdateRuleInstance accept.
        return WebMapper.ToExchangeMailboxRuleUi(result);
    }
}

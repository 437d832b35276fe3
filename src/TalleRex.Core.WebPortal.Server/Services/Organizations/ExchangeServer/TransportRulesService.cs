/*
 * Lists, reads, creates, updates, deletes and reorders an organization's Exchange transport rules
 * through the proxy's Exchange service. It also loads the message classifications and RMS
 * templates that a rule form offers as choices. Each method maps portal DTOs to Exchange objects
 * or back with WebMapper and keeps no state between calls.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;

public class TransportRulesService : IScopedService
{
    private readonly IProxyProvider _proxyProvider;

    public TransportRulesService(IProxyProvider proxyProvider)
    {
        _proxyProvider =
            proxyProvider;
    }

    /// <summary>
    /// Priority is not taken from the server but set from each rule's position in the returned
    /// list.
    /// </summary>
    public async Task<TransportRuleRow[]> GetTransportRules(int orgItemId)
    {
        var rules =
           await _proxyProvider.ExchangeServer.GetTransportRulesAsync(orgItemId, true);
        var rulesModel = WebMapper.ToArray(rules, WebMapper.ToTransportRuleRow);
        // Priorities start at zero and follow list order, so the first rule gets 0 and the third
        // gets 2.
        var priority = 0;
        foreach (var row in rulesModel)
        {
            row.Priority = priority;
            priority++;
        }
        return rulesModel;
    }

    /// <summary>
    /// Changes a rule's place in the order: moveDown true moves it down, false moves it up. A later
    /// GetTransportRules then renumbers the priorities from the new order.
    /// </summary>
    public async Task MoveRule(int orgItemId, string identity, bool moveDown)
    {
        await _proxyProvider.ExchangeServer.MoveTransportRuleAsync(orgItemId, identity, moveDown);
    }

    public async Task DeleteRule(int orgItemId, string identity)
    {
        await _proxyProvider.ExchangeServer.RemoveTransportRuleAsync(orgItemId, identity);
    }

    public async Task<TransportRuleUi> GetTransportRule(int orgItemId, string identity)
    {
        var rule = await _proxyProvider.ExchangeServer.GetTransportRuleAsync(orgItemId, identity, false);
        return WebMapper.ToTransportRuleUi(rule);
    }

    public async Task CreateRule(int orgItemId, TransportRuleUi rule)
    {
        // The UI model is mapped to an Exchange transport rule before it is sent; the call returns
        // nothing here that is checked.
        await _proxyProvider.ExchangeServer.CreateTransportRuleAsync(orgItemId, WebMapper.ToExchangeTransportRule(rule));
    }

    public async Task UpdateRule(int orgItemId, TransportRuleUi rule)
    {
        await _proxyProvider.ExchangeServer.UpdateTransportRuleAsync(orgItemId, WebMapper.ToExchangeTransportRule(rule));
    }

    public async Task<Dto.Settings.Policies.HostedOrganization.MailboxRules.MailboxrRuleMessageClassificationUi[]> GetMessageClassifications(int orgItemId)
    {
        var classifications = await _proxyProvider.ExchangeServer.GetMessageClassificationAsync(orgItemId);
        // Classifications are converted to the DTO shared with the mailbox-rule policy settings.
        return WebMapper.ToArray(classifications, WebMapper.ToMailboxrRuleMessageClassificationUi);
    }

    public async Task<ExchangeRmsTemplateUi[]> GetRmsTemplates(int orgItemId)
    {
        var templates = await _proxyProvider.ExchangeServer.GetRMSTemplateAsync(orgItemId);
        return WebMapper.ToArray(templates, WebMapper.ToExchangeRmsTemplateUi);
    }
}

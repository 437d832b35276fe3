/*
 * Manages journaling rules and the outbound connectors that carry them, with each call going
 * through the Exchange Online proxy using the organization item ID. Create first adds a journaling
 * rule contact and then writes the connector. Update writes only the connector. Both reach the
 * connector through UpdateOutboundConnectorAsync, which reads the current connector (or a
 * placeholder), keeps its identity and name, and takes smart hosts and TLS settings from the edit
 * model. GetConnector maps that TLS string back into the edit model's enum.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeOnline;
public class ExchangeOnlineJournalingRuleService : IScopedService
{
    private readonly IProxyProvider _proxyProvider;

    public ExchangeOnlineJournalingRuleService(IProxyProvider proxyProvider)
    {
        _proxyProvider = proxyProvider;
    }

    public async Task<List<ExchangeOnlineJournalingRuleUI>> GetJournalingRules(int itemId)
    {
        var rules = await _proxyProvider.ExchangeOnline.GetJournalingRulesAsync(itemId);
        return rules.ToList(WebMapper.ToExchangeOnlineJournalingRuleUI);
    }

    public async Task<ExchangeOnlineJournalingRuleUI> Get(int itemId, string identity)
    {
        var rule = await _proxyProvider.ExchangeOnline.GetJournalingRuleAsync(itemId, identity);
        return WebMapper.ToExchangeOnlineJournalingRuleUI(rule);
    }

    public async Task<ExchangeOnlineJournalingRuleEditUi> GetConnector(int itemId, string identity)
    {
        var connector = await _proxyProvider.ExchangeOnline.GetOutboundConnectorAsync(itemId, identity);

        var result = WebMapper.ToExchangeOnlineJournalingRuleEditUi(connector);

        // The TLS level is set only when TLS auth is enabled and the connector's TlsSettings text
        // parses as a TlsAuthLevelUi name; otherwise the mapper's value stands.
        if (result.TlsAuthEnabled && Enum.TryParse(typeof(TlsAuthLevelUi), connector.TlsSettings, out var tlsAuthLevel))
        {
            result.TlsAuthLevel = (TlsAuthLevelUi)tlsAuthLevel;
        }

        return result;
    }

    public async Task Create(int itemId, ExchangeOnlineJournalingRuleEditUi rule)
    {
        if (rule == null)
        {
            throw new ArgumentNullException(nameof(rule));
        }

        var newRule = rule.ToExchangeOnlineJournalingRuleContact();

        // The contact is created before the connector is written, so if the connector step throws
        // (for example on an invalid TLS level), the contact has already been created.
        await _proxyProvider.ExchangeOnline.CreateJournalingRuleContactAsync(itemId, newRule);
        await UpdateOutboundConnectorAsync(itemId, rule);
    }

    public async Task Update(int itemId, ExchangeOnlineJournalingRuleEditUi rule)
    {
        if (rule == null)
        {
            throw new ArgumentNullException(nameof(rule));
        }

        // Update changes only the outbound connector; the journaling rule contact is left as it
        // is.
        await UpdateOutboundConnectorAsync(itemId, rule);
    }

    public async Task Remove(int itemId, string identity)
    {
        await _proxyProvider.ExchangeOnline.RemoveJournalingRuleAsync(itemId, identity);
    }

    private async Task<Providers.Base.ExchangeOnlineServices.Journaling.ExchangeOnlineOutboundConnector> GetOutboundConnector(int itemId, string ruleName)
    {
        var currentConnector =
            await _proxyProvider.ExchangeOnline.GetOutboundConnectorAsync(itemId, ruleName);

        // With no existing connector under that name, an unsaved placeholder named after the rule,
        // with no smart hosts, lets the same set call go ahead.
        if (currentConnector == null)
        {
            return new Providers.Base.ExchangeOnlineServices.Journaling.ExchangeOnlineOutboundConnector
            {
                Identity = ruleName,
                Name = ruleName,
                SmartHosts = []
            };
        }

        return currentConnector;
    }

    private async Task UpdateOutboundConnectorAsync(int itemId, ExchangeOnlineJournalingRuleEditUi rule)
    {
        if (rule == null)
        {
            throw new ArgumentNullException(nameof(rule));
        }

        var currentConnector = await GetOutboundConnector(itemId, rule.Name);
        // Only Identity and Name come from the current connector; the smart hosts from the rule
        // replace the old list rather than merging with it.
        var connector = new Providers.Base.ExchangeOnlineServices.Journaling.ExchangeOnlineOutboundConnector
        {
            Identity = currentConnector.Identity,
            Name = currentConnector.Name,
            SmartHosts = [.. rule.SmartHosts],
            TlsSettings = GetTlsSettings(rule),
        };

        await _proxyProvider.ExchangeOnline.SetOutboundConnectorAsync(itemId, connector);
    }

    /// <summary>
    /// The "G" format gives the enum member's name, which is the same text GetConnector parses
    /// back. Enabled auth with level None throws, and disabled auth sends null TLS settings.
    /// </summary>
    private static string? GetTlsSettings(ExchangeOnlineJournalingRuleEditUi rule) =>
        rule.TlsAuthEnabled
            ? (rule.TlsAuthLevel == TlsAuthLevelUi.None
                ? throw new ArgumentException(nameof(rule.TlsAuthLevel))
                : rule.TlsAuthLevel.ToString("G"))
            : null;
}

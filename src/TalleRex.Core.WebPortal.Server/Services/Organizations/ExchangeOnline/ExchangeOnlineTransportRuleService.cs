/*
 * Exposes Exchange Online transport rules and global transport rule templates to the web portal by
 * forwarding every call to a backend client from the injected proxy provider. Reads convert
 * backend results into portal DTOs with the WebMapper extensions, and writes convert the portal
 * DTO into the backend model first. The class keeps no state beyond the proxy provider, so its
 * methods can be called in any order.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeOnline;

public class ExchangeOnlineTransportRuleService : IScopedService
{
    /// <summary>
    /// Source of the backend clients used by every method below.
    /// </summary>
    private readonly IProxyProvider _proxyProvider;

    public ExchangeOnlineTransportRuleService(IProxyProvider proxyProvider)
    {
        _proxyProvider = proxyProvider;
    }

    /// <summary>
    /// Converts each returned rule with ToExchangeOnlineTransportRuleUi. The boolean flag sent here
    /// is true, while the single-rule lookup in Get sends false.
    /// </summary>
    public async Task<List<ExchangeOnlineTransportRuleUi>> GetRules(int itemId)
    {
        var rules = await _proxyProvider.ExchangeOnline.GetTransportRulesAsync(itemId, true);
        return rules.ToList(WebMapper.ToExchangeOnlineTransportRuleUi);
    }

    public async Task<ExchangeOnlineTransportRuleUi> Get(int itemId, string identity)
    {
        var rule = await _proxyProvider.ExchangeOnline.GetTransportRuleAsync(itemId, identity, false);
        return rule.ToExchangeOnlineTransportRuleUi();
    }

    /// <summary>
    /// Priority bounds are read through the ExchangeServer client of the proxy provider, and the
    /// result is mapped into ExchangeTransportRuleMinMaxPriorityUi.
    /// </summary>
    public async Task<ExchangeTransportRuleMinMaxPriorityUi> GetMinMaxPriority(int itemId)
    {
        var rules = await _proxyProvider.ExchangeServer.GetTransportRulesMinMaxPriorityAsync(itemId, true);
        return rules.ToExchangeTransportRuleMinMaxPriorityUi();
    }

    /// <summary>
    /// The portal DTO is mapped to the backend rule model before it is sent, so the mapper decides
    /// which fields reach the backend.
    /// </summary>
    public async Task Create(int itemId, ExchangeOnlineTransportRuleUi rule)
    {
        var mappedRule = rule.ToExchangeOnlineTransportRule();
        await _proxyProvider.ExchangeOnline.CreateTransportRuleAsync(itemId, mappedRule);
    }

    /// <summary>
    /// No separate identity is passed, so the mapped rule object itself must carry whatever
    /// identifies the existing rule to update.
    /// </summary>
    public async Task Update(int itemId, ExchangeOnlineTransportRuleUi rule)
    {
        var mappedRule = rule.ToExchangeOnlineTransportRule();
        await _proxyProvider.ExchangeOnline.UpdateTransportRuleAsync(itemId, mappedRule);
    }

    public async Task Remove(int itemId, string identity)
    {
        await _proxyProvider.ExchangeOnline.RemoveTransportRuleAsync(itemId, identity);
    }

    /// <summary>
    /// The third argument selects the direction of the move: false moves the rule up and true moves
    /// it down, as in MoveDown.
    /// </summary>
    public async Task MoveUp(int itemId, string id)
    {
        await _proxyProvider.ExchangeOnline.MoveTransportRuleAsync(itemId, id, false);
    }

    public async Task MoveDown(int itemId, string id)
    {
        await _proxyProvider.ExchangeOnline.MoveTransportRuleAsync(itemId, id, true);
    }

    public async Task<List<GlobalExchangeOnlineTransportRuleTemplateUi>> GetGlobalTransportRuleTemplates()
    {
        var templates = await _proxyProvider.ExchangeOnline.GetGlobalTransportRuleTemplatesAsync();
        return templates.ToList(WebMapper.ToGlobalExchangeOnlineTransportRuleTemplateUi);
    }

    public async Task<List<GlobalExchangeOnlineTransportRuleTemplateForImportUi>> GetGlobalTransportRuleTemplatesForImport(int itemId)
    {
        var templates = await _proxyProvider.ExchangeOnline.GetGlobalTransportRuleTemplatesForImportAsync(itemId);
        return templates.ToList(WebMapper.ToGlobalExchangeOnlineTransportRuleTemplateForImportUi);
    }

    public async Task<GlobalExchangeOnlineTransportRuleTemplateUi> GetGlobalTransportRuleTemplate(int id)
    {
        var template = await _proxyProvider.ExchangeOnline.GetGlobalTransportRuleTemplateAsync(id);
        return template.ToGlobalExchangeOnlineTransportRuleTemplateUi();
    }

    /// <summary>
    /// The returned id is the one the backend assigns to the new template. The caller needs it to
    /// address the template later.
    /// </summary>
    public async Task<int> AddGlobalTransportRuleTemplate(GlobalExchangeOnlineTransportRuleTemplateUi template)
    {
        var addedTemplateId = await _proxyProvider.ExchangeOnline.AddGlobalTransportRuleTemplateAsync(template.ToGlobalExchangeOnlineTransportRuleTemplate());

        return addedTemplateId;
    }

    public async Task UpdateGlobalTransportRuleTemplate(GlobalExchangeOnlineTransportRuleTemplateUi template)
    {
        await _proxyProvider.ExchangeOnline.UpdateGlobalTransportRuleTemplateAsync(template.ToGlobalExchangeOnlineTransportRuleTemplate());
    }

    public async Task DeleteGlobalTransportRuleTemplate(int id)
    {
        await _proxyProvider.ExchangeOnline.DeleteGlobalTransportRuleTemplateAsync(id);
    }

    /// <summary>
    /// Template ids are forwarded unchanged, and the backend result items are mapped into
    /// ImportGlobalTransportRuleResultItemUi.
    /// </summary>
    public async Task<List<ImportGlobalTransportRuleResultItemUi>> ImportGlobalTransportRules(int itemId, int[] templateIds)
    {
        var result = await _proxyProvider.ExchangeOnline.ImportGlobalTransportRuleTemplatesAsync(itemId, templateIds);
        return result.ToList(WebMapper.ToImportGlobalTransportRuleResultItemUi);
    }
}

/*
 * Lets clients manage Exchange Online transport rules for one item and the global rule templates
 * that can be imported into items. Every action is a one-line call into
 * ExchangeOnlineTransportRuleService, which holds all of the logic. Rule actions are keyed by an
 * item id plus a string rule id, and rule order is changed only through MoveUp and MoveDown.
 * Template actions use integer template ids; only the for-import list and the import itself take
 * an item id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeOnline;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeOnline;
[Route("api/Organizations/ExchangeOnline/[controller]/[action]")]
[ApiController]
[Authorize]
public class ExchangeOnlineTransportRuleController(
    IProxyProvider proxies,
    AuthorizedUserProvider authorizedUser,
    ExchangeOnlineTransportRuleService transportRuleService)
    : ControllerBaseExt(proxies, authorizedUser), IExchangeOnlineTransportRuleController
{
    /// <summary>
    /// Holds all transport rule and template logic, since this controller adds nothing beyond
    /// routing.
    /// </summary>
    private readonly ExchangeOnlineTransportRuleService _transportRuleService = transportRuleService;


    [HttpPost]
    public async Task<List<ExchangeOnlineTransportRuleUi>> GetRules(int itemId)
    {
        var result = await _transportRuleService.GetRules(itemId);
        return result;
    }

    [HttpPost]
    public async Task<ExchangeOnlineTransportRuleUi> GetRule(int itemId, string id)
    {
        var result = await _transportRuleService.Get(itemId, id);
        return result;
    }

    /// <summary>
    /// Gives the current lowest and highest rule priorities for the item, as computed by the
    /// service.
    /// </summary>
    [HttpPost]
    public async Task<ExchangeTransportRuleMinMaxPriorityUi> GetMinMaxPriority(int itemId)
    {
        var result = await _transportRuleService.GetMinMaxPriority(itemId);
        return result;
    }

    [HttpPost]
    public async Task Create(int itemId, ExchangeOnlineTransportRuleUi rule)
    {
        await _transportRuleService.Create(itemId, rule);
    }

    [HttpPost]
    public async Task Update(int itemId, ExchangeOnlineTransportRuleUi rule)
    {
        await _transportRuleService.Update(itemId, rule);
    }

    /// <summary>
    /// The Delete action maps to the service's Remove method.
    /// </summary>
    [HttpPost]
    public async Task Delete(int itemId, string id)
    {
        await _transportRuleService.Remove(itemId, id);
    }

    /// <summary>
    /// MoveUp and MoveDown have no verb attribute, so their routes match requests of any HTTP
    /// method.
    /// </summary>
    public async Task MoveUp(int itemId, string id)
    {
        await _transportRuleService.MoveUp(itemId, id);
    }

    public async Task MoveDown(int itemId, string id)
    {
        await _transportRuleService.MoveDown(itemId, id);
    }

    #region GlobalTemplates

    [HttpPost]
    public async Task<List<GlobalExchangeOnlineTransportRuleTemplateUi>> GetGlobalTransportRuleTemplates()
    {
        var result = await _transportRuleService.GetGlobalTransportRuleTemplates();
        return result;
    }

    /// <summary>
    /// Unlike the plain template list, this variant is scoped to an item, so its result can depend
    /// on that item.
    /// </summary>
    [HttpPost]
    public async Task<List<GlobalExchangeOnlineTransportRuleTemplateForImportUi>> GetGlobalTransportRuleTemplatesForImport(int itemId)
    {
        var result = await _transportRuleService.GetGlobalTransportRuleTemplatesForImport(itemId);
        return result;
    }

    [HttpPost]
    public async Task<GlobalExchangeOnlineTransportRuleTemplateUi> GetGlobalTransportRuleTemplate(int id)
    {
        var result = await _transportRuleService.GetGlobalTransportRuleTemplate(id);
        return result;
    }

    /// <summary>
    /// Returns the integer the service produces for the new template.
    /// </summary>
    [HttpPost]
    public async Task<int> AddGlobalTransportRuleTemplate(GlobalExchangeOnlineTransportRuleTemplateUi template)
    {
        var result = await _transportRuleService.AddGlobalTransportRuleTemplate(template);
        return result;
    }

    [HttpPost]
    public async Task UpdateGlobalTransportRuleTemplate(GlobalExchangeOnlineTransportRuleTemplateUi template)
    {
        await _transportRuleService.UpdateGlobalTransportRuleTemplate(template);
    }

    [HttpPost]
    public async Task DeleteGlobalTransportRuleTemplate(int id)
    {
        await _transportRuleService.DeleteGlobalTransportRuleTemplate(id);
    }

    /// <summary>
    /// Returns one result item per import outcome as reported by the service, so one template can
    /// fail while others succeed.
    /// </summary>
    [HttpPost]
    public async Task<List<ImportGlobalTransportRuleResultItemUi>> ImportGlobalTransportRules(int itemId, int[] templateIds)
    {
        var result = await _transportRuleService.ImportGlobalTransportRules(itemId, templateIds);
        return result;
    }

    #endregion
}

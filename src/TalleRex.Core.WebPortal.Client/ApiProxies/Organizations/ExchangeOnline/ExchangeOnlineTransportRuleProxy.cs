using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.ExchangeOnline;

/// <summary>
/// Because it implements the same interface it proxies, code written against
/// IExchangeOnlineTransportRuleController can receive this class; it keeps no fields, and all
/// request handling lives in ProxyBase.
/// </summary>
public class ExchangeOnlineTransportRuleProxy : ProxyBase<IExchangeOnlineTransportRuleController>, IExchangeOnlineTransportRuleController
{
    /// <summary>
    /// The factory and navigation manager are handed unchanged to ProxyBase, which is what sends
    /// the requests.
    /// </summary>
    public ExchangeOnlineTransportRuleProxy(IHttpClientFactory httpClientFactory,
                                            NavigationManager navigationManager)
    : base(httpClientFactory, navigationManager)
    {
    }

    #region ExchangeOnlineTransportRuleUi

    public async Task<List<ExchangeOnlineTransportRuleUi>> GetRules(int itemId)
    {
        // itemId is posted on its own as the request body rather than as a named member, so the
        // body is just the integer with no property name around it.
        return await Post<List<ExchangeOnlineTransportRuleUi>>($"Organizations/ExchangeOnline/ExchangeOnlineTransportRule/{nameof(IExchangeOnlineTransportRuleController.GetRules)}", itemId);
    }

    public async Task<List<ExchangeOnlineTransportRuleUi>> GetRules(int itemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        // Same request as the overload above, but the optional cancellation token and timeout are
        // passed on to Post; the other paired overloads in this class follow this pattern.
        return await Post<List<ExchangeOnlineTransportRuleUi>>($"Organizations/ExchangeOnline/ExchangeOnlineTransportRule/{nameof(IExchangeOnlineTransportRuleController.GetRules)}", itemId, cancellationToken, timeout);
    }

    public async Task<ExchangeOnlineTransportRuleUi> GetRule(int itemId, string id)
    {
        // itemId and the string rule id are combined into one anonymous object; its member names
        // are taken from the parameter names, so renaming either parameter changes the body sent.
        return await Post<ExchangeOnlineTransportRuleUi>($"Organizations/ExchangeOnline/ExchangeOnlineTransportRule/{nameof(IExchangeOnlineTransportRuleController.GetRule)}", new { itemId, id });
    }

    public async Task<ExchangeOnlineTransportRuleUi> GetRule(int itemId, string id, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ExchangeOnlineTransportRuleUi>($"Organizations/ExchangeOnline/ExchangeOnlineTransportRule/{nameof(IExchangeOnlineTransportRuleController.GetRule)}", new { itemId, id }, cancellationToken, timeout);
    }

    public async Task<ExchangeTransportRuleMinMaxPriorityUi> GetMinMaxPriority(int itemId)
    {
        // Returns the deserialized ExchangeTransportRuleMinMaxPriorityUi for the given item; like
        // GetRules it posts itemId as the bare body.
        return await Post<ExchangeTransportRuleMinMaxPriorityUi>($"Organizations/ExchangeOnline/ExchangeOnlineTransportRule/{nameof(IExchangeOnlineTransportRuleController.GetMinMaxPriority)}", itemId);
    }

    public async Task<ExchangeTransportRuleMinMaxPriorityUi> GetMinMaxPriority(int itemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ExchangeTransportRuleMinMaxPriorityUi>($"Organizations/ExchangeOnline/ExchangeOnlineTransportRule/{nameof(IExchangeOnlineTransportRuleController.GetMinMaxPriority)}", itemId, cancellationToken, timeout);
    }

    public async Task Create(int itemId, ExchangeOnlineTransportRuleUi rule)
    {
        // The whole rule DTO is nested under the rule member next to itemId; Create and Update
        // send bodies of identical shape and differ only in the route segment.
        await Post($"Organizations/ExchangeOnline/ExchangeOnlineTransportRule/{nameof(IExchangeOnlineTransportRuleController.Create)}", new { itemId, rule });
    }

    public async Task Create(int itemId, ExchangeOnlineTransportRuleUi rule, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Organizations/ExchangeOnline/ExchangeOnlineTransportRule/{nameof(IExchangeOnlineTransportRuleController.Create)}", new { itemId, rule }, cancellationToken, timeout);
    }

    public async Task Update(int itemId, ExchangeOnlineTransportRuleUi rule)
    {
        await Post($"Organizations/ExchangeOnline/ExchangeOnlineTransportRule/{nameof(IExchangeOnlineTransportRuleController.Update)}", new { itemId, rule });
    }

    public async Task Update(int itemId, ExchangeOnlineTransportRuleUi rule, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Organizations/ExchangeOnline/ExchangeOnlineTransportRule/{nameof(IExchangeOnlineTransportRuleController.Update)}", new { itemId, rule }, cancellationToken, timeout);
    }

    /// <summary>
    /// Delete, MoveUp and MoveDown all send the same itemId and id body, so only the nameof segment
    /// of the route tells them apart.
    /// </summary>
    public async Task Delete(int itemId, string id)
    {
        await Post($"Organizations/ExchangeOnline/ExchangeOnlineTransportRule/{nameof(IExchangeOnlineTransportRuleController.Delete)}", new { itemId, id });
    }

    public async Task Delete(int itemId, string id, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Organizations/ExchangeOnline/ExchangeOnlineTransportRule/{nameof(IExchangeOnlineTransportRuleController.Delete)}", new { itemId, id }, cancellationToken, timeout);
    }

    public async Task MoveUp(int itemId, string id)
    {
        // No new priority value is sent, only the item and rule id, so the proxy itself does no
        // priority arithmetic.
        await Post($"Organizations/ExchangeOnline/ExchangeOnlineTransportRule/{nameof(IExchangeOnlineTransportRuleController.MoveUp)}", new { itemId, id });
    }

    public async Task MoveUp(int itemId, string id, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Organizations/ExchangeOnline/ExchangeOnlineTransportRule/{nameof(IExchangeOnlineTransportRuleController.MoveUp)}", new { itemId, id }, cancellationToken, timeout);
    }

    public async Task MoveDown(int itemId, string id)
    {
        // Mirror of MoveUp with a different route segment; the direction is carried only in the
        // URL, not in the body.
        await Post($"Organizations/ExchangeOnline/ExchangeOnlineTransportRule/{nameof(IExchangeOnlineTransportRuleController.MoveDown)}", new { itemId, id });
    }

    public async Task MoveDown(int itemId, string id, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Organizations/ExchangeOnline/ExchangeOnlineTransportRule/{nameof(IExchangeOnlineTransportRuleController.MoveDown)}", new { itemId, id }, cancellationToken, timeout);
    }
    #endregion

    #region GlobalExchangeOnlineTransportRuleTemplateUi

    public async Task<List<GlobalExchangeOnlineTransportRuleTemplateUi>> GetGlobalTransportRuleTemplates()
    {
        // The endpoint takes no arguments, so an empty anonymous object is posted as the body.
        return await Post<List<GlobalExchangeOnlineTransportRuleTemplateUi>>($"Organizations/ExchangeOnline/ExchangeOnlineTransportRule/{nameof(IExchangeOnlineTransportRuleController.GetGlobalTransportRuleTemplates)}", new { });
    }

    public async Task<List<GlobalExchangeOnlineTransportRuleTemplateUi>> GetGlobalTransportRuleTemplates(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<List<GlobalExchangeOnlineTransportRuleTemplateUi>>($"Organizations/ExchangeOnline/ExchangeOnlineTransportRule/{nameof(IExchangeOnlineTransportRuleController.GetGlobalTransportRuleTemplates)}", new { }, cancellationToken, timeout);
    }

    public async Task<List<GlobalExchangeOnlineTransportRuleTemplateForImportUi>> GetGlobalTransportRuleTemplatesForImport(int itemId)
    {
        // Unlike GetGlobalTransportRuleTemplates this is scoped by itemId, posted as the bare
        // body, and deserializes to GlobalExchangeOnlineTransportRuleTemplateForImportUi entries.
        return await Post<List<GlobalExchangeOnlineTransportRuleTemplateForImportUi>>($"Organizations/ExchangeOnline/ExchangeOnlineTransportRule/{nameof(IExchangeOnlineTransportRuleController.GetGlobalTransportRuleTemplatesForImport)}", itemId);
    }

    public async Task<List<GlobalExchangeOnlineTransportRuleTemplateForImportUi>> GetGlobalTransportRuleTemplatesForImport(int itemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<List<GlobalExchangeOnlineTransportRuleTemplateForImportUi>>($"Organizations/ExchangeOnline/ExchangeOnlineTransportRule/{nameof(IExchangeOnlineTransportRuleController.GetGlobalTransportRuleTemplatesForImport)}", itemId, cancellationToken, timeout);
    }

    public async Task<GlobalExchangeOnlineTransportRuleTemplateUi> GetGlobalTransportRuleTemplate(int id)
    {
        // Templates are addressed by an integer id, whereas item rules use a string id alongside
        // itemId; the int is posted as the bare body.
        return await Post<GlobalExchangeOnlineTransportRuleTemplateUi>($"Organizations/ExchangeOnline/ExchangeOnlineTransportRule/{nameof(IExchangeOnlineTransportRuleController.GetGlobalTransportRuleTemplate)}", id);
    }

    public async Task<GlobalExchangeOnlineTransportRuleTemplateUi> GetGlobalTransportRuleTemplate(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<GlobalExchangeOnlineTransportRuleTemplateUi>($"Organizations/ExchangeOnline/ExchangeOnlineTransportRule/{nameof(IExchangeOnlineTransportRuleController.GetGlobalTransportRuleTemplate)}", id, cancellationToken, timeout);
    }

    public async Task<int> AddGlobalTransportRuleTemplate(GlobalExchangeOnlineTransportRuleTemplateUi template)
    {
        // The template DTO itself is the body, not wrapped, and the int deserialized from the
        // response is what this method returns.
        return await Post<int>($"Organizations/ExchangeOnline/ExchangeOnlineTransportRule/{nameof(IExchangeOnlineTransportRuleController.AddGlobalTransportRuleTemplate)}", template);
    }

    public async Task<int> AddGlobalTransportRuleTemplate(GlobalExchangeOnlineTransportRuleTemplateUi template, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>($"Organizations/ExchangeOnline/ExchangeOnlineTransportRule/{nameof(IExchangeOnlineTransportRuleController.AddGlobalTransportRuleTemplate)}", template, cancellationToken, timeout);
    }

    public async Task UpdateGlobalTransportRuleTemplate(GlobalExchangeOnlineTransportRuleTemplateUi template)
    {
        // Sends the whole template DTO as the body; the call returns no value.
        await Post($"Organizations/ExchangeOnline/ExchangeOnlineTransportRule/{nameof(IExchangeOnlineTransportRuleController.UpdateGlobalTransportRuleTemplate)}", template);
    }

    public async Task UpdateGlobalTransportRuleTemplate(GlobalExchangeOnlineTransportRuleTemplateUi template, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Organizations/ExchangeOnline/ExchangeOnlineTransportRule/{nameof(IExchangeOnlineTransportRuleController.UpdateGlobalTransportRuleTemplate)}", template, cancellationToken, timeout);
    }

    public async Task DeleteGlobalTransportRuleTemplate(int id)
    {
        // The template id is posted as the bare integer body, the same shape
        // GetGlobalTransportRuleTemplate uses.
        await Post($"Organizations/ExchangeOnline/ExchangeOnlineTransportRule/{nameof(IExchangeOnlineTransportRuleController.DeleteGlobalTransportRuleTemplate)}", id);
    }

    public async Task DeleteGlobalTransportRuleTemplate(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Organizations/ExchangeOnline/ExchangeOnlineTransportRule/{nameof(IExchangeOnlineTransportRuleController.DeleteGlobalTransportRuleTemplate)}", id, cancellationToken, timeout);
    }
    #endregion

    #region ImportGlobalTransportRuleResultItemUi

    public async Task<List<ImportGlobalTransportRuleResultItemUi>> ImportGlobalTransportRules(int itemId, int[] templateIds)
    {
        // itemId and the templateIds array go together in one anonymous object, and the
        // deserialized list of ImportGlobalTransportRuleResultItemUi is returned; the array is
        // sent as given, with no local check here for null, empty or duplicate ids.
        return await Post<List<ImportGlobalTransportRuleResultItemUi>>($"Organizations/ExchangeOnline/ExchangeOnlineTransportRule/{nameof(IExchangeOnlineTransportRuleController.ImportGlobalTransportRules)}", new { itemId, templateIds });
    }

    public async Task<List<ImportGlobalTransportRuleResultItemUi>> ImportGlobalTransportRules(int itemId, int[] templateIds, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<List<ImportGlobalTransportRuleResultItemUi>>($"Organizations/ExchangeOnline/ExchangeOnlineTransportRule/{nameof(IExchangeOnlineTransportRuleController.ImportGlobalTransportRules)}", new { itemId, templateIds }, cancellationToken, timeout);
    }

    #endregion
}

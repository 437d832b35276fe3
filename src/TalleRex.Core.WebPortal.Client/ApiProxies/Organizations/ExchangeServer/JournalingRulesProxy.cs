/*
 * Lets client code call IJournalingRulesController as an ordinary interface, while each call is
 * actually posted to the server through ProxyBase.Post. Every method comes in two overloads that
 * send the same route and body. The second overload only adds a nullable CancellationToken and
 * TimeSpan timeout, which it passes to Post unchanged. Arguments are wrapped in one anonymous
 * object whose property names copy the parameter names, so several values travel as a single body.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.ExchangeServer;
public class JournalingRulesProxy: ProxyBase<IJournalingRulesController>, IJournalingRulesController
{
    /// <summary>
    /// Both dependencies go straight to the base constructor. The class declares no fields, so each
    /// call depends only on its arguments and on ProxyBase.
    /// </summary>
    public JournalingRulesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
    {
            
    }
    /// <summary>
    /// The filter travels inside the body object next to orgItemId. The result comes back as a
    /// TablePagedDataUi of ExchangeAccountUi rows.
    /// </summary>
    public async Task<TablePagedDataUi<ExchangeAccountUi>> GetJournalingRulesPaged(int orgItemId, TableSearchPagedFilter filter)
    {
        return await Post<TablePagedDataUi<ExchangeAccountUi>>("Organizations/ExchangeServer/JournalingRules/GetJournalingRulesPaged", new {orgItemId=orgItemId,filter=filter});
    }
    public async Task<TablePagedDataUi<ExchangeAccountUi>> GetJournalingRulesPaged(int orgItemId, TableSearchPagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<ExchangeAccountUi>>("Organizations/ExchangeServer/JournalingRules/GetJournalingRulesPaged", new {orgItemId=orgItemId,filter=filter}, cancellationToken, timeout);
    }
    /// <summary>
    /// The delete, read and update calls identify a rule by the pair orgItemId and ruleId, sent
    /// together in one body object.
    /// </summary>
    public async Task DeleteJournaligRule(int orgItemId, int ruleId)
    {
        await Post("Organizations/ExchangeServer/JournalingRules/DeleteJournaligRule", new {orgItemId=orgItemId,ruleId=ruleId});
    }
    public async Task DeleteJournaligRule(int orgItemId, int ruleId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/JournalingRules/DeleteJournaligRule", new {orgItemId=orgItemId,ruleId=ruleId}, cancellationToken, timeout);
    }
    /// <summary>
    /// Only a display name is sent here. The rule's other settings go through
    /// GetJournaligRuleSettings and UpdateJournalingRuleSettings, and both of those need a ruleId.
    /// </summary>
    public async Task<int> CreateJournaligRule(int orgItemId, string displayName)
    {
        return await Post<int>("Organizations/ExchangeServer/JournalingRules/CreateJournaligRule", new {orgItemId=orgItemId,displayName=displayName});
    }
    public async Task<int> CreateJournaligRule(int orgItemId, string displayName, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Organizations/ExchangeServer/JournalingRules/CreateJournaligRule", new {orgItemId=orgItemId,displayName=displayName}, cancellationToken, timeout);
    }
    /// <summary>
    /// Returns the same ExchangeJournalingRuleUi type that UpdateJournalingRuleSettings takes, so a
    /// caller can load one object, edit it and send it back.
    /// </summary>
    public async Task<ExchangeJournalingRuleUi> GetJournaligRuleSettings(int orgItemId, int ruleId)
    {
        return await Post<ExchangeJournalingRuleUi>("Organizations/ExchangeServer/JournalingRules/GetJournaligRuleSettings", new {orgItemId=orgItemId,ruleId=ruleId});
    }
    public async Task<ExchangeJournalingRuleUi> GetJournaligRuleSettings(int orgItemId, int ruleId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ExchangeJournalingRuleUi>("Organizations/ExchangeServer/JournalingRules/GetJournaligRuleSettings", new {orgItemId=orgItemId,ruleId=ruleId}, cancellationToken, timeout);
    }
    /// <summary>
    /// ruleId travels beside the model rather than inside it, so the body has three properties:
    /// orgItemId, ruleId and model.
    /// </summary>
    public async Task UpdateJournalingRuleSettings(int orgItemId, int ruleId, ExchangeJournalingRuleUi model)
    {
        await Post("Organizations/ExchangeServer/JournalingRules/UpdateJournalingRuleSettings", new {orgItemId=orgItemId,ruleId=ruleId,model=model});
    }
    public async Task UpdateJournalingRuleSettings(int orgItemId, int ruleId, ExchangeJournalingRuleUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/JournalingRules/UpdateJournalingRuleSettings", new {orgItemId=orgItemId,ruleId=ruleId,model=model}, cancellationToken, timeout);
    }

}

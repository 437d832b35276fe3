/*
 * Implements IMailboxRulesController on the client by routing every member to the inherited Post
 * with a fixed route under Organizations/Organization/MailboxRules. Payloads take three forms. A
 * single value or DTO is sent as is, such as an item id, rule id, organization id or whole rule.
 * Several arguments are bundled into an anonymous object. When there are no arguments, an empty
 * anonymous object is sent. Each operation has a second overload that passes an optional
 * CancellationToken and TimeSpan timeout through unchanged. Most members address rules by numeric
 * ids. The instance, associate, dissociate, move, enable and disable members take an accountId
 * instead, with rules named by string identities or passed as models.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization;

/// <summary>
/// Constructor arguments pass straight to ProxyBase, and the class keeps no other state of its own.
/// </summary>
public class MailboxRulesProxy(
    IHttpClientFactory httpClientFactory,
    NavigationManager navigationManager)
    : ProxyBase<IMailboxRulesController>(httpClientFactory, navigationManager),
        IMailboxRulesController
{
    public async Task<ExchangeMailboxRuleUi[]?> GetExchangeMailboxRules(int? itemId)
    {
        // itemId is posted bare and may be null. A null array result is returned to the caller as
        // Post gives it.
        return await Post<ExchangeMailboxRuleUi[]?>("Organizations/Organization/MailboxRules/GetExchangeMailboxRules", itemId);
    }

    /// <summary>
    /// The extended overloads differ only in passing cancellationToken and timeout, both nullable,
    /// straight through to Post.
    /// </summary>
    public async Task<ExchangeMailboxRuleUi[]?> GetExchangeMailboxRules(int? itemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ExchangeMailboxRuleUi[]?>("Organizations/Organization/MailboxRules/GetExchangeMailboxRules", itemId, cancellationToken, timeout);
    }

    public async Task<ExchangeMailboxRuleUi?> GetExchangeMailboxRule(int? itemId, int mailboxRuleId)
    {
        // Both ids travel in one anonymous object whose member names come from the parameter
        // names, here itemId and mailboxRuleId.
        return await Post<ExchangeMailboxRuleUi?>("Organizations/Organization/MailboxRules/GetExchangeMailboxRule", new { itemId, mailboxRuleId });
    }

    public async Task<ExchangeMailboxRuleUi?> GetExchangeMailboxRule(int? itemId, int mailboxRuleId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ExchangeMailboxRuleUi?>("Organizations/Organization/MailboxRules/GetExchangeMailboxRule", new { itemId, mailboxRuleId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns a different DTO from GetExchangeMailboxRule, ExchangeOnlineMailboxRuleUi, and adds
    /// isGlobalRule to the payload. The flag is passed through without being checked here.
    /// </summary>
    public async Task<ExchangeOnlineMailboxRuleUi?> GetExchangeOnlineMailboxRule(int? itemId, int mailboxRuleId, bool isGlobalRule)
    {
        return await Post<ExchangeOnlineMailboxRuleUi?>("Organizations/Organization/MailboxRules/GetExchangeOnlineMailboxRule", new { itemId, mailboxRuleId, isGlobalRule });
    }

    public async Task<ExchangeOnlineMailboxRuleUi?> GetExchangeOnlineMailboxRule(int? itemId, int mailboxRuleId, bool isGlobalRule, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ExchangeOnlineMailboxRuleUi?>("Organizations/Organization/MailboxRules/GetExchangeOnlineMailboxRule", new { itemId, mailboxRuleId, isGlobalRule }, cancellationToken, timeout);
    }

    public async Task<int> AddExchangeMailboxRule(ExchangeMailboxRuleUi mailboxRule)
    {
        // The rule DTO itself is the payload, with no item id sent alongside it. The int result
        // comes from Post<int>.
        return await Post<int>("Organizations/Organization/MailboxRules/AddExchangeMailboxRule", mailboxRule);
    }

    public async Task<int> AddExchangeMailboxRule(ExchangeMailboxRuleUi mailboxRule, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Organizations/Organization/MailboxRules/AddExchangeMailboxRule", mailboxRule, cancellationToken, timeout);
    }

    public async Task UpdateExchangeMailboxRule(ExchangeMailboxRuleUi mailboxRule)
    {
        // Uses the same bare-DTO payload as the add call, but the non-generic Post reads no result
        // back.
        await Post("Organizations/Organization/MailboxRules/UpdateExchangeMailboxRule", mailboxRule);
    }

    public async Task UpdateExchangeMailboxRule(ExchangeMailboxRuleUi mailboxRule, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/MailboxRules/UpdateExchangeMailboxRule", mailboxRule, cancellationToken, timeout);
    }

    public async Task DeleteExchangeMailboxRule(int mailboxRuleId)
    {
        // Only the rule id is sent, as a bare value with no item id.
        await Post("Organizations/Organization/MailboxRules/DeleteExchangeMailboxRule", mailboxRuleId);
    }

    public async Task DeleteExchangeMailboxRule(int mailboxRuleId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/MailboxRules/DeleteExchangeMailboxRule", mailboxRuleId, cancellationToken, timeout);
    }

    public async Task MailboxRuleApplyToAll(int ruleId, int? itemId)
    {
        // Apply and remove share the { ruleId, itemId } shape. itemId may be null and is sent as
        // given.
        await Post("Organizations/Organization/MailboxRules/MailboxRuleApplyToAll", new { ruleId, itemId });
    }

    public async Task MailboxRuleApplyToAll(int ruleId, int? itemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/MailboxRules/MailboxRuleApplyToAll", new { ruleId, itemId }, cancellationToken, timeout);
    }

    public async Task MailboxRuleRemoveFromAll(int ruleId, int? itemId)
    {
        await Post("Organizations/Organization/MailboxRules/MailboxRuleRemoveFromAll", new { ruleId, itemId });
    }

    public async Task MailboxRuleRemoveFromAll(int ruleId, int? itemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/MailboxRules/MailboxRuleRemoveFromAll", new { ruleId, itemId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Unlike the members that take itemId, this organization id is a non-nullable int and is
    /// posted bare.
    /// </summary>
    public async Task<MailboxrRuleMessageClassificationUi[]?> GetExchangeOnlineMessageClassification(int orgItemId)
    {
        return await Post<MailboxrRuleMessageClassificationUi[]?>("Organizations/Organization/MailboxRules/GetExchangeOnlineMessageClassification", orgItemId);
    }

    public async Task<MailboxrRuleMessageClassificationUi[]?> GetExchangeOnlineMessageClassification(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<MailboxrRuleMessageClassificationUi[]?>("Organizations/Organization/MailboxRules/GetExchangeOnlineMessageClassification", orgItemId, cancellationToken, timeout);
    }

    public async Task<ExchangeMailboxRuleUi?> GetExchangeOnlineMailboxRuleInstance(int accountId, string identity)
    {
        // Instance calls address a rule on an account by its string identity rather than by a
        // numeric rule id. The identity is not checked here, so a null or empty string reaches
        // Post as given.
        return await Post<ExchangeMailboxRuleUi?>("Organizations/Organization/MailboxRules/GetExchangeOnlineMailboxRuleInstance", new { accountId, identity});
    }

    public async Task<ExchangeMailboxRuleUi?> GetExchangeOnlineMailboxRuleInstance(int accountId, string identity, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ExchangeMailboxRuleUi?>("Organizations/Organization/MailboxRules/GetExchangeOnlineMailboxRuleInstance", new { accountId, identity }, cancellationToken, timeout);
    }

    public async Task<int> CreateExchangeOnlineMailboxRuleInstance(int accountId, ExchangeMailboxRuleUi model)
    {
        // Create sends { accountId, model } and returns the int from Post<int>. Unlike
        // AddExchangeMailboxRule, the DTO is wrapped together with the account id.
        return await Post<int>("Organizations/Organization/MailboxRules/CreateExchangeOnlineMailboxRuleInstance", new { accountId, model });
    }

    public async Task<int> CreateExchangeOnlineMailboxRuleInstance(int accountId, ExchangeMailboxRuleUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Organizations/Organization/MailboxRules/CreateExchangeOnlineMailboxRuleInstance", new { accountId, model }, cancellationToken, timeout);
    }

    public async Task<int> UpdateExchangeOnlineMailboxRuleInstance(int accountId, string identity, ExchangeMailboxRuleUi model)
    {
        // Update adds identity, so the payload holds three members: accountId, identity and model.
        return await Post<int>("Organizations/Organization/MailboxRules/UpdateExchangeOnlineMailboxRuleInstance", new { accountId, identity, model });
    }

    public async Task<int> UpdateExchangeOnlineMailboxRuleInstance(int accountId, string identity, ExchangeMailboxRuleUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Organizations/Organization/MailboxRules/UpdateExchangeOnlineMailboxRuleInstance", new { accountId, identity, model }, cancellationToken, timeout);
    }

    public async Task<int> AssociateExchangeOnlineMailboxRules(int accountId, ExchangeOnlineAssociateMailboxRuleModelUi[] model)
    {
        // The whole model array goes inside the object. An empty array is sent as is, since
        // nothing here stops the call early.
        return await Post<int>("Organizations/Organization/MailboxRules/AssociateExchangeOnlineMailboxRules", new { accountId, model });
    }

    public async Task<int> AssociateExchangeOnlineMailboxRules(int accountId, ExchangeOnlineAssociateMailboxRuleModelUi[] model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Organizations/Organization/MailboxRules/AssociateExchangeOnlineMailboxRules", new { accountId, model }, cancellationToken, timeout);
    }

    public async Task DissociateExchangeOnlineMailboxRules(int accountId, string[] rules)
    {
        // Dissociation names rules by string identities in the rules member, not by the models
        // that were used to associate them.
        await Post("Organizations/Organization/MailboxRules/DissociateExchangeOnlineMailboxRules", new { accountId, rules });
    }

    public async Task DissociateExchangeOnlineMailboxRules(int accountId, string[] rules, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/MailboxRules/DissociateExchangeOnlineMailboxRules", new { accountId, rules }, cancellationToken, timeout);
    }

    public async Task MoveExchangeOnlineMailboxRule(int accountId, string identity, bool moveUp)
    {
        // Each call sends one rule identity, with the moveUp flag choosing the direction.
        await Post("Organizations/Organization/MailboxRules/MoveExchangeOnlineMailboxRule", new { accountId, identity, moveUp });
    }

    public async Task MoveExchangeOnlineMailboxRule(int accountId, string identity, bool moveUp, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/MailboxRules/MoveExchangeOnlineMailboxRule", new { accountId, identity, moveUp }, cancellationToken, timeout);
    }

    public async Task EnableMailboxRules(int accountId, string[] identities)
    {
        // Enable and disable send the same { accountId, identities } shape and differ only in
        // route, so a whole batch of identities goes in one call.
        await Post("Organizations/Organization/MailboxRules/EnableMailboxRules", new { accountId, identities });
    }

    public async Task EnableMailboxRules(int accountId, string[] identities, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/MailboxRules/EnableMailboxRules", new { accountId, identities }, cancellationToken, timeout);
    }

    public async Task DisableMailboxRules(int accountId, string[] identities)
    {
        // Mirrors EnableMailboxRules, using the same payload shape with its own route.
        await Post("Organizations/Organization/MailboxRules/DisableMailboxRules", new { accountId, identities });
    }

    public async Task DisableMailboxRules(int accountId, string[] identities, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/MailboxRules/DisableMailboxRules", new { accountId, identities }, cancellationToken, timeout);
    }

    public async Task<int> GetExchangeMailboxOrgRulesCount(int orgItemId)
    {
        // The organization count posts the bare orgItemId and returns the int from Post<int>.
        return await Post<int>("Organizations/Organization/MailboxRules/GetExchangeMailboxOrgRulesCount", orgItemId);
    }

    public async Task<int> GetExchangeMailboxOrgRulesCount(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Organizations/Organization/MailboxRules/GetExchangeMailboxOrgRulesCount", orgItemId, cancellationToken, timeout);
    }

    public async Task<int> GetExchangeMailboxGlobalRulesCount()
    {
        // There are no arguments to send, so an empty anonymous object is passed as the payload to
        // keep the same Post overload.
        return await Post<int>("Organizations/Organization/MailboxRules/GetExchangeMailboxGlobalRulesCount", new { });
    }

    public async Task<int> GetExchangeMailboxGlobalRulesCount(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Organizations/Organization/MailboxRules/GetExchangeMailboxGlobalRulesCount", new { }, cancellationToken, timeout);
    }
}

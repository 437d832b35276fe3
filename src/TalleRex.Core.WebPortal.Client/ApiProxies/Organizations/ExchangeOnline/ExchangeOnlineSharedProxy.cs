/*
 * Client-side implementation of the shared Exchange Online controller interface, turning each call
 * into an HTTP POST to a fixed route under Organizations/ExchangeOnline/ExchangeOnlineShared that
 * ends in the method's name. Every operation comes as a pair: a short overload, and one that also
 * takes an optional cancellation token and timeout and hands them unchanged to the inherited Post
 * helpers. A single integer argument is posted as the bare body value. Several arguments are
 * wrapped in an anonymous object, and operations without arguments send an empty object. The class
 * keeps no fields of its own; its constructor dependencies go straight to the base.
 */
using System.Threading;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Journaling;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Shared;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using Microsoft.AspNetCore.Components;
using System.Net.Http;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.ExchangeOnline;

/// <summary>
/// Because the class both derives from ProxyBase typed on the controller interface and implements
/// that interface, the compiler requires every interface member to have a client implementation
/// here or in the base.
/// </summary>
public class ExchangeOnlineSharedProxy : ProxyBase<IExchangeOnlineSharedController>, IExchangeOnlineSharedController
{
    /// <summary>
    /// Both dependencies go to ProxyBase unchanged; nothing is stored in this class.
    /// </summary>
    public ExchangeOnlineSharedProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
        : base(httpClientFactory, navigationManager)
    {
    }

    public async Task<bool> IsExchangeOnlineExists(int packageId)
    {
        // The package id is the whole request body, not a named property inside an object, unlike
        // the multi-argument calls further down.
        return await Post<bool>($"Organizations/ExchangeOnline/ExchangeOnlineShared/IsExchangeOnlineExists", packageId);
    }

    /// <summary>
    /// Same route and body as the short overload; the token and timeout are forwarded as given,
    /// including null, and their handling is left to the base helper.
    /// </summary>
    public async Task<bool> IsExchangeOnlineExists(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>($"Organizations/ExchangeOnline/ExchangeOnlineShared/IsExchangeOnlineExists", packageId, cancellationToken, timeout);
    }

    public async Task<bool> CheckJournalingQuota(int packageId)
    {
        return await Post<bool>($"Organizations/ExchangeOnline/ExchangeOnlineShared/CheckJournalingQuota", packageId);
    }

    public async Task<bool> CheckJournalingQuota(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>($"Organizations/ExchangeOnline/ExchangeOnlineShared/CheckJournalingQuota", packageId, cancellationToken, timeout);
    }

    public async Task<ExchangeAccountUi[]> GetAccounts(int orgItemId, ExchangeAccountType accountType)
    {
        // Both arguments travel in one anonymous object whose property names form the body's field
        // names, so those names must stay in step with what the controller expects.
        return await Post<ExchangeAccountUi[]>($"Organizations/ExchangeOnline/ExchangeOnlineShared/GetAccounts", new
        {
            orgItemId = orgItemId,
            accountType = accountType,
        });
    }

    /// <summary>
    /// Identical to the short overload except for the forwarded token and timeout; keep the two
    /// bodies matching when either changes.
    /// </summary>
    public async Task<ExchangeAccountUi[]> GetAccounts(int orgItemId, ExchangeAccountType accountType, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ExchangeAccountUi[]>($"Organizations/ExchangeOnline/ExchangeOnlineShared/GetAccounts", new
        {
            orgItemId = orgItemId,
            accountType = accountType,
        }, cancellationToken, timeout);
    }

    public async Task<int> GetExchangeAccountJournalingRuleId(int orgItemId, int accountId)
    {
        // The integer result is returned as the server produced it; this proxy adds no
        // interpretation of particular values.
        return await Post<int>($"Organizations/ExchangeOnline/ExchangeOnlineShared/GetExchangeAccountJournalingRuleId", new
        {
            orgItemId = orgItemId,
            accountId = accountId,
        });
    }

    public async Task<int> GetExchangeAccountJournalingRuleId(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>($"Organizations/ExchangeOnline/ExchangeOnlineShared/GetExchangeAccountJournalingRuleId", new
        {
            orgItemId = orgItemId,
            accountId = accountId,
        }, cancellationToken, timeout);
    }

    public async Task<JournalingEmailRuleUi?> GetExchangeAccountJournalingRule(int orgItemId, int accountId)
    {
        // PostNullable matches the nullable return type, so callers must be ready for a null rule
        // rather than an exception or a default object.
        return await PostNullable<JournalingEmailRuleUi>($"Organizations/ExchangeOnline/ExchangeOnlineShared/GetExchangeAccountJournalingRule", new
        {
            orgItemId = orgItemId,
            accountId = accountId,
        });
    }

    public async Task<JournalingEmailRuleUi?> GetExchangeAccountJournalingRule(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<JournalingEmailRuleUi>($"Organizations/ExchangeOnline/ExchangeOnlineShared/GetExchangeAccountJournalingRule", new
        {
            orgItemId = orgItemId,
            accountId = accountId,
        }, cancellationToken, timeout);
    }

    public async Task<bool> IsMailboxExists(int orgItemId, string identity)
    {
        // The identity string is sent alongside the organization item id in one object, so it is
        // checked in the context of that item.
        return await Post<bool>($"Organizations/ExchangeOnline/ExchangeOnlineShared/IsMailboxExists", new
        {
            orgItemId = orgItemId,
            identity = identity,
        });
    }

    public async Task<bool> IsMailboxExists(int orgItemId, string identity, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>($"Organizations/ExchangeOnline/ExchangeOnlineShared/IsMailboxExists", new
        {
            orgItemId = orgItemId,
            identity = identity,
        }, cancellationToken, timeout);
    }

    public async Task ClearExpiredItemsOfCache()
    {
        // Post without a type argument only awaits completion and returns nothing. The empty
        // anonymous object fills the body argument that this overload takes even though the
        // operation has no inputs.
        await this.Post($"Organizations/ExchangeOnline/ExchangeOnlineShared/ClearExpiredItemsOfCache", new
        {
        });
    }

    public async Task ClearExpiredItemsOfCache(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await this.Post($"Organizations/ExchangeOnline/ExchangeOnlineShared/ClearExpiredItemsOfCache", new
        {
        }, cancellationToken, timeout);
    }

    public async Task<int> CountOfCachedRunspaceItems()
    {
        // Also sends an empty body, but uses the typed Post so the integer count comes back to the
        // caller.
        return await Post<int>($"Organizations/ExchangeOnline/ExchangeOnlineShared/CountOfCachedRunspaceItems", new
        {
        });
    }

    public async Task<int> CountOfCachedRunspaceItems(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>($"Organizations/ExchangeOnline/ExchangeOnlineShared/CountOfCachedRunspaceItems", new
        {
        }, cancellationToken, timeout);
    }

    public async Task<ExchangeOnlineOmeConfigurationUi[]> GetExchangeOnlineOmeConfiguration(int orgItemId)
    {
        // Like IsExchangeOnlineExists, the single id is posted bare; the result is an array of
        // configuration entries.
        return await Post<ExchangeOnlineOmeConfigurationUi[]>($"Organizations/ExchangeOnline/ExchangeOnlineShared/GetExchangeOnlineOmeConfiguration", orgItemId);
    }

    public async Task<ExchangeOnlineOmeConfigurationUi[]> GetExchangeOnlineOmeConfiguration(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ExchangeOnlineOmeConfigurationUi[]>($"Organizations/ExchangeOnline/ExchangeOnlineShared/GetExchangeOnlineOmeConfiguration", orgItemId, cancellationToken, timeout);
    }

    public async Task<ExchangeOnlineRmsTemplateUi[]> GetExchangeOnlineRmsTemplate(int orgItemId)
    {
        // Same bare-id pattern as the other single-argument lookups in this class.
        return await Post<ExchangeOnlineRmsTemplateUi[]>($"Organizations/ExchangeOnline/ExchangeOnlineShared/GetExchangeOnlineRmsTemplate", orgItemId);
    }

    public async Task<ExchangeOnlineRmsTemplateUi[]> GetExchangeOnlineRmsTemplate(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ExchangeOnlineRmsTemplateUi[]>($"Organizations/ExchangeOnline/ExchangeOnlineShared/GetExchangeOnlineRmsTemplate", orgItemId, cancellationToken, timeout);
    }

    public async Task<ExchangeOnlineOutboundConnectorUi[]> GetExchangeOnlineOutboundConnectors(int orgItemId)
    {
        // Returns the connector list as an array, deserialized through the typed Post helper.
        return await Post<ExchangeOnlineOutboundConnectorUi[]>($"Organizations/ExchangeOnline/ExchangeOnlineShared/GetExchangeOnlineOutboundConnectors", orgItemId);
    }

    public async Task<ExchangeOnlineOutboundConnectorUi[]> GetExchangeOnlineOutboundConnectors(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ExchangeOnlineOutboundConnectorUi[]>($"Organizations/ExchangeOnline/ExchangeOnlineShared/GetExchangeOnlineOutboundConnectors", orgItemId, cancellationToken, timeout);
    }

    public async Task<ExchangeOnlineDataClassificationUi[]> GetDataClassification(int orgItemId)
    {
        // Same bare-id pattern; the overload below differs only in forwarding the token and
        // timeout.
        return await Post<ExchangeOnlineDataClassificationUi[]>($"Organizations/ExchangeOnline/ExchangeOnlineShared/GetDataClassification", orgItemId);
    }

    public async Task<ExchangeOnlineDataClassificationUi[]> GetDataClassification(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ExchangeOnlineDataClassificationUi[]>($"Organizations/ExchangeOnline/ExchangeOnlineShared/GetDataClassification", orgItemId, cancellationToken, timeout);
    }
}

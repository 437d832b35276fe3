/*
 * Implements the ActiveSync mailbox policy controller interface on the client by sending each
 * call's route and payload to the inherited Post helper. Each operation has two overloads: one
 * uses Post's defaults, and the other passes a caller-supplied cancellation token and timeout
 * through unchanged.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.ExchangeServer;

public class ActiveSyncMailboxPolicyProxy(IHttpClientFactory httpClientFactory,NavigationManager navigationManager)
    : ProxyBase<IActiveSyncMailboxPolicyController>(httpClientFactory, navigationManager), IActiveSyncMailboxPolicyController
{
    public async Task<ActiveSyncMailboxPolicyUi?> GetActiveSyncPolicy(int orgItemId)
    {
        // The organization item id is sent as the whole payload, not wrapped in an object as the
        // update call does.
        return await Post<ActiveSyncMailboxPolicyUi?>("Organizations/ExchangeServer/ActiveSyncMailboxPolicy/GetActiveSyncPolicy", orgItemId);
    }

    public async Task<ActiveSyncMailboxPolicyUi?> GetActiveSyncPolicy(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ActiveSyncMailboxPolicyUi?>("Organizations/ExchangeServer/ActiveSyncMailboxPolicy/GetActiveSyncPolicy", orgItemId, cancellationToken, timeout);
    }

    public async Task UpdateActiveSyncPolicy(int orgItemId, ActiveSyncMailboxPolicyUi? model)
    {
        // The anonymous object takes its member names from the parameters, so renaming orgItemId
        // or model changes the payload keys; a null model is sent as it is.
        await Post("Organizations/ExchangeServer/ActiveSyncMailboxPolicy/UpdateActiveSyncPolicy", new
        {
            orgItemId,
            model
        });
    }

    public async Task UpdateActiveSyncPolicy(int orgItemId, ActiveSyncMailboxPolicyUi? model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/ActiveSyncMailboxPolicy/UpdateActiveSyncPolicy", new
        {
            orgItemId,
            model
        }, cancellationToken, timeout);
    }
}

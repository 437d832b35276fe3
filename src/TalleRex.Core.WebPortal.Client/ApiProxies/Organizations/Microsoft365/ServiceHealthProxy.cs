/*
 * Fetches Microsoft 365 service health overviews by posting an item id to the server, either with
 * or without a cancellation token and timeout.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Microsoft365;

public class ServiceHealthProxy(
    IHttpClientFactory httpClientFactory,
    NavigationManager navigationManager)
    : ProxyBase<IServiceHealthController>(httpClientFactory, navigationManager),
        IServiceHealthController
{
    private const string Route = "Organizations/Microsoft365/ServiceHealth";

    public async Task<ServiceHealthUi[]> GetHealthOverviews(int itemId)
    {
        // The id is posted as a bare int to
        // Organizations/Microsoft365/ServiceHealth/GetHealthOverviews, and the response is read as
        // an array of overviews.
        return await Post<ServiceHealthUi[]>($"{Route}/{nameof(IServiceHealthController.GetHealthOverviews)}",
            itemId);
    }

    public async Task<ServiceHealthUi[]> GetHealthOverviews(int itemId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<ServiceHealthUi[]>($"{Route}/{nameof(IServiceHealthController.GetHealthOverviews)}",
            itemId, cancellationToken, timeout);
    }
}

/*
 * Client-side implementation of the controller interface that fetches a per-user items-per-page
 * integer by posting to a fixed route through the inherited Post helper; both overloads hit the
 * same route and differ only in forwarding an optional cancellation token and timeout.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Radzen;
using TalleRex.Core.WebPortal.Controllers.Shared;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Shared
{
    public class CynedexDataTableExtProxy : ProxyBase<ICynedexDataTableExtController>, ICynedexDataTableExtController
    {
        public CynedexDataTableExtProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager) { }
        public async Task<int> GetItemsPerPageUserSetting()
        {
            // The empty anonymous object is sent as the body because the operation takes no
            // arguments.
            return await Post<int>("Shared/CynedexDataTableExt/GetItemsPerPageUserSetting", new { });
        }

        public async Task<int> GetItemsPerPageUserSetting(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<int>("Shared/CynedexDataTableExt/GetItemsPerPageUserSetting", new { }, cancellationToken, timeout);
        }
    }
}

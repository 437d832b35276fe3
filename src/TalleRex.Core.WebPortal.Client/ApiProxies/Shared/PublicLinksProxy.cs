/*
 * Client-side implementation of the public links interface that sends a link string as the raw
 * request body to a fixed route and awaits a PublicLinkTypeResponseUi through the inherited
 * PostNullable helper. Both overloads share route and body, and the second also forwards an
 * optional cancellation token and timeout.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Radzen;
using TalleRex.Core.WebPortal.Dto.PublicLinks;
using TalleRex.Core.WebPortal.Controllers.Shared;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Shared
{
    public class PublicLinksProxy : ProxyBase<IPublicLinksController>, IPublicLinksController
    {
        public PublicLinksProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager) { }
        public async Task<PublicLinkTypeResponseUi> GetPublicLinkType(String link)
        {
            return await PostNullable<PublicLinkTypeResponseUi>("Shared/PublicLinks/GetPublicLinkType", link);
        }

        public async Task<PublicLinkTypeResponseUi> GetPublicLinkType(String link, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<PublicLinkTypeResponseUi>("Shared/PublicLinks/GetPublicLinkType", link, cancellationToken, timeout);
        }
    }
}

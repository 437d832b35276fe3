/*
 * Client-side implementation of the public diagnostic-bundle controller interface: it posts a link
 * code string as the raw request body to a fixed route and awaits a
 * DiagnosticBundlePublicDownloadUi through the inherited PostNullable helper. The two overloads
 * share the route and body and differ only in passing an optional cancellation token and timeout.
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
    public class DiagnosticBundlePublicProxy : ProxyBase<IDiagnosticBundlePublicController>, IDiagnosticBundlePublicController
    {
        public DiagnosticBundlePublicProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager) { }
        public async Task<DiagnosticBundlePublicDownloadUi> GetDownload(String linkCode)
        {
            return await PostNullable<DiagnosticBundlePublicDownloadUi>("Shared/DiagnosticBundlePublic/GetDownload", linkCode);
        }

        public async Task<DiagnosticBundlePublicDownloadUi> GetDownload(String linkCode, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<DiagnosticBundlePublicDownloadUi>("Shared/DiagnosticBundlePublic/GetDownload", linkCode, cancellationToken, timeout);
        }
    }
}

/*
 * Client-side implementation of the quota viewer interface, posting to fixed
 * Shared/Quotas/QuotaViewer routes through the inherited Post helper to fetch a package context by
 * id and to build a quota title string. Each operation has a plain overload and one that also
 * forwards an optional cancellation token and timeout.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Radzen;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Controllers.Shared.Quotas;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Shared.Quotas
{
    public class QuotaViewerProxy : ProxyBase<IQuotaViewerController>, IQuotaViewerController
    {
        public QuotaViewerProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager) { }
        public async Task<PackageContextUi> GetPackageContext(Int32 packageId)
        {
            // The package id is posted as a bare value rather than wrapped in an object.
            return await Post<PackageContextUi>("Shared/Quotas/QuotaViewer/GetPackageContext", packageId);
        }

        public async Task<PackageContextUi> GetPackageContext(Int32 packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<PackageContextUi>("Shared/Quotas/QuotaViewer/GetPackageContext", packageId, cancellationToken, timeout);
        }

        /// <summary>
        /// isO365Addon and o365UnitType default to null here, whereas the cancellable overload
        /// declares no defaults, so its callers must supply all four values explicitly.
        /// </summary>
        public async Task<String> GetQuotaTitle(String quotaName, String quotaDescription, Boolean? isO365Addon = null, String o365UnitType = null)
        {
            return await Post<String>("Shared/Quotas/QuotaViewer/GetQuotaTitle", new { quotaName, quotaDescription, isO365Addon, o365UnitType });
        }

        public async Task<String> GetQuotaTitle(String quotaName, String quotaDescription, Boolean? isO365Addon, String o365UnitType, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<String>("Shared/Quotas/QuotaViewer/GetQuotaTitle", new { quotaName, quotaDescription, isO365Addon, o365UnitType }, cancellationToken, timeout);
        }
    }
}

/*
 * Client-side proxy for the security tabs controller interface, with one action exposed in two
 * overloads that post the same OrgItemId and PackageId body to a fixed path. The longer overload
 * also passes through a cancellation token and timeout, and the class holds no state beyond what
 * ProxyBase receives from the constructor.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure.AzureSecurity;
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Azure.AzureSecurity;

#region AzureSecurityTabsProxy

/// <summary>
/// Implements IAzureSecurityTabsController, so every interface member needs a body here; the path
/// prefix differs from the settings proxy only in the controller segment.
/// </summary>
public class AzureSecurityTabsProxy : ProxyBase<IAzureSecurityTabsController>, IAzureSecurityTabsController
{
    #region Constructor

    public AzureSecurityTabsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
        : base(httpClientFactory, navigationManager)
    {
    }

    #endregion
    #region GetAzureSecurityTabs

    /// <summary>
    /// Post's type argument is a nullable TabItemUi array, so a null result reaches the caller
    /// unchanged.
    /// </summary>
    public async Task<TabItemUi[]?> GetAzureSecurityTabs(int orgItemId, int packageId)
    {
        return await Post<TabItemUi[]?>("Organizations/Azure/AzureSecurity/AzureSecurityTabs/GetAzureSecurityTabs", new
        {
            OrgItemId = orgItemId
            , PackageId = packageId
        });
    }

    public async Task<TabItemUi[]?> GetAzureSecurityTabs(int orgItemId, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TabItemUi[]?>("Organizations/Azure/AzureSecurity/AzureSecurityTabs/GetAzureSecurityTabs", new
        {
            OrgItemId = orgItemId
            , PackageId = packageId
        }, cancellationToken, timeout);
    }

    #endregion
}

#endregion

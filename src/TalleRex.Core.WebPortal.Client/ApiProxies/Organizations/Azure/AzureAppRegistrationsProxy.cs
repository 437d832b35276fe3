using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AppRegistrations;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Azure;

/// <summary>
/// Implementing the interface it proxies lets code written against IAzureAppRegistrationsController
/// receive this class in its place.
/// </summary>
public class AzureAppRegistrationsProxy : ProxyBase<IAzureAppRegistrationsController>, IAzureAppRegistrationsController
{
    /// <summary>
    /// Both dependencies go unchanged to ProxyBase, which sends the requests; this class keeps no
    /// fields of its own.
    /// </summary>
    public AzureAppRegistrationsProxy(IHttpClientFactory httpClientFactory,
                                      NavigationManager navigationManager)
    : base(httpClientFactory, navigationManager)
    {
    }

    #region AzureApplicationTenantLinkUi

    public async Task<TablePagedDataUi<AzureApplicationTenantLinkUi>> GetOrganizationApplicationsPaged(int orgItemId, TableSearchPagedFilter filter)
    {
        // Both arguments travel in one anonymous object whose member names come from the parameter
        // names, so renaming orgItemId or filter changes the shape of the body sent.
        return await Post<TablePagedDataUi<AzureApplicationTenantLinkUi>>($"Organizations/Azure/AzureAppRegistrations/{nameof(IAzureAppRegistrationsController.GetOrganizationApplicationsPaged)}", new { orgItemId, filter });
    }

    public async Task<TablePagedDataUi<AzureApplicationTenantLinkUi>> GetOrganizationApplicationsPaged(int orgItemId, TableSearchPagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<AzureApplicationTenantLinkUi>>($"Organizations/Azure/AzureAppRegistrations/{nameof(IAzureAppRegistrationsController.GetOrganizationApplicationsPaged)}", new { orgItemId, filter }, cancellationToken, timeout);
    }

    public async Task SetApplicationLinkStatus(int linkId, int status)
    {
        await Post($"Organizations/Azure/AzureAppRegistrations/{nameof(IAzureAppRegistrationsController.SetApplicationLinkStatus)}", new { linkId, status });
    }

    public async Task SetApplicationLinkStatus(int linkId, int status, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Organizations/Azure/AzureAppRegistrations/{nameof(IAzureAppRegistrationsController.SetApplicationLinkStatus)}", new { linkId, status }, cancellationToken, timeout);
    }

    public async Task SetApplicationLinkJustification(int linkId, string justification)
    {
        await Post($"Organizations/Azure/AzureAppRegistrations/{nameof(IAzureAppRegistrationsController.SetApplicationLinkJustification)}", new { linkId, justification });
    }

    public async Task SetApplicationLinkJustification(int linkId, string justification, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Organizations/Azure/AzureAppRegistrations/{nameof(IAzureAppRegistrationsController.SetApplicationLinkJustification)}", new { linkId, justification }, cancellationToken, timeout);
    }

    public async Task<byte[]> GetOrganizationAzureAppsReportFile(int orgItemId)
    {
        // Unlike the other members this goes through PostNullable, and it sends orgItemId as the
        // bare body rather than wrapped in an object.
        return await PostNullable<byte[]>($"Organizations/Azure/AzureAppRegistrations/{nameof(IAzureAppRegistrationsController.GetOrganizationAzureAppsReportFile)}", orgItemId);
    }

    public async Task<byte[]> GetOrganizationAzureAppsReportFile(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<byte[]>($"Organizations/Azure/AzureAppRegistrations/{nameof(IAzureAppRegistrationsController.GetOrganizationAzureAppsReportFile)}", orgItemId, cancellationToken, timeout);
    }
    #endregion
}

using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.LogAnalytics;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.SharePointOnlineServices;

namespace TalleRex.Core.Providers.MicrosoftOnline;

/// <summary>
/// IMicrosoftOnlineServices.GetLogAnalyticsWorkspaceTables, which Core.Server's controller (.AzureResources) calls and no
/// partial holds: the tables of one Log Analytics workspace, read with AzureRestApiClientLogAnalytics.
/// </summary>
public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService,
                                               IExchangeOnlineServer, ITeamsService
{
    /// <summary>
    /// The workspace is named by its resource group and name in the organization's subscription (the
    /// one GetClientParameters resolves, as for the data collection rules). No tables gives an empty array.
    /// </summary>
    public AzureLogAnalyticsTableItem[] GetLogAnalyticsWorkspaceTables(OrganizationO365Settings o365Settings, string resourceGroupName, string workspaceName)
    {
        try
        {
            GetClientParameters(o365Settings, out var callerToken, out var subscriptionId);

            var apiClient = new AzureRestApiClientLogAnalytics(
                callerToken,
                subscriptionId,
                TalleRexTenantApplicationClientId,
                TalleRexTenantApplicationClientSecret,
                HttpClientFactory);

            return apiClient.GetWorkspaceTables(resourceGroupName, workspaceName) ?? Array.Empty<AzureLogAnalyticsTableItem>();
        }
        catch (AggregateException e)
        {
            Log.WriteError(nameof(GetLogAnalyticsWorkspaceTables), e);
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
            throw;
        }
        catch (Exception e)
        {
            Log.WriteError(nameof(GetLogAnalyticsWorkspaceTables), e);
            throw;
        }
    }
}

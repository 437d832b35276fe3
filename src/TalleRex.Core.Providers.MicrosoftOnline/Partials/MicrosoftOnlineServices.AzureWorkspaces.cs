using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.LogAnalytics;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.SharePointOnlineServices;

namespace TalleRex.Core.Providers.MicrosoftOnline;

/// <summary>
/// The Log Analytics workspace conversion that .RecoveryVaultsDefender (GetAzureWorkspacesSimplify) calls.
/// </summary>
public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService,
                                               IExchangeOnlineServer, ITeamsService
{
    /// <summary>
    /// A workspace of the REST API as the provider hands it out: its resource id, name, the customer
    /// (workspace) id its agents report to, resource group and location. The simplified form passes
    /// no Windows event log names; AzureOMSWorkspace has no field for them, so none are kept.
    /// </summary>
    private static AzureOMSWorkspace Convert(Workspace workspace, string[] windowsEventLogNames)
    {
        return new AzureOMSWorkspace
        {
            Id = workspace.Id,
            Name = workspace.Name,
            CustomerId = workspace.Properties?.CustomerId,
            GroupName = workspace.ResourceGroup,
            LocationName = workspace.LocationName
        };
    }
}

using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.SharePointOnlineServices;

namespace TalleRex.Core.Providers.MicrosoftOnline;

/// <summary>
/// Graph reads that name no customer tenant (.SupportedEntraRoles reads the Entra role definitions, which are built in and
/// the same in every directory) go to the partner's own directory, through the TalleRex application the
/// way .RestoreSessionsAgreements looks up the partner user there.
/// </summary>
public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService,
                                               IExchangeOnlineServer, ITeamsService
{
    private MicrosoftGraphApiClient MsGraphApi =>
        new MicrosoftGraphApiClient(TalleRexApplicationClientId, TalleRexApplicationClientSecret, CSPartnerId, true, HttpClientFactory);

    /// <summary>
    /// A Graph access token for the same directory and application (app-only, cached by OAuth2Utils until it
    /// expires), for the REST clients built from a token (.RiskyUsersNotifications's risky-user reads, which name no tenant).
    /// </summary>
    private string MicrosoftGraphClientAccessToken =>
        Task.Run(async () => await OAuth2Utils.GetAccessTokenForApp(CSPartnerId, "https://graph.microsoft.com/.default",
            TalleRexApplicationClientId, TalleRexApplicationClientSecret, HttpClientFactory)).Result?["access_token"]?.ToString()
        ?? throw new InvalidOperationException("Failed to obtain access token for Microsoft Graph.");
}

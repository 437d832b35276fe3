using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.SharePointOnlineServices;

namespace TalleRex.Core.Providers.MicrosoftOnline;

/// <summary>
/// The Active Directory work of the provider (.O365Users looks up the on-premises user whose GUID becomes the
/// cloud user's immutable id) runs in the domain of its server (RootDomain, .ProviderSettings).
/// </summary>
public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService,
                                               IExchangeOnlineServer, ITeamsService
{
    private AdController _adController;

    protected AdController AdController => _adController ??= new AdController(() => new MicrosoftOnlineAdManager(RootDomain));
}

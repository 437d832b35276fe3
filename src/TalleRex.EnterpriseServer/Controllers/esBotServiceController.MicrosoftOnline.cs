using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// esBotService's reads of Microsoft Online models (Defender incidents, risky sign-ins, users and
/// detections), passed on to the bot service.
/// </summary>
public partial class esBotServiceController
{
    // TelriVan/DefenderTriage

    public MicrosoftDefenderIncident GetMicrosoftDefenderIncident(int itemId, long incidentId) => _botController.GetMicrosoftDefenderIncident(itemId, incidentId);
    public Task<RiskySignIn> GetRiskySignIn(int itemId, string signInId) => _botController.GetRiskySignIn(itemId, signInId);
    public Task<RiskyUserModel> GetRiskyUser(int itemId, string userId) => _botController.GetRiskyUser(itemId, userId);
    public Task<RiskDetection> GetRiskyDetection(int itemId, string detectionId) => _botController.GetRiskyDetection(itemId, detectionId);
}

using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi;

namespace TalleRex.EnterpriseServer.Code.Bot
{
    /// <summary>
    /// The bot's reads of Microsoft Online models (Defender incidents, risky sign-ins, users and
    /// detections), kept apart until those models of Providers.Base are written.
    /// </summary>
    public partial interface IBotController
    {
        // TelriVan/DefenderTriage

        MicrosoftDefenderIncident GetMicrosoftDefenderIncident(int itemId, long incidentId);
        Task<RiskySignIn> GetRiskySignIn(int itemId, string signInId);
        Task<RiskyUserModel> GetRiskyUser(int itemId, string userId);
        Task<RiskDetection> GetRiskyDetection(int itemId, string detectionId);
    }
}

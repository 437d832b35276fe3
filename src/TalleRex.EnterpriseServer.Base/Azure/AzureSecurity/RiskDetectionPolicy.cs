using System.Globalization;
using Newtonsoft.Json;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.EnterpriseServer.Base.Azure.AzureSecurity;

/// <summary>
/// The risk detection policy read from the RiskDetectionPolicy settings: each list is kept as JSON
/// under its own key, each day count as invariant text. A missing list reads as empty, a missing
/// count as 0.
/// </summary>
public class RiskDetectionPolicy : RiskDetectionSettings
{
    public RiskDetectionPolicy(UserSettings settings)
    {
        RiskDetectionDetails = FromJson<RiskDetail>(settings?[UserSettings.RISK_DETECTION_DETAILS]);
        RiskDetectionEventTypes = FromJson<RiskEventType>(settings?[UserSettings.RISK_DETECTION_EVENT_TYPES]);
        RiskDetectionLevels = FromJson<RiskLevel>(settings?[UserSettings.RISK_DETECTION_LEVELS]);
        RiskDetectionStates = FromJson<RiskState>(settings?[UserSettings.RISK_DETECTION_STATES]);
        RiskDetectionDays = ToInt(settings?[UserSettings.RISK_DETECTION_DAYS]);
        RiskSigninStates = FromJson<RiskState>(settings?[UserSettings.RISK_SIGNIN_STATES]);
        RiskSigninDays = ToInt(settings?[UserSettings.RISK_SIGNIN_DAYS]);
    }

    private static T[] FromJson<T>(string json)
    {
        return string.IsNullOrWhiteSpace(json) ? [] : JsonConvert.DeserializeObject<T[]>(json) ?? [];
    }

    private static int ToInt(string value)
    {
        return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number) ? number : 0;
    }
}

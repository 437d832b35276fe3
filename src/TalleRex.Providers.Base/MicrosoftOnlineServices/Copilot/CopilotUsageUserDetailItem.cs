using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Copilot;

/// <summary>
/// Microsoft 365 Copilot use of one licensed user: the last activity date, overall and per app
/// (dates as the report gives them, yyyy-MM-dd; null when never used).
/// </summary>
public class CopilotUsageUserDetailItem
{
    [JsonProperty("reportRefreshDate")] public string ReportRefreshDate { get; set; }
    [JsonProperty("userPrincipalName")] public string UserPrincipalName { get; set; }
    [JsonProperty("displayName")] public string DisplayName { get; set; }
    [JsonProperty("lastActivityDate")] public string LastActivityDate { get; set; }
    [JsonProperty("copilotChatLastActivityDate")] public string CopilotChatLastActivityDate { get; set; }
    [JsonProperty("microsoftTeamsCopilotLastActivityDate")] public string MicrosoftTeamsCopilotLastActivityDate { get; set; }
    [JsonProperty("wordCopilotLastActivityDate")] public string WordCopilotLastActivityDate { get; set; }
    [JsonProperty("excelCopilotLastActivityDate")] public string ExcelCopilotLastActivityDate { get; set; }
    [JsonProperty("powerPointCopilotLastActivityDate")] public string PowerPointCopilotLastActivityDate { get; set; }
    [JsonProperty("outlookCopilotLastActivityDate")] public string OutlookCopilotLastActivityDate { get; set; }
    [JsonProperty("oneNoteCopilotLastActivityDate")] public string OneNoteCopilotLastActivityDate { get; set; }
    [JsonProperty("loopCopilotLastActivityDate")] public string LoopCopilotLastActivityDate { get; set; }
}

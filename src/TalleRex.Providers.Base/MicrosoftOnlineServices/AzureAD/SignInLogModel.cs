using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// One Entra ID sign-in (Graph auditLogs/signIns), read from the Graph SDK or from the REST JSON.
/// </summary>
public class SignInLogModel
{
    [JsonProperty("id")] public string Id { get; set; }
    [JsonProperty("userId")] public string UserId { get; set; }
    [JsonProperty("userPrincipalName")] public string UserPrincipalName { get; set; }
    [JsonProperty("appDisplayName")] public string AppDisplayName { get; set; }
    [JsonProperty("clientAppUsed")] public string ClientAppUsed { get; set; }
    [JsonProperty("createdDateTime")] public DateTimeOffset? CreatedDateTime { get; set; }
    [JsonProperty("status")] public SignInStatusModel Status { get; set; }
    [JsonProperty("deviceDetail")] public DeviceDetailModel DeviceDetail { get; set; }
    [JsonProperty("ipAddress")] public string IpAddress { get; set; }
}

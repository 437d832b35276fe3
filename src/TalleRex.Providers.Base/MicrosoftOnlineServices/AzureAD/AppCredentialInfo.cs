using System;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// One secret (ClientSecret) or certificate (Certificate) of an app registration; LifetimeDays is whole days.
/// </summary>
public class AppCredentialInfo
{
    public string Type { get; set; }
    public string DisplayName { get; set; }
    public DateTime? StartDateTime { get; set; }
    public DateTime? EndDateTime { get; set; }
    public int? LifetimeDays { get; set; }
}

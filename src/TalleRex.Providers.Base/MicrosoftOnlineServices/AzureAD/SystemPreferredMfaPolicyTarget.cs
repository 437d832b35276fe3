namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A group the system-preferred MFA policy includes or excludes; GroupName is resolved for display
/// ("all users" has a fixed id and name).
/// </summary>
public class SystemPreferredMfaPolicyTarget
{
    public string Id { get; set; }
    public string GroupName { get; set; }
}

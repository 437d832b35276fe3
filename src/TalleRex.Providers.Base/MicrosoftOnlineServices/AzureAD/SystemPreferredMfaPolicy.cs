namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The system-preferred multifactor authentication setting of a tenant's authentication methods
/// policy: its state and the users it applies to (all users, or the included groups) less the
/// excluded groups.
/// </summary>
public class SystemPreferredMfaPolicy
{
    public SystemPreferredMfaPolicyState State { get; set; }
    public bool IncludeAllUsers { get; set; }
    public SystemPreferredMfaPolicyTarget[] IncludeTargets { get; set; }
    public SystemPreferredMfaPolicyTarget[] ExcludeTargets { get; set; }
    public bool ConditionalAccessPolicyStateForReportingEnabled { get; set; }
}

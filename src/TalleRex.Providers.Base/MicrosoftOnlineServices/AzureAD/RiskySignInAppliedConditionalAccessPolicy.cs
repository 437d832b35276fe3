namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A conditional access policy that applied to a risky sign-in, with its result and enforced controls.
/// </summary>
public class RiskySignInAppliedConditionalAccessPolicy
{
    public string Id { get; set; }
    public string DisplayName { get; set; }
    public string Result { get; set; }
    public string[] EnforcedGrantControls { get; set; }
    public string[] EnforcedSessionControls { get; set; }
}

namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// What else takes a user's new user principal name when it changes: the primary email, the SIP address and the
/// Office 365 sign-in name. Flags, so they combine; Inherit is all of them.
/// </summary>
[Flags]
public enum InheritUPN
{
    None = 0,
    PrimaryEmail = 1,
    Sip = 2,
    O365 = 4,
    Inherit = PrimaryEmail | Sip | O365
}

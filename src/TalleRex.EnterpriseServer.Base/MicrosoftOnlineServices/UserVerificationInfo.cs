using TalleRex.EnterpriseServer.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;

/// <summary>
/// A user's last identity verification: how many seconds ago it happened and by which method (none yet: no method).
/// </summary>
public class UserVerificationInfo
{
    public int SecondsAgo { get; set; }
    public UserVerificationMethod? Method { get; set; }
}

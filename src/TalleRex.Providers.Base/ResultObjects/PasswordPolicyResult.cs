using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Providers.Base.ResultObjects;

/// <summary>
/// A result carrying the directory's password policy.
/// </summary>
public class PasswordPolicyResult : ResultObject
{
    public OrganizationPasswordSettings Value { get; set; }
}

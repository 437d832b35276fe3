namespace TalleRex.EnterpriseServer.Base.EmailTriage;

/// <summary>
/// The anti-spam policies of a tenant. No caller reads a member of it yet.
/// </summary>
public class AntiSpamPoliciesResult
{
}

namespace TalleRex.EnterpriseServer.Base.EmailTriage;

/// <summary>
/// The entries of a tenant allow/block list. No caller reads a member of it yet.
/// </summary>
public class TenantAllowBlockListResult
{
}

namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// The latest security compliance values of one organization.
/// </summary>
public class SecurityComplianceOrgSnapshot
{
    public int ItemId { get; set; }
    public SecurityComplianceDataColumnValueSnapshot[] Values { get; set; }
}

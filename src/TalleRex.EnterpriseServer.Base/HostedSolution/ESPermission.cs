namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// One entry of a cloud folder's permissions: the user or group account and its access ("Read-Only" or "Read-Write").
/// </summary>
public class ESPermission
{
    public string Account { get; set; }
    public string DisplayName { get; set; }
    public string UserPrincipalName { get; set; }
    public string Access { get; set; }
    public bool IsGroup { get; set; }
    public int? UserAccointId { get; set; }
    public int? GroupAccountId { get; set; }
    public bool IsAccountDeleted { get; set; }
    public string AccessRights { get; set; }
    public int AccountID { get; set; }
    public string GroupType { get; set; }
    public bool IsDomainAccountExists { get; set; }
    public bool IsDomainGroupAccountExists { get; set; }
    public bool IsLocalAccount { get; set; }
    public int PrimaryGroupID { get; set; }
}

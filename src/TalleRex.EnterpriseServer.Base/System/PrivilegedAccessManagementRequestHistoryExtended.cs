using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.EnterpriseServer.Base.System;

/// <summary>
/// An action taken on the groups of a privileged access request (e.g. permissions removed by a user),
/// with the access user's names.
/// </summary>
public class PrivilegedAccessManagementRequestHistoryExtended
{
    public int Id { get; set; }
    public int ActionId { get; set; }
    public DateTime CreatedDate { get; set; }
    public string ShadowGroupDisplayName { get; set; }
    public int AccessUserId { get; set; }
    public string AccessUserUsername { get; set; }
    public string AccessUserEmail { get; set; }
    public string AccessUserPAMIdentity { get; set; }
    public UserInfo AccessUser { get; set; }
}

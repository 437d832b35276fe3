using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.EnterpriseServer.Base.System;

/// <summary>
/// A privileged access request with the names of the users involved and the groups and roles it grants,
/// as listed in the request history.
/// </summary>
public class PrivilegedAccessManagementRequestExtended : PrivilegedAccessManagementRequest
{
    /// <summary>Status of the request in the history (1 pending, 2 approved, 3 declined, 4 expired, 5 withdrawn).</summary>
    public int Status { get; set; }
    public int RequestType { get; set; }
    public string RequestTypeString { get; set; }
    public int LinkedItemId { get; set; }
    public string Requested { get; set; }
    public string ItemName { get; set; }
    public int? AssetId { get; set; }
    public string CustomerUsername { get; set; }
    public string CustomerEmail { get; set; }
    public string AccessUserUsername { get; set; }
    public string AccessUserEmail { get; set; }
    public string AccessUserPAMIdentity { get; set; }
    public int? UpdatedByUserId { get; set; }
    public string UpdatedByUsername { get; set; }
    public string UpdatedByEmail { get; set; }
    public int UserType { get; set; }
    public int? AssignedToUserId { get; set; }
    public string AssignedToUsername { get; set; }
    public string AssignedToUserEmail { get; set; }
    public string UpdatedDateString { get; set; }
    public string CreatedDateGeneric { get; set; }
    public int? ShadowGroupId { get; set; }
    public string ShadowGroupDisplayName { get; set; }
    public string ShadowGroupDescription { get; set; }
    public string ShadowGroupVmx01Id { get; set; }
    public string ShadowGroupVmx01ManagedName { get; set; }
    public UserInfo Customer { get; set; }
    public UserInfo AccessUser { get; set; }
    public List<PAMRequestShadowGroup> Groups { get; set; }
    public List<PamRequestEntraRole> EntraRoles { get; set; }
    public List<PamRequestEntraGroup> EntraGroups { get; set; }
}

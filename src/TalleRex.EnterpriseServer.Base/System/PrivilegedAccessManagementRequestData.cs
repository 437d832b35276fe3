namespace TalleRex.EnterpriseServer.Base.System;

/// <summary>
/// A privileged access request as shown for review: the request, the names of the users involved and the names of
/// the groups, Entra roles and Entra groups it asks for.
/// </summary>
public class PrivilegedAccessManagementRequestData
{
    public PrivilegedAccessManagementRequest Request { get; set; }
    public string CustomerUsername { get; set; }
    public string AccessUserUsername { get; set; }
    public string AccessUserPAMIdentity { get; set; }
    public string AccessUserPimIdentity { get; set; }
    public string UpdatedByUsername { get; set; }
    public string UpdatedByEmail { get; set; }
    public List<string> Groups { get; set; }
    public string[] EntraRoles { get; set; }
    public string[] EntraGroups { get; set; }
}

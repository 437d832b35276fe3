namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// A user role named by id, and whether it is only ever assigned by hand.
/// </summary>
public class UserRoleReference
{
    public int Id { get; set; }
    public string Name { get; set; }
    public bool IsManualOnly { get; set; }
}

namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// An Entra directory role the user may activate through Privileged Identity Management.
/// </summary>
public class UserPimEligibleRole
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public string PimEntraRoleId { get; set; }
    public string PimEntraRoleName { get; set; }
}

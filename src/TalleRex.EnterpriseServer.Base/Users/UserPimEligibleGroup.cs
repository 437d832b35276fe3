namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// An Entra group the user may activate membership of through Privileged Identity Management.
/// </summary>
public class UserPimEligibleGroup
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public string PimEntraGroupId { get; set; }
    public string PimEntraGroupName { get; set; }
}

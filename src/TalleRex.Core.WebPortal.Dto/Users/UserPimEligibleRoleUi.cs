/*
 * Links UserId to one role given by PimEntraRoleId and PimEntraRoleName, under its own integer Id.
 */
namespace TalleRex.Core.WebPortal.Dto.Users;
public class UserPimEligibleRoleUi
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public string PimEntraRoleId { get; set; }
    public string PimEntraRoleName { get; set; }
}

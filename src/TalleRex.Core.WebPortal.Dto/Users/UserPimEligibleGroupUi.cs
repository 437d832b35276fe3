/*
 * Links UserId to one group given by PimEntraGroupId and PimEntraGroupName, under its own integer
 * Id.
 */
namespace TalleRex.Core.WebPortal.Dto.Users;
public class UserPimEligibleGroupUi
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public string PimEntraGroupId { get; set; }
    public string PimEntraGroupName { get; set; }
}

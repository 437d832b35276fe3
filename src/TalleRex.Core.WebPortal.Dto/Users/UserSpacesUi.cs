/*
 * A list of user spaces, each pairing PackageDetailsUi with a selected plan id; the list has no
 * initializer and is null until set.
 */
using TalleRex.Core.WebPortal.Dto.Packages;
namespace TalleRex.Core.WebPortal.Dto.Users;
public class UserSpacesUi
{
    public List<UserSpaceUi> UserSpaces { get; set; }
}

public class UserSpaceUi
{
    public PackageDetailsUi PackageDetails { get; set; }
    public int SelectedPlanId { get; set; }
}

/*
 * Checks whether a space's status disagrees with the status of the account that owns it.
 */
namespace TalleRex.Core.WebPortal.Dto.Users
{
	  public static class SpaceStatusMismatch
	  {
		    /// <summary>
		    /// Active, Suspended and Cancelled map to the same-named package status; any other
		    /// account status expects New.
		    /// </summary>
		    public static PackageStatusUi ExpectedSpaceStatus(UserStatusUi accountStatus) => accountStatus switch
		    {
			      UserStatusUi.Active => PackageStatusUi.Active,
			      UserStatusUi.Suspended => PackageStatusUi.Suspended,
			      UserStatusUi.Cancelled => PackageStatusUi.Cancelled,
			      _ => PackageStatusUi.New,
		    };

		    /// <summary>
		    /// Only non-peer Customer or Reseller owners with a status are compared; for example, a
		    /// Suspended customer with an Active space returns true.
		    /// </summary>
		    public static bool IsMismatch(UserUi? owner, PackageStatusUi spaceStatus)
		    {
			      if (owner is null || owner.IsPeer || owner.Status is null)
				        return false;
			      if (owner.Role is not (UserRoleUi.Customer or UserRoleUi.Reseller))
				        return false;
			      return ExpectedSpaceStatus(owner.Status.Value) != spaceStatus;
		    }
	  }
}

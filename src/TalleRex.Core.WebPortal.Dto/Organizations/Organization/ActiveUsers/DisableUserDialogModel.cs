/*
 * Holds the state of the disable-user dialog and the set of options that a disable request
 * carries. The dialog's lists start empty rather than null. Each option is a nullable bool, so a
 * request can tell an option left unset (null) from one turned off (false).
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers
{
    public class DisableUserDialogModelUi
    {
        public List<DisableUserOptionUi> SelectedOptions { get; set; } = [];
        public List<DisableUserOptionUi> LockedOptions { get; set; } = [];
        public bool IsAdmin { get; set; }
        public bool CanSetPassword { get; set; }
    }

    public class DisableUserOptionsUi
    {
        public bool? RemoveAllRules { get; set; }
        public bool? ResetPassword { get; set; }
        public bool? RemoveAllMobileDevices { get; set; }
        public bool? RemoveFromAllGroups { get; set; }
        public bool? HideFromGlobalAddressList { get; set; }

        [WriteOnlySecret]
        public string? Password { get; set; }

        public bool? RevokeAllSessions { get; set; }
        public bool? DisableOneDriveSharing { get; set; }
        public bool? RemoveLicenses { get; set; }
        public bool? SuspendThirdPartyLicenses { get; set; }
    }
}

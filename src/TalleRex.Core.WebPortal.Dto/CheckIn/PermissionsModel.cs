/*
 * Timesheet permission flags: view, add, edit and delete, each in a plain and an All form, plus
 * org-user, lock and unlock.
 */
namespace TalleRex.Core.WebPortal.Dto.CheckIn
{
    public class PermissionsModel
    {
        /// <summary>
        /// Every flag is required, so each permission must be set explicitly and none falls back to
        /// false.
        /// </summary>
        public required bool CanView { get; set; }
        public required bool CanViewAll { get; set; }
        public required bool CanAdd { get; set; }
        public required bool CanAddAll { get; set; }
        public required bool CanEdit { get; set; }
        public required bool CanEditAll { get; set; }
        public required bool CanDelete { get; set; }
        public required bool CanDeleteAll { get; set; }
        public required bool HasOrgUser { get; set; }
        public required bool CanLockTimesheet { get; set; }
        public required bool CanUnlockTimesheet { get; set; }
    }
}

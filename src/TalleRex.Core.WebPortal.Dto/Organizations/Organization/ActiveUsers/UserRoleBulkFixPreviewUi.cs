/*
 * Preview of a bulk user role fix: changes are grouped by setting kind and target, each group
 * listing the affected account ids, and users left out are recorded with a reason.
 */
using System.Collections.Generic;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers
{
    public class UserRoleBulkFixPreviewUi
    {
        public int UsersChecked { get; set; }

        public List<UserRoleBulkFixGroupUi> Groups { get; set; } = [];

        public List<UserRoleBulkSkippedUi> Skipped { get; set; } = [];
    }

    public class UserRoleBulkFixGroupUi
    {
        public UserRoleSettingKindUi Kind { get; set; }

        public string Description { get; set; }

        public string Target { get; set; }

        public string DisplayName { get; set; }

        /// <summary>
        /// UserCount is set separately from AccountIds, so nothing here keeps the two equal.
        /// </summary>
        public int UserCount { get; set; }

        public List<int> AccountIds { get; set; } = [];

        /// <summary>
        /// Defaults to true, so a group counts as applicable unless a caller clears it.
        /// </summary>
        public bool CanApply { get; set; } = true;

        public string Warning { get; set; }
    }

    public class UserRoleBulkSkippedUi
    {
        public int AccountId { get; set; }
        public string Reason { get; set; }
    }
}

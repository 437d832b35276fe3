/*
 * Carries the inputs for building the list of user actions and the result sent back. The options
 * name the package and organization item and switch whole groups of actions on or off. The result
 * holds the chosen actions plus related dropdown and read-only state.
 */
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers
{
    public class ActionsListOptions
    {
        public int PackageId { get; set; }

        public bool ShowMailboxActions { get; set; }

        public int OrgItemId { get; set; }

        public bool ShowActiveUsersActions { get; set; }

        public bool ShowSetSignaturesActions { get; set; }
    }

    public class ActionsListResult
    {
        /// <summary>
        /// Nullable array, so a reader must handle null as well as an empty list of actions.
        /// </summary>
        public ListItemExt<UserActionTypes>[]? ActionsList { get; set; }

        public string? DdlEmailProtectionReportFrequencySelectedValue { get; set; }

        public bool MailboxPlanSelectorDisabled { get; set; }

        public bool UserRolesReadOnlyTenant { get; set; }

        public bool UserRolesNeedUsersPermission { get; set; }
    }
}

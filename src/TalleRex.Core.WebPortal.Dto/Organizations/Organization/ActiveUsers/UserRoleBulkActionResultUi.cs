/*
 * Outcome of a bulk user role action, with one entry per user listing what was applied, failed or
 * skipped. All three lists and the user list start empty and stay non-null unless reassigned.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers
{
    public class UserRoleBulkActionResultUi
    {
        public List<UserRoleBulkUserResultUi> Users { get; set; } = [];
    }

    public class UserRoleBulkUserResultUi
    {
        public int AccountId { get; set; }
        public string UserName { get; set; }
        public bool Success { get; set; }
        public List<string> Applied { get; set; } = [];
        public List<string> Failed { get; set; } = [];
        public List<string> Skipped { get; set; } = [];
        public string Message { get; set; }
    }
}

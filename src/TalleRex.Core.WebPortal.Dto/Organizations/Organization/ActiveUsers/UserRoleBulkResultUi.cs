/*
 * One user's outcome from a bulk role operation: success, message, and applied, failed and skipped
 * lists that start empty.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers
{
    public class UserRoleBulkResultUi
    {
        public int AccountId { get; set; }

        public bool Success { get; set; }

        public string Message { get; set; }

        public List<string> Applied { get; set; } = [];

        public List<string> Failed { get; set; } = [];

        public List<string> Skipped { get; set; } = [];
    }
}

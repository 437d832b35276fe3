/*
 * Summary of a bulk user role check: four counters plus per-user rows in a list that starts empty.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers
{
    public class UserRoleBulkCheckSummaryUi
    {
        public int Checked { get; set; }
        public int Drifted { get; set; }
        public int Unverified { get; set; }
        public int Failed { get; set; }

        public List<UserRoleBulkCheckUserUi> Users { get; set; } = [];
    }
}

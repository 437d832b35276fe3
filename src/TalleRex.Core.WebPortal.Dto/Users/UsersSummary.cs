/*
 * User counts: All plus counts keyed by UserStatusUi and by UserRoleUi. Both dictionaries start
 * empty, and All is not computed from them.
 */
namespace TalleRex.Core.WebPortal.Dto.Users
{
    public class UsersSummary
    {
        public int All { get; set; }

        public Dictionary<UserStatusUi, int> ByStatus { get; set; } = new ();

        public Dictionary<UserRoleUi, int> ByRole { get; set; } = new ();
    }
}

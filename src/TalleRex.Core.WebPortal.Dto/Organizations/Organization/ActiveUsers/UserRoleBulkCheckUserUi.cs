/*
 * One user's row in a bulk role check, with issue and warning counts and an error string.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers
{
    public class UserRoleBulkCheckUserUi
    {
        public int AccountId { get; set; }

        public string DisplayName { get; set; }
        public string UserPrincipalName { get; set; }
        public int IssueCount { get; set; }
        public int WarningCount { get; set; }

        /// <summary>
        /// A const, so referencing assemblies embed its value at build time.
        /// </summary>
        public const string FailedMarker = "failed";

        public string Error { get; set; }
    }
}

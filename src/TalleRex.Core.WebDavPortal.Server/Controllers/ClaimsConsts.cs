/*
 * Holds claim type names as constants whose values match their member names, so code writing a
 * claim and code reading it share one string.
 */
namespace TalleRex.Core.WebDavPortal.Server.Controllers
{
    public static class ClaimsConsts
    {
        public const string AccountId = "AccountId";

        public const string OrgItemId = "OrgItemId";

        public const string DisplayName = "DisplayName";

        public const string OrganizationId= "OrganizationId";

        public const string CwCompanyId = "CwCompanyId";

        public const string CwContactId = "CwContactId";

        public const string CwCompanyIdentifier = "CwCompanyIdentifier";
    }
}

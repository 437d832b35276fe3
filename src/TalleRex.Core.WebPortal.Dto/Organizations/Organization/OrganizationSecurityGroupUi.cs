/*
 * Carries a security group's names, members and flags between portal and server; only the display
 * name is marked LocRequired.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization
{
    public class OrganizationSecurityGroupUi
    {
        [LocRequired]
        public string DisplayName { get; set; }
        public string AccountName { get; set; }
        /// <summary>
        /// Has no default, so an unset member list is null, not empty.
        /// </summary>
        public ExchangeAccountUi[] MembersAccounts { get; set; }
        public string Notes { get; set; }
        public string SAMAccountName { get; set; }
        public bool IsDefault { get; set; }
        public bool IsO365Group { get; set; }
        public bool O365GroupNotFound { get; set; }
        public bool O365WrongAccount { get; set; }
        public int LocationId { get; set; }
        public string AzureObjectId { get; set; }
    }
}

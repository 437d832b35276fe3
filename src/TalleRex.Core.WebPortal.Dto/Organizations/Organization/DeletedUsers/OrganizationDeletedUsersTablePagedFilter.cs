/*
 * Describes one row of the deleted users table and the paged filter that requests those rows for
 * one organization item.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.DeletedUsers
{
    public class OrganizationDeletedUserRow
    {
        public int AccountId { get; set; }
        public string? DisplayName { get; set; }
        public string? UserPrincipalName { get; set; }
        public string? PrimaryEmailAddress { get; set; }
        public string? DeletedByDisplayName { get; set; }
        public ExchangeAccountType OriginAT { get; set; }
        public OrganizationUserUi? User { get; set; }
        public DateTime DeletedOn { get; set; }

        public bool IsOneDriveExists { get; set; }
        /// <summary>
        /// Nullable, so a row can carry no retention value, which differs from a value of 0 days.
        /// </summary>
        public int? OneDriveRetentionDays { get; set; }

        public string? OneDriveNewOwner { get; set; }
    }

    /// <summary>
    /// Adds only OrgItemId to the inherited paging and search fields, scoping the table to one
    /// organization item.
    /// </summary>
    public class OrganizationDeletedUsersTablePagedFilter : TableSearchPagedFilter
    {
        public int OrgItemId { get; set; }
    }
}

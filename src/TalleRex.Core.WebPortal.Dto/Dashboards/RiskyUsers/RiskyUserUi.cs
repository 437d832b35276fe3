/*
 * Describes a risky user and their ticket: ticket id and priority, Azure object id, display and
 * principal names, item, account, customer and package ids, organization name, and a creation time
 * with offset.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Dashboards.RiskyUsers
{
    public class RiskyUserUi
    {
        public int TicketId { get; set; }
        public string AzureObjectId { get; set; }
        public string UserDisplayName { get; set; }
        public string UserPrincipalName { get; set; }
        public int ItemId { get; set; }
        public string OrganizationName { get; set; }
        public string TicketPriority { get; set; }
        public int AccountId { get; set; }
        public int CustomerId { get; set; }
        public int PackageId { get; set; }
        public DateTimeOffset CreatedDate { get; set; }

        /// <summary>
        /// Defaults to true, so a new instance reports a ticket unless a caller sets this to false.
        /// </summary>
        public bool TicketExists { get; set; } = true;
    }
}

/*
 * Maps GdapTickets, which records a ticket for an admin relationship identifier together with an
 * organization item ID and a creation time.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    /// <summary>
    /// The unique index allows at most one ticket row per AdminRelationshipId.
    /// </summary>
    [Index(nameof(AdminRelationshipId), Name = "GdapTickets_IX", IsUnique = true)]
    [Table("GdapTickets")]
    public class GdapTicketsEntity
    {
        [Key]
        public int Id { get; set; }
        [StringLength(112)]
        public string AdminRelationshipId { get; set; }
        public int OrgItemId { get; set; }
        /// <summary>
        /// DateTimeOffset keeps the UTC offset alongside the time, unlike the datetime columns used
        /// elsewhere.
        /// </summary>
        public DateTimeOffset CreatedTime { get; set; }
    }
}

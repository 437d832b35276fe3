/*
 * Maps a row keyed to an account and an org item with a creation time. Its unique index on
 * AccountId allows at most one row per account, so inserting a second for the same account fails
 * on save.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Index("AccountId", Name = "UkgDeleteUserTickets_IX", IsUnique = true)]
    [Table("UkgDeleteUserTickets")]
    public partial class UkgDeleteUserTicketsEntity
    {
        [Key]
        public int Id { get; set; }
        /// <summary>
        /// No navigation is declared, so AccountId and OrgItemId are plain ints here with no
        /// relationship mapped.
        /// </summary>
        public int AccountId { get; set; }
        public int OrgItemId { get; set; }
        public DateTimeOffset CreatedTime { get; set; }
    }
}

/*
 * Records one change to a check-in account. The required CheckInAccountId links it to an exchange
 * account, and ChangeType is a plain int. Nullable before and after pairs hold duration and site
 * values that may be absent. Editor and DeletedEditor are optional links to a user or a deleted
 * peer. Customer and ticket rows hang off the entry through their CheckInHistoryId keys and fill
 * the two collections, which start empty.
 */
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("CheckInHistory")]
    public class CheckInHistoryEntity
    {
        [Key]
        public int Id { get; set; }

        public int CheckInAccountId { get; set; }

        public int ChangeType { get; set; }
        
        public int? DurationBefore { get; set; }

        public int? DurationAfter { get; set; }

        public int? SiteBefore { get; set; }

        public int? SiteAfter { get; set; }

        [Column(TypeName = "datetime")]
        public DateTime Date { get; set; }

        public int? EditorId { get; set; }

        [Column(TypeName = "datetime")]
        public DateTime? CheckInDate { get; set; }
        
        /// <summary>
        /// EditorId and DeletedEditorId are both nullable, so an entry can name a user, a deleted
        /// peer, both or neither; the mapping does not force a choice.
        /// </summary>
        public int? DeletedEditorId { get; set; }
        
        [ForeignKey("CheckInAccountId")]
        [InverseProperty("CheckInHistory")]
        public virtual ExchangeAccountsEntity CheckInAccount { get; set; }
        
        [ForeignKey("DeletedEditorId")]
        [InverseProperty("CheckInHistory")]
        public virtual DeletedPeersEntity DeletedEditor { get; set; }
        
        [ForeignKey("EditorId")]
        [InverseProperty("CheckInHistory")]
        public virtual UsersEntity Editor { get; set; }
        
        [InverseProperty("CheckInHistory")]
        public virtual ICollection<CheckInHistoryCustomersEntity> CheckInHistoryCustomers { get; set; } = new List<CheckInHistoryCustomersEntity>();
        
        [InverseProperty("CheckInHistory")]
        public virtual ICollection<CheckInHistoryTicketsEntity> CheckInHistoryTickets { get; set; } = new List<CheckInHistoryTicketsEntity>();
    }
}

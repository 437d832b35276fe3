/*
 * Links a check-in history entry to a ticket, with a BeforeAfterFlag on each row as in the
 * customers table. TicketId has no navigation and no declared foreign key.
 */
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("CheckInHistoryTickets")]
    public class CheckInHistoryTicketsEntity
    {
        [Key]
        public int Id { get; set; }

        public int CheckInHistoryId { get; set; }
        public int TicketId { get; set; }
        public bool BeforeAfterFlag { get; set; }
        
        [ForeignKey("CheckInHistoryId")]
        [InverseProperty("CheckInHistoryTickets")]
        public virtual CheckInHistoryEntity CheckInHistory { get; set; }
    }
}

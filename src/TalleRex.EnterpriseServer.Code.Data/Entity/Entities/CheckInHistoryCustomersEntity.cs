/*
 * Links a check-in history entry to a customer user through two required foreign keys. No unique
 * index is declared, so the same entry and customer pair may repeat, including once with each
 * value of BeforeAfterFlag.
 */
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("CheckInHistoryCustomers")]
    public class CheckInHistoryCustomersEntity
    {
        [Key]
        public int Id { get; set; }

        public int CheckInHistoryId { get; set; }
        public int CustomerId { get; set; }

        public bool BeforeAfterFlag { get; set; }
        [ForeignKey("CheckInHistoryId")]
        [InverseProperty("CheckInHistoryCustomers")]
        public virtual CheckInHistoryEntity CheckInHistory { get; set; }
        [ForeignKey("CustomerId")]
        [InverseProperty("CheckInHistoryCustomers")]
        public virtual UsersEntity Customer { get; set; }
    }
}

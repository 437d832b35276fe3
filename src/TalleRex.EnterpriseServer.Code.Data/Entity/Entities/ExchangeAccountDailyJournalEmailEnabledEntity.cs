/*
 * Maps an ExchangeAccountDailyJournalEmailEnabled row that ties an account to a service item under
 * a separate Id key.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("ExchangeAccountDailyJournalEmailEnabled")]
    public partial class ExchangeAccountDailyJournalEmailEnabledEntity
    {
        [Key]
        public int Id { get; set; }
        /// <summary>
        /// No unique index on ItemID and AccountID is declared here, so this mapping does not block
        /// duplicates of the pair.
        /// </summary>
        public int ItemID { get; set; }
        public int AccountID { get; set; }

        [ForeignKey("AccountID")]
        [InverseProperty("ExchangeAccountDailyJournalEmailEnabled")]
        public virtual ExchangeAccountsEntity Account { get; set; }
        [ForeignKey("ItemID")]
        [InverseProperty("ExchangeAccountDailyJournalEmailEnabled")]
        public virtual ServiceItemsEntity Item { get; set; }
    }
}

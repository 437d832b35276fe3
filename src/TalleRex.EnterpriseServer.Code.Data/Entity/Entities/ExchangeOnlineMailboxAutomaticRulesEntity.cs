/*
 * Maps the ExchangeOnlineMailboxAutomaticRules link table, which ties a mailbox rule to an item
 * through a composite key.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

#nullable disable

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    /// <summary>
    /// The primary key is the pair (MailboxRuleID, ItemID), so the same rule can link to many items
    /// but only once per item.
    /// </summary>
    [PrimaryKey("MailboxRuleID", "ItemID")]
    [Table("ExchangeOnlineMailboxAutomaticRules")]
    public class ExchangeOnlineMailboxAutomaticRulesEntity
    {
        [Key]
        public int MailboxRuleID { get; set; }
        [Key]
        public int ItemID { get; set; }
        /// <summary>
        /// Required makes the column non-null even though the CLR type is bool?. Saving a null
        /// value fails validation.
        /// </summary>
        [Required]
        public bool? AddToNewMailboxesAutomatically { get; set; }
    }
}

/*
 * Records, per service item, whether a mailbox rule is added to new mailboxes, with one row per
 * rule and item pair.
 */
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

[PrimaryKey(nameof(MailboxRuleID), nameof(ItemID))]
[Table("ExchangeMailboxAutomaticRules")]
public class ExchangeMailboxAutomaticRulesEntity
{
    [Key]
    public int MailboxRuleID { get; set; }

    [Key]
    public int ItemID { get; set; }

    /// <summary>
    /// Required makes the column non-nullable even though the property type is bool?, so null
    /// cannot be stored.
    /// </summary>
    [Required]
    public bool? AddToNewMailboxesAutomatically { get; set; }
}

/*
 * Links retention policy tags to mailbox plans by id, using a surrogate PlanTagID key with no
 * navigations and no unique index on the TagID and MailboxPlanId pair.
 */
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

[Table("ExchangeMailboxPlanRetentionPolicyTags")]
public class ExchangeMailboxPlanRetentionPolicyTagsEntity
{
    [Key]
    public int PlanTagID { get; set; }

    public int TagID { get; set; }

    public int MailboxPlanId { get; set; }
}

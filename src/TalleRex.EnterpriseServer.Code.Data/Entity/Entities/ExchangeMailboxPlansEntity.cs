using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("ExchangeMailboxPlans")]
public class ExchangeMailboxPlansEntity
{
    [Key]
    public int MailboxPlanId { get; set; }

    public int ItemID { get; set; }

    [ForeignKey("ItemID")]
    [InverseProperty("ExchangeMailboxPlans")]
    public virtual ExchangeOrganizationsEntity Item { get; set; } = null!;

    [InverseProperty("MailboxPlan")]
    public virtual ICollection<ExchangeAccountsEntity> ExchangeAccounts { get; set; } = new List<ExchangeAccountsEntity>();
}

using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("SkypeForBusinessUserPlans")]
public class SkypeForBusinessUserPlansEntity
{
    [Key]
    public int SkypeForBusinessUserPlanId { get; set; }

    public int ItemID { get; set; }

    [ForeignKey("ItemID")]
    [InverseProperty("SkypeForBusinessUserPlans")]
    public virtual ExchangeOrganizationsEntity Item { get; set; } = null!;
}

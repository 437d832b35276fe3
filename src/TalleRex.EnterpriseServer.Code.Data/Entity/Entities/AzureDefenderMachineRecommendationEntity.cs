using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureDefenderMachineRecommendation")]
public class AzureDefenderMachineRecommendationEntity
{
    [Key]
    public int Id { get; set; }

    public int OrgItemId { get; set; }

    [ForeignKey("OrgItemId")]
    [InverseProperty("AzureDefenderMachineRecommendation")]
    public virtual ExchangeOrganizationsEntity OrgItem { get; set; } = null!;
}

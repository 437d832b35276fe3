using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureDefenderRecommendationVulnerabilities")]
public class AzureDefenderRecommendationVulnerabilitiesEntity
{
    [Key]
    public int Id { get; set; }

    public int OrgItemId { get; set; }

    [ForeignKey("OrgItemId")]
    [InverseProperty("AzureDefenderRecommendationVulnerabilities")]
    public virtual ExchangeOrganizationsEntity OrgItem { get; set; } = null!;
}

using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("Quotas")]
public class QuotasEntity
{
    [Key]
    public int QuotaID { get; set; }

    [InverseProperty("Quota")]
    public virtual ICollection<HostingPlanQuotasEntity> HostingPlanQuotas { get; set; } = new List<HostingPlanQuotasEntity>();

    [InverseProperty("Quota")]
    public virtual ICollection<PackageQuotasEntity> PackageQuotas { get; set; } = new List<PackageQuotasEntity>();
}

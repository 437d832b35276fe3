using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("Quotas")]
public class QuotasEntity
{
    [Key]
    public int QuotaID { get; set; }

    public int GroupID { get; set; }

    public int QuotaOrder { get; set; }

    [StringLength(50)]
    public string QuotaName { get; set; } = null!;

    [StringLength(200)]
    public string? QuotaDescription { get; set; }

    /// <summary>1 = on/off, 2 = a count of items, 3 = a size (MB).</summary>
    public int QuotaTypeID { get; set; }

    public bool ServiceQuota { get; set; }

    /// <summary>The service item type whose items count against the quota.</summary>
    public int? ItemTypeID { get; set; }

    public bool HideQuota { get; set; }

    public bool PerOrganization { get; set; }

    [InverseProperty("Quota")]
    public virtual ICollection<HostingPlanQuotasEntity> HostingPlanQuotas { get; set; } = new List<HostingPlanQuotasEntity>();

    [InverseProperty("Quota")]
    public virtual ICollection<PackageQuotasEntity> PackageQuotas { get; set; } = new List<PackageQuotasEntity>();
}

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("PackageAddons")]
public class PackageAddonsEntity
{
    [Key]
    public int PackageAddonID { get; set; }

    public int PackageID { get; set; }

    public int PlanID { get; set; }

    public int Quantity { get; set; }

    public DateTime? PurchaseDate { get; set; }

    public string? Comments { get; set; }

    public int StatusID { get; set; }

    [InverseProperty("PackageAddon")]
    public virtual ICollection<EcSubscriptionsEntity> EcSubscriptions { get; set; } = new List<EcSubscriptionsEntity>();
}

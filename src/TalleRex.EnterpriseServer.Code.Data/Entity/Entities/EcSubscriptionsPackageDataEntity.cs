/*
 * Maps a per-subscription record of package plan and add-on names and descriptions plus an add-on
 * quantity, keyed by SubscriptionId with no navigations.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Index("SubscriptionId", Name = "IXP_EcSubscriptionsPackageData", IsUnique = true)]
[Table("EcSubscriptionsPackageData")]
public partial class EcSubscriptionsPackageDataEntity
{
    /// <summary>
    /// SubscriptionId is already the primary key, and the class-level Index attribute also creates
    /// the named unique index IXP_EcSubscriptionsPackageData on it.
    /// </summary>
    [Key]
    public int SubscriptionId { get; set; }

    [StringLength(256)]
    public string? PackagePlanName { get; set; }

    /// <summary>
    /// ntext columns hold text of unbounded length.
    /// </summary>
    [Column(TypeName = "ntext")]
    public string? PackagePlanDescription { get; set; }

    [StringLength(256)]
    public string? PackageAddonPlanName { get; set; }

    [Column(TypeName = "ntext")]
    public string? PackageAddonPlanDescription { get; set; }

    public int? PackageAddonQuantity { get; set; }
}

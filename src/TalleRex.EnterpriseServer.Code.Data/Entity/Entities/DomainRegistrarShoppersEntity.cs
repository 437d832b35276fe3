/*
 * Entity Framework Core entity storing a user's shopper ID at one domain registrar service, keyed
 * by the user and service pair.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// PrimaryKey sets the composite key order as UserId then ServiceId, so a user has at most one
/// shopper ID per service.
/// </summary>
[PrimaryKey("UserId", "ServiceId")]
[Table("DomainRegistrarShoppers")]
public class DomainRegistrarShoppersEntity
{
    [Key]
    public int UserId { get; set; }

    [Key]
    public int ServiceId { get; set; }

    [StringLength(128)]
    public string ShopperId { get; set; }

    /// <summary>
    /// ServiceId is the foreign key to ServicesEntity and UserId to UsersEntity, each through a
    /// DomainRegistrarShoppers inverse collection.
    /// </summary>
    [ForeignKey("ServiceId")]
    [InverseProperty("DomainRegistrarShoppers")]
    public virtual ServicesEntity Service { get; set; }

    [ForeignKey("UserId")]
    [InverseProperty("DomainRegistrarShoppers")]
    public virtual UsersEntity User { get; set; }
}

/*
 * Links a dynamic distribution group, identified by its GUID, to a service item through the
 * required ItemID foreign key, which is paired with
 * ServiceItemsEntity.ExchangeDynamicDistributionGroup.
 */
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

[Table("ExchangeDynamicDistributionGroup")]
public class ExchangeDynamicDistributionGroupEntity
{
    [Key]
    public int DynamicDistributionGroupId { get; set; }

    public int ItemID { get; set; }

    public Guid IdentityGuid { get; set; }

    [ForeignKey("ItemID")]
    [InverseProperty("ExchangeDynamicDistributionGroup")]
    public virtual ServiceItemsEntity Item { get; set; } = null!;
}

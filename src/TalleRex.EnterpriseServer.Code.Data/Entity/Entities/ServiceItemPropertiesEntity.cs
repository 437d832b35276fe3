/*
 * Stores named property values for a service item, one row for each item and property name, with
 * values up to 3000 characters.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// The composite key prevents duplicate names within an item. The two separate indexes let queries
/// filter by item alone or by property name alone.
/// </summary>
[Table("ServiceItemProperties")]
[PrimaryKey("ItemID", "PropertyName")]
[Index("ItemID", Name = "IX_ServiceItemProperties_ItemID")]
[Index("PropertyName", Name = "IX_ServiceItemProperties_PropertyName")]
public class ServiceItemPropertiesEntity
{
    [Key]
    public int ItemID { get; set; }

    [Key]
    [StringLength(50)]
    public string PropertyName { get; set; }

    [StringLength(3000)]
    public string PropertyValue { get; set; }

    [ForeignKey("ItemID")]
    [InverseProperty("ServiceItemProperties")]
    public virtual ServiceItemsEntity Item { get; set; }
}

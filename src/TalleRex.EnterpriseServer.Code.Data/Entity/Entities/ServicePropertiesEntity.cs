/*
 * Maps ServiceProperties as name/value pairs for each service. The composite key of ServiceID and
 * PropertyName allows each property name at most once for a given service.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[PrimaryKey("ServiceID", "PropertyName")]
[Table("ServiceProperties")]
[Index("PropertyName", Name = "IX_ServiceProperties_PropertyName")]
public class ServicePropertiesEntity
{
    [Key]
    public int ServiceID { get; set; }

    [Key]
    [StringLength(50)]
    public string PropertyName { get; set; }

    public string PropertyValue { get; set; }

    [ForeignKey("ServiceID")]
    [InverseProperty("ServiceProperties")]
    public virtual ServicesEntity Service { get; set; }
}

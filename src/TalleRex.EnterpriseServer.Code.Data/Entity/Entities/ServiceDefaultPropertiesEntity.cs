/*
 * Stores one default property value for each provider and property name, linked to its provider.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// PrimaryKey makes ProviderID then PropertyName a composite key. A property name can repeat across
/// providers but only once within a provider.
/// </summary>
[Table("ServiceDefaultProperties")]
[PrimaryKey("ProviderID", "PropertyName")]
public class ServiceDefaultPropertiesEntity
{
    [Key]
    public int ProviderID { get; set; }

    [Key]
    [StringLength(50)]
    public string PropertyName { get; set; }

    [StringLength(1000)]
    public string PropertyValue { get; set; }

    [ForeignKey("ProviderID")]
    [InverseProperty("ServiceDefaultProperties")]
    public virtual ProvidersEntity Provider { get; set; }
}

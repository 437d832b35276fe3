using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("Providers")]
public class ProvidersEntity
{
    [Key]
    public int ProviderID { get; set; }

    public int GroupID { get; set; }

    [StringLength(100)]
    public string? ProviderName { get; set; }

    [StringLength(200)]
    public string? DisplayName { get; set; }

    [InverseProperty("Provider")]
    public virtual ICollection<ServiceDefaultPropertiesEntity> ServiceDefaultProperties { get; set; } = new List<ServiceDefaultPropertiesEntity>();
}

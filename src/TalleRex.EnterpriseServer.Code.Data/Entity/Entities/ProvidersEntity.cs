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

    /// <summary>
    /// The provider class as Core.Server resolves it ("Type, Assembly"), sent to it as the ProviderType setting.
    /// </summary>
    [StringLength(400)]
    public string? ProviderType { get; set; }

    [StringLength(100)]
    public string? EditorControl { get; set; }

    public bool? DisableAutoDiscovery { get; set; }

    [InverseProperty("Provider")]
    public virtual ICollection<ServiceDefaultPropertiesEntity> ServiceDefaultProperties { get; set; } = new List<ServiceDefaultPropertiesEntity>();
}

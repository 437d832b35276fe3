/*
 * Maps an automation connector with a provider number, a client id, a stored secret hash and an
 * active flag. It owns a collection of redirect URIs, each linked back through its Client
 * navigation.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AutomationConnectors")]
public partial class AutomationConnectorsEntity
{
    [Key]
    public int Id { get; set; }

    public int Provider { get; set; }

    [StringLength(256)]
    public string ClientId { get; set; } = null!;

    [StringLength(512)]
    public string ClientSecretHash { get; set; } = null!;

    /// <summary>
    /// [Required] marks the column as non-null even though the property type is bool?.
    /// </summary>
    [Required]
    public bool? IsActive { get; set; }

    [InverseProperty("Client")]
    public virtual ICollection<AutomationConnectorRedirectUrisEntity> AutomationConnectorRedirectUris { get; set; } = new List<AutomationConnectorRedirectUrisEntity>();
}

/*
 * Maps one redirect URI of at most 512 characters to its connector. ClientId is the foreign key to
 * AutomationConnectorsEntity.Id, not to that entity's string ClientId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AutomationConnectorRedirectUris")]
public partial class AutomationConnectorRedirectUrisEntity
{
    [Key]
    public int Id { get; set; }

    public int ClientId { get; set; }

    [StringLength(512)]
    public string RedirectUri { get; set; } = null!;

    [ForeignKey("ClientId")]
    [InverseProperty("AutomationConnectorRedirectUris")]
    public virtual AutomationConnectorsEntity Client { get; set; } = null!;
}

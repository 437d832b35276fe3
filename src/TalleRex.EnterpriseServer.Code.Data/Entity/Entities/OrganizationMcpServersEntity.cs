/*
 * Stores per-user server settings in OrganizationMcpServers: a name, transport and URL, an enabled
 * flag, optional read-only and identity switches, and tool and action lists kept as text.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
  [Table("OrganizationMcpServers")]
  public class OrganizationMcpServersEntity
  {
    
    [Key]
    public int OrganizationMcpServerId { get; set; }

    /// <summary>
    /// OrganizationUserID and McpServerId are plain columns with no navigation. McpServerId is
    /// nullable, so a row can exist without one.
    /// </summary>
    public int OrganizationUserID { get; set; }

    public int? McpServerId { get; set; }

    [StringLength(100)]
    public string Name { get; set; }

    [StringLength(1000)]
    public string Description { get; set; }

    [StringLength(50)]
    public string Transport { get; set; }

    [StringLength(500)]
    public string Url { get; set; }

    public string ServiceApiKey { get; set; }

    public bool Enabled { get; set; }

    /// <summary>
    /// AllReadOnly and PerUserIdentity are nullable, so each can be true, false or unset.
    /// </summary>
    public bool? AllReadOnly { get; set; }

    public bool? PerUserIdentity { get; set; }

    [Column(TypeName = "ntext")]
    public string AllowedTools { get; set; }

    [Column(TypeName = "ntext")]
    public string ReadOnlyTools { get; set; }

    [StringLength(200)]
    public string Agents { get; set; }

    [Column(TypeName = "ntext")]
    public string IndicatorOnlyActions { get; set; }
  }
}

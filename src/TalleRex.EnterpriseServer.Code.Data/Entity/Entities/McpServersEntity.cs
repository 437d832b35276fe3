/*
 * Maps a McpServers row describing one server endpoint owned by a user: transport, name, URL, key,
 * enable and read-only flags, and tool lists. The required User relationship ties each row to a
 * UsersEntity through UserID.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("McpServers")]
public class McpServersEntity
{
    [Key]
    public int McpServerId { get; set; }

    /// <summary>
    /// A new entity gets "Http" unless the caller sets another value.
    /// </summary>
    [StringLength(50)]
    public string Transport { get; set; } = "Http";

    [StringLength(100)]
    public string Name { get; set; }

    [StringLength(1000)]
    public string Description { get; set; }

    [StringLength(500)]
    public string Url { get; set; }

    public string ServiceApiKey { get; set; }

    public bool Enabled { get; set; }

    public bool AllReadOnly { get; set; }

    public bool PerUserIdentity { get; set; }

    /// <summary>
    /// Stored as ntext, so these lists have no length cap.
    /// </summary>
    [Column(TypeName = "ntext")]
    public string AllowedTools { get; set; }

    [Column(TypeName = "ntext")]
    public string ReadOnlyTools { get; set; }

    [StringLength(200)]
    public string Agents { get; set; }

    [Column(TypeName = "ntext")]
    public string IndicatorOnlyActions { get; set; }

    public int UserID { get; set; }

    [ForeignKey("UserID")]
    [InverseProperty("McpServers")]
    public virtual UsersEntity User { get; set; }
}

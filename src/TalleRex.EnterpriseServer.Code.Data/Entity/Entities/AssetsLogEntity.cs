/*
 * Maps one row of the AssetsLog table: a comment recorded against a required asset at a
 * modification time, optionally tied to a user.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AssetsLog")]
public partial class AssetsLogEntity
{
    [Key]
    public int Id { get; set; }

    public int AssetId { get; set; }

    public int? UserId { get; set; }

    public string Comment { get; set; } = null!;

    public DateTime ModifiedDate { get; set; }

    [ForeignKey("AssetId")]
    [InverseProperty("AssetsLog")]
    public virtual AssetManagerAssetsEntity Asset { get; set; } = null!;

    /// <summary>
    /// UserId is nullable, so a log entry can exist with no user, and this navigation then stays
    /// null.
    /// </summary>
    [ForeignKey("UserId")]
    [InverseProperty("AssetsLog")]
    public virtual UsersEntity? User { get; set; }
}

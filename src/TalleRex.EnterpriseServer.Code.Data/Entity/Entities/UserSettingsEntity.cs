/*
 * Stores one value per user, settings group and property name as its own row, tied to UsersEntity,
 * which lists these rows in its UserSettings collection.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// The composite key's column order is the one listed here: SettingsName, UserID, PropertyName. A
/// user therefore holds at most one value per property within each settings group.
/// </summary>
[PrimaryKey("SettingsName", "UserID", "PropertyName")]
[Table("UserSettings")]
public class UserSettingsEntity
{
    [Key]
    public int UserID { get; set; }

    [Key]
    [StringLength(60)]
    public string SettingsName { get; set; } = null!;

    [Key]
    [StringLength(80)]
    public string PropertyName { get; set; } = null!;

    /// <summary>
    /// ntext is SQL Server's unbounded Unicode text type, so values have no length limit, and null
    /// is allowed.
    /// </summary>
    [Column(TypeName = "ntext")]
    public string? PropertyValue { get; set; }

    [ForeignKey("UserID")]
    [InverseProperty("UserSettings")]
    public virtual UsersEntity User { get; set; } = null!;
}

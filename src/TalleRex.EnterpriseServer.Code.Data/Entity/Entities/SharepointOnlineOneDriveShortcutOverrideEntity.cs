/*
 * Maps SharepointOnlineOneDriveShortcutOverride rows, each tying a user principal name and a Name
 * to one shortcut through ShortcutId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("SharepointOnlineOneDriveShortcutOverride")]
public class SharepointOnlineOneDriveShortcutOverrideEntity
{
    [Key]
    public int Id { get; set; }

    [StringLength(256)]
    public string UserPrincipalName { get; set; }

    public int ShortcutId { get; set; }

    [StringLength(256)]
    public string Name { get; set; }

    /// <summary>
    /// Pairs with the shortcut's SharepointOnlineOneDriveShortcutOverride collection, so EF Core
    /// treats both sides as one relationship.
    /// </summary>
    [ForeignKey("ShortcutId")]
    [InverseProperty("SharepointOnlineOneDriveShortcutOverride")]
    public virtual SharepointOnlineOneDriveShortcutsEntity Shortcut { get; set; }
}

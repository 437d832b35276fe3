/*
 * Maps SharepointOnlineOneDriveShortcutUsers rows, each linking a user principal name to one
 * shortcut through ShortcutId, together with a drive item id and a shortcut name.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("SharepointOnlineOneDriveShortcutUsers")]
public class SharepointOnlineOneDriveShortcutUsersEntity
{
    [Key]
    public int Id { get; set; }

    [StringLength(256)]
    public string UserPrincipalName { get; set; }

    public int ShortcutId { get; set; }

    /// <summary>
    /// Allows up to 512 characters, twice the limit set on the name columns.
    /// </summary>
    [StringLength(512)]
    public string DriveItemId { get; set; }

    [StringLength(256)]
    public string ShortcutName { get; set; }

    [ForeignKey("ShortcutId")]
    [InverseProperty("SharepointOnlineOneDriveShortcutUsers")]
    public virtual SharepointOnlineOneDriveShortcutsEntity Shortcut { get; set; }
}

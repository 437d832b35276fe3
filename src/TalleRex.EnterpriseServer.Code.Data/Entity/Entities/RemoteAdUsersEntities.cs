/*
 * Defines two mappings for remote directory users that belong to a device. The first is a keyed
 * table entity with navigations to the device and to an optional mapped account. The second is a
 * keyless entity over RemoteAdUsersDecrypted with the same fields.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[System.ComponentModel.DataAnnotations.Schema.Table("RemoteAdUsers")]
public class RemoteAdUsersEntity
{
    [System.ComponentModel.DataAnnotations.Key]
    public int ID { get; set; }

    public int DeviceId { get; set; }

    [System.ComponentModel.DataAnnotations.StringLength(500)]
    public string DisplayName { get; set; }

    [System.ComponentModel.DataAnnotations.StringLength(500)]
    public string UserPrincipalName { get; set; }

    public bool? IsImported { get; set; }

    /// <summary>
    /// Nullable foreign key, so a user row need not be linked to any account.
    /// </summary>
    public int? MappedAccountId { get; set; }

    public string Info { get; set; }

    [ForeignKey("DeviceId")]
    [InverseProperty("RemoteAdUsers")]
    public virtual DeviceEntity Device { get; set; }

    [ForeignKey("MappedAccountId")]
    [InverseProperty("RemoteAdUsers")]
    public virtual ExchangeAccountsEntity MappedAccount { get; set; }
}

/// <summary>
/// Keyless means EF Core can read these rows but never tracks, inserts, updates or deletes them,
/// and no navigations are declared.
/// </summary>
[Microsoft.EntityFrameworkCore.Keyless]
[System.ComponentModel.DataAnnotations.Schema.Table("RemoteAdUsersDecrypted")]
public class RemoteAdUsersDecryptedEntity
{
    public int ID { get; set; }

    public int DeviceId { get; set; }

    /// <summary>
    /// Unlike the keyed entity, these strings have no StringLength, so the model places no length
    /// cap on them.
    /// </summary>
    public string DisplayName { get; set; }

    public string UserPrincipalName { get; set; }

    public int? MappedAccountId { get; set; }

    public bool? IsImported { get; set; }

    public string Info { get; set; }
}

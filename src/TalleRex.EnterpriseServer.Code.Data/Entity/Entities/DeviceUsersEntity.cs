/*
 * Entity Framework Core entity for a user seen on a device, with its last heartbeat and antivirus
 * status. It optionally links to an Exchange account and to a device. Three indexes cover lookup
 * by Guid, recent activity per device and uniqueness of a Guid within a device.
 */
using System;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("DeviceUsers")]
[Index("Guid", Name = "IDX_DeviceUsers_Guid")]
[Index("DeviceId", "LastHeartbeat", Name = "IX_DeviceUsers_DeviceId_LastHeartbeat")]
[Index("Guid", "DeviceId", Name = "UQ_DeviceUsers_Guid_DeviceId", IsUnique = true)]
public class DeviceUsersEntity
{
    [Key]
    public int ID { get; set; }

    public Guid Guid { get; set; }

    public string Name { get; set; }

    /// <summary>
    /// Nullable, so the account link is optional.
    /// </summary>
    public int? AccountID { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime LastHeartbeat { get; set; }

    [StringLength(255)]
    public string AntivirusStatus { get; set; }

    /// <summary>
    /// Nullable, so a user row can exist with no device.
    /// </summary>
    public int? DeviceId { get; set; }

    [ForeignKey("AccountID")]
    [InverseProperty("DeviceUsers")]
    public virtual ExchangeAccountsEntity Account { get; set; }

    [ForeignKey("DeviceId")]
    [InverseProperty("DeviceUsers")]
    public virtual DeviceEntity Device { get; set; }
}

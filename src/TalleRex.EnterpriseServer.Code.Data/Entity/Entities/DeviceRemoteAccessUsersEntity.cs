/*
 * Entity Framework Core join entity granting an account remote access to a device, with one row
 * per account and device pair.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("DeviceRemoteAccessUsers")]
public class DeviceRemoteAccessUsersEntity
{
    [Key]
    public int Id { get; set; }

    public int AccountId { get; set; }

    public int DeviceId { get; set; }

    /// <summary>
    /// AccountId is the foreign key to ExchangeAccountsEntity, whose inverse collection is
    /// DeviceRemoteAccessUsers.
    /// </summary>
    [ForeignKey("AccountId")]
    [InverseProperty("DeviceRemoteAccessUsers")]
    public virtual ExchangeAccountsEntity Account { get; set; }

    /// <summary>
    /// DeviceId is the foreign key to DeviceEntity, through the same-named inverse collection.
    /// </summary>
    [ForeignKey("DeviceId")]
    [InverseProperty("DeviceRemoteAccessUsers")]
    public virtual DeviceEntity Device { get; set; }
}

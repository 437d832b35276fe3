/*
 * Entity Framework Core entity recording a request to mail a device's logs to an email address,
 * with request, expiry and use times.
 */
using System;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("DeviceLogMailRequests")]
[Index("DeviceId", "UsedAtUtc", "ExpiresAtUtc", Name = "IDX_DeviceLogMailRequests_DeviceId_UsedAtUtc_ExpiresAtUtc")]
[Index("RequestGuid", Name = "IDX_DeviceLogMailRequests_RequestGuid", IsUnique = true)]
public class DeviceLogMailRequestsEntity
{
    [Key]
    public int Id { get; set; }

    public Guid RequestGuid { get; set; }

    public int DeviceId { get; set; }

    public int RequestedByUserId { get; set; }

    /// <summary>
    /// 320 characters covers the longest standard email address: 64 for the local part, 1 for the @
    /// and 255 for the domain.
    /// </summary>
    [StringLength(320)]
    public string Email { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime RequestedAtUtc { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime ExpiresAtUtc { get; set; }

    /// <summary>
    /// Nullable, unlike the other two times, so a row can exist with no use time.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime? UsedAtUtc { get; set; }
}

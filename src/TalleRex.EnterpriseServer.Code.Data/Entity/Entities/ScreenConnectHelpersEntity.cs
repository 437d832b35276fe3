/*
 * Maps one row that belongs to a user and, optionally, to the device it was created from. Each row
 * carries a secret, creation details, an overall expiration date, a second-factor code with its
 * own expiry and attempt count, and an access token with its own expiry.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("ScreenConnectHelpers")]
public class ScreenConnectHelpersEntity
{
    [Key]
    public int Id { get; set; }

    public int UserId { get; set; }

    public Guid InstanceId { get; set; }

    [StringLength(512)]
    public string? ApiSecret { get; set; }

    [StringLength(128)]
    public string? CreationClientIp { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime CreationDate { get; set; }

    public Guid CreationSessionId { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime ExpirationDate { get; set; }

    [StringLength(512)]
    public string? TwoFactorCode { get; set; }

    /// <summary>
    /// The code's expiry and attempt count are nullable, like the code itself, so a row can exist
    /// before any code is issued.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime? TwoFactorCodeExpirationDate { get; set; }

    public int? TwoFactorCodeAttemptsCount { get; set; }

    [StringLength(512)]
    public string? AccessToken { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? AccessTokenExpirationDate { get; set; }

    /// <summary>
    /// CreationDeviceId is nullable, which makes the device relationship optional. UserId is a
    /// plain int, so every row needs a user.
    /// </summary>
    public int? CreationDeviceId { get; set; }

    [ForeignKey("CreationDeviceId")]
    [InverseProperty("ScreenConnectHelpers")]
    public virtual DeviceEntity? CreationDevice { get; set; }

    [ForeignKey("UserId")]
    [InverseProperty("ScreenConnectHelpers")]
    public virtual UsersEntity User { get; set; }
}

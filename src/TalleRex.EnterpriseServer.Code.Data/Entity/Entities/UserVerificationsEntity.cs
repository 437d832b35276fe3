/*
 * Logs a verification event for an account in ExchangeAccountsEntity, with its time, status and
 * method. The account lists these rows in its UserVerifications collection.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// The index leads with AccountId and then VerificationTime, so per-account lookups can read an
/// account's rows in time order.
/// </summary>
[Index("AccountId", "VerificationTime", Name = "UserVerifications_IX")]
[Table("UserVerifications")]
public class UserVerificationsEntity
{
    [Key]
    public int Id { get; set; }

    public int AccountId { get; set; }

    /// <summary>
    /// DateTimeOffset stores the UTC offset together with the time, unlike the plain DateTime
    /// columns in the other user tables.
    /// </summary>
    public DateTimeOffset VerificationTime { get; set; }

    public int Status { get; set; }

    public int Method { get; set; }

    [ForeignKey("AccountId")]
    [InverseProperty("UserVerifications")]
    public virtual ExchangeAccountsEntity Account { get; set; } = null!;
}

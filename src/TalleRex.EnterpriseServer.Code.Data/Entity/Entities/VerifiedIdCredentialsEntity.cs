/*
 * Maps a Verified ID credential request tied to one Exchange account, holding the request and
 * callback identifiers, an optional PIN code and issue and modify times. Indexes on AccountId and
 * CallbackState let rows be found by account or by callback state. Neither index attribute is
 * unique, so these attributes do not stop duplicate values.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Index("AccountId", Name = "VerifiedIdCredentials_AccountId_IX")]
[Index("CallbackState", Name = "VerifiedIdCredentials_CallbackState_IX")]
[Table("VerifiedIdCredentials")]
public class VerifiedIdCredentialsEntity
{
    [Key]
    public int Id { get; set; }

    public int AccountId { get; set; }

    public int CredentialStatus { get; set; }

    [StringLength(255)]
    public string? RequestId { get; set; }

    [StringLength(255)]
    public string? CallbackState { get; set; }

    [StringLength(255)]
    public string? CallbackApiKey { get; set; }

    [StringLength(50)]
    public string? PinCode { get; set; }

    /// <summary>
    /// DateTimeOffset, unlike the datetime columns on other entities, so the offset is stored with
    /// the time; ModifiedOn is nullable while IssuedOn is not.
    /// </summary>
    public DateTimeOffset IssuedOn { get; set; }

    public DateTimeOffset? ModifiedOn { get; set; }

    [ForeignKey("AccountId")]
    [InverseProperty("VerifiedIdCredentials")]
    public virtual ExchangeAccountsEntity Account { get; set; } = null!;
}

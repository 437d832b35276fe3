using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// A one-time token of an organization's account (password reset, phone or authenticator verification): the link
/// that carries the Guid is valid until the token is deleted or expires; the answer given through it is kept.
/// </summary>
[Table("AccessTokens")]
public class AccessTokensEntity
{
    [Key]
    public int ID { get; set; }

    public Guid AccessTokenGuid { get; set; }

    public DateTime ExpirationDate { get; set; }

    public int AccountID { get; set; }

    public int ItemID { get; set; }

    /// <summary>The AccessTokenTypes value of the token.</summary>
    public int TokenType { get; set; }

    [StringLength(400)]
    public string? SmsResponse { get; set; }

    /// <summary>The verification request offers Verified ID (where the organization turned it on).</summary>
    public bool AllowVerifiedId { get; set; }

    [ForeignKey("AccountID")]
    [InverseProperty("AccessTokens")]
    public virtual ExchangeAccountsEntity Account { get; set; } = null!;
}

/*
 * Maps a Verified ID presentation request for one Exchange account, with callback identifiers, an
 * optional access token Guid, a Status code and a match confidence score. Like the credentials
 * table, it is indexed on AccountId and CallbackState, both non-unique, so one account can hold
 * many presentation rows.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Index("AccountId", Name = "VerifiedIdPresentations_AccountId_IX")]
[Index("CallbackState", Name = "VerifiedIdPresentations_CallbackState_IX")]
[Table("VerifiedIdPresentations")]
public class VerifiedIdPresentationsEntity
{
    [Key]
    public int Id { get; set; }

    public int AccountId { get; set; }

    [StringLength(255)]
    public string? RequestId { get; set; }

    [StringLength(255)]
    public string? CallbackState { get; set; }

    [StringLength(255)]
    public string? CallbackApiKey { get; set; }

    public Guid? AccessTokenGuid { get; set; }

    public int Status { get; set; }

    /// <summary>
    /// Nullable double, so a row without a score holds null rather than 0.
    /// </summary>
    public double? MatchConfidenceScore { get; set; }

    public DateTimeOffset CreatedOn { get; set; }

    public DateTimeOffset? ModifiedOn { get; set; }

    [ForeignKey("AccountId")]
    [InverseProperty("VerifiedIdPresentations")]
    public virtual ExchangeAccountsEntity Account { get; set; } = null!;
}

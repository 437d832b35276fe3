/*
 * Maps a WebDAV access token: a Guid issued for one Exchange account and item, bound to a file
 * path and an expiry time.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("WebDavAccessTokens")]
public class WebDavAccessTokensEntity
{
    [Key]
    public int ID { get; set; }

    /// <summary>
    /// No length attribute is set, so this mapping does not limit the path length.
    /// </summary>
    public string FilePath { get; set; } = null!;

    public Guid AccessToken { get; set; }

    /// <summary>
    /// Stored as datetime with no offset, so the expiry carries no time zone of its own.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime ExpirationDate { get; set; }

    public int AccountID { get; set; }

    public int ItemID { get; set; }

    [ForeignKey("AccountID")]
    [InverseProperty("WebDavAccessTokens")]
    public virtual ExchangeAccountsEntity Account { get; set; } = null!;
}

/*
 * Entity Framework Core entity for an access token issued for a domain. It records the owner,
 * customer, token GUID, type, creation and expiry dates, and whether a notification was sent.
 */
using System;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("DomainsAccessTokens")]
public class DomainsAccessTokensEntity
{
    [Key]
    public int ID { get; set; }

    public int OwnerUserID { get; set; }

    public int CustomerID { get; set; }

    public int DomainID { get; set; }

    /// <summary>
    /// The GUID identifies the token; no index or uniqueness is declared on it here.
    /// </summary>
    public Guid AccessTokenGuid { get; set; }

    /// <summary>
    /// Non-nullable, so every token has an expiry date.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime ExpirationDate { get; set; }

    public int TokenType { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime CreatedDate { get; set; }

    /// <summary>
    /// Defaults to false on a new instance until set.
    /// </summary>
    public bool IsNotificationSent { get; set; }

    /// <summary>
    /// DomainID is the foreign key to DomainsEntity, whose inverse collection is
    /// DomainsAccessTokens.
    /// </summary>
    [ForeignKey("DomainID")]
    [InverseProperty("DomainsAccessTokens")]
    public virtual DomainsEntity Domain { get; set; }
}

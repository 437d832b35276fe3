/*
 * Keeps one row per deleted-account entry, with its own ID key and a link back to the account row
 * through AccountID. It also holds who deleted it and when, plus license, alias, group, folder and
 * collection details. Several of those are single text columns whose inner format is set by the
 * code that writes them.
 */
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

[Table("ExchangeDeletedAccounts")]
public class ExchangeDeletedAccountsEntity
{
    [Key]
    public int ID { get; set; }

    /// <summary>
    /// No unique index covers this column, so one account may appear in several rows.
    /// </summary>
    public int AccountID { get; set; }

    public int OriginAT { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? DeletedOn { get; set; }

    public int? DeletedBy { get; set; }

    public bool? IsAzureADUser { get; set; }

    [Unicode(false)]
    public string? KindOfLicenses { get; set; }

    public int? LicenseId { get; set; }

    public int? ServiceLevelId { get; set; }

    /// <summary>
    /// Like the other Unicode(false) strings in this class, it is a single non-Unicode text column
    /// with no length limit.
    /// </summary>
    [Unicode(false)]
    public string? EmailAliases { get; set; }

    public bool? EnableEmailSecurity { get; set; }

    public bool? EnableEmailProtectionReport { get; set; }

    public int? EmailSignatureId { get; set; }

    [Unicode(false)]
    public string? GroupsAndDistributionLists { get; set; }

    public bool? AccessToRDS { get; set; }

    [Unicode(false)]
    public string? AccessToCloudFolder { get; set; }

    public bool? HavePersonalFolderWithInformation { get; set; }

    public bool IsOneDriveExists { get; set; }

    public int? OneDriveRetentionDays { get; set; }

    [Unicode(false)]
    public string? OneDriveNewOwner { get; set; }

    [Unicode(false)]
    public string? RDSCollectionIds { get; set; }

    /// <summary>
    /// Nullable plain int; this class maps no navigation for it.
    /// </summary>
    public int? BoundPeerUserId { get; set; }

    public bool? HadPendingPasswordReset { get; set; }

    [ForeignKey("AccountID")]
    public ExchangeAccountsEntity? Account { get; set; } = null!;

    /// <summary>
    /// Plain, non-virtual navigation; DeletedBy is nullable, so a row can have no deleting user.
    /// </summary>
    [ForeignKey("DeletedBy")]
    public UsersEntity? DeletedByUser { get; set; }
}

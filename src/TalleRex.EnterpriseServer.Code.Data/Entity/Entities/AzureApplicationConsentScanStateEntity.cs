/*
 * Keeps one scan record per organization item and app, enforced by the unique index on ItemId and
 * AppId. Each record holds the admin-consent flag and the first and last times the app was seen.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureApplicationConsentScanState")]
[Index("ItemId", "AppId", Name = "UQ_AzureApplicationConsentScanState_Item_App", IsUnique = true)]
public partial class AzureApplicationConsentScanStateEntity
{
    [Key]
    public int Id { get; set; }

    public int ItemId { get; set; }

    [StringLength(64)]
    public string AppId { get; set; } = null!;

    [StringLength(512)]
    public string? DisplayName { get; set; }

    public bool AdminConsented { get; set; }

    public DateTime FirstSeenUtc { get; set; }

    public DateTime LastSeenUtc { get; set; }

    /// <summary>
    /// ItemId is a required foreign key to ExchangeOrganizationsEntity, whose
    /// AzureApplicationConsentScanState collection lists these rows.
    /// </summary>
    [ForeignKey("ItemId")]
    [InverseProperty("AzureApplicationConsentScanState")]
    public virtual ExchangeOrganizationsEntity Item { get; set; } = null!;
}

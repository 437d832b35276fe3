/*
 * Catalogs each application once by AppId, which a unique index enforces, with descriptive fields,
 * risk and credential details, and security flags. Owners and redirect URIs are kept as JSON text
 * in single columns. Per-tenant details live in AzureApplicationTenantLinkEntity rows and group
 * membership in AzureApplicationGroupMemberEntity rows. Both are reached through the two
 * collections, whose items point back through their Application navigation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureApplicationCatalog")]
[Index("AppId", Name = "UQ_AzureApplicationCatalog_AppId", IsUnique = true)]
public partial class AzureApplicationCatalogEntity
{
    [Key]
    public int Id { get; set; }

    [StringLength(64)]
    public string AppId { get; set; } = null!;

    [StringLength(512)]
    public string? DisplayName { get; set; }

    [StringLength(512)]
    public string? Publisher { get; set; }

    [StringLength(2048)]
    public string? HomePageUrl { get; set; }

    [StringLength(64)]
    public string? SignInAudience { get; set; }

    public bool IsMultiTenant { get; set; }

    public DateTime CreatedDateUtc { get; set; }

    public DateTime UpdatedDateUtc { get; set; }

    public byte? RiskLevel { get; set; }

    public DateTime? AppCreatedDateUtc { get; set; }

    public int? OwnerCount { get; set; }

    /// <summary>
    /// The JSON is stored as raw text, and this class neither parses nor validates it; OwnerCount
    /// is a separate column and is not derived from it here.
    /// </summary>
    public string? OwnersJson { get; set; }

    public string? RedirectUrisJson { get; set; }

    /// <summary>
    /// This flag and the next three are non-nullable bools, so a new object holds false for each
    /// until it is set.
    /// </summary>
    public bool HasInsecureRedirectUri { get; set; }

    public bool ImplicitAccessTokenIssuanceEnabled { get; set; }

    public bool ImplicitIdTokenIssuanceEnabled { get; set; }

    public bool IsFallbackPublicClient { get; set; }

    public int? MaxCredentialLifetimeDays { get; set; }

    [StringLength(256)]
    public string? PublisherDomain { get; set; }

    public bool IsPublisherVerified { get; set; }

    [InverseProperty("Application")]
    public virtual ICollection<AzureApplicationGroupMemberEntity> AzureApplicationGroupMember { get; set; } = new List<AzureApplicationGroupMemberEntity>();

    [InverseProperty("Application")]
    public virtual ICollection<AzureApplicationTenantLinkEntity> AzureApplicationTenantLink { get; set; } = new List<AzureApplicationTenantLinkEntity>();
}
